/*
 * Final export wizard page that swaps the base page's open check box for buttons that open the
 * result file or its folder. The constructor takes the wizard's "OptionGroup" property for log
 * settings. LoadStateInternal sets the log link and the buttons' state from the wizard each time
 * the page loads. Both buttons hand off to the wizard's OpenExportResult.
 */
using System;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using Devart.SytaTor;
using Devart.SytaTor.Wizards;

namespace DataImportWizards
{
	internal class DataExportFinishPage : Devart.Shell.Wizards.FinishPage
	{
		private DataExportOptionGroup optionGroup;
		private SimpleButton btOpenFile;
		private SimpleButton btOpenFolder;


		public DataExportFinishPage(Devart.Shell.IWizard wizard) : base(wizard)
		{
			// Read before InitializeComponent. LoadStateInternal needs it for the log file
			// settings.
			this.optionGroup = (DataExportOptionGroup)wizard.GetProperty("OptionGroup");
			this.InitializeComponent();
			this.LocalizeComponent();
		}

		protected override void LoadStateInternal(bool restored)
		{
			// The base call runs first, so the values set below override whatever it set.
			base.LoadStateInternal(restored);

			this.OpenLogFileButtonEnabled = this.optionGroup.WriteLog;
			this.LogFilePath = optionGroup.LogFileName;

			// The wizard property must hold a boxed bool, since this cast unboxes it.
			this.btOpenFile.Enabled = (bool)Wizard.GetProperty("WizardPropertyExportFileOpenEnabled");
			this.lbOpenDescription.Visible = false;

			// The folder button appears only when the export supports opening a result, and it is
			// enabled only after a successful run.
			this.btOpenFolder.Enabled = ((DataExportWizard) this.Wizard).IsExecutionSuccessful();
			this.btOpenFolder.Visible = ((DataExportWizard) this.Wizard).SupportsOpenResult();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btOpenFile = new DevExpress.XtraEditors.SimpleButton();
			this.btOpenFolder = new DevExpress.XtraEditors.SimpleButton();
			this.tlPageLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// btOpenFile
			// 
			this.btOpenFile.Location = new System.Drawing.Point(40, 144);
			this.btOpenFile.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.btOpenFile.Name = "btOpenFile";
			this.btOpenFile.Size = new System.Drawing.Size(125, 23);
			this.btOpenFile.TabIndex = 2;
			this.btOpenFile.Text = "Open &result file...";
			this.btOpenFile.Visible = true;
			this.btOpenFile.Click += new System.EventHandler(this.OnOpenFileClick);
			// 
			// btOpenFolder
			// 
			this.btOpenFolder.Location = new System.Drawing.Point(40, 144);
			this.btOpenFolder.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.btOpenFolder.Name = "btOpenFolder";
			this.btOpenFolder.Size = new System.Drawing.Size(125, 23);
			this.btOpenFolder.TabIndex = 4;
			this.btOpenFolder.Text = "Open result fol&der...";
			this.btOpenFolder.Visible = true;
			this.btOpenFolder.Click += new System.EventHandler(this.OnOpenFolderClick);
			// 
			// btRepeat
			// 
			this.btRepeat.Margin = new System.Windows.Forms.Padding(0, 24, 0, 0);
			// 
			// tlPageLayout
			// 
			this.tlPageLayout.Controls.Remove(this.chkOpen);
			this.tlPageLayout.Controls.Add(this.btOpenFile, 1, 3);
			this.tlPageLayout.Controls.Add(this.lbOpenDescription, 1, 4);
			this.tlPageLayout.Controls.Add(this.btOpenFolder, 1, 5);
			this.tlPageLayout.Controls.Add(this.btRepeat, 1, 6);
			// 
			// DataExportFinishPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "DataExportFinishPage";
			this.tlPageLayout.ResumeLayout(false);
			this.tlPageLayout.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		private void LocalizeComponent()
		{
			this.btOpenFile.Text = Devart.SytaTor.DataExportImportRes.DataExportFinishPage_btOpenFile_Text;
			this.btOpenFolder.Text = Devart.SytaTor.DataExportImportRes.DataExportFinishPage_btOpenFolder_Text;
		}
		/// <summary>
		/// Passes false to open the folder, while OnOpenFileClick passes true to open the file
		/// itself.
		/// </summary>
		private void OnOpenFolderClick(object sender, EventArgs e)
		{
			((DataExportWizard) this.Wizard).OpenExportResult(false);
		}

		private void OnOpenFileClick(object sender, EventArgs e)
		{
			((DataExportWizard) this.Wizard).OpenExportResult(true);
		}
	}
}
