using System.Windows.Forms;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Devart.Shell.Controls;
using Devart.SytaTor.DataExport;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
  partial class GraphicsBaseOptionsPage
  {
    public static string ColumnNameFormat = "column{0}";
    public static string ItemNameFormat = "item{0}";

    protected TableLayoutPanel MainLayout;
    protected TableLayoutPanel BorderLayout;
    protected TableLayoutPanel headerLayout;
    protected TableLayoutPanel RowsLayout;
    protected DevExpress.XtraEditors.GroupControl BordersGroup;
    protected DevExpress.XtraEditors.LabelControl BorderWidthLabel;
    protected TablePreviewControl Preview;

    public CheckGroupControl HeaderGroup;

    private DevExpress.XtraEditors.GroupControl PreviewGroup;
    private DevExpress.XtraEditors.GroupControl RowsGroup;
    private DevExpress.XtraEditors.LabelControl HeaderTextColorLabel;
    private DevExpress.XtraEditors.LabelControl HeaderBackColorLabel;
    private DevExpress.XtraEditors.LabelControl HeaderFontLabel;
    private DevExpress.XtraEditors.LabelControl RowFontLabel;
    private DevExpress.XtraEditors.LabelControl RowAltTextColorLabel;
    private DevExpress.XtraEditors.LabelControl RowTextColorLabel;
    private DevExpress.XtraEditors.LabelControl RowAltBackColorLabel;
    private DevExpress.XtraEditors.LabelControl RowBackColorLabel;
    private DevExpress.XtraEditors.ColorEdit HeaderBackColorEdit;
    private DevExpress.XtraEditors.ColorEdit HeaderTextColorEdit;
    private DevExpress.XtraEditors.ColorEdit RowBackColorEdit;
    private DevExpress.XtraEditors.ColorEdit RowTextColorEdit;
    private DevExpress.XtraEditors.ColorEdit RowAltBackColorEdit;
    private DevExpress.XtraEditors.ColorEdit RowAltTextColorEdit;
    private DevExpress.XtraEditors.SimpleButton RowFontButton;
    protected DevExpress.XtraEditors.SpinEdit BorderWidthEdit;
    protected DevExpress.XtraEditors.ColorEdit BorderColorEdit;
    private DevExpress.XtraEditors.LabelControl BorderColorLabel;
    private DevExpress.XtraEditors.SimpleButton HeaderFontButton;

    private void InitializeComponent()
    {
      MainLayout = new TableLayoutPanel();
      HeaderGroup = new CheckGroupControl();
      headerLayout = new TableLayoutPanel();
      HeaderTextColorLabel = new DevExpress.XtraEditors.LabelControl();
      HeaderTextColorEdit = new DevExpress.XtraEditors.ColorEdit();
      HeaderBackColorLabel = new DevExpress.XtraEditors.LabelControl();
      HeaderBackColorEdit = new DevExpress.XtraEditors.ColorEdit();
      HeaderFontButton = new DevExpress.XtraEditors.SimpleButton();
      HeaderFontLabel = new DevExpress.XtraEditors.LabelControl();
      PreviewGroup = new DevExpress.XtraEditors.GroupControl();
      Preview = new TablePreviewControl();
      BordersGroup = new DevExpress.XtraEditors.GroupControl();
      BorderLayout = new TableLayoutPanel();
      BorderWidthEdit = new DevExpress.XtraEditors.SpinEdit();
      BorderColorEdit = new DevExpress.XtraEditors.ColorEdit();
      BorderWidthLabel = new DevExpress.XtraEditors.LabelControl();
      BorderColorLabel = new DevExpress.XtraEditors.LabelControl();
      RowsGroup = new DevExpress.XtraEditors.GroupControl();
      RowsLayout = new TableLayoutPanel();
      RowTextColorLabel = new DevExpress.XtraEditors.LabelControl();
      RowTextColorEdit = new DevExpress.XtraEditors.ColorEdit();
      RowBackColorLabel = new DevExpress.XtraEditors.LabelControl();
      RowBackColorEdit = new DevExpress.XtraEditors.ColorEdit();
      RowAltTextColorLabel = new DevExpress.XtraEditors.LabelControl();
      RowAltTextColorEdit = new DevExpress.XtraEditors.ColorEdit();
      RowAltBackColorLabel = new DevExpress.XtraEditors.LabelControl();
      RowAltBackColorEdit = new DevExpress.XtraEditors.ColorEdit();
      RowFontButton = new DevExpress.XtraEditors.SimpleButton();
      RowFontLabel = new DevExpress.XtraEditors.LabelControl();
      MainLayout.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize) HeaderGroup).BeginInit();
      HeaderGroup.SuspendLayout();
      headerLayout.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize) HeaderTextColorEdit).BeginInit();
      ((System.ComponentModel.ISupportInitialize) HeaderTextColorEdit.Properties).BeginInit();
      ((System.ComponentModel.ISupportInitialize) HeaderBackColorEdit).BeginInit();
      ((System.ComponentModel.ISupportInitialize) HeaderBackColorEdit.Properties).BeginInit();
      ((System.ComponentModel.ISupportInitialize) PreviewGroup).BeginInit();
      PreviewGroup.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize) BordersGroup).BeginInit();
      BordersGroup.SuspendLayout();
      BorderLayout.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize) BorderWidthEdit).BeginInit();
      ((System.ComponentModel.ISupportInitialize) BorderWidthEdit.Properties).BeginInit();
      ((System.ComponentModel.ISupportInitialize) BorderColorEdit).BeginInit();
      ((System.ComponentModel.ISupportInitialize) BorderColorEdit.Properties).BeginInit();
      ((System.ComponentModel.ISupportInitialize) RowsGroup).BeginInit();
      RowsGroup.SuspendLayout();
      RowsLayout.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize) RowTextColorEdit).BeginInit();
      ((System.ComponentModel.ISupportInitialize) RowTextColorEdit.Properties).BeginInit();
      ((System.ComponentModel.ISupportInitialize) RowBackColorEdit).BeginInit();
      ((System.ComponentModel.ISupportInitialize) RowBackColorEdit.Properties).BeginInit();
      ((System.ComponentModel.ISupportInitialize) RowAltTextColorEdit).BeginInit();
      ((System.ComponentModel.ISupportInitialize) RowAltTextColorEdit.Properties).BeginInit();
      ((System.ComponentModel.ISupportInitialize) RowAltBackColorEdit).BeginInit();
      ((System.ComponentModel.ISupportInitialize) RowAltBackColorEdit.Properties).BeginInit();
      SuspendLayout();

      // 
      // tlpLayout
      // 
      MainLayout.ColumnCount = 2;
      MainLayout.ColumnStyles.Add(new ColumnStyle());
      MainLayout.ColumnStyles.Add(new ColumnStyle());
      MainLayout.Controls.Add(HeaderGroup, 0, 0);
      MainLayout.Controls.Add(PreviewGroup, 1, 2);
      MainLayout.Controls.Add(BordersGroup, 1, 0);
      MainLayout.Controls.Add(RowsGroup, 0, 1);
      MainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
      MainLayout.Location = new Point(8, 8);
      MainLayout.Name = "tlpLayout";
      MainLayout.RowCount = 2;
      MainLayout.RowStyles.Add(new RowStyle());
      MainLayout.RowStyles.Add(new RowStyle());
      MainLayout.RowStyles.Add(new RowStyle());
      MainLayout.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      MainLayout.Size = new Size(502, 395);
      MainLayout.TabIndex = 0;
      // 
      // gbHeader
      // 
      HeaderGroup.AutoSize = true;
      HeaderGroup.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      HeaderGroup.Checked = true;
      HeaderGroup.CheckEditEnabled = true;
      HeaderGroup.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Standard | ~DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      HeaderGroup.Controls.Add(headerLayout);
      HeaderGroup.Dock = System.Windows.Forms.DockStyle.Fill;
      HeaderGroup.Location = new Point(0, 0);
      HeaderGroup.Margin = new Padding(0, 0, 0, 8);
      HeaderGroup.Name = "gbHeader";
      HeaderGroup.Padding = new Padding(8);
      HeaderGroup.Size = new Size(316, 90);
      HeaderGroup.TabIndex = 0;
      HeaderGroup.Text = "Header";
      HeaderGroup.CheckedChanged += HeaderGroupCheckedChanged;
      // 
      // tlpHeader
      // 
      headerLayout.AutoSize = true;
      headerLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      headerLayout.ColumnCount = 4;
      headerLayout.ColumnStyles.Add(new ColumnStyle());
      headerLayout.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      headerLayout.ColumnStyles.Add(new ColumnStyle());
      headerLayout.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      headerLayout.Controls.Add(HeaderTextColorLabel, 0, 0);
      headerLayout.Controls.Add(HeaderTextColorEdit, 1, 0);
      headerLayout.Controls.Add(HeaderBackColorLabel, 2, 0);
      headerLayout.Controls.Add(HeaderBackColorEdit, 3, 0);
      headerLayout.Controls.Add(HeaderFontButton, 3, 1);
      headerLayout.Controls.Add(HeaderFontLabel, 0, 1);
      headerLayout.Dock = System.Windows.Forms.DockStyle.Fill;
      headerLayout.Location = new Point(10, 29);
      headerLayout.Margin = new Padding(0);
      headerLayout.Name = "tlpHeader";
      headerLayout.RowCount = 2;
      headerLayout.RowStyles.Add(new RowStyle());
      headerLayout.RowStyles.Add(new RowStyle());
      headerLayout.Size = new Size(296, 51);
      headerLayout.TabIndex = 1;
      // 
      // lbHeaderTextColor
      // 
      HeaderTextColorLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
      HeaderTextColorLabel.AutoSizeMode = LabelAutoSizeMode.Vertical;
      HeaderTextColorLabel.Margin = new Padding(0, 0, 4, 8);
      HeaderTextColorLabel.Name = "lbHeaderTextColor";
      HeaderTextColorLabel.Size = new Size(26, 13);
      HeaderTextColorLabel.TabIndex = 1;
      HeaderTextColorLabel.Text = "&Text:";
      // 
      // cbHeaderTextColor
      // 
      HeaderTextColorEdit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      HeaderTextColorEdit.EditValue = System.Drawing.Color.Empty;
      HeaderTextColorEdit.Location = new Point(65, 0);
      HeaderTextColorEdit.Margin = new Padding(0, 0, 16, 8);
      HeaderTextColorEdit.Name = "cbHeaderTextColor";
      HeaderTextColorEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      HeaderTextColorEdit.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
      HeaderTextColorEdit.Size = new Size(53, 20);
      HeaderTextColorEdit.TabIndex = 2;
      HeaderTextColorEdit.ColorChanged += ColorEditColorChanged;
      // 
      // lbHeaderBackColor
      // 
      HeaderBackColorLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
      HeaderBackColorLabel.AutoSizeMode = LabelAutoSizeMode.Vertical;
      HeaderBackColorLabel.Margin = new Padding(0, 0, 4, 8);
      HeaderBackColorLabel.Name = "lbHeaderBackColor";
      HeaderBackColorLabel.Size = new Size(60, 13);
      HeaderBackColorLabel.TabIndex = 3;
      HeaderBackColorLabel.Text = "B&ackground:";
      // 
      // cbHeaderBackColor
      // 
      HeaderBackColorEdit.Dock = System.Windows.Forms.DockStyle.Right;
      HeaderBackColorEdit.EditValue = System.Drawing.Color.Empty;
      HeaderBackColorEdit.Location = new Point(246, 0);
      HeaderBackColorEdit.Margin = new Padding(0, 0, 0, 8);
      HeaderBackColorEdit.Name = "cbHeaderBackColor";
      HeaderBackColorEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      HeaderBackColorEdit.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
      HeaderBackColorEdit.Size = new Size(53, 20);
      HeaderBackColorEdit.TabIndex = 4;
      HeaderBackColorEdit.ColorChanged += ColorEditColorChanged;
      // 
      // btHeaderFont
      // 
      HeaderFontButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      HeaderFontButton.Location = new Point(221, 28);
      HeaderFontButton.Margin = new Padding(0);
      HeaderFontButton.Name = "btHeaderFont";
      HeaderFontButton.Size = new Size(75, 23);
      HeaderFontButton.TabIndex = 5;
      HeaderFontButton.Text = "&Font...";
      HeaderFontButton.Click += FontButtonClick;
      // 
      // lbHeaderFont
      // 
      HeaderFontLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
      HeaderFontLabel.Appearance.TextOptions.HAlignment = HorzAlignment.Far;
      HeaderFontLabel.AutoSizeMode = LabelAutoSizeMode.Vertical;
      headerLayout.SetColumnSpan(HeaderFontLabel, 3);
      HeaderFontLabel.Location = new Point(3, 33);
      HeaderFontLabel.Margin = new Padding(0);
      HeaderFontLabel.Name = "lbHeaderFont";
      HeaderFontLabel.Size = new Size(0, 13);
      HeaderFontLabel.TabIndex = 6;
      // 
      // gbPreview
      // 
      PreviewGroup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      MainLayout.SetColumnSpan(PreviewGroup, 2);
      PreviewGroup.Controls.Add(Preview);
      PreviewGroup.Location = new Point(0, 224);
      PreviewGroup.Margin = new Padding(0, 8, 0, 0);
      PreviewGroup.Name = "gbPreview";
      PreviewGroup.Padding = new Padding(8);
      PreviewGroup.Size = new Size(502, 146);
      PreviewGroup.TabIndex = 23;
      PreviewGroup.Text = "Preview";
      // 
      // tablePreview
      // 
      Preview.ColumnCount = 3;
      Preview.CellFont = new Font("Tahoma", 8.25F);
      Preview.RowCount = 5;
      Preview.Dock = System.Windows.Forms.DockStyle.Fill;
      Preview.Font = new Font("Tahoma", 8.25F);
      Preview.HeaderFont = new Font("Tahoma", 8.25F);
      Preview.LineStyle = LineStyles.None;
      Preview.Location = new Point(10, 29);
      Preview.UseLineStyle = false;
      Preview.Margin = new Padding(0);
      Preview.GridPadding = 4;
      Preview.BorderColor = Color.Black;
      Preview.Name = "tablePreview";
      Preview.ShowHeader = true;
      Preview.Size = new Size(482, 107);
      Preview.TabIndex = 24;
      Preview.TabStop = false;
      Preview.OddRowBackColor = Color.White;
      Preview.OddRowForeColor = Color.Black;
      Preview.BorderWidth = 1;
      Preview.EvenRowBackColor = Color.White;
      Preview.EvenRowForeColor = Color.Black;
      Preview.HeaderForeColor = Color.Black;
      Preview.HeaderBackColor = Color.White;
      Preview.ScaleControls = true;
      Preview.UseCustomActiveControlTracking = false;
      Preview.HeaderText = null;
      Preview.RowFormat = null;
      // 
      // gbBorders
      // 
      BordersGroup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
      BordersGroup.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      BordersGroup.Controls.Add(BorderLayout);
      BordersGroup.Location = new Point(324, 0);
      BordersGroup.Margin = new Padding(8, 0, 0, 8);
      BordersGroup.Name = "gbBorders";
      BordersGroup.Padding = new Padding(8);
      BordersGroup.Size = new Size(178, 90);
      BordersGroup.TabIndex = 18;
      BordersGroup.Text = "Borders";
      // 
      // borderGroupLayout
      // 
      BorderLayout.ColumnCount = 2;
      BorderLayout.ColumnStyles.Add(new ColumnStyle());
      BorderLayout.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      BorderLayout.Controls.Add(BorderWidthEdit, 1, 0);
      BorderLayout.Controls.Add(BorderColorEdit, 1, 1);
      BorderLayout.Controls.Add(BorderWidthLabel, 0, 0);
      BorderLayout.Controls.Add(BorderColorLabel, 0, 1);
      BorderLayout.Dock = System.Windows.Forms.DockStyle.Fill;
      BorderLayout.Location = new Point(10, 29);
      BorderLayout.Margin = new Padding(0);
      BorderLayout.Name = "borderGroupLayout";
      BorderLayout.RowCount = 2;
      BorderLayout.RowStyles.Add(new RowStyle());
      BorderLayout.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      BorderLayout.Size = new Size(158, 51);
      BorderLayout.TabIndex = 0;
      // 
      // edBorderWidth
      // 
      BorderWidthEdit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      BorderWidthEdit.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
      BorderWidthEdit.Location = new Point(105, 0);
      BorderWidthEdit.Margin = new Padding(0, 0, 0, 8);
      BorderWidthEdit.Name = "edBorderWidth";
      BorderWidthEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
      BorderWidthEdit.Properties.IsFloatValue = false;
      BorderWidthEdit.Properties.Mask.EditMask = "N00";
      BorderWidthEdit.Properties.MaxValue = new decimal(new int[] {
            3,
            0,
            0,
            0});
      BorderWidthEdit.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
      BorderWidthEdit.Size = new Size(53, 20);
      BorderWidthEdit.TabIndex = 20;
      BorderWidthEdit.ValueChanged += BorderWidthEditValueChanged;
      // 
      // cbBorderColor
      // 
      BorderColorEdit.Anchor = System.Windows.Forms.AnchorStyles.Right;
      BorderColorEdit.EditValue = System.Drawing.Color.Empty;
      BorderColorEdit.Location = new Point(105, 29);
      BorderColorEdit.Margin = new Padding(0);
      BorderColorEdit.Name = "cbBorderColor";
      BorderColorEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      BorderColorEdit.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
      BorderColorEdit.Size = new Size(53, 20);
      BorderColorEdit.TabIndex = 22;
      BorderColorEdit.ColorChanged += ColorEditColorChanged;
      // 
      // lbBorderWidth
      // 
      BorderWidthLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
      BorderWidthLabel.AutoSizeMode = LabelAutoSizeMode.Vertical;
      BorderWidthLabel.Margin = new Padding(0, 0, 4, 8);
      BorderWidthLabel.Name = "lbBorderWidth";
      BorderWidthLabel.Size = new Size(32, 13);
      BorderWidthLabel.TabIndex = 19;
      BorderWidthLabel.Text = "&Width:";
      // 
      // lbBorderColor
      // 
      BorderColorLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
      BorderColorLabel.AutoSizeMode = LabelAutoSizeMode.Vertical;
      BorderColorLabel.Margin = new Padding(0);
      BorderColorLabel.Name = "lbBorderColor";
      BorderColorLabel.Size = new Size(29, 13);
      BorderColorLabel.TabIndex = 21;
      BorderColorLabel.Text = "&Color:";
      // 
      // gbRows
      // 
      RowsGroup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      RowsGroup.AutoSize = true;
      RowsGroup.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      RowsGroup.Controls.Add(RowsLayout);
      RowsGroup.Location = new Point(0, 98);
      RowsGroup.Margin = new Padding(0);
      RowsGroup.Name = "gbRows";
      RowsGroup.Padding = new Padding(8);
      RowsGroup.Size = new Size(316, 118);
      RowsGroup.TabIndex = 7;
      RowsGroup.Text = "Rows";
      // 
      // tlpRows
      // 
      RowsLayout.AutoSize = true;
      RowsLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      RowsLayout.ColumnCount = 4;
      RowsLayout.ColumnStyles.Add(new ColumnStyle());
      RowsLayout.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      RowsLayout.ColumnStyles.Add(new ColumnStyle());
      RowsLayout.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      RowsLayout.Controls.Add(RowTextColorLabel, 0, 0);
      RowsLayout.Controls.Add(RowTextColorEdit, 1, 0);
      RowsLayout.Controls.Add(RowBackColorLabel, 2, 0);
      RowsLayout.Controls.Add(RowBackColorEdit, 3, 0);
      RowsLayout.Controls.Add(RowAltTextColorLabel, 0, 1);
      RowsLayout.Controls.Add(RowAltTextColorEdit, 1, 1);
      RowsLayout.Controls.Add(RowAltBackColorLabel, 2, 1);
      RowsLayout.Controls.Add(RowAltBackColorEdit, 3, 1);
      RowsLayout.Controls.Add(RowFontButton, 3, 2);
      RowsLayout.Controls.Add(RowFontLabel, 0, 2);
      RowsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
      RowsLayout.Location = new Point(10, 29);
      RowsLayout.Name = "tlpRows";
      RowsLayout.RowCount = 3;
      RowsLayout.RowStyles.Add(new RowStyle());
      RowsLayout.RowStyles.Add(new RowStyle());
      RowsLayout.RowStyles.Add(new RowStyle());
      RowsLayout.Size = new Size(296, 79);
      RowsLayout.TabIndex = 0;
      // 
      // lbRowTextColor
      // 
      RowTextColorLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
      RowTextColorLabel.AutoSizeMode = LabelAutoSizeMode.Vertical;
      RowTextColorLabel.Margin = new Padding(0, 0, 4, 8);
      RowTextColorLabel.Name = "lbRowTextColor";
      RowTextColorLabel.Size = new Size(51, 13);
      RowTextColorLabel.TabIndex = 8;
      RowTextColorLabel.Text = "E&ven text:";
      // 
      // cbRowTextColor
      // 
      RowTextColorEdit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      RowTextColorEdit.EditValue = System.Drawing.Color.Empty;
      RowTextColorEdit.Location = new Point(64, 0);
      RowTextColorEdit.Margin = new Padding(0, 0, 16, 8);
      RowTextColorEdit.Name = "cbRowTextColor";
      RowTextColorEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      RowTextColorEdit.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
      RowTextColorEdit.Size = new Size(53, 20);
      RowTextColorEdit.TabIndex = 9;
      RowTextColorEdit.ColorChanged += ColorEditColorChanged;
      // 
      // lbRowBackColor
      // 
      RowBackColorLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
      RowBackColorLabel.AutoSizeMode = LabelAutoSizeMode.Vertical;
      RowBackColorLabel.Margin = new Padding(0, 0, 4, 8);
      RowBackColorLabel.Name = "lbRowBackColor";
      RowBackColorLabel.Size = new Size(87, 13);
      RowBackColorLabel.TabIndex = 10;
      RowBackColorLabel.Text = "Even back&ground:";
      // 
      // cbRowBackColor
      // 
      RowBackColorEdit.Dock = System.Windows.Forms.DockStyle.Right;
      RowBackColorEdit.EditValue = System.Drawing.Color.Empty;
      RowBackColorEdit.Location = new Point(246, 0);
      RowBackColorEdit.Margin = new Padding(0, 0, 0, 8);
      RowBackColorEdit.Name = "cbRowBackColor";
      RowBackColorEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      RowBackColorEdit.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
      RowBackColorEdit.Size = new Size(53, 20);
      RowBackColorEdit.TabIndex = 11;
      RowBackColorEdit.ColorChanged += ColorEditColorChanged;
      // 
      // lbRowAltTextColor
      // 
      RowAltTextColorLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
      RowAltTextColorLabel.AutoSizeMode = LabelAutoSizeMode.Vertical;
      RowAltTextColorLabel.Margin = new Padding(0, 0, 4, 8);
      RowAltTextColorLabel.Name = "lbRowAltTextColor";
      RowAltTextColorLabel.Size = new Size(47, 13);
      RowAltTextColorLabel.TabIndex = 12;
      RowAltTextColorLabel.Text = "O&dd text:";
      // 
      // cbRowAltTextColor
      // 
      RowAltTextColorEdit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      RowAltTextColorEdit.EditValue = System.Drawing.Color.Empty;
      RowAltTextColorEdit.Location = new Point(64, 28);
      RowAltTextColorEdit.Margin = new Padding(0, 0, 16, 8);
      RowAltTextColorEdit.Name = "cbRowAltTextColor";
      RowAltTextColorEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      RowAltTextColorEdit.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
      RowAltTextColorEdit.Size = new Size(53, 20);
      RowAltTextColorEdit.TabIndex = 13;
      RowAltTextColorEdit.ColorChanged += ColorEditColorChanged;
      // 
      // lbRowAltBackColor
      // 
      RowAltBackColorLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
      RowAltBackColorLabel.AutoSizeMode = LabelAutoSizeMode.Vertical;
      RowAltBackColorLabel.Margin = new Padding(0, 0, 4, 8);
      RowAltBackColorLabel.Name = "lbRowAltBackColor";
      RowAltBackColorLabel.Size = new Size(83, 13);
      RowAltBackColorLabel.TabIndex = 14;
      RowAltBackColorLabel.Text = "Odd bac&kground:";
      // 
      // cbRowAltBackColor
      // 
      RowAltBackColorEdit.Dock = System.Windows.Forms.DockStyle.Right;
      RowAltBackColorEdit.EditValue = System.Drawing.Color.Empty;
      RowAltBackColorEdit.Location = new Point(246, 28);
      RowAltBackColorEdit.Margin = new Padding(0, 0, 0, 8);
      RowAltBackColorEdit.Name = "cbRowAltBackColor";
      RowAltBackColorEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      RowAltBackColorEdit.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
      RowAltBackColorEdit.Size = new Size(53, 20);
      RowAltBackColorEdit.TabIndex = 15;
      RowAltBackColorEdit.ColorChanged += ColorEditColorChanged;
      // 
      // btRowFont
      // 
      RowFontButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      RowFontButton.Location = new Point(221, 56);
      RowFontButton.Margin = new Padding(0);
      RowFontButton.Name = "btRowFont";
      RowFontButton.Size = new Size(75, 23);
      RowFontButton.TabIndex = 16;
      RowFontButton.Text = "F&ont...";
      RowFontButton.Click += FontButtonClick;
      // 
      // lbRowFont
      // 
      RowFontLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
      RowFontLabel.Appearance.TextOptions.HAlignment = HorzAlignment.Far;
      RowFontLabel.AutoSizeMode = LabelAutoSizeMode.Vertical;
      RowsLayout.SetColumnSpan(RowFontLabel, 3);
      RowFontLabel.Location = new Point(3, 61);
      RowFontLabel.Margin = new Padding(0);
      RowFontLabel.Name = "lbRowFont";
      RowFontLabel.Size = new Size(0, 13);
      RowFontLabel.TabIndex = 17;
      // 
      // GraphicsBaseOptionsPage
      // 
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      Controls.Add(MainLayout);
      Location = new Point(0, 0);
      Name = "GraphicsBaseOptionsPage";
      Padding = new Padding(8);
      Size = new Size(518, 411);
      Enter += PageEnter;
      MainLayout.ResumeLayout(false);
      MainLayout.PerformLayout();
      ((System.ComponentModel.ISupportInitialize) HeaderGroup).EndInit();
      HeaderGroup.ResumeLayout(false);
      HeaderGroup.PerformLayout();
      headerLayout.ResumeLayout(false);
      headerLayout.PerformLayout();
      ((System.ComponentModel.ISupportInitialize) HeaderTextColorEdit.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize) HeaderTextColorEdit).EndInit();
      ((System.ComponentModel.ISupportInitialize) HeaderBackColorEdit.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize) HeaderBackColorEdit).EndInit();
      ((System.ComponentModel.ISupportInitialize) PreviewGroup).EndInit();
      PreviewGroup.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize) BordersGroup).EndInit();
      BordersGroup.ResumeLayout(false);
      BorderLayout.ResumeLayout(false);
      BorderLayout.PerformLayout();
      ((System.ComponentModel.ISupportInitialize) BorderWidthEdit.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize) BorderWidthEdit).EndInit();
      ((System.ComponentModel.ISupportInitialize) BorderColorEdit.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize) BorderColorEdit).EndInit();
      ((System.ComponentModel.ISupportInitialize) RowsGroup).EndInit();
      RowsGroup.ResumeLayout(false);
      RowsGroup.PerformLayout();
      RowsLayout.ResumeLayout(false);
      RowsLayout.PerformLayout();
      ((System.ComponentModel.ISupportInitialize) RowTextColorEdit.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize) RowTextColorEdit).EndInit();
      ((System.ComponentModel.ISupportInitialize) RowBackColorEdit.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize) RowBackColorEdit).EndInit();
      ((System.ComponentModel.ISupportInitialize) RowAltTextColorEdit.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize) RowAltTextColorEdit).EndInit();
      ((System.ComponentModel.ISupportInitialize) RowAltBackColorEdit.Properties).EndInit();
      ((System.ComponentModel.ISupportInitialize) RowAltBackColorEdit).EndInit();
      ResumeLayout(false);
    }

    private void Localize()
    {
      HeaderGroup.Text = Devart.SytaTor.DataExportImportRes.GraphicsBaseOptionsPage_gbHeader_Text;
      HeaderFontButton.Text = Devart.SytaTor.DataExportImportRes.GraphicsBaseOptionsPage_btHeaderFont_Text;
      HeaderTextColorLabel.Text = Devart.SytaTor.DataExportImportRes.GraphicsBaseOptionsPage_lbHeaderTextColor_Text;
      HeaderBackColorLabel.Text = Devart.SytaTor.DataExportImportRes.GraphicsBaseOptionsPage_lbHeaderBackColor_Text;
      BordersGroup.Text = Devart.SytaTor.DataExportImportRes.GraphicsBaseOptionsPage_gbBorders_Text;
      BorderColorLabel.Text = Devart.SytaTor.DataExportImportRes.GraphicsBaseOptionsPage_lbBorderColor_Text;
      BorderWidthLabel.Text = Devart.SytaTor.DataExportImportRes.GraphicsBaseOptionsPage_lbBorderWidth_Text;
      RowsGroup.Text = Devart.SytaTor.DataExportImportRes.GraphicsBaseOptionsPage_gbRows_Text;
      RowFontButton.Text = Devart.SytaTor.DataExportImportRes.GraphicsBaseOptionsPage_btRowFont_Text;
      RowAltTextColorLabel.Text = Devart.SytaTor.DataExportImportRes.GraphicsBaseOptionsPage_lbRowAltTextColor_Text;
      RowTextColorLabel.Text = Devart.SytaTor.DataExportImportRes.GraphicsBaseOptionsPage_lbRowTextColor_Text;
      RowAltBackColorLabel.Text = Devart.SytaTor.DataExportImportRes.GraphicsBaseOptionsPage_lbRowAltBackColor_Text;
      RowBackColorLabel.Text = Devart.SytaTor.DataExportImportRes.GraphicsBaseOptionsPage_lbRowBackColor_Text;
      PreviewGroup.Text = Devart.SytaTor.DataExportImportRes.GraphicsBaseOptionsPage_gbPreview_Text;
    }

    private void PageEnter(object sender, System.EventArgs e)
    {
      BorderWidthEdit.Refresh();
    }

    private void FontButtonClick(object sender, System.EventArgs e)
    {
      var dialog = new FontDialog();
      var isHeader = sender == HeaderFontButton;

      dialog.Font = isHeader ? Preview.HeaderFont : Preview.CellFont;
      if (dialog.ShowDialog() == DialogResult.Cancel) return;

      if (isHeader)
      {
        Preview.HeaderFont = dialog.Font;
        ShowFont(HeaderFontLabel, dialog.Font);
      }
      else
      {
        Preview.CellFont = dialog.Font;
        ShowFont(RowFontLabel, dialog.Font);
      }
    }

    private void HeaderGroupCheckedChanged(object sender, System.EventArgs e)
    {
      Preview.ShowHeader = HeaderGroup.Checked;
    }

    private void BorderWidthEditValueChanged(object sender, System.EventArgs e)
    {
      Preview.BorderWidth = (int) BorderWidthEdit.Value;
    }

    private void ColorEditColorChanged(object sender, System.EventArgs e)
    {
      if (sender == HeaderTextColorEdit)
        Preview.HeaderForeColor = HeaderTextColorEdit.Color;
      else if (sender == HeaderBackColorEdit)
        Preview.HeaderBackColor = HeaderBackColorEdit.Color;
      else if (sender == RowTextColorEdit)
        Preview.EvenRowForeColor = RowTextColorEdit.Color;
      else if (sender == RowBackColorEdit)
        Preview.EvenRowBackColor = RowBackColorEdit.Color;
      else if (sender == RowAltTextColorEdit)
        Preview.OddRowForeColor = RowAltTextColorEdit.Color;
      else if (sender == RowAltBackColorEdit)
        Preview.OddRowBackColor = RowAltBackColorEdit.Color;
      else if (sender == BorderColorEdit)
        Preview.BorderColor = BorderColorEdit.Color;
    }
  }
}
