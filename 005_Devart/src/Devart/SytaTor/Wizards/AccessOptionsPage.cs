/*
 * Lets the user set the database password for a Microsoft Access export, inside the export wizard.
 * The page keeps the password box and `AccessOptions.Password` in sync. SaveState writes the box
 * back and calls `ChangeSequence` on the wizard when the value differs. LoadStateInternal fills
 * the box, and on reload it enables the box only for a non-empty target path whose file does not
 * yet exist. Edits made outside loading set the wizard's `CheckFileName` flag.
 */
using Devart.SytaTor.DataExport.Access;
using Devart.Shell;
using Devart.Shell.Common;
using System;
using System.Drawing;
using Devart.Shell.Wizards;
using DevExpress.XtraEditors;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace Devart.SytaTor.Wizards
{
	internal class AccessOptionsPage : WizardPage
	{
		private TextEdit edPassword;
		private LabelControl lbDescription;
		private LabelControl lbPassword;
		private TableLayoutPanel tlpLayout;

		private DataExportWizard exportWizard;
		public AccessOptionsPage(IWizard wizard)
			: base(wizard)
		{
			exportWizard = (DataExportWizard)wizard;
			InitializeComponent();
            LocalizeDisplayText();
        }

		public override void SaveState()
		{
			base.SaveState();
			AccessOptions options = (AccessOptions)this.exportWizard.Export.FormatOptions;
			// The stored value is compared before it is overwritten, so `ChangeSequence` runs only
			// when the password really differs; assigning first would make the two values always
			// equal.
			if (options.Password != this.edPassword.Text)
				((Wizard)this.Wizard).ChangeSequence();
			options.Password = this.edPassword.Text;
		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			AccessOptions options = (AccessOptions)this.exportWizard.Export.FormatOptions;
			this.edPassword.Text = options.Password;

			if (reload)
			{
				this.edPassword.Enabled = true;

				try
				{
					// Example: an empty path or a path to an existing file disables the box. If
					// `File.Exists` or the path test throws, the `true` set just above stays in
					// force.
					this.edPassword.Enabled = !string.IsNullOrEmpty(options.Path) && !File.Exists(options.Path);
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

        private void edPassword_EditValueChanged(object sender, EventArgs e)
        {
            UpdateButtons();
            // Skipping this while loading keeps the programmatic fill in LoadStateInternal from
            // setting `CheckFileName`.
            if (!IsLoading)
                exportWizard.CheckFileName = true;
        }

        #region WinUI generated code

        private void InitializeComponent()
        {
			this.edPassword = new DevExpress.XtraEditors.TextEdit();
			this.lbPassword = new DevExpress.XtraEditors.LabelControl();
			this.lbDescription = new DevExpress.XtraEditors.LabelControl();
			this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.edPassword)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edPassword.Properties)).BeginInit();
			this.tlpLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// edPassword
			// 
			this.edPassword.Location = new System.Drawing.Point(0, 38);
			this.edPassword.Margin = new System.Windows.Forms.Padding(4);
			this.edPassword.Name = "edPassword";
			this.edPassword.Properties.MaxLength = 20;
			this.edPassword.Properties.UseSystemPasswordChar = true;
			this.edPassword.Size = new System.Drawing.Size(209, 20);
			this.edPassword.TabIndex = 2;
			this.edPassword.EditValueChanged += new System.EventHandler(this.edPassword_EditValueChanged);
			// 
			// lbPassword
			// 
			this.lbPassword.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbPassword.Location = new System.Drawing.Point(3, 21);
			this.lbPassword.Margin = new System.Windows.Forms.Padding(4);
			this.lbPassword.Name = "lbPassword";
			this.lbPassword.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
			this.lbPassword.Size = new System.Drawing.Size(50, 17);
			this.lbPassword.TabIndex = 1;
			this.lbPassword.Text = "P&assword:";
			// 
			// lbDescription
			// 
			this.lbDescription.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbDescription.Location = new System.Drawing.Point(3, 0);
			this.lbDescription.Margin = new System.Windows.Forms.Padding(4);
			this.lbDescription.Name = "lbDescription";
			this.lbDescription.Padding = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.lbDescription.Size = new System.Drawing.Size(364, 21);
			this.lbDescription.TabIndex = 0;
			this.lbDescription.Text = "Specify a database security password to create Microsoft Access database.";
			// 
			// tlpLayout
			// 
			this.tlpLayout.ColumnCount = 1;
			this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpLayout.Controls.Add(this.edPassword, 0, 2);
			this.tlpLayout.Controls.Add(this.lbPassword, 0, 1);
			this.tlpLayout.Controls.Add(this.lbDescription, 0, 0);
			this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpLayout.Location = new System.Drawing.Point(8, 8);
			this.tlpLayout.Name = "tlpLayout";
			this.tlpLayout.RowCount = 3;
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpLayout.Size = new System.Drawing.Size(432, 190);
			this.tlpLayout.TabIndex = 3;
			// 
			// AccessOptionsPage
			// 
			this.Controls.Add(this.tlpLayout);
			this.Name = "AccessOptionsPage";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.Size = new System.Drawing.Size(448, 206);
			((System.ComponentModel.ISupportInitialize)(this.edPassword.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edPassword)).EndInit();
			this.tlpLayout.ResumeLayout(false);
			this.tlpLayout.PerformLayout();
			this.ResumeLayout(false);

        }

        private void LocalizeDisplayText()
        {
			this.lbPassword.Text = DataExportImportRes.AccessOptionsPage_lbPassword_Text;
			this.lbDescription.Text = DataExportImportRes.AccessOptionsPage_lbDescription_Text;
		}

        #endregion
    }
}
