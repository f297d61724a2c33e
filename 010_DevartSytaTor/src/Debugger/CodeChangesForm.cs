namespace Devart.SytaTor.Debugger
{
	using System;
	using System.Windows.Forms;
	using DevExpress.XtraEditors;
	using Devart.SytaTor;
	using Devart.Shell.Controls;
	using Devart.Shell;
	using Devart.Shell.Common;
	using Devart.Shell.Common.Utils;

	/// <summary>
	/// form for ask about problem with code changes
	/// </summary>
	internal partial class CodeChangesForm : SizeableDialog
	{
		/// <summary>
		/// init component and localization
		/// </summary>
		public CodeChangesForm()
		{
			this.InitializeComponent();
			this.InitializeLocalization();

			this.HelpKeyword = CommonHelpKeywords.EditDebug;
			this.LayoutInfo = LayoutInfo.NoTiling;
			this.CancelButton = btCancel;
		}

		private void SaveOptions()
		{
			// Both flags are written on Restart and on Continue, so the stored pair always mirrors
			// the two check boxes.
			ServiceManager.Options.SetValue("Debugger", "DebugSaveAndRestart", cbAlwaysRestart.Checked);
			ServiceManager.Options.SetValue("Debugger", "DebugContinueWithoutSaving", cbAlwaysContinue.Checked);
		}

		/// <summary>
		/// handling click event btRestart
		/// </summary>
		private void RestartClick(object sender, EventArgs e)
		{
			// Cancel does not save, so ticking a box and cancelling leaves the stored choices
			// unchanged.
			this.SaveOptions();
			// Yes means restart and No means continue; callers read the choice from DialogResult.
			this.DialogResult = DialogResult.Yes;
		}

		/// <summary>
		/// handling click event btContinue
		/// </summary>
		private void btContinue_Click(object sender, EventArgs e)
		{
			this.SaveOptions();
			this.DialogResult = DialogResult.No;
		}

		/// <summary>
		/// handling state event checkbox
		/// </summary>
		private void cbAlwaysRestart_StateChanged(object sender, EventArgs e)
		{
			// The two "always" boxes exclude each other, so at most one stored flag can be true.
			if(cbAlwaysRestart.Checked)
			{
				cbAlwaysContinue.Checked = false;
			}
			// With "always restart" ticked, Continue is disabled so the saved choice cannot
			// contradict the button pressed.
			btContinue.Enabled = !cbAlwaysRestart.Checked;
		}

		/// <summary>
		/// handling state event checkbox
		/// </summary>
		private void cbAlwaysContinue_StateChanged(object sender, EventArgs e)
		{
			if(this.cbAlwaysContinue.Checked)
			{
				this.cbAlwaysRestart.Checked = false;
			}
			// Mirrors the Restart rule: "always continue" disables Restart.
			btRestart.Enabled = !cbAlwaysContinue.Checked;
		}

		/// <summary>
		/// localization all containt in form
		/// </summary>
		private void InitializeLocalization()
		{
			btRestart.Text		= DebuggerRes.CodeChangesForm_btRestart_Text;
			btContinue.Text		= DebuggerRes.CodeChangesForm_btContinue_Text;
			btCancel.Text		= DebuggerRes.CodeChangesForm_btCancel_Text;
			this.Text			= DebuggerRes.CodeChangesForm_this_Text;

			this.cbAlwaysRestart.Properties.Caption			= DebuggerRes.CodeChangesForm_cbAlwaysRestart_Properties_Caption;
			this.cbAlwaysContinue.Properties.Caption		= DebuggerRes.CodeChangesForm_cbAlwaysContinue_Properties_Caption;
			this.lbInfo.Text								= DebuggerRes.CodeChangesForm_lbInfo_Text;
		}
	}
}
