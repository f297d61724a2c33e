	/*
	 * Builds the table-style options page: a checkable header group, a rows group and a borders
	 * group, with a preview group spanning both columns, all inside one table layout. The color
	 * editors, font buttons, header check box and width spinner are wired to handlers in the other
	 * partial part, which push each change into the preview control. InitStrings then overwrites
	 * the designer captions with resource strings, so the constructor must call it after
	 * InitializeComponent.
	 */
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Drawing;
	using Devart.Shell.Controls;
	using Devart.Shell.Wizards;

	namespace Devart.SytaTor.Wizards
	{
		partial class GraphicsBaseOptionsPage
		{
			protected System.Windows.Forms.TableLayoutPanel tlpLayout;
			protected System.Windows.Forms.TableLayoutPanel borderGroupLayout;
			protected System.Windows.Forms.TableLayoutPanel tlpHeader;
			protected System.Windows.Forms.TableLayoutPanel tlpRows;
			protected DevExpress.XtraEditors.GroupControl gbBorders;
			protected DevExpress.XtraEditors.LabelControl lbBorderWidth;
			protected TablePreviewControl tablePreview;
			public Devart.Shell.Controls.CheckGroupControl gbHeader;
			private DevExpress.XtraEditors.GroupControl gbPreview;
			private DevExpress.XtraEditors.GroupControl gbRows;
			private DevExpress.XtraEditors.LabelControl lbHeaderTextColor;
			private DevExpress.XtraEditors.LabelControl lbHeaderBackColor;
			/// <summary>
			/// The Tag holds the Font that ShowFont displayed; SaveTableStyle casts Tag back, so
			/// this label must be filled before saving.
			/// </summary>
			private DevExpress.XtraEditors.LabelControl lbHeaderFont;
			private DevExpress.XtraEditors.LabelControl lbRowFont;
			private DevExpress.XtraEditors.LabelControl lbRowAltTextColor;
			private DevExpress.XtraEditors.LabelControl lbRowTextColor;
			private DevExpress.XtraEditors.LabelControl lbRowAltBackColor;
			private DevExpress.XtraEditors.LabelControl lbRowBackColor;
			private DevExpress.XtraEditors.ColorEdit cbHeaderBackColor;
			private DevExpress.XtraEditors.ColorEdit cbHeaderTextColor;
			private DevExpress.XtraEditors.ColorEdit cbRowBackColor;
			private DevExpress.XtraEditors.ColorEdit cbRowTextColor;
			private DevExpress.XtraEditors.ColorEdit cbRowAltBackColor;
			private DevExpress.XtraEditors.ColorEdit cbRowAltTextColor;
			private DevExpress.XtraEditors.SimpleButton btRowFont;
			/// <summary>
			/// Integer spinner limited to 1 through 3, starting at 1; its value is cast to int for
			/// the preview border width.
			/// </summary>
			protected DevExpress.XtraEditors.SpinEdit edBorderWidth;
			protected DevExpress.XtraEditors.ColorEdit cbBorderColor;
			private DevExpress.XtraEditors.LabelControl lbBorderColor;
			private DevExpress.XtraEditors.SimpleButton btHeaderFont;

			/// <summary>
			/// Each BeginInit and SuspendLayout at the start is paired with an EndInit or
			/// ResumeLayout at the end, so a control added or removed must be changed in both
			/// places. The six color editors share one ColorChanged handler and both font buttons
			/// share one Click handler, which tell the sender apart by reference.
			/// </summary>
			private void InitializeComponent()
			{
				this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
				this.gbHeader = new Devart.Shell.Controls.CheckGroupControl();
				this.tlpHeader = new System.Windows.Forms.TableLayoutPanel();
				this.lbHeaderTextColor = new DevExpress.XtraEditors.LabelControl();
				this.cbHeaderTextColor = new DevExpress.XtraEditors.ColorEdit();
				this.lbHeaderBackColor = new DevExpress.XtraEditors.LabelControl();
				this.cbHeaderBackColor = new DevExpress.XtraEditors.ColorEdit();
				this.btHeaderFont = new DevExpress.XtraEditors.SimpleButton();
				this.lbHeaderFont = new DevExpress.XtraEditors.LabelControl();
				this.gbPreview = new DevExpress.XtraEditors.GroupControl();
				this.tablePreview = new Devart.SytaTor.Wizards.TablePreviewControl();
				this.gbBorders = new DevExpress.XtraEditors.GroupControl();
				this.borderGroupLayout = new System.Windows.Forms.TableLayoutPanel();
				this.edBorderWidth = new DevExpress.XtraEditors.SpinEdit();
				this.cbBorderColor = new DevExpress.XtraEditors.ColorEdit();
				this.lbBorderWidth = new DevExpress.XtraEditors.LabelControl();
				this.lbBorderColor = new DevExpress.XtraEditors.LabelControl();
				this.gbRows = new DevExpress.XtraEditors.GroupControl();
				this.tlpRows = new System.Windows.Forms.TableLayoutPanel();
				this.lbRowTextColor = new DevExpress.XtraEditors.LabelControl();
				this.cbRowTextColor = new DevExpress.XtraEditors.ColorEdit();
				this.lbRowBackColor = new DevExpress.XtraEditors.LabelControl();
				this.cbRowBackColor = new DevExpress.XtraEditors.ColorEdit();
				this.lbRowAltTextColor = new DevExpress.XtraEditors.LabelControl();
				this.cbRowAltTextColor = new DevExpress.XtraEditors.ColorEdit();
				this.lbRowAltBackColor = new DevExpress.XtraEditors.LabelControl();
				this.cbRowAltBackColor = new DevExpress.XtraEditors.ColorEdit();
				this.btRowFont = new DevExpress.XtraEditors.SimpleButton();
				this.lbRowFont = new DevExpress.XtraEditors.LabelControl();
				this.tlpLayout.SuspendLayout();
				((System.ComponentModel.ISupportInitialize)(this.gbHeader)).BeginInit();
				this.gbHeader.SuspendLayout();
				this.tlpHeader.SuspendLayout();
				((System.ComponentModel.ISupportInitialize)(this.cbHeaderTextColor)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.cbHeaderTextColor.Properties)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.cbHeaderBackColor)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.cbHeaderBackColor.Properties)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.gbPreview)).BeginInit();
				this.gbPreview.SuspendLayout();
				((System.ComponentModel.ISupportInitialize)(this.gbBorders)).BeginInit();
				this.gbBorders.SuspendLayout();
				this.borderGroupLayout.SuspendLayout();
				((System.ComponentModel.ISupportInitialize)(this.edBorderWidth)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.edBorderWidth.Properties)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.cbBorderColor)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.cbBorderColor.Properties)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.gbRows)).BeginInit();
				this.gbRows.SuspendLayout();
				this.tlpRows.SuspendLayout();
				((System.ComponentModel.ISupportInitialize)(this.cbRowTextColor)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.cbRowTextColor.Properties)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.cbRowBackColor)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.cbRowBackColor.Properties)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.cbRowAltTextColor)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.cbRowAltTextColor.Properties)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.cbRowAltBackColor)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.cbRowAltBackColor.Properties)).BeginInit();
				this.SuspendLayout();
				// 
				// tlpLayout
				// 
				this.tlpLayout.ColumnCount = 2;
				this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
				this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
				this.tlpLayout.Controls.Add(this.gbHeader, 0, 0);
				this.tlpLayout.Controls.Add(this.gbPreview, 0, 2);
				this.tlpLayout.Controls.Add(this.gbBorders, 1, 0);
				this.tlpLayout.Controls.Add(this.gbRows, 0, 1);
				this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
				this.tlpLayout.Location = new System.Drawing.Point(8, 8);
				this.tlpLayout.Name = "tlpLayout";
				this.tlpLayout.RowCount = 2;
				this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
				this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
				this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
				this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
				this.tlpLayout.Size = new System.Drawing.Size(502, 395);
				this.tlpLayout.TabIndex = 0;
				// 
				// gbHeader
				// 
				this.gbHeader.AutoSize = true;
				this.gbHeader.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
				this.gbHeader.Checked = true;
				this.gbHeader.CheckEditEnabled = true;
				this.gbHeader.CheckStyle = unchecked((DevExpress.XtraEditors.Controls.CheckStyles)(-2));
				this.gbHeader.Controls.Add(this.tlpHeader);
				this.gbHeader.Dock = System.Windows.Forms.DockStyle.Fill;
				this.gbHeader.Location = new System.Drawing.Point(0, 0);
				this.gbHeader.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
				this.gbHeader.Name = "gbHeader";
				this.gbHeader.Padding = new System.Windows.Forms.Padding(8);
				this.gbHeader.Size = new System.Drawing.Size(316, 90);
				this.gbHeader.TabIndex = 0;
				this.gbHeader.Text = "Header";
				this.gbHeader.CheckedChanged += new System.EventHandler(this.GraphicsBaseOptionsPage_CheckedChanged);
				// 
				// tlpHeader
				// 
				this.tlpHeader.AutoSize = true;
				this.tlpHeader.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
				this.tlpHeader.ColumnCount = 4;
				this.tlpHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
				this.tlpHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
				this.tlpHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
				this.tlpHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
				this.tlpHeader.Controls.Add(this.lbHeaderTextColor, 0, 0);
				this.tlpHeader.Controls.Add(this.cbHeaderTextColor, 1, 0);
				this.tlpHeader.Controls.Add(this.lbHeaderBackColor, 2, 0);
				this.tlpHeader.Controls.Add(this.cbHeaderBackColor, 3, 0);
				this.tlpHeader.Controls.Add(this.btHeaderFont, 3, 1);
				this.tlpHeader.Controls.Add(this.lbHeaderFont, 0, 1);
				this.tlpHeader.Dock = System.Windows.Forms.DockStyle.Fill;
				this.tlpHeader.Location = new System.Drawing.Point(10, 29);
				this.tlpHeader.Margin = new System.Windows.Forms.Padding(0);
				this.tlpHeader.Name = "tlpHeader";
				this.tlpHeader.RowCount = 2;
				this.tlpHeader.RowStyles.Add(new System.Windows.Forms.RowStyle());
				this.tlpHeader.RowStyles.Add(new System.Windows.Forms.RowStyle());
				this.tlpHeader.Size = new System.Drawing.Size(296, 51);
				this.tlpHeader.TabIndex = 1;
				// 
				// lbHeaderTextColor
				// 
				this.lbHeaderTextColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
				this.lbHeaderTextColor.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
				this.lbHeaderTextColor.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
				this.lbHeaderTextColor.Name = "lbHeaderTextColor";
				this.lbHeaderTextColor.Size = new System.Drawing.Size(26, 13);
				this.lbHeaderTextColor.TabIndex = 1;
				this.lbHeaderTextColor.Text = "&Text:";
				// 
				// cbHeaderTextColor
				// 
				this.cbHeaderTextColor.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
				this.cbHeaderTextColor.EditValue = System.Drawing.Color.Empty;
				this.cbHeaderTextColor.Location = new System.Drawing.Point(65, 0);
				this.cbHeaderTextColor.Margin = new System.Windows.Forms.Padding(0, 0, 16, 8);
				this.cbHeaderTextColor.Name = "cbHeaderTextColor";
				this.cbHeaderTextColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
				this.cbHeaderTextColor.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
				this.cbHeaderTextColor.Size = new System.Drawing.Size(53, 20);
				this.cbHeaderTextColor.TabIndex = 2;
				this.cbHeaderTextColor.ColorChanged += new System.EventHandler(this.GraphicsBaseOptionsPage_ColorChanged);
				// 
				// lbHeaderBackColor
				// 
				this.lbHeaderBackColor.Anchor = System.Windows.Forms.AnchorStyles.Right;
				this.lbHeaderBackColor.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
				this.lbHeaderBackColor.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
				this.lbHeaderBackColor.Name = "lbHeaderBackColor";
				this.lbHeaderBackColor.Size = new System.Drawing.Size(60, 13);
				this.lbHeaderBackColor.TabIndex = 3;
				this.lbHeaderBackColor.Text = "B&ackground:";
				// 
				// cbHeaderBackColor
				// 
				this.cbHeaderBackColor.Dock = System.Windows.Forms.DockStyle.Right;
				this.cbHeaderBackColor.EditValue = System.Drawing.Color.Empty;
				this.cbHeaderBackColor.Location = new System.Drawing.Point(246, 0);
				this.cbHeaderBackColor.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
				this.cbHeaderBackColor.Name = "cbHeaderBackColor";
				this.cbHeaderBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
				this.cbHeaderBackColor.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
				this.cbHeaderBackColor.Size = new System.Drawing.Size(53, 20);
				this.cbHeaderBackColor.TabIndex = 4;
				this.cbHeaderBackColor.ColorChanged += new System.EventHandler(this.GraphicsBaseOptionsPage_ColorChanged);
				// 
				// btHeaderFont
				// 
				this.btHeaderFont.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
				this.btHeaderFont.Location = new System.Drawing.Point(221, 28);
				this.btHeaderFont.Margin = new System.Windows.Forms.Padding(0);
				this.btHeaderFont.Name = "btHeaderFont";
				this.btHeaderFont.Size = new System.Drawing.Size(75, 23);
				this.btHeaderFont.TabIndex = 5;
				this.btHeaderFont.Text = "&Font...";
				this.btHeaderFont.Click += new System.EventHandler(this.GraphicsBaseOptionsPage_btFonts_Click);
				// 
				// lbHeaderFont
				// 
				this.lbHeaderFont.Anchor = System.Windows.Forms.AnchorStyles.Left;
				this.lbHeaderFont.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
				this.lbHeaderFont.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
				this.tlpHeader.SetColumnSpan(this.lbHeaderFont, 3);
				this.lbHeaderFont.Location = new System.Drawing.Point(3, 33);
				this.lbHeaderFont.Margin = new System.Windows.Forms.Padding(0);
				this.lbHeaderFont.Name = "lbHeaderFont";
				this.lbHeaderFont.Size = new System.Drawing.Size(0, 13);
				this.lbHeaderFont.TabIndex = 6;
				// 
				// gbPreview
				// 
				this.gbPreview.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right);
				this.tlpLayout.SetColumnSpan(this.gbPreview, 2);
				this.gbPreview.Controls.Add(this.tablePreview);
				this.gbPreview.Location = new System.Drawing.Point(0, 224);
				this.gbPreview.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
				this.gbPreview.Name = "gbPreview";
				this.gbPreview.Padding = new System.Windows.Forms.Padding(8);
				this.gbPreview.Size = new System.Drawing.Size(502, 146);
				this.gbPreview.TabIndex = 23;
				this.gbPreview.Text = "Preview";
				// 
				// tablePreview
				// 
				this.tablePreview.AltRowBackColor = System.Drawing.Color.White;
				this.tablePreview.BorderColor = System.Drawing.Color.Black;
				this.tablePreview.BorderWidth = 1;
				this.tablePreview.ColCount = 3;
				this.tablePreview.Dock = System.Windows.Forms.DockStyle.Fill;
				this.tablePreview.ExcelStyle = false;
				this.tablePreview.Font = new System.Drawing.Font("Tahoma", 8.25F);
				this.tablePreview.HeaderBackColor = System.Drawing.Color.White;
				this.tablePreview.HeaderFont = new System.Drawing.Font("Tahoma", 8.25F);
				this.tablePreview.HeaderString = null;
				this.tablePreview.HeaderTextColor = System.Drawing.Color.Black;
				this.tablePreview.ItemString = null;
				this.tablePreview.LineStyle = Devart.SytaTor.DataExport.Excel.LineStyles.None;
				this.tablePreview.Location = new System.Drawing.Point(10, 29);
				this.tablePreview.Margin = new System.Windows.Forms.Padding(0);
				this.tablePreview.Name = "tablePreview";
				this.tablePreview.PrintHeader = true;
				this.tablePreview.RowAltTextColor = System.Drawing.Color.Black;
				this.tablePreview.RowBackColor = System.Drawing.Color.White;
				this.tablePreview.RowCount = 5;
				this.tablePreview.RowTextColor = System.Drawing.Color.Black;
				this.tablePreview.ScaleControls = true;
				this.tablePreview.ShadowSize = 4;
				this.tablePreview.Size = new System.Drawing.Size(482, 107);
				this.tablePreview.TabIndex = 24;
				this.tablePreview.TabStop = false;
				this.tablePreview.TextFont = new System.Drawing.Font("Tahoma", 8.25F);
				this.tablePreview.UseCustomActiveControlTracking = false;
				// 
				// gbBorders
				// 
				this.gbBorders.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                            | System.Windows.Forms.AnchorStyles.Left);
				this.gbBorders.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
				this.gbBorders.Controls.Add(this.borderGroupLayout);
				this.gbBorders.Location = new System.Drawing.Point(324, 0);
				this.gbBorders.Margin = new System.Windows.Forms.Padding(8, 0, 0, 8);
				this.gbBorders.Name = "gbBorders";
				this.gbBorders.Padding = new System.Windows.Forms.Padding(8);
				this.gbBorders.Size = new System.Drawing.Size(178, 90);
				this.gbBorders.TabIndex = 18;
				this.gbBorders.Text = "Borders";
				// 
				// borderGroupLayout
				// 
				this.borderGroupLayout.ColumnCount = 2;
				this.borderGroupLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
				this.borderGroupLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
				this.borderGroupLayout.Controls.Add(this.edBorderWidth, 1, 0);
				this.borderGroupLayout.Controls.Add(this.cbBorderColor, 1, 1);
				this.borderGroupLayout.Controls.Add(this.lbBorderWidth, 0, 0);
				this.borderGroupLayout.Controls.Add(this.lbBorderColor, 0, 1);
				this.borderGroupLayout.Dock = System.Windows.Forms.DockStyle.Fill;
				this.borderGroupLayout.Location = new System.Drawing.Point(10, 29);
				this.borderGroupLayout.Margin = new System.Windows.Forms.Padding(0);
				this.borderGroupLayout.Name = "borderGroupLayout";
				this.borderGroupLayout.RowCount = 2;
				this.borderGroupLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
				this.borderGroupLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
				this.borderGroupLayout.Size = new System.Drawing.Size(158, 51);
				this.borderGroupLayout.TabIndex = 0;
				// 
				// edBorderWidth
				// 
				this.edBorderWidth.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
				this.edBorderWidth.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
				this.edBorderWidth.Location = new System.Drawing.Point(105, 0);
				this.edBorderWidth.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
				this.edBorderWidth.Name = "edBorderWidth";
				this.edBorderWidth.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
				this.edBorderWidth.Properties.IsFloatValue = false;
				this.edBorderWidth.Properties.Mask.EditMask = "N00";
				this.edBorderWidth.Properties.MaxValue = new decimal(new int[] {
            3,
            0,
            0,
            0});
				this.edBorderWidth.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
				this.edBorderWidth.Size = new System.Drawing.Size(53, 20);
				this.edBorderWidth.TabIndex = 20;
				this.edBorderWidth.ValueChanged += new System.EventHandler(this.NumericUpDown1_ValueChanged);
				// 
				// cbBorderColor
				// 
				this.cbBorderColor.Anchor = System.Windows.Forms.AnchorStyles.Right;
				this.cbBorderColor.EditValue = System.Drawing.Color.Empty;
				this.cbBorderColor.Location = new System.Drawing.Point(105, 29);
				this.cbBorderColor.Margin = new System.Windows.Forms.Padding(0);
				this.cbBorderColor.Name = "cbBorderColor";
				this.cbBorderColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
				this.cbBorderColor.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
				this.cbBorderColor.Size = new System.Drawing.Size(53, 20);
				this.cbBorderColor.TabIndex = 22;
				this.cbBorderColor.ColorChanged += new System.EventHandler(this.GraphicsBaseOptionsPage_ColorChanged);
				// 
				// lbBorderWidth
				// 
				this.lbBorderWidth.Anchor = System.Windows.Forms.AnchorStyles.Left;
				this.lbBorderWidth.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
				this.lbBorderWidth.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
				this.lbBorderWidth.Name = "lbBorderWidth";
				this.lbBorderWidth.Size = new System.Drawing.Size(32, 13);
				this.lbBorderWidth.TabIndex = 19;
				this.lbBorderWidth.Text = "&Width:";
				// 
				// lbBorderColor
				// 
				this.lbBorderColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
				this.lbBorderColor.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
				this.lbBorderColor.Margin = new System.Windows.Forms.Padding(0);
				this.lbBorderColor.Name = "lbBorderColor";
				this.lbBorderColor.Size = new System.Drawing.Size(29, 13);
				this.lbBorderColor.TabIndex = 21;
				this.lbBorderColor.Text = "&Color:";
				// 
				// gbRows
				// 
				this.gbRows.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                            | System.Windows.Forms.AnchorStyles.Right);
				this.gbRows.AutoSize = true;
				this.gbRows.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
				this.gbRows.Controls.Add(this.tlpRows);
				this.gbRows.Location = new System.Drawing.Point(0, 98);
				this.gbRows.Margin = new System.Windows.Forms.Padding(0);
				this.gbRows.Name = "gbRows";
				this.gbRows.Padding = new System.Windows.Forms.Padding(8);
				this.gbRows.Size = new System.Drawing.Size(316, 118);
				this.gbRows.TabIndex = 7;
				this.gbRows.Text = "Rows";
				// 
				// tlpRows
				// 
				this.tlpRows.AutoSize = true;
				this.tlpRows.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
				this.tlpRows.ColumnCount = 4;
				this.tlpRows.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
				this.tlpRows.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
				this.tlpRows.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
				this.tlpRows.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
				this.tlpRows.Controls.Add(this.lbRowTextColor, 0, 0);
				this.tlpRows.Controls.Add(this.cbRowTextColor, 1, 0);
				this.tlpRows.Controls.Add(this.lbRowBackColor, 2, 0);
				this.tlpRows.Controls.Add(this.cbRowBackColor, 3, 0);
				this.tlpRows.Controls.Add(this.lbRowAltTextColor, 0, 1);
				this.tlpRows.Controls.Add(this.cbRowAltTextColor, 1, 1);
				this.tlpRows.Controls.Add(this.lbRowAltBackColor, 2, 1);
				this.tlpRows.Controls.Add(this.cbRowAltBackColor, 3, 1);
				this.tlpRows.Controls.Add(this.btRowFont, 3, 2);
				this.tlpRows.Controls.Add(this.lbRowFont, 0, 2);
				this.tlpRows.Dock = System.Windows.Forms.DockStyle.Fill;
				this.tlpRows.Location = new System.Drawing.Point(10, 29);
				this.tlpRows.Name = "tlpRows";
				this.tlpRows.RowCount = 3;
				this.tlpRows.RowStyles.Add(new System.Windows.Forms.RowStyle());
				this.tlpRows.RowStyles.Add(new System.Windows.Forms.RowStyle());
				this.tlpRows.RowStyles.Add(new System.Windows.Forms.RowStyle());
				this.tlpRows.Size = new System.Drawing.Size(296, 79);
				this.tlpRows.TabIndex = 0;
				// 
				// lbRowTextColor
				// 
				this.lbRowTextColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
				this.lbRowTextColor.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
				this.lbRowTextColor.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
				this.lbRowTextColor.Name = "lbRowTextColor";
				this.lbRowTextColor.Size = new System.Drawing.Size(51, 13);
				this.lbRowTextColor.TabIndex = 8;
				this.lbRowTextColor.Text = "E&ven text:";
				// 
				// cbRowTextColor
				// 
				this.cbRowTextColor.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
				this.cbRowTextColor.EditValue = System.Drawing.Color.Empty;
				this.cbRowTextColor.Location = new System.Drawing.Point(64, 0);
				this.cbRowTextColor.Margin = new System.Windows.Forms.Padding(0, 0, 16, 8);
				this.cbRowTextColor.Name = "cbRowTextColor";
				this.cbRowTextColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
				this.cbRowTextColor.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
				this.cbRowTextColor.Size = new System.Drawing.Size(53, 20);
				this.cbRowTextColor.TabIndex = 9;
				this.cbRowTextColor.ColorChanged += new System.EventHandler(this.GraphicsBaseOptionsPage_ColorChanged);
				// 
				// lbRowBackColor
				// 
				this.lbRowBackColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
				this.lbRowBackColor.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
				this.lbRowBackColor.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
				this.lbRowBackColor.Name = "lbRowBackColor";
				this.lbRowBackColor.Size = new System.Drawing.Size(87, 13);
				this.lbRowBackColor.TabIndex = 10;
				this.lbRowBackColor.Text = "Even back&ground:";
				// 
				// cbRowBackColor
				// 
				this.cbRowBackColor.Dock = System.Windows.Forms.DockStyle.Right;
				this.cbRowBackColor.EditValue = System.Drawing.Color.Empty;
				this.cbRowBackColor.Location = new System.Drawing.Point(246, 0);
				this.cbRowBackColor.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
				this.cbRowBackColor.Name = "cbRowBackColor";
				this.cbRowBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
				this.cbRowBackColor.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
				this.cbRowBackColor.Size = new System.Drawing.Size(53, 20);
				this.cbRowBackColor.TabIndex = 11;
				this.cbRowBackColor.ColorChanged += new System.EventHandler(this.GraphicsBaseOptionsPage_ColorChanged);
				// 
				// lbRowAltTextColor
				// 
				this.lbRowAltTextColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
				this.lbRowAltTextColor.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
				this.lbRowAltTextColor.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
				this.lbRowAltTextColor.Name = "lbRowAltTextColor";
				this.lbRowAltTextColor.Size = new System.Drawing.Size(47, 13);
				this.lbRowAltTextColor.TabIndex = 12;
				this.lbRowAltTextColor.Text = "O&dd text:";
				// 
				// cbRowAltTextColor
				// 
				this.cbRowAltTextColor.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
				this.cbRowAltTextColor.EditValue = System.Drawing.Color.Empty;
				this.cbRowAltTextColor.Location = new System.Drawing.Point(64, 28);
				this.cbRowAltTextColor.Margin = new System.Windows.Forms.Padding(0, 0, 16, 8);
				this.cbRowAltTextColor.Name = "cbRowAltTextColor";
				this.cbRowAltTextColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
				this.cbRowAltTextColor.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
				this.cbRowAltTextColor.Size = new System.Drawing.Size(53, 20);
				this.cbRowAltTextColor.TabIndex = 13;
				this.cbRowAltTextColor.ColorChanged += new System.EventHandler(this.GraphicsBaseOptionsPage_ColorChanged);
				// 
				// lbRowAltBackColor
				// 
				this.lbRowAltBackColor.Anchor = System.Windows.Forms.AnchorStyles.Left;
				this.lbRowAltBackColor.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
				this.lbRowAltBackColor.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
				this.lbRowAltBackColor.Name = "lbRowAltBackColor";
				this.lbRowAltBackColor.Size = new System.Drawing.Size(83, 13);
				this.lbRowAltBackColor.TabIndex = 14;
				this.lbRowAltBackColor.Text = "Odd bac&kground:";
				// 
				// cbRowAltBackColor
				// 
				this.cbRowAltBackColor.Dock = System.Windows.Forms.DockStyle.Right;
				this.cbRowAltBackColor.EditValue = System.Drawing.Color.Empty;
				this.cbRowAltBackColor.Location = new System.Drawing.Point(246, 28);
				this.cbRowAltBackColor.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
				this.cbRowAltBackColor.Name = "cbRowAltBackColor";
				this.cbRowAltBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
				this.cbRowAltBackColor.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
				this.cbRowAltBackColor.Size = new System.Drawing.Size(53, 20);
				this.cbRowAltBackColor.TabIndex = 15;
				this.cbRowAltBackColor.ColorChanged += new System.EventHandler(this.GraphicsBaseOptionsPage_ColorChanged);
				// 
				// btRowFont
				// 
				this.btRowFont.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
				this.btRowFont.Location = new System.Drawing.Point(221, 56);
				this.btRowFont.Margin = new System.Windows.Forms.Padding(0);
				this.btRowFont.Name = "btRowFont";
				this.btRowFont.Size = new System.Drawing.Size(75, 23);
				this.btRowFont.TabIndex = 16;
				this.btRowFont.Text = "F&ont...";
				this.btRowFont.Click += new System.EventHandler(this.GraphicsBaseOptionsPage_btFonts_Click);
				// 
				// lbRowFont
				// 
				this.lbRowFont.Anchor = System.Windows.Forms.AnchorStyles.Left;
				this.lbRowFont.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
				this.lbRowFont.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
				this.tlpRows.SetColumnSpan(this.lbRowFont, 3);
				this.lbRowFont.Location = new System.Drawing.Point(3, 61);
				this.lbRowFont.Margin = new System.Windows.Forms.Padding(0);
				this.lbRowFont.Name = "lbRowFont";
				this.lbRowFont.Size = new System.Drawing.Size(0, 13);
				this.lbRowFont.TabIndex = 17;
				// 
				// GraphicsBaseOptionsPage
				// 
				this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
				this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
				this.Controls.Add(this.tlpLayout);
				this.Location = new System.Drawing.Point(0, 0);
				this.Name = "GraphicsBaseOptionsPage";
				this.Padding = new System.Windows.Forms.Padding(8);
				this.Size = new System.Drawing.Size(518, 411);
				this.Enter += new System.EventHandler(this.GraphicsBaseOptionsPage_Enter);
				this.tlpLayout.ResumeLayout(false);
				this.tlpLayout.PerformLayout();
				((System.ComponentModel.ISupportInitialize)(this.gbHeader)).EndInit();
				this.gbHeader.ResumeLayout(false);
				this.gbHeader.PerformLayout();
				this.tlpHeader.ResumeLayout(false);
				this.tlpHeader.PerformLayout();
				((System.ComponentModel.ISupportInitialize)(this.cbHeaderTextColor.Properties)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.cbHeaderTextColor)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.cbHeaderBackColor.Properties)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.cbHeaderBackColor)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.gbPreview)).EndInit();
				this.gbPreview.ResumeLayout(false);
				((System.ComponentModel.ISupportInitialize)(this.gbBorders)).EndInit();
				this.gbBorders.ResumeLayout(false);
				this.borderGroupLayout.ResumeLayout(false);
				this.borderGroupLayout.PerformLayout();
				((System.ComponentModel.ISupportInitialize)(this.edBorderWidth.Properties)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.edBorderWidth)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.cbBorderColor.Properties)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.cbBorderColor)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.gbRows)).EndInit();
				this.gbRows.ResumeLayout(false);
				this.gbRows.PerformLayout();
				this.tlpRows.ResumeLayout(false);
				this.tlpRows.PerformLayout();
				((System.ComponentModel.ISupportInitialize)(this.cbRowTextColor.Properties)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.cbRowTextColor)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.cbRowBackColor.Properties)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.cbRowBackColor)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.cbRowAltTextColor.Properties)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.cbRowAltTextColor)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.cbRowAltBackColor.Properties)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.cbRowAltBackColor)).EndInit();
				this.ResumeLayout(false);

			}
		}
	}

	namespace Devart.SytaTor.Wizards
	{
		partial class GraphicsBaseOptionsPage
		{
			#region Methods

			#region Common
			/// <summary>
			/// The two font labels are left alone here; ShowFont fills them from the loaded style.
			/// </summary>
			private void InitStrings()
			{
				gbHeader.Text = DataExportImportRes.GraphicsBaseOptionsPage_gbHeader_Text;
				btHeaderFont.Text = DataExportImportRes.GraphicsBaseOptionsPage_btHeaderFont_Text;
				lbHeaderTextColor.Text = DataExportImportRes.GraphicsBaseOptionsPage_lbHeaderTextColor_Text;
				lbHeaderBackColor.Text = DataExportImportRes.GraphicsBaseOptionsPage_lbHeaderBackColor_Text;
				gbBorders.Text = DataExportImportRes.GraphicsBaseOptionsPage_gbBorders_Text;
				lbBorderColor.Text = DataExportImportRes.GraphicsBaseOptionsPage_lbBorderColor_Text;
				lbBorderWidth.Text = DataExportImportRes.GraphicsBaseOptionsPage_lbBorderWidth_Text;
				gbRows.Text = DataExportImportRes.GraphicsBaseOptionsPage_gbRows_Text;
				btRowFont.Text = DataExportImportRes.GraphicsBaseOptionsPage_btRowFont_Text;
				lbRowAltTextColor.Text = DataExportImportRes.GraphicsBaseOptionsPage_lbRowAltTextColor_Text;
				lbRowTextColor.Text = DataExportImportRes.GraphicsBaseOptionsPage_lbRowTextColor_Text;
				lbRowAltBackColor.Text = DataExportImportRes.GraphicsBaseOptionsPage_lbRowAltBackColor_Text;
				lbRowBackColor.Text = DataExportImportRes.GraphicsBaseOptionsPage_lbRowBackColor_Text;
				gbPreview.Text = DataExportImportRes.GraphicsBaseOptionsPage_gbPreview_Text;
			}
			#endregion

			#endregion
		}
	}
