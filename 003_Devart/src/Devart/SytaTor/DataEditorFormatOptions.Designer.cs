namespace Devart.SytaTor
{
    partial class DataEditorFormatOptions
    {
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.LabelControl lbDataType;
        private DevExpress.XtraEditors.ComboBoxEdit cbDataType;
        private DevExpress.XtraEditors.TextEdit edEditFormat;
        private DevExpress.XtraEditors.ListBoxControl lbxPredefinedFormats;
        private DevExpress.XtraEditors.LabelControl lbEditFormat;
        private DevExpress.XtraEditors.LabelControl lbPredefinedFormats;
        private DevExpress.XtraEditors.LabelControl lbTestInput;
        private DevExpress.XtraEditors.TextEdit edTestInput;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private DataEditorOptionGroup group;
        private bool PredefFormatstabPage_selectedIndexChangedDisabled = false;
        private DataTypeFormatInfo _selectedFormatInfo;

        private DevExpress.XtraEditors.LabelControl lbWarning;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lbDataType = new DevExpress.XtraEditors.LabelControl();
            this.cbDataType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lbEditFormat = new DevExpress.XtraEditors.LabelControl();
            this.edEditFormat = new DevExpress.XtraEditors.TextEdit();
            this.lbPredefinedFormats = new DevExpress.XtraEditors.LabelControl();
            this.lbxPredefinedFormats = new DevExpress.XtraEditors.ListBoxControl();
            this.lbTestInput = new DevExpress.XtraEditors.LabelControl();
            this.edTestInput = new DevExpress.XtraEditors.TextEdit();
            this.lbWarning = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbDataType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDataType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edEditFormat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edEditFormat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbxPredefinedFormats)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edTestInput.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edTestInput)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.Controls.Add(this.lbDataType, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.cbDataType, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.lbEditFormat, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.edEditFormat, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.lbPredefinedFormats, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.lbxPredefinedFormats, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.lbTestInput, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.edTestInput, 0, 5);
            this.tableLayoutPanel.Controls.Add(this.lbWarning, 0, 7);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 8;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(490, 292);
            this.tableLayoutPanel.TabIndex = 4;
            // 
            // lbDataType
            // 
            this.lbDataType.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbDataType.Location = new System.Drawing.Point(0, 0);
            this.lbDataType.Margin = new System.Windows.Forms.Padding(0, 0, 8, 4);
            this.lbDataType.Name = "lbDataType";
            this.lbDataType.Size = new System.Drawing.Size(52, 13);
            this.lbDataType.TabIndex = 2;
            this.lbDataType.Text = "&Data type:";
            // 
            // cbDataType
            // 
            this.cbDataType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDataType.Location = new System.Drawing.Point(0, 17);
            this.cbDataType.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
            this.cbDataType.Name = "cbDataType";
            this.cbDataType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbDataType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbDataType.Size = new System.Drawing.Size(241, 20);
            this.cbDataType.TabIndex = 3;
            this.cbDataType.SelectedIndexChanged += new System.EventHandler(this.cbDataType_SelectedIndexChanged);
            this.cbDataType.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.cbDataType_EditValueChanging);
            // 
            // lbEditFormat
            // 
            this.lbEditFormat.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbEditFormat.Location = new System.Drawing.Point(249, 0);
            this.lbEditFormat.Margin = new System.Windows.Forms.Padding(4, 0, 8, 4);
            this.lbEditFormat.Name = "lbEditFormat";
            this.lbEditFormat.Size = new System.Drawing.Size(57, 13);
            this.lbEditFormat.TabIndex = 4;
            this.lbEditFormat.Text = "&Edit format:";
            // 
            // edEditFormat
            // 
            this.edEditFormat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.edEditFormat.EditValue = "";
            this.edEditFormat.Location = new System.Drawing.Point(249, 17);
            this.edEditFormat.Margin = new System.Windows.Forms.Padding(4, 0, 0, 8);
            this.edEditFormat.Name = "edEditFormat";
            this.edEditFormat.Size = new System.Drawing.Size(241, 20);
            this.edEditFormat.TabIndex = 5;
            this.edEditFormat.TextChanged += new System.EventHandler(this.edEditFormat_TextChanged);
            // 
            // lbPredefinedFormats
            // 
            this.lbPredefinedFormats.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbPredefinedFormats.Location = new System.Drawing.Point(0, 45);
            this.lbPredefinedFormats.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.lbPredefinedFormats.Name = "lbPredefinedFormats";
            this.lbPredefinedFormats.Size = new System.Drawing.Size(96, 13);
            this.lbPredefinedFormats.TabIndex = 6;
            this.lbPredefinedFormats.Text = "&Predefined formats:";
            // 
            // lbxPredefinedFormats
            // 
            this.lbxPredefinedFormats.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel.SetColumnSpan(this.lbxPredefinedFormats, 2);
            this.lbxPredefinedFormats.Cursor = System.Windows.Forms.Cursors.Default;
            this.lbxPredefinedFormats.Location = new System.Drawing.Point(0, 62);
            this.lbxPredefinedFormats.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this.lbxPredefinedFormats.Name = "lbxPredefinedFormats";
            this.lbxPredefinedFormats.Size = new System.Drawing.Size(490, 80);
            this.lbxPredefinedFormats.TabIndex = 7;
            this.lbxPredefinedFormats.SelectedIndexChanged += new System.EventHandler(this.lbxPredefFormats_SelectedIndexChanged);
            // 
            // lbTestInput
            // 
            this.lbTestInput.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbTestInput.Location = new System.Drawing.Point(0, 150);
            this.lbTestInput.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.lbTestInput.Name = "lbTestInput";
            this.lbTestInput.Size = new System.Drawing.Size(54, 13);
            this.lbTestInput.TabIndex = 8;
            this.lbTestInput.Text = "&Test Input:";
            // 
            // edTestInput
            // 
            this.edTestInput.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.edTestInput.EditValue = new System.DateTime(2016, 12, 22, 12, 20, 59, 369);
            this.edTestInput.Location = new System.Drawing.Point(0, 167);
            this.edTestInput.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.edTestInput.Name = "edTestInput";
            this.edTestInput.Properties.Mask.BeepOnError = true;
            this.edTestInput.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTime;
            this.edTestInput.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.edTestInput.Size = new System.Drawing.Size(241, 20);
            this.edTestInput.TabIndex = 9;
            // 
            // lbWarning
            // 
            this.lbWarning.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbWarning.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.LeftBottom;
            this.lbWarning.Location = new System.Drawing.Point(0, 279);
            this.lbWarning.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.lbWarning.Name = "lbWarning";
            this.lbWarning.Size = new System.Drawing.Size(177, 13);
            this.lbWarning.TabIndex = 10;
            this.lbWarning.Text = "Note: Selected options will be applied after refreshing Data Editor.";
            // 
            // DataEditorFormatOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "DataEditorFormatOptions";
            this.Size = new System.Drawing.Size(490, 292);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbDataType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDataType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edEditFormat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edEditFormat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbxPredefinedFormats)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edTestInput.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edTestInput)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
