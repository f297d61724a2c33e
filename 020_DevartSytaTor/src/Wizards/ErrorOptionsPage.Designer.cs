namespace Devart.SytaTor.Wizards
{
  partial class ErrorOptionsPage
  {
    private System.Windows.Forms.TableLayoutPanel tlpLayout;
    private DevExpress.XtraEditors.CheckEdit rbErrorPromt;
    private DevExpress.XtraEditors.CheckEdit rbErrorIgnore;
    private DevExpress.XtraEditors.CheckEdit rbErrorAbort;
    private DevExpress.XtraEditors.CheckEdit chkWriteLog;
    private DevExpress.XtraEditors.LabelControl lbLogFile;
    private DevExpress.XtraEditors.ButtonEdit edLogFile;
    private DevExpress.XtraEditors.LabelControl lbErrorsHandling;
    private DevExpress.XtraEditors.LabelControl lbLogSettings;

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
      this.lbErrorsHandling = new DevExpress.XtraEditors.LabelControl();
      this.rbErrorPromt = new DevExpress.XtraEditors.CheckEdit();
      this.rbErrorIgnore = new DevExpress.XtraEditors.CheckEdit();
      this.rbErrorAbort = new DevExpress.XtraEditors.CheckEdit();
      this.lbLogSettings = new DevExpress.XtraEditors.LabelControl();
      this.chkWriteLog = new DevExpress.XtraEditors.CheckEdit();
      this.lbLogFile = new DevExpress.XtraEditors.LabelControl();
      this.edLogFile = new DevExpress.XtraEditors.ButtonEdit();
      this.tlpLayout.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.rbErrorPromt)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbErrorPromt.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbErrorIgnore)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbErrorIgnore.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbErrorAbort)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbErrorAbort.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkWriteLog)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkWriteLog.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edLogFile)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edLogFile.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // tlpLayout
      // 
      this.tlpLayout.ColumnCount = 2;
      this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpLayout.Controls.Add(this.lbErrorsHandling, 0, 0);
      this.tlpLayout.Controls.Add(this.rbErrorPromt, 0, 1);
      this.tlpLayout.Controls.Add(this.rbErrorIgnore, 0, 2);
      this.tlpLayout.Controls.Add(this.rbErrorAbort, 0, 3);
      this.tlpLayout.Controls.Add(this.lbLogSettings, 0, 4);
      this.tlpLayout.Controls.Add(this.chkWriteLog, 0, 5);
      this.tlpLayout.Controls.Add(this.lbLogFile, 0, 6);
      this.tlpLayout.Controls.Add(this.edLogFile, 1, 6);
      this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tlpLayout.Location = new System.Drawing.Point(0, 0);
      this.tlpLayout.Name = "tlpLayout";
      this.tlpLayout.Padding = new System.Windows.Forms.Padding(8);
      this.tlpLayout.RowCount = 8;
      this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpLayout.Size = new System.Drawing.Size(488, 270);
      this.tlpLayout.TabIndex = 0;
      // 
      // lbErrorsHandling
      // 
      this.lbErrorsHandling.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lbErrorsHandling.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
      this.tlpLayout.SetColumnSpan(this.lbErrorsHandling, 2);
      this.lbErrorsHandling.LineVisible = true;
      this.lbErrorsHandling.Location = new System.Drawing.Point(8, 8);
      this.lbErrorsHandling.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
      this.lbErrorsHandling.Name = "lbErrorsHandling";
      this.lbErrorsHandling.Size = new System.Drawing.Size(472, 14);
      this.lbErrorsHandling.TabIndex = 8;
      this.lbErrorsHandling.Text = "Errors handling";
      // 
      // rbErrorPromt
      // 
      this.tlpLayout.SetColumnSpan(this.rbErrorPromt, 2);
      this.rbErrorPromt.Location = new System.Drawing.Point(24, 30);
      this.rbErrorPromt.Margin = new System.Windows.Forms.Padding(16, 0, 0, 8);
      this.rbErrorPromt.Name = "rbErrorPromt";
      this.rbErrorPromt.Properties.AutoWidth = true;
      this.rbErrorPromt.Properties.Caption = "&Prompt a user for an action";
      this.rbErrorPromt.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      this.rbErrorPromt.Properties.RadioGroupIndex = 0;
      this.rbErrorPromt.Size = new System.Drawing.Size(153, 19);
      this.rbErrorPromt.TabIndex = 0;
      this.rbErrorPromt.TabStop = false;
      // 
      // rbErrorIgnore
      // 
      this.tlpLayout.SetColumnSpan(this.rbErrorIgnore, 2);
      this.rbErrorIgnore.Location = new System.Drawing.Point(24, 57);
      this.rbErrorIgnore.Margin = new System.Windows.Forms.Padding(16, 0, 0, 8);
      this.rbErrorIgnore.Name = "rbErrorIgnore";
      this.rbErrorIgnore.Properties.AutoWidth = true;
      this.rbErrorIgnore.Properties.Caption = "&Ignore all errors";
      this.rbErrorIgnore.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      this.rbErrorIgnore.Properties.RadioGroupIndex = 0;
      this.rbErrorIgnore.Size = new System.Drawing.Size(99, 19);
      this.rbErrorIgnore.TabIndex = 1;
      this.rbErrorIgnore.TabStop = false;
      // 
      // rbErrorAbort
      // 
      this.tlpLayout.SetColumnSpan(this.rbErrorAbort, 2);
      this.rbErrorAbort.Location = new System.Drawing.Point(24, 84);
      this.rbErrorAbort.Margin = new System.Windows.Forms.Padding(16, 0, 0, 8);
      this.rbErrorAbort.Name = "rbErrorAbort";
      this.rbErrorAbort.Properties.AutoWidth = true;
      this.rbErrorAbort.Properties.Caption = "&Abort at the first error";
      this.rbErrorAbort.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      this.rbErrorAbort.Properties.RadioGroupIndex = 0;
      this.rbErrorAbort.Size = new System.Drawing.Size(130, 19);
      this.rbErrorAbort.TabIndex = 2;
      this.rbErrorAbort.TabStop = false;
      // 
      // lbLogSettings
      // 
      this.lbLogSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lbLogSettings.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
      this.tlpLayout.SetColumnSpan(this.lbLogSettings, 2);
      this.lbLogSettings.LineVisible = true;
      this.lbLogSettings.Location = new System.Drawing.Point(8, 111);
      this.lbLogSettings.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
      this.lbLogSettings.Name = "lbLogSettings";
      this.lbLogSettings.Size = new System.Drawing.Size(472, 14);
      this.lbLogSettings.TabIndex = 10;
      this.lbLogSettings.Text = "Log settings";
      // 
      // chkWriteLog
      // 
      this.tlpLayout.SetColumnSpan(this.chkWriteLog, 2);
      this.chkWriteLog.Location = new System.Drawing.Point(24, 133);
      this.chkWriteLog.Margin = new System.Windows.Forms.Padding(16, 0, 0, 8);
      this.chkWriteLog.Name = "chkWriteLog";
      this.chkWriteLog.Properties.AutoWidth = true;
      this.chkWriteLog.Properties.Caption = "&Write a report to a log file";
      this.chkWriteLog.Size = new System.Drawing.Size(146, 19);
      this.chkWriteLog.TabIndex = 3;
      this.chkWriteLog.CheckedChanged += new System.EventHandler(this.chkWriteLog_CheckedChanged);
      // 
      // lbLogFile
      // 
      this.lbLogFile.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.lbLogFile.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
      this.lbLogFile.Location = new System.Drawing.Point(40, 163);
      this.lbLogFile.Margin = new System.Windows.Forms.Padding(32, 0, 4, 8);
      this.lbLogFile.Name = "lbLogFile";
      this.lbLogFile.Size = new System.Drawing.Size(38, 13);
      this.lbLogFile.TabIndex = 4;
      this.lbLogFile.Text = "&Log file:";
      // 
      // edLogFile
      // 
      this.edLogFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
      this.edLogFile.Location = new System.Drawing.Point(82, 160);
      this.edLogFile.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
      this.edLogFile.Name = "edLogFile";
      this.edLogFile.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edLogFile.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.edLogFile_ButtonClick);
      this.edLogFile.Size = new System.Drawing.Size(398, 20);
      this.edLogFile.TabIndex = 5;
      // 
      // ErrorOptionsPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tlpLayout);
      this.Location = new System.Drawing.Point(0, 0);
      this.Name = "ErrorOptionsPage";
      this.tlpLayout.ResumeLayout(false);
      this.tlpLayout.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.rbErrorPromt.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbErrorPromt)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbErrorIgnore.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbErrorIgnore)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbErrorAbort.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbErrorAbort)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkWriteLog.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkWriteLog)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edLogFile.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edLogFile)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

  }
}
