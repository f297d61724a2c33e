/*
 * Shows the log file path from the wizard's "OptionGroup" options when the page loads, and enables
 * the open-log button only when the "WriteLog" option is true.
 */
namespace Devart.SytaTor.SchemaTools
{
	public class SchemaExportFinishPage : Devart.Shell.Wizards.FinishPage
	{
		private SchemaExportWizard _wizard;

		public SchemaExportFinishPage(Devart.Shell.IWizard wizard) : base(wizard)
		{
			InitializeComponent();
			_wizard = (SchemaExportWizard)wizard;
		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			Devart.Shell.IOptionGroup optionGroup = (Devart.Shell.IOptionGroup)Wizard.GetProperty("OptionGroup");
			base.LogFilePath = (string)optionGroup.GetValue("LogFileName");
			base.OpenLogFileButtonEnabled = (bool)optionGroup.GetValue("WriteLog");
		}

		private void InitializeComponent()
		{
            this.SuspendLayout();
            this.Name = "SchemaExportFinishPage";
            this.ResumeLayout(false);
		}
	}
}
