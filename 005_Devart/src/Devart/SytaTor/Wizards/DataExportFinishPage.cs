/*
 * Finish page of the data export wizard that replaces the base page's open check box with two
 * buttons, one for the exported file and one for its folder. Both buttons call the wizard's
 * OpenResults, with true for the file and false for the folder. Each state load refreshes the log
 * settings from the option group read in the constructor and sets button availability from wizard
 * properties.
 */
using System;
using System.Windows.Forms;
using Devart.Shell.Wizards;
using Devart.Shell;
using Devart.SytaTor;
using Devart.Shell.Controls;
using DevExpress.XtraEditors;

namespace Devart.SytaTor.Wizards
{
  internal class DataExportFinishPage : FinishPage
  {
    private DataExportOptionGroup group;
    private SimpleButton btOpenFile;
    private SimpleButton btOpenFolder;

    public DataExportFinishPage(Devart.Shell.IWizard wizard)
      : base(wizard)
    {
      group = (DataExportOptionGroup) Wizard.GetProperty("OptionGroup");

      InitializeComponent();
      InitializeControls();
    }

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
        this.btOpenFile.Click += new System.EventHandler(OpenResultFile);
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
        this.btOpenFolder.Click += new System.EventHandler(this.OpenResultFolder);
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

    private void InitializeControls()
    {
      btOpenFile.Text = Devart.SytaTor.DataExportImportRes.DataExportFinishPage_btOpenFile_Text;
      btOpenFolder.Text = Devart.SytaTor.DataExportImportRes.DataExportFinishPage_btOpenFolder_Text;
    }

    /// <summary>
    /// The base load runs first, so the log button state and description visibility set here
    /// override whatever it set. The folder button's visibility and its enabled state come from two
    /// separate wizard flags.
    /// </summary>
    protected override void LoadStateInternal(bool reload)
    {
      base.LoadStateInternal(reload);
      OpenLogFileButtonEnabled = group.WriteLog;
      LogFilePath = group.LogFileName;
      this.btOpenFile.Enabled = (bool) Wizard.GetProperty("WizardPropertyExportFileOpenEnabled");
      this.lbOpenDescription.Visible = false;
      this.btOpenFolder.Enabled = ((DataExportWizard) Wizard).IsShowExportFolderEnabled;
      this.btOpenFolder.Visible = ((DataExportWizard) Wizard).IsShowExportFolderSupported;
    }
    private void OpenResultFolder(object sender, System.EventArgs e)
    {
      ((DataExportWizard) Wizard).OpenResults(false);
    }

    private void OpenResultFile(object sender, System.EventArgs e)
    {
      ((DataExportWizard) Wizard).OpenResults(true);
    }
  }
}
