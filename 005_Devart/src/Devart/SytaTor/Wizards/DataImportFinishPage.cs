namespace Devart.SytaTor.Wizards
{
	using Devart.SytaTor.DataImport;
	using Devart.Shell;
	using Devart.Shell.Wizards;

	/// <summary>
	/// Represents the wizard's page which displays information about import status.
	/// </summary>
	internal class DataImportFinishPage : FinishPage
	{
		/// <summary>
		/// Initializes a new instance of the DataImportFinishPage class.
		/// </summary>
		/// <param name="wizard">A Wizard for which the page is initialized.</param>
		public DataImportFinishPage(IWizard wizard)
			: base(wizard)
		{

		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);

			// Options are read on every load so the log button and path follow the import's
			// current WriteLog and LogFileName settings.
			this.options = (DataImportOptions)((DataImportWizard)base.Wizard).DataImport.Options;
			// The log file can be opened only when logging was enabled for this import.
			base.OpenLogFileButtonEnabled = this.options.WriteLog;
			base.LogFilePath = this.options.LogFileName;
		}

		private DataImportOptions options;
	}
}
