namespace DataImportWizards
{
    internal partial class TextOptionsPage
    {
        private DevExpress.XtraEditors.CheckEdit chShowTableHeader;
        private DevExpress.XtraEditors.LabelControl lbColumnLength;
        private DevExpress.XtraEditors.CheckEdit chUseUnicode;
        private DevExpress.XtraEditors.ComboBoxEdit cbTextAlignment;
        private DevExpress.XtraEditors.LabelControl lbTextAlignment;
        private DevExpress.XtraEditors.SpinEdit edColumnLength;
        private System.Drawing.StringFormat sampleFormat;
        private Devart.SytaTor.DataExport.HorizontalAlignment[] alignments;
        private System.Windows.Forms.TableLayoutPanel tlpLayout;
        private DevExpress.XtraEditors.PanelControl panelSample;
        private DevExpress.XtraEditors.GroupControl gbTab;
        private System.Windows.Forms.TableLayoutPanel tlpTab;
        private DevExpress.XtraEditors.CheckEdit rbKeepTabs;
        private DevExpress.XtraEditors.CheckEdit rbInsertSpaces;
        private DevExpress.XtraEditors.SpinEdit edTabSize;
        private Devart.Shell.Controls.CheckGroupControl gbShowGrid;
        private System.Windows.Forms.TableLayoutPanel tlpShowGrid;
        private DevExpress.XtraEditors.LabelControl lbHorizontalHeader;
        private DevExpress.XtraEditors.TextEdit edVertical;
        private DevExpress.XtraEditors.LabelControl lbVertical;
        private DevExpress.XtraEditors.TextEdit edHorizontalHeader;
        private DevExpress.XtraEditors.LabelControl lbHorizontal;
        private DevExpress.XtraEditors.TextEdit edHorizontal;
        private DevExpress.XtraEditors.LabelControl lbVerticalHeader;
        private DevExpress.XtraEditors.TextEdit edVerticalHeader;
        private DevExpress.XtraEditors.LabelControl lbSample;

        private void InitializeComponent()
        {
            this.chShowTableHeader = new DevExpress.XtraEditors.CheckEdit();
            this.lbColumnLength = new DevExpress.XtraEditors.LabelControl();
            this.chUseUnicode = new DevExpress.XtraEditors.CheckEdit();
            this.cbTextAlignment = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lbTextAlignment = new DevExpress.XtraEditors.LabelControl();
            this.edColumnLength = new DevExpress.XtraEditors.SpinEdit();
            this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
            this.panelSample = new DevExpress.XtraEditors.PanelControl();
            this.lbSample = new DevExpress.XtraEditors.LabelControl();
            this.gbTab = new DevExpress.XtraEditors.GroupControl();
            this.tlpTab = new System.Windows.Forms.TableLayoutPanel();
            this.rbKeepTabs = new DevExpress.XtraEditors.CheckEdit();
            this.rbInsertSpaces = new DevExpress.XtraEditors.CheckEdit();
            this.edTabSize = new DevExpress.XtraEditors.SpinEdit();
            this.gbShowGrid = new Devart.Shell.Controls.CheckGroupControl();
            this.tlpShowGrid = new System.Windows.Forms.TableLayoutPanel();
            this.lbHorizontalHeader = new DevExpress.XtraEditors.LabelControl();
            this.edVertical = new DevExpress.XtraEditors.TextEdit();
            this.lbVertical = new DevExpress.XtraEditors.LabelControl();
            this.edHorizontalHeader = new DevExpress.XtraEditors.TextEdit();
            this.lbHorizontal = new DevExpress.XtraEditors.LabelControl();
            this.edHorizontal = new DevExpress.XtraEditors.TextEdit();
            this.lbVerticalHeader = new DevExpress.XtraEditors.LabelControl();
            this.edVerticalHeader = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.chShowTableHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chShowTableHeader.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chUseUnicode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chUseUnicode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbTextAlignment)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbTextAlignment.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edColumnLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edColumnLength.Properties)).BeginInit();
            this.tlpLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelSample)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbTab)).BeginInit();
            this.tlpTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rbKeepTabs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbKeepTabs.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbInsertSpaces)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbInsertSpaces.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edTabSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edTabSize.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbShowGrid)).BeginInit();
            this.gbShowGrid.SuspendLayout();
            this.tlpShowGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edVertical)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edVertical.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edHorizontalHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edHorizontalHeader.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edHorizontal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edHorizontal.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edVerticalHeader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edVerticalHeader.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // chShowTableHeader
            // 
            this.tlpLayout.SetColumnSpan(this.chShowTableHeader, 2);
            this.chShowTableHeader.Location = new System.Drawing.Point(0, 27);
            this.chShowTableHeader.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this.chShowTableHeader.Name = "chShowTableHeader";
            this.chShowTableHeader.Properties.AutoWidth = true;
            this.chShowTableHeader.Properties.Caption = "Show a &table header";
            this.chShowTableHeader.Size = new System.Drawing.Size(121, 19);
            this.chShowTableHeader.TabIndex = 6;
            this.chShowTableHeader.CheckedChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // lbColumnLength
            // 
            this.lbColumnLength.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbColumnLength.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lbColumnLength.Location = new System.Drawing.Point(2, 82);
            this.lbColumnLength.Margin = new System.Windows.Forms.Padding(2, 0, 0, 8);
            this.lbColumnLength.Name = "lbColumnLength";
            this.lbColumnLength.Size = new System.Drawing.Size(72, 13);
            this.lbColumnLength.TabIndex = 4;
            this.lbColumnLength.Text = "Column &length:";
            // 
            // chUseUnicode
            // 
            this.chUseUnicode.Location = new System.Drawing.Point(0, 0);
            this.chUseUnicode.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this.chUseUnicode.Name = "chUseUnicode";
            this.chUseUnicode.Properties.AutoWidth = true;
            this.chUseUnicode.Properties.Caption = "Use &Unicode";
            this.chUseUnicode.Size = new System.Drawing.Size(81, 19);
            this.chUseUnicode.TabIndex = 0;
            // 
            // cbTextAlignment
            // 
            this.cbTextAlignment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTextAlignment.Location = new System.Drawing.Point(81, 54);
            this.cbTextAlignment.Margin = new System.Windows.Forms.Padding(0, 0, 8, 8);
            this.cbTextAlignment.Name = "cbTextAlignment";
            this.cbTextAlignment.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbTextAlignment.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbTextAlignment.Size = new System.Drawing.Size(92, 20);
            this.cbTextAlignment.TabIndex = 3;
            this.cbTextAlignment.SelectedIndexChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // lbTextAlignment
            // 
            this.lbTextAlignment.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbTextAlignment.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lbTextAlignment.Location = new System.Drawing.Point(2, 57);
            this.lbTextAlignment.Margin = new System.Windows.Forms.Padding(2, 0, 8, 8);
            this.lbTextAlignment.Name = "lbTextAlignment";
            this.lbTextAlignment.Size = new System.Drawing.Size(75, 13);
            this.lbTextAlignment.TabIndex = 2;
            this.lbTextAlignment.Text = "Text &alignment:";
            // 
            // edColumnLength
            // 
            this.edColumnLength.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.edColumnLength.EditValue = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.edColumnLength.Location = new System.Drawing.Point(81, 82);
            this.edColumnLength.Margin = new System.Windows.Forms.Padding(0, 0, 8, 8);
            this.edColumnLength.Name = "edColumnLength";
            this.edColumnLength.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.edColumnLength.Properties.IsFloatValue = false;
            this.edColumnLength.Properties.Mask.EditMask = "N00";
            this.edColumnLength.Properties.MaxLength = 3;
            this.edColumnLength.Properties.MaxValue = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.edColumnLength.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.edColumnLength.Size = new System.Drawing.Size(92, 20);
            this.edColumnLength.TabIndex = 5;
            // 
            // tlpLayout
            // 
            this.tlpLayout.ColumnCount = 4;
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpLayout.Controls.Add(this.chUseUnicode, 0, 0);
            this.tlpLayout.Controls.Add(this.chShowTableHeader, 0, 1);
            this.tlpLayout.Controls.Add(this.lbTextAlignment, 0, 2);
            this.tlpLayout.Controls.Add(this.lbColumnLength, 0, 3);
            this.tlpLayout.Controls.Add(this.cbTextAlignment, 1, 2);
            this.tlpLayout.Controls.Add(this.edColumnLength, 1, 3);
            this.tlpLayout.Controls.Add(this.lbSample, 0, 6);
            this.tlpLayout.Controls.Add(this.panelSample, 0, 7);
            this.tlpLayout.Controls.Add(this.gbShowGrid, 2, 0);
            this.tlpLayout.Controls.Add(this.gbTab, 3, 0);
            this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpLayout.Location = new System.Drawing.Point(8, 8);
            this.tlpLayout.Name = "tlpLayout";
            this.tlpLayout.RowCount = 8;
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.Size = new System.Drawing.Size(692, 350);
            this.tlpLayout.TabIndex = 10;
            // 
            // panelSample
            // 
            this.panelSample.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelSample.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.tlpLayout.SetColumnSpan(this.panelSample, 4);
            this.panelSample.Location = new System.Drawing.Point(0, 167);
            this.panelSample.Margin = new System.Windows.Forms.Padding(0);
            this.panelSample.Name = "panelSample";
            this.panelSample.Size = new System.Drawing.Size(692, 95);
            this.panelSample.TabIndex = 9;
            this.panelSample.Paint += new System.Windows.Forms.PaintEventHandler(this.panelSample_Paint);
            this.panelSample.Resize += new System.EventHandler(this.panelSample_Resize);
            // 
            // lbSample
            // 
            this.lbSample.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lbSample.Location = new System.Drawing.Point(2, 150);
            this.lbSample.Margin = new System.Windows.Forms.Padding(2, 8, 0, 4);
            this.lbSample.Name = "lbSample";
            this.lbSample.Size = new System.Drawing.Size(38, 13);
            this.lbSample.TabIndex = 8;
            this.lbSample.Text = "Sample:";
            // 
            // gbTab
            // 
            this.gbTab.AutoSize = true;
            this.gbTab.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.gbTab.Controls.Add(this.tlpTab);
            this.gbTab.Location = new System.Drawing.Point(348, 0);
            this.gbTab.Margin = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.gbTab.Name = "gbTab";
            this.gbTab.Padding = new System.Windows.Forms.Padding(8);
            this.tlpLayout.SetRowSpan(this.gbTab, 5);
            this.gbTab.Size = new System.Drawing.Size(163, 87);
            this.gbTab.TabIndex = 1;
            this.gbTab.Text = "Tab";
            // 
            // tlpTab
            // 
            this.tlpTab.AutoSize = true;
            this.tlpTab.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpTab.ColumnCount = 2;
            this.tlpTab.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpTab.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpTab.Controls.Add(this.rbKeepTabs, 0, 0);
            this.tlpTab.Controls.Add(this.rbInsertSpaces, 0, 1);
            this.tlpTab.Controls.Add(this.edTabSize, 1, 1);
            this.tlpTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpTab.Location = new System.Drawing.Point(10, 28);
            this.tlpTab.Name = "tlpTab";
            this.tlpTab.RowCount = 2;
            this.tlpTab.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpTab.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpTab.Size = new System.Drawing.Size(143, 49);
            this.tlpTab.TabIndex = 11;
            // 
            // rbKeepTabs
            // 
            this.rbKeepTabs.Location = new System.Drawing.Point(0, 0);
            this.rbKeepTabs.Margin = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.rbKeepTabs.Name = "rbKeepTabs";
            this.rbKeepTabs.Properties.AutoWidth = true;
            this.rbKeepTabs.Properties.Caption = "&Keep tabs";
            this.rbKeepTabs.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.rbKeepTabs.Properties.RadioGroupIndex = 0;
            this.rbKeepTabs.Size = new System.Drawing.Size(70, 19);
            this.rbKeepTabs.TabIndex = 0;
            this.rbKeepTabs.TabStop = false;
            // 
            // rbInsertSpaces
            // 
            this.rbInsertSpaces.EditValue = true;
            this.rbInsertSpaces.Location = new System.Drawing.Point(0, 29);
            this.rbInsertSpaces.Margin = new System.Windows.Forms.Padding(0);
            this.rbInsertSpaces.Name = "rbInsertSpaces";
            this.rbInsertSpaces.Properties.AutoWidth = true;
            this.rbInsertSpaces.Properties.Caption = "&Insert spaces";
            this.rbInsertSpaces.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.rbInsertSpaces.Properties.RadioGroupIndex = 0;
            this.rbInsertSpaces.Size = new System.Drawing.Size(87, 19);
            this.rbInsertSpaces.TabIndex = 1;
            this.rbInsertSpaces.CheckedChanged += new System.EventHandler(this.rbInsertSpaces_CheckedChanged);
            // 
            // edTabSize
            // 
            this.edTabSize.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.edTabSize.EditValue = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.edTabSize.Location = new System.Drawing.Point(91, 29);
            this.edTabSize.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.edTabSize.Name = "edTabSize";
            this.edTabSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.edTabSize.Properties.IsFloatValue = false;
            this.edTabSize.Properties.Mask.EditMask = "N00";
            this.edTabSize.Properties.MaxLength = 2;
            this.edTabSize.Properties.MaxValue = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.edTabSize.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.edTabSize.Size = new System.Drawing.Size(52, 20);
            this.edTabSize.TabIndex = 2;
            // 
            // gbShowGrid
            // 
            this.gbShowGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbShowGrid.AutoSize = true;
            this.gbShowGrid.Checked = true;
            this.gbShowGrid.CheckEditEnabled = true;
            this.gbShowGrid.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Standard;
            this.gbShowGrid.Controls.Add(this.tlpShowGrid);
            this.gbShowGrid.Location = new System.Drawing.Point(181, 0);
            this.gbShowGrid.Margin = new System.Windows.Forms.Padding(0);
            this.gbShowGrid.Name = "gbShowGrid";
            this.gbShowGrid.Padding = new System.Windows.Forms.Padding(8);
            this.tlpLayout.SetRowSpan(this.gbShowGrid, 5);
            this.gbShowGrid.Size = new System.Drawing.Size(159, 142);
            this.gbShowGrid.TabIndex = 7;
            this.gbShowGrid.Text = "Show &grid";
            this.gbShowGrid.CheckedChanged += new System.EventHandler(this.gbShowGrid_CheckedChanged);
            // 
            // tlpShowGrid
            // 
            this.tlpShowGrid.AutoSize = true;
            this.tlpShowGrid.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpShowGrid.ColumnCount = 2;
            this.tlpShowGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpShowGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpShowGrid.Controls.Add(this.lbHorizontalHeader, 0, 0);
            this.tlpShowGrid.Controls.Add(this.edVertical, 1, 3);
            this.tlpShowGrid.Controls.Add(this.lbVertical, 0, 3);
            this.tlpShowGrid.Controls.Add(this.edHorizontalHeader, 1, 0);
            this.tlpShowGrid.Controls.Add(this.lbHorizontal, 0, 2);
            this.tlpShowGrid.Controls.Add(this.edHorizontal, 1, 2);
            this.tlpShowGrid.Controls.Add(this.lbVerticalHeader, 0, 1);
            this.tlpShowGrid.Controls.Add(this.edVerticalHeader, 1, 1);
            this.tlpShowGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpShowGrid.Location = new System.Drawing.Point(10, 28);
            this.tlpShowGrid.Name = "tlpShowGrid";
            this.tlpShowGrid.RowCount = 4;
            this.tlpShowGrid.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpShowGrid.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpShowGrid.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpShowGrid.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpShowGrid.Size = new System.Drawing.Size(139, 104);
            this.tlpShowGrid.TabIndex = 11;
            // 
            // lbHorizontalHeader
            // 
            this.lbHorizontalHeader.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbHorizontalHeader.Location = new System.Drawing.Point(0, 3);
            this.lbHorizontalHeader.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
            this.lbHorizontalHeader.Name = "lbHorizontalHeader";
            this.lbHorizontalHeader.Size = new System.Drawing.Size(89, 13);
            this.lbHorizontalHeader.TabIndex = 1;
            this.lbHorizontalHeader.Text = "H&orizontal header:";
            // 
            // edVertical
            // 
            this.edVertical.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.edVertical.Location = new System.Drawing.Point(97, 84);
            this.edVertical.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.edVertical.Name = "edVertical";
            this.edVertical.Properties.MaxLength = 1;
            this.edVertical.Size = new System.Drawing.Size(42, 20);
            this.edVertical.TabIndex = 8;
            this.edVertical.TextChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // lbVertical
            // 
            this.lbVertical.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbVertical.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lbVertical.Location = new System.Drawing.Point(0, 87);
            this.lbVertical.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.lbVertical.Name = "lbVertical";
            this.lbVertical.Size = new System.Drawing.Size(39, 13);
            this.lbVertical.TabIndex = 7;
            this.lbVertical.Text = "&Vertical:";
            // 
            // edHorizontalHeader
            // 
            this.edHorizontalHeader.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.edHorizontalHeader.Location = new System.Drawing.Point(97, 0);
            this.edHorizontalHeader.Margin = new System.Windows.Forms.Padding(4, 0, 0, 8);
            this.edHorizontalHeader.Name = "edHorizontalHeader";
            this.edHorizontalHeader.Properties.MaxLength = 1;
            this.edHorizontalHeader.Size = new System.Drawing.Size(42, 20);
            this.edHorizontalHeader.TabIndex = 2;
            this.edHorizontalHeader.TextChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // lbHorizontal
            // 
            this.lbHorizontal.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbHorizontal.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lbHorizontal.Location = new System.Drawing.Point(0, 59);
            this.lbHorizontal.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
            this.lbHorizontal.Name = "lbHorizontal";
            this.lbHorizontal.Size = new System.Drawing.Size(52, 13);
            this.lbHorizontal.TabIndex = 5;
            this.lbHorizontal.Text = "&Horizontal:";
            // 
            // edHorizontal
            // 
            this.edHorizontal.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.edHorizontal.Location = new System.Drawing.Point(97, 56);
            this.edHorizontal.Margin = new System.Windows.Forms.Padding(4, 0, 0, 8);
            this.edHorizontal.Name = "edHorizontal";
            this.edHorizontal.Properties.MaxLength = 1;
            this.edHorizontal.Size = new System.Drawing.Size(42, 20);
            this.edHorizontal.TabIndex = 6;
            this.edHorizontal.TextChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // lbVerticalHeader
            // 
            this.lbVerticalHeader.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbVerticalHeader.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lbVerticalHeader.Location = new System.Drawing.Point(0, 31);
            this.lbVerticalHeader.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
            this.lbVerticalHeader.Name = "lbVerticalHeader";
            this.lbVerticalHeader.Size = new System.Drawing.Size(76, 13);
            this.lbVerticalHeader.TabIndex = 3;
            this.lbVerticalHeader.Text = "Ve&rtical header:";
            // 
            // edVerticalHeader
            // 
            this.edVerticalHeader.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.edVerticalHeader.Location = new System.Drawing.Point(97, 28);
            this.edVerticalHeader.Margin = new System.Windows.Forms.Padding(4, 0, 0, 8);
            this.edVerticalHeader.Name = "edVerticalHeader";
            this.edVerticalHeader.Properties.MaxLength = 1;
            this.edVerticalHeader.Size = new System.Drawing.Size(42, 20);
            this.edVerticalHeader.TabIndex = 4;
            this.edVerticalHeader.TextChanged += new System.EventHandler(this.OnOptionChanged);
            // 
            // TextOptionsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlpLayout);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "TextOptionsPage";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.Size = new System.Drawing.Size(708, 366);
            this.Enter += new System.EventHandler(this.TextOptionsPage_Enter);
            ((System.ComponentModel.ISupportInitialize)(this.chShowTableHeader.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chShowTableHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chUseUnicode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chUseUnicode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbTextAlignment.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbTextAlignment)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edColumnLength.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edColumnLength)).EndInit();
            this.tlpLayout.ResumeLayout(false);
            this.tlpLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelSample)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbTab)).EndInit();
            this.tlpTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.rbKeepTabs.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbKeepTabs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbInsertSpaces.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbInsertSpaces)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edTabSize.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edTabSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbShowGrid)).EndInit();
            this.gbShowGrid.ResumeLayout(false);
            this.gbShowGrid.PerformLayout();
            this.tlpShowGrid.ResumeLayout(false);
            this.tlpShowGrid.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edVertical.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edVertical)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edHorizontalHeader.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edHorizontalHeader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edHorizontal.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edHorizontal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edVerticalHeader.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edVerticalHeader)).EndInit();
            this.ResumeLayout(false);
        }

        private void InitializeLocale()
        {
            this.lbColumnLength.Text = Devart.SytaTor.DataExportImportRes.TextOptionsPage_lbColumnLength_Text;
            this.lbTextAlignment.Text = Devart.SytaTor.DataExportImportRes.TextOptionsPage_lbTextAlignment_Text;
            this.gbShowGrid.Text = Devart.SytaTor.DataExportImportRes.TextOptionsPage_gbShowGrid_Text;
            this.lbVertical.Text = Devart.SytaTor.DataExportImportRes.TextOptionsPage_lbVertical_Text;
            this.lbHorizontal.Text = Devart.SytaTor.DataExportImportRes.TextOptionsPage_lbHorizontal_Text;
            this.lbVerticalHeader.Text = Devart.SytaTor.DataExportImportRes.TextOptionsPage_lbVerticalHeader_Text;
            this.lbHorizontalHeader.Text = Devart.SytaTor.DataExportImportRes.TextOptionsPage_lbHorizontalHeader_Text;
            this.gbTab.Text = Devart.SytaTor.DataExportImportRes.TextOptionsPage_gbTab_Text;
            this.lbSample.Text = Devart.SytaTor.DataExportImportRes.TextOptionsPage_lbSample_Text;
            this.chShowTableHeader.Properties.Caption = Devart.SytaTor.DataExportImportRes.TextOptionsPage_chShowTableHeader_Properties_Caption;
            this.chUseUnicode.Properties.Caption = Devart.SytaTor.DataExportImportRes.TextOptionsPage_chUseUnicode_Properties_Caption;
            this.rbKeepTabs.Properties.Caption = Devart.SytaTor.DataExportImportRes.TextOptionsPage_rbKeepTabs_Properties_Caption;
            this.rbInsertSpaces.Properties.Caption = Devart.SytaTor.DataExportImportRes.TextOptionsPage_rbInsertSpaces_Properties_Caption;
        }
    }
}
