namespace Devart.SytaTor.Wizards
{
    internal partial class GoogleSheetsExportOptionsView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        // Required method for Designer support - do not modify
        // the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.lcOptions = new DevExpress.XtraLayout.LayoutControl();
            this.chkAppendHeaders = new DevExpress.XtraEditors.CheckEdit();
            this.cbSheet = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.edStartCell = new DevExpress.XtraEditors.TextEdit();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.lciStartCell = new DevExpress.XtraLayout.LayoutControlItem();
            this.lciSheet = new DevExpress.XtraLayout.LayoutControlItem();
            this.lciAppendHeaders = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.lcOptions)).BeginInit();
            this.lcOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkAppendHeaders.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAppendHeaders)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSheet.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSheet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edStartCell.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edStartCell)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciStartCell)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciSheet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciAppendHeaders)).BeginInit();
            this.SuspendLayout();
            // 
            // lcOptions
            // 
            this.lcOptions.AutoSize = true;
            this.lcOptions.Controls.Add(this.chkAppendHeaders);
            this.lcOptions.Controls.Add(this.cbSheet);
            this.lcOptions.Controls.Add(this.edStartCell);
            this.lcOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.lcOptions.Location = new System.Drawing.Point(0, 0);
            this.lcOptions.Name = "lcOptions";
            this.lcOptions.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(406, 203, 955, 720);
            this.lcOptions.Root = this.Root;
            this.lcOptions.Size = new System.Drawing.Size(182, 115);
            this.lcOptions.TabIndex = 0;
            this.lcOptions.Text = "layoutControl1";
            // 
            // chkAppendHeaders
            // 
            this.chkAppendHeaders.Location = new System.Drawing.Point(0, 96);
            this.chkAppendHeaders.Name = "chkAppendHeaders";
            this.chkAppendHeaders.Properties.Caption = "Show a table &header";
            this.chkAppendHeaders.Size = new System.Drawing.Size(182, 19);
            this.chkAppendHeaders.StyleController = this.lcOptions;
            this.chkAppendHeaders.TabIndex = 6;
            // 
            // cbSheet
            // 
            this.cbSheet.Location = new System.Drawing.Point(0, 65);
            this.cbSheet.MinimumSize = new System.Drawing.Size(120, 23);
            this.cbSheet.Name = "cbSheet";
            this.cbSheet.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbSheet.Size = new System.Drawing.Size(182, 23);
            this.cbSheet.StyleController = this.lcOptions;
            this.cbSheet.TabIndex = 5;
            // 
            // edStartCell
            // 
            this.edStartCell.Location = new System.Drawing.Point(0, 17);
            this.edStartCell.MinimumSize = new System.Drawing.Size(120, 23);
            this.edStartCell.Name = "edStartCell";
            this.edStartCell.Size = new System.Drawing.Size(182, 20);
            this.edStartCell.StyleController = this.lcOptions;
            this.edStartCell.TabIndex = 4;
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.lciStartCell,
            this.lciSheet,
            this.lciAppendHeaders});
            this.Root.Location = new System.Drawing.Point(0, 0);
            this.Root.Name = "Root";
            this.Root.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.Root.Size = new System.Drawing.Size(182, 115);
            this.Root.TextVisible = false;
            // 
            // lciStartCell
            // 
            this.lciStartCell.Control = this.edStartCell;
            this.lciStartCell.Location = new System.Drawing.Point(0, 0);
            this.lciStartCell.Name = "lciStartCell";
            this.lciStartCell.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.lciStartCell.Size = new System.Drawing.Size(182, 40);
            this.lciStartCell.Text = "St&art Cell:";
            this.lciStartCell.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.lciStartCell.TextLocation = DevExpress.Utils.Locations.Top;
            this.lciStartCell.TextSize = new System.Drawing.Size(48, 13);
            this.lciStartCell.TextToControlDistance = 4;
            // 
            // lciSheet
            // 
            this.lciSheet.Control = this.cbSheet;
            this.lciSheet.Location = new System.Drawing.Point(0, 40);
            this.lciSheet.Name = "lciSheet";
            this.lciSheet.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.lciSheet.Size = new System.Drawing.Size(182, 48);
            this.lciSheet.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 8, 0);
            this.lciSheet.Text = "Shee&t:";
            this.lciSheet.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.lciSheet.TextLocation = DevExpress.Utils.Locations.Top;
            this.lciSheet.TextSize = new System.Drawing.Size(32, 13);
            this.lciSheet.TextToControlDistance = 4;
            // 
            // lciAppendHeaders
            // 
            this.lciAppendHeaders.Control = this.chkAppendHeaders;
            this.lciAppendHeaders.Location = new System.Drawing.Point(0, 88);
            this.lciAppendHeaders.Name = "lciAppendHeaders";
            this.lciAppendHeaders.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.lciAppendHeaders.Size = new System.Drawing.Size(182, 27);
            this.lciAppendHeaders.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 8, 0);
            this.lciAppendHeaders.TextSize = new System.Drawing.Size(0, 0);
            this.lciAppendHeaders.TextVisible = false;
            // 
            // GoogleSheetsExportOptionsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lcOptions);
            this.Name = "GoogleSheetsExportOptionsView";
            this.Size = new System.Drawing.Size(182, 146);
            ((System.ComponentModel.ISupportInitialize)(this.lcOptions)).EndInit();
            this.lcOptions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkAppendHeaders.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAppendHeaders)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSheet.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbSheet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edStartCell.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edStartCell)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciStartCell)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciSheet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lciAppendHeaders)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl lcOptions;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraEditors.TextEdit edStartCell;
        private DevExpress.XtraLayout.LayoutControlItem lciStartCell;
        private DevExpress.XtraEditors.ImageComboBoxEdit cbSheet;
        private DevExpress.XtraLayout.LayoutControlItem lciSheet;
        private DevExpress.XtraEditors.CheckEdit chkAppendHeaders;
        private DevExpress.XtraLayout.LayoutControlItem lciAppendHeaders;
    }
}
