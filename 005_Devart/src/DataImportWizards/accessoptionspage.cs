/*
 * Wizard page that edits the password held in the Access export format options. LoadStateInternal
 * copies the stored password into the text box. When defaults are loaded, it enables the box only
 * for a target path that is set and names no existing file. SaveState writes the text back and
 * calls ChangeSequence on the wizard when the value differs. Edits made outside loading refresh
 * the buttons and flag the wizard for path validation.
 */
using System;
using System.IO;
using Devart.SytaTor.DataExport.Access;
using Devart.SytaTor.Wizards;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Wizards;

namespace DataImportWizards
{
	internal partial class AccessOptionsPage : WizardPage
	{
		private DataExportWizard exportWizard;
		
		#region Constructors
		public AccessOptionsPage(IWizard wizard)
			: base(wizard) {
			this.exportWizard = (DataExportWizard)wizard;
			
			this.InitializeComponent();
			this.InitializeResources();
		}

		#endregion

	    public override void SaveState()
	    {
	        base.SaveState();

            AccessOptions accessOptions = (AccessOptions)exportWizard.Export.FormatOptions;
            // The comparison must run before the assignment below, while the options still hold
            // the old password.
            if (accessOptions.Password != this.edPassword.Text)
                ((Devart.Shell.Wizards.Wizard)Wizard).ChangeSequence();

            accessOptions.Password = this.edPassword.Text;
		}

		protected override void LoadStateInternal(bool loadDefaults) {
			base.LoadStateInternal(loadDefaults);

            AccessOptions accessOptions = (AccessOptions)exportWizard.Export.FormatOptions;

			this.edPassword.Text = accessOptions.Password;
            if (loadDefaults)
            {
				// If the check below throws, the exception is traced and this enabled state stays
				// in effect.
				this.edPassword.Enabled = true;

                try
                {
                    this.edPassword.Enabled = !string.IsNullOrEmpty(accessOptions.Path) && !File.Exists(accessOptions.Path);
                }
                catch (IOException ex)
                {
                    Tracer.WriteException(ex);
                }
                catch (SystemException ex)
                {
                    Tracer.WriteException(ex);
                }
            }

			this.UpdateButtons();
		}

		private void edPassword_TextChanged(object sender, EventArgs e)
        {
			this.UpdateButtons();

            if (!IsLoading)
                exportWizard.SetNeedsPathValidation(true);
        }
	}
}
