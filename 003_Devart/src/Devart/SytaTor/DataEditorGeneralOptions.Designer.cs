namespace Devart.SytaTor
{
	partial class DataEditorGeneralOptions
	{
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.lbSettings = new DevExpress.XtraEditors.LabelControl();
			this.chkBestFitColumns = new DevExpress.XtraEditors.CheckEdit();
			this.chkAutoSearchMode = new DevExpress.XtraEditors.CheckEdit();
			this.chkShowNumbersInIndicator = new DevExpress.XtraEditors.CheckEdit();
			this.chkUsePaginalMode = new DevExpress.XtraEditors.CheckEdit();
			this.edPageSize = new DevExpress.XtraEditors.TextEdit();
			this.lbPageSize = new DevExpress.XtraEditors.LabelControl();
			this.tlpPageSize = new System.Windows.Forms.TableLayoutPanel();

			this.lbAllowDataEditing = new DevExpress.XtraEditors.LabelControl();
			this.rbEditable = new DevExpress.XtraEditors.CheckEdit();
			this.rbReadOnly = new DevExpress.XtraEditors.CheckEdit();
			this.rbAsk = new DevExpress.XtraEditors.CheckEdit();

			((System.ComponentModel.ISupportInitialize)(this.chkBestFitColumns)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkBestFitColumns.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkAutoSearchMode)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkAutoSearchMode.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkShowNumbersInIndicator)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkShowNumbersInIndicator.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkUsePaginalMode)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkUsePaginalMode.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edPageSize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edPageSize.Properties)).BeginInit();
			this.tlpPageSize.SuspendLayout();
			this.tableLayoutPanel.SuspendLayout();

			((System.ComponentModel.ISupportInitialize)(this.rbEditable)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbEditable.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbReadOnly)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbReadOnly.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbAsk)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rbAsk.Properties)).BeginInit();

			this.SuspendLayout();
			// 
			// lbSettings
			// 
			this.lbSettings.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lbSettings.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lbSettings.Appearance.Options.UseFont = true;
			this.lbSettings.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbSettings.LineLocation = DevExpress.XtraEditors.LineLocation.Bottom;
			this.lbSettings.LineVisible = true;
			this.lbSettings.Location = new System.Drawing.Point(0, 0);
			this.lbSettings.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.lbSettings.Name = "lbSettings";
			this.lbSettings.Size = new System.Drawing.Size(605, 13);
			this.lbSettings.TabIndex = 2;
			this.lbSettings.Text = "Settings";
			// 
			// chkBestFitColumns
			// 
			this.chkBestFitColumns.Location = new System.Drawing.Point(8, 21);
			this.chkBestFitColumns.Margin = new System.Windows.Forms.Padding(8, 0, 8, 4);
			this.chkBestFitColumns.Name = "chkBestFitColumns";
			this.chkBestFitColumns.Properties.AutoWidth = true;
			this.chkBestFitColumns.Properties.Caption = "Aut&omatically adjust column width";
			this.chkBestFitColumns.Size = new System.Drawing.Size(184, 19);
			this.chkBestFitColumns.TabIndex = 7;
			// 
			// chkAutoSearchMode
			// 
			this.chkAutoSearchMode.Location = new System.Drawing.Point(8, 91);
			this.chkAutoSearchMode.Margin = new System.Windows.Forms.Padding(8, 0, 8, 4);
			this.chkAutoSearchMode.Name = "chkAutoSearchMode";
			this.chkAutoSearchMode.Properties.AutoWidth = true;
			this.chkAutoSearchMode.Properties.Caption = "&Use auto-search mode by default";
			this.chkAutoSearchMode.Size = new System.Drawing.Size(182, 19);
			this.chkAutoSearchMode.TabIndex = 13;
			// 
			// chkShowNumbersInIndicator
			// 
			this.chkShowNumbersInIndicator.Location = new System.Drawing.Point(8, 114);
			this.chkShowNumbersInIndicator.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
			this.chkShowNumbersInIndicator.Name = "chkShowNumbersInIndicator";
			this.chkShowNumbersInIndicator.Properties.AutoWidth = true;
			this.chkShowNumbersInIndicator.Properties.Caption = "Show row &numbers";
			this.chkShowNumbersInIndicator.Size = new System.Drawing.Size(113, 19);
			this.chkShowNumbersInIndicator.TabIndex = 15;
			// 
			// chkUsePaginalMode
			// 
			this.chkUsePaginalMode.Location = new System.Drawing.Point(8, 44);
			this.chkUsePaginalMode.Margin = new System.Windows.Forms.Padding(8, 0, 8, 4);
			this.chkUsePaginalMode.Name = "chkUsePaginalMode";
			this.chkUsePaginalMode.Properties.AutoWidth = true;
			this.chkUsePaginalMode.Properties.Caption = "Use &paginal mode by default";
			this.chkUsePaginalMode.Size = new System.Drawing.Size(158, 19);
			this.chkUsePaginalMode.TabIndex = 10;
			// 
			// edPageSize
			// 
			this.edPageSize.Location = new System.Drawing.Point(86, 0);
			this.edPageSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.edPageSize.Name = "edPageSize";
			this.edPageSize.Size = new System.Drawing.Size(60, 20);
			this.edPageSize.TabIndex = 12;
			// 
			// lbPageSize
			// 
			this.lbPageSize.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbPageSize.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.lbPageSize.Location = new System.Drawing.Point(0, 3);
			this.lbPageSize.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
			this.lbPageSize.Name = "lbPageSize";
			this.lbPageSize.Size = new System.Drawing.Size(78, 13);
			this.lbPageSize.TabIndex = 11;
			this.lbPageSize.Text = "&Initial page size:";
			// 
			// tlpPageSize
			// 
			this.tlpPageSize.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.tlpPageSize.AutoSize = true;
			this.tlpPageSize.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tlpPageSize.ColumnCount = 2;
			this.tlpPageSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpPageSize.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpPageSize.Controls.Add(this.lbPageSize, 0, 0);
			this.tlpPageSize.Controls.Add(this.edPageSize, 1, 0);
			this.tlpPageSize.Location = new System.Drawing.Point(24, 67);
			this.tlpPageSize.Margin = new System.Windows.Forms.Padding(24, 0, 0, 4);
			this.tlpPageSize.Name = "tlpPageSize";
			this.tlpPageSize.RowCount = 1;
			this.tlpPageSize.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpPageSize.Size = new System.Drawing.Size(581, 20);
			this.tlpPageSize.TabIndex = 11;
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add(this.lbSettings, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.chkBestFitColumns, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.chkUsePaginalMode, 0, 2);
			this.tableLayoutPanel.Controls.Add(this.tlpPageSize, 0, 3);
			this.tableLayoutPanel.Controls.Add(this.chkAutoSearchMode, 0, 4);
			this.tableLayoutPanel.Controls.Add(this.chkShowNumbersInIndicator, 0, 5);

			this.tableLayoutPanel.Controls.Add(this.lbAllowDataEditing, 0, 6);
			this.tableLayoutPanel.Controls.Add(this.rbEditable, 0, 7);
			this.tableLayoutPanel.Controls.Add(this.rbReadOnly, 0, 8);
			this.tableLayoutPanel.Controls.Add(this.rbAsk, 0, 9);

			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 10;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel.Size = new System.Drawing.Size(605, 329);
			this.tableLayoutPanel.TabIndex = 4;
			// 
			// lbAllowDataEditing
			// 
			this.lbAllowDataEditing.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lbAllowDataEditing.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lbAllowDataEditing.Appearance.Options.UseFont = true;
			this.lbAllowDataEditing.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbAllowDataEditing.LineLocation = DevExpress.XtraEditors.LineLocation.Bottom;
			this.lbAllowDataEditing.LineVisible = true;
			this.lbAllowDataEditing.Location = new System.Drawing.Point(0, 149);
			this.lbAllowDataEditing.Margin = new System.Windows.Forms.Padding(0, 16, 0, 8);
			this.lbAllowDataEditing.Name = "lbAllowDataEditing";
			this.lbAllowDataEditing.Size = new System.Drawing.Size(605, 13);
			this.lbAllowDataEditing.TabIndex = 16;
			this.lbAllowDataEditing.Text = "Data Editing";
			// 
			// rbEditable
			// 
			this.rbEditable.Location = new System.Drawing.Point(8, 170);
			this.rbEditable.Margin = new System.Windows.Forms.Padding(8, 0, 8, 4);
			this.rbEditable.Name = "rbEditable";
			this.rbEditable.Properties.AutoWidth = true;
			this.rbEditable.Properties.Caption = "Open Data Editor in the &editing mode";
			this.rbEditable.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.rbEditable.Properties.RadioGroupIndex = 0;
			this.rbEditable.Size = new System.Drawing.Size(199, 19);
			this.rbEditable.TabIndex = 17;
			this.rbEditable.TabStop = false;
			// 
			// rbReadOnly
			// 
			this.rbReadOnly.Location = new System.Drawing.Point(8, 193);
			this.rbReadOnly.Margin = new System.Windows.Forms.Padding(8, 0, 8, 4);
			this.rbReadOnly.Name = "rbReadOnly";
			this.rbReadOnly.Properties.AutoWidth = true;
			this.rbReadOnly.Properties.Caption = "Open Data Editor in the &read-only mode";
			this.rbReadOnly.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.rbReadOnly.Properties.RadioGroupIndex = 0;
			this.rbReadOnly.Size = new System.Drawing.Size(213, 19);
			this.rbReadOnly.TabIndex = 18;
			this.rbReadOnly.TabStop = false;
			// 
			// rbAsk
			// 
			this.rbAsk.EditValue = true;
			this.rbAsk.Location = new System.Drawing.Point(8, 216);
			this.rbAsk.Margin = new System.Windows.Forms.Padding(8, 0, 8, 4);
			this.rbAsk.Name = "rbAsk";
			this.rbAsk.Properties.AutoWidth = true;
			this.rbAsk.Properties.Caption = "&Show a dialog window to choose a mode";
			this.rbAsk.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
			this.rbAsk.Properties.RadioGroupIndex = 0;
			this.rbAsk.Size = new System.Drawing.Size(215, 19);
			this.rbAsk.TabIndex = 19;
			// 
			// DataEditorGeneralOptions
			// 
			this.Controls.Add(this.tableLayoutPanel);
			this.Name = "DataEditorGeneralOptions";
			this.Size = new System.Drawing.Size(605, 329);
			((System.ComponentModel.ISupportInitialize)(this.chkBestFitColumns.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkBestFitColumns)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkAutoSearchMode.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkAutoSearchMode)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkShowNumbersInIndicator.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkShowNumbersInIndicator)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkUsePaginalMode.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkUsePaginalMode)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edPageSize.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edPageSize)).EndInit();
			this.tlpPageSize.ResumeLayout(false);
			this.tlpPageSize.PerformLayout();
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();

			((System.ComponentModel.ISupportInitialize)(this.rbEditable.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbEditable)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbReadOnly.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbReadOnly)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbAsk.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rbAsk)).EndInit();

			this.ResumeLayout(false);
		}
		#endregion

		private void DataEditorGeneralOptions_load()
		{
			this.lbSettings.Text = DataEditorRes.DataEditorGeneralOptions_lbSettings_Text;
			this.lbPageSize.Text = DataEditorRes.DataEditorGeneralOptions_lbPageSize_Text;
			this.chkBestFitColumns.Properties.Caption = DataEditorRes.DataEditorGeneralOptions_chkBestFitColumns_Properties_Caption;
			this.chkAutoSearchMode.Properties.Caption = DataEditorRes.DataEditorGeneralOptions_chkAutoSearchMode_Properties_Caption;
			this.chkShowNumbersInIndicator.Properties.Caption = DataEditorRes.DataEditorGeneralOptions_chkShowNumbersInIndicator_Properties_Caption;
			this.chkUsePaginalMode.Properties.Caption = DataEditorRes.DataEditorGeneralOptions_chkUsePaginalMode_Properties_Caption;

			this.lbAllowDataEditing.Text = DataEditorRes.DataEditorGeneralOptions_lbAllowDataEditing_Text;
			this.rbEditable.Properties.Caption = DataEditorRes.DataEditorGeneralOptions_rbEditable_Properties_Caption;
			this.rbReadOnly.Properties.Caption = DataEditorRes.DataEditorGeneralOptions_rbReadOnly_Properties_Caption;
			this.rbAsk.Properties.Caption = DataEditorRes.DataEditorGeneralOptions_rbAsk_Properties_Caption;
		}

		private DevExpress.XtraEditors.LabelControl lbSettings;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private DevExpress.XtraEditors.LabelControl lbPageSize;
		private DevExpress.XtraEditors.CheckEdit chkBestFitColumns;
		private DevExpress.XtraEditors.CheckEdit chkAutoSearchMode;
		private DevExpress.XtraEditors.CheckEdit chkShowNumbersInIndicator;
		private DevExpress.XtraEditors.TextEdit edPageSize;
		private System.Windows.Forms.TableLayoutPanel tlpPageSize;
		private DevExpress.XtraEditors.CheckEdit chkUsePaginalMode;

		private DevExpress.XtraEditors.LabelControl lbAllowDataEditing;
		private DevExpress.XtraEditors.CheckEdit rbEditable;
		private DevExpress.XtraEditors.CheckEdit rbReadOnly;
		private DevExpress.XtraEditors.CheckEdit rbAsk;
	}
}
