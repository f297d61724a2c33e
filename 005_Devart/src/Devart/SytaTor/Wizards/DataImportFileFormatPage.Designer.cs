namespace Devart.SytaTor.Wizards
{
	partial class DataImportFileFormatPage
	{
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lbFileName = new DevExpress.XtraEditors.LabelControl();
            this.cbFileName = new TextEditComboBox();
            this.lbGoogleSpreadsheetsUrl = new DevExpress.XtraEditors.LabelControl();
            this.edGoogleSpreadsheetsUrl = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFileName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFileName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edGoogleSpreadsheetsUrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edGoogleSpreadsheetsUrl.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lbFileName
            // 
            this.lbFileName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbFileName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbFileName.Location = new System.Drawing.Point(3, 366);
            this.lbFileName.Margin = new System.Windows.Forms.Padding(3, 11, 4, 0);
            this.lbFileName.Name = "lbFileName";
            this.lbFileName.Size = new System.Drawing.Size(49, 13);
            this.lbFileName.TabIndex = 3;
            this.lbFileName.Text = "&File name:";
            // 
            // cbFileName
            // 
            this.tlpLayout.SetColumnSpan(this.cbFileName, 2);
            this.cbFileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbFileName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis)});
            this.cbFileName.Location = new System.Drawing.Point(56, 362);
            this.cbFileName.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.cbFileName.Name = "cbFileName";
            this.cbFileName.Size = new System.Drawing.Size(472, 20);
            this.cbFileName.TabIndex = 4;
            this.cbFileName.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.cbFileName_Properties_ButtonClick);
            this.cbFileName.TextChanged += new System.EventHandler(this.cbFileName_TextChanged);
            // 
            // lbGoogleSpreadsheetsUrl
            // 
            this.lbGoogleSpreadsheetsUrl.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbGoogleSpreadsheetsUrl.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbGoogleSpreadsheetsUrl.Location = new System.Drawing.Point(50, 390);
            this.lbGoogleSpreadsheetsUrl.Margin = new System.Windows.Forms.Padding(3, 11, 4, 0);
            this.lbGoogleSpreadsheetsUrl.Name = "lbGoogleSpreadsheetsUrl";
            this.lbGoogleSpreadsheetsUrl.Size = new System.Drawing.Size(144, 13);
            this.lbGoogleSpreadsheetsUrl.TabIndex = 3;
            this.lbGoogleSpreadsheetsUrl.Text = "&Google Spreadsheet ID / URL:";
            // 
            // edGoogleSpreadsheetsUrl
            // 
            this.edGoogleSpreadsheetsUrl.Dock = System.Windows.Forms.DockStyle.Top;
            this.edGoogleSpreadsheetsUrl.Location = new System.Drawing.Point(34, 151);
            this.edGoogleSpreadsheetsUrl.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.edGoogleSpreadsheetsUrl.Name = "edGoogleSpreadsheetsUrl";
            this.edGoogleSpreadsheetsUrl.Size = new System.Drawing.Size(583, 20);
            this.edGoogleSpreadsheetsUrl.TabIndex = 4;
            this.edGoogleSpreadsheetsUrl.TextChanged += new System.EventHandler(this.edSpreadsheetsUrl_TextChanged);
            // 
            // tlpLayout
            // 
            this.tlpLayout.Controls.Add(this.cbFileName, 1, 2);
            this.tlpLayout.Controls.Add(this.lbFileName, 0, 2);
            this.tlpLayout.Controls.Add(this.lbGoogleSpreadsheetsUrl, 0, 3);
            this.tlpLayout.Controls.Add(this.edGoogleSpreadsheetsUrl, 1, 3);
            // 
            // DataImportFileFormatPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "DataImportFileFormatPage";
            this.Size = new System.Drawing.Size(617, 403);
            ((System.ComponentModel.ISupportInitialize)(this.cbFileName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFileName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edGoogleSpreadsheetsUrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edGoogleSpreadsheetsUrl.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

		#endregion
		private DevExpress.XtraEditors.LabelControl lbFileName;
        private TextEditComboBox cbFileName;
        private DevExpress.XtraEditors.LabelControl lbGoogleSpreadsheetsUrl;
        private DevExpress.XtraEditors.TextEdit edGoogleSpreadsheetsUrl;
	}
}
