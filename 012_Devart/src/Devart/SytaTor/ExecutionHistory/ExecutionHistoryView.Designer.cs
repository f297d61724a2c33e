using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using Devart.Shell.Controls;
using ExecutionHistory;
using System.Windows.Forms;

namespace Devart.SytaTor.ExecutionHistory
{
  partial class ExecutionHistoryView
  {
    private IContainer components;
    private GridControl gcExecutedItems;
    private GridView gvExecutedItems;
    private DateEdit edEndDate;
    private DateEdit edStartDate;
    private Devart.Shell.Controls.FilterControl edSearch;
    private System.Windows.Forms.Timer updateStateTimer;
    private RepositoryItemDateEdit riDate;
    private LayoutControl lcTop;
    private ExecutionHistoryViewModel viewModel = new ExecutionHistoryViewModel();
    private SplitContainerControl scMain;
    private LayoutControlGroup lcgRoot;
    private LayoutControlItem lciSearch;
    private LayoutControlItem lciFrom;
    private LayoutControlItem lciTo;
    private SimpleLabelItem lciQueryExecutionsFound;
    private RepositoryItemImageComboBox riStatus;
    private DevExpress.XtraEditors.Repository.RepositoryItemTimeSpanEdit riDuration;
    private PopupMenu popupMenuGrid;
    private BarButtonItem miEditQuery;
    private BarButtonItem miCopyToClipboard;
    private BarManager barManager;
    private BarDockControl barDockControlTop;
    private BarDockControl barDockControlBottom;
    private BarDockControl barDockControlLeft;
    private BarDockControl barDockControlRight;
    private LayoutControl lcBottom;
    private DevExpress.Utils.ToolTipController toolTipController;
    private SimpleButton btExportToCsv;
    private LayoutControlGroup lcgBottom;
    private LayoutControlItem lcTextEditor;
    private LayoutControlItem lcGrid;
    private Devart.Shell.Controls.BorderControl borderGrid;
    private Devart.Shell.Controls.BorderControl pnQueryText;
    private LayoutControlItem lciExportToCsv;
    private WaitControl queryItemsWaitForm, queryTextWaitForm;

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        this.components?.Dispose();
        // A load the view model began may end after the view is gone (its notice is posted to the UI thread): it must
        // not reach the view, whose state change would start the disposed timer again.
        if (this.viewModel != null)
          this.viewModel.PropertyChanged -= viewModel_PropertyChanged;
        this.viewModel?.Dispose();
        this.viewModel = null;
      }

      base.Dispose(disposing);
    }

    #region Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
      this.lcTop = new DevExpress.XtraLayout.LayoutControl();
      this.btExportToCsv = new DevExpress.XtraEditors.SimpleButton();
      this.borderGrid = new Devart.Shell.Controls.BorderControl();
      this.gcExecutedItems = new DevExpress.XtraGrid.GridControl();
      this.gvExecutedItems = new DevExpress.XtraGrid.Views.Grid.GridView();
      this.riDate = new DevExpress.XtraEditors.Repository.RepositoryItemDateEdit();
      this.riStatus = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
      this.riDuration = new DevExpress.XtraEditors.Repository.RepositoryItemTimeSpanEdit();
      this.edSearch = new Devart.Shell.Controls.FilterControl();
      this.edStartDate = new DevExpress.XtraEditors.DateEdit();
      this.edEndDate = new DevExpress.XtraEditors.DateEdit();
      this.lcgRoot = new DevExpress.XtraLayout.LayoutControlGroup();
      this.lciSearch = new DevExpress.XtraLayout.LayoutControlItem();
      this.lciFrom = new DevExpress.XtraLayout.LayoutControlItem();
      this.lciTo = new DevExpress.XtraLayout.LayoutControlItem();
      this.lciQueryExecutionsFound = new DevExpress.XtraLayout.SimpleLabelItem();
      this.lcGrid = new DevExpress.XtraLayout.LayoutControlItem();
      this.lciExportToCsv = new DevExpress.XtraLayout.LayoutControlItem();
      this.scMain = new DevExpress.XtraEditors.SplitContainerControl();
      this.lcBottom = new DevExpress.XtraLayout.LayoutControl();
      this.pnQueryText = new Devart.Shell.Controls.BorderControl();
      this.lcgBottom = new DevExpress.XtraLayout.LayoutControlGroup();
      this.lcTextEditor = new DevExpress.XtraLayout.LayoutControlItem();
      this.updateStateTimer = new System.Windows.Forms.Timer(this.components);
      this.popupMenuGrid = new DevExpress.XtraBars.PopupMenu(this.components);
      this.miEditQuery = new DevExpress.XtraBars.BarButtonItem();
      this.miCopyToClipboard = new DevExpress.XtraBars.BarButtonItem();
      this.barManager = new DevExpress.XtraBars.BarManager(this.components);
      this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
      ((System.ComponentModel.ISupportInitialize)(this.lcTop)).BeginInit();
      this.lcTop.SuspendLayout();
      this.borderGrid.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.gcExecutedItems)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gvExecutedItems)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.riDate)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.riDate.CalendarTimeProperties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.riStatus)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.riDuration)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edStartDate.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edStartDate.Properties.CalendarTimeProperties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edStartDate)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edEndDate.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edEndDate.Properties.CalendarTimeProperties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edEndDate)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lcgRoot)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lciSearch)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lciFrom)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lciTo)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lciQueryExecutionsFound)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lcGrid)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lciExportToCsv)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.scMain)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.scMain.Panel1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.scMain.Panel2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lcBottom)).BeginInit();
      this.lcBottom.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.lcgBottom)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lcTextEditor)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenuGrid)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
      this.SuspendLayout();
      // 
      // toolTipController
      // 
      this.toolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.gcExecutedItems_ToolTipControllerGetActiveObjectInfo);
      // 
      // lcTop
      // 
      this.lcTop.AllowCustomization = false;
      this.lcTop.Controls.Add(this.btExportToCsv);
      this.lcTop.Controls.Add(this.borderGrid);
      this.lcTop.Controls.Add(this.edSearch);
      this.lcTop.Controls.Add(this.edStartDate);
      this.lcTop.Controls.Add(this.edEndDate);
      this.lcTop.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lcTop.Location = new System.Drawing.Point(0, 0);
      this.lcTop.Name = "lcTop";
      this.lcTop.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(221, 97, 1272, 821);
      this.lcTop.Root = this.lcgRoot;
      this.lcTop.Size = new System.Drawing.Size(800, 389);
      this.lcTop.TabIndex = 2;
      // 
      // btExportToCsv
      // 
      this.btExportToCsv.AutoWidthInLayoutControl = true;
      this.btExportToCsv.Location = new System.Drawing.Point(679, 7);
      this.btExportToCsv.Name = "btExportToCsv";
      this.btExportToCsv.Size = new System.Drawing.Size(95, 22);
      this.btExportToCsv.StyleController = this.lcTop;
      this.btExportToCsv.TabIndex = 7;
      this.btExportToCsv.Text = "E&xport to CSV...";
      this.btExportToCsv.Click += new System.EventHandler(this.btExportToCsv_Click);
      // 
      // borderGrid
      // 
      this.borderGrid.Controls.Add(this.gcExecutedItems);
      this.borderGrid.Location = new System.Drawing.Point(0, 36);
      this.borderGrid.Margin = new System.Windows.Forms.Padding(0);
      this.borderGrid.Name = "borderGrid";
      this.borderGrid.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
      this.borderGrid.Size = new System.Drawing.Size(800, 353);
      this.borderGrid.TabIndex = 3;
      // 
      // gcExecutedItems
      // 
      this.gcExecutedItems.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gcExecutedItems.Location = new System.Drawing.Point(0, 1);
      this.gcExecutedItems.MainView = this.gvExecutedItems;
      this.gcExecutedItems.MinimumSize = new System.Drawing.Size(300, 0);
      this.gcExecutedItems.Name = "gcExecutedItems";
      this.gcExecutedItems.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riDate,
            this.riStatus,
            this.riDuration});
      this.gcExecutedItems.Size = new System.Drawing.Size(800, 351);
      this.gcExecutedItems.TabIndex = 0;
      this.gcExecutedItems.ToolTipController = this.toolTipController;
      this.gcExecutedItems.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvExecutedItems});
      // 
      // gvExecutedItems
      // 
      this.gvExecutedItems.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.gvExecutedItems.GridControl = this.gcExecutedItems;
      this.gvExecutedItems.Name = "gvExecutedItems";
      this.gvExecutedItems.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
      this.gvExecutedItems.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
      this.gvExecutedItems.OptionsBehavior.Editable = false;
      this.gvExecutedItems.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.MouseDownFocused;
      this.gvExecutedItems.OptionsCustomization.AllowQuickHideColumns = false;
      this.gvExecutedItems.OptionsFind.AllowFindPanel = false;
      this.gvExecutedItems.OptionsNavigation.UseTabKey = false;
      this.gvExecutedItems.OptionsView.ShowGroupPanel = false;
      this.gvExecutedItems.OptionsView.ShowIndicator = false;
      this.gvExecutedItems.RowCellClick += new DevExpress.XtraGrid.Views.Grid.RowCellClickEventHandler(this.gvExecutedItems_RowCellClick);
      this.gvExecutedItems.CustomDrawGroupRow += new DevExpress.XtraGrid.Views.Base.RowObjectCustomDrawEventHandler(this.gcExecutedItems_CustomDrawGroupRow);
      this.gvExecutedItems.ShowCustomizationForm += new System.EventHandler(this.gvExecutedItems_ShowCustomizationForm);
      this.gvExecutedItems.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gvExecutedItems_FocusedRowChanged);
      this.gvExecutedItems.BeforeLeaveRow += new DevExpress.XtraGrid.Views.Base.RowAllowEventHandler(this.gvExecutedItems_BeforeLeaveRow);
      this.gvExecutedItems.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gvExecutedItems_KeyDown);
      this.gvExecutedItems.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gvExecutedItems_MouseDown);
      // 
      // riDate
      // 
      this.riDate.AutoHeight = false;
      this.riDate.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.riDate.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.riDate.DisplayFormat.FormatString = "G";
      this.riDate.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
      this.riDate.EditFormat.FormatString = "G";
      this.riDate.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
      this.riDate.EditMask = "G";
      this.riDate.CalendarTimeEditing = DevExpress.Utils.DefaultBoolean.True;
      this.riDate.Name = "riDate";
      // 
      // riStatus
      // 
      this.riStatus.AutoHeight = false;
      this.riStatus.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.riStatus.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;
      this.riStatus.Name = "riStatus";
      // 
      // riDuration
      // 
      this.riDuration.Mask.EditMask = "HH:mm:ss.fff";
      this.riDuration.Mask.UseMaskAsDisplayFormat = true;
      this.riDuration.Name = "riDuration";
      // 
      // edSearch
      // 
      this.edSearch.BarManager = null;
      this.edSearch.EditorAutoHeight = true;
      this.edSearch.EditorBorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
      this.edSearch.Location = new System.Drawing.Point(8, 8);
      this.edSearch.MaximumSize = new System.Drawing.Size(200, 0);
      this.edSearch.MinimumSize = new System.Drawing.Size(75, 0);
      this.edSearch.Name = "edSearch";
      this.edSearch.ReadOnly = false;
      this.edSearch.ScaleControls = true;
      this.edSearch.ShowCount = false;
      this.edSearch.ShowImage = false;
      this.edSearch.Size = new System.Drawing.Size(184, 20);
      this.edSearch.TabIndex = 2;
      this.edSearch.UseCustomActiveControlTracking = false;
      this.edSearch.ApplyFilter += setControl_SearchApplied;
      // 
      // edStartDate
      // 
      this.edStartDate.EditValue = new System.DateTime(2017, 9, 21, 0, 0, 0, 0);
      this.edStartDate.Location = new System.Drawing.Point(240, 8);
      this.edStartDate.MinimumSize = new System.Drawing.Size(75, 20);
      this.edStartDate.Name = "deFrom";
      this.edStartDate.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
      this.edStartDate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.edStartDate.Properties.CalendarTimeEditing = DevExpress.Utils.DefaultBoolean.False;
      this.edStartDate.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.edStartDate.Properties.Mask.UseMaskAsDisplayFormat = true;
      this.edStartDate.Properties.ShowToday = false;
      this.edStartDate.Size = new System.Drawing.Size(152, 20);
      this.edStartDate.StyleController = this.lcTop;
      this.edStartDate.TabIndex = 5;
      // 
      // edEndDate
      // 
      this.edEndDate.EditValue = new System.DateTime(2017, 9, 21, 0, 0, 0, 0);
      this.edEndDate.Location = new System.Drawing.Point(428, 8);
      this.edEndDate.MinimumSize = new System.Drawing.Size(75, 20);
      this.edEndDate.Name = "deTo";
      this.edEndDate.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
      this.edEndDate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.edEndDate.Properties.CalendarTimeEditing = DevExpress.Utils.DefaultBoolean.False;
      this.edEndDate.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.edEndDate.Properties.Mask.UseMaskAsDisplayFormat = true;
      this.edEndDate.Properties.ShowToday = false;
      this.edEndDate.Size = new System.Drawing.Size(163, 20);
      this.edEndDate.StyleController = this.lcTop;
      this.edEndDate.TabIndex = 6;
      // 
      // lcgRoot
      // 
      this.lcgRoot.CustomizationFormText = "Root";
      this.lcgRoot.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.False;
      this.lcgRoot.GroupBordersVisible = false;
      this.lcgRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.lciSearch,
            this.lciFrom,
            this.lciTo,
            this.lciQueryExecutionsFound,
            this.lcGrid,
            this.lciExportToCsv});
      this.lcgRoot.Name = "Root";
      this.lcgRoot.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
      this.lcgRoot.Size = new System.Drawing.Size(800, 389);
      this.lcgRoot.TextVisible = false;
      // 
      // lciSearch
      // 
      this.lciSearch.Control = this.edSearch;
      this.lciSearch.CustomizationFormText = "lciSearch";
      this.lciSearch.Location = new System.Drawing.Point(0, 0);
      this.lciSearch.Name = "lciSearch";
      this.lciSearch.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
      this.lciSearch.Size = new System.Drawing.Size(200, 36);
      this.lciSearch.Spacing = new DevExpress.XtraLayout.Utils.Padding(8, 8, 8, 8);
      this.lciSearch.TextSize = new System.Drawing.Size(0, 0);
      this.lciSearch.TextVisible = false;
      // 
      // lciFrom
      // 
      this.lciFrom.Control = this.edStartDate;
      this.lciFrom.CustomizationFormText = "F&rom:";
      this.lciFrom.Location = new System.Drawing.Point(200, 0);
      this.lciFrom.Name = "lciFrom";
      this.lciFrom.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
      this.lciFrom.Size = new System.Drawing.Size(200, 36);
      this.lciFrom.Spacing = new DevExpress.XtraLayout.Utils.Padding(8, 8, 8, 8);
      this.lciFrom.Text = "F&rom:";
      this.lciFrom.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
      this.lciFrom.TextSize = new System.Drawing.Size(28, 13);
      this.lciFrom.TextToControlDistance = 4;
      // 
      // lciTo
      // 
      this.lciTo.Control = this.edEndDate;
      this.lciTo.CustomizationFormText = "T&o:";
      this.lciTo.Location = new System.Drawing.Point(400, 0);
      this.lciTo.Name = "lciTo";
      this.lciTo.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
      this.lciTo.Size = new System.Drawing.Size(199, 36);
      this.lciTo.Spacing = new DevExpress.XtraLayout.Utils.Padding(8, 8, 8, 8);
      this.lciTo.Text = "T&o:";
      this.lciTo.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
      this.lciTo.TextSize = new System.Drawing.Size(16, 13);
      this.lciTo.TextToControlDistance = 4;
      // 
      // lciQueryExecutionsFound
      // 
      this.lciQueryExecutionsFound.AllowHotTrack = false;
      this.lciQueryExecutionsFound.AppearanceItemCaption.Options.UseTextOptions = true;
      this.lciQueryExecutionsFound.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
      this.lciQueryExecutionsFound.CustomizationFormText = "{0} query executions found";
      this.lciQueryExecutionsFound.Location = new System.Drawing.Point(774, 0);
      this.lciQueryExecutionsFound.Name = "lciQueryExecutionsFound";
      this.lciQueryExecutionsFound.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
      this.lciQueryExecutionsFound.Size = new System.Drawing.Size(194, 37);
      this.lciQueryExecutionsFound.Spacing = new DevExpress.XtraLayout.Utils.Padding(8, 8, 0, 0);
      this.lciQueryExecutionsFound.Text = "{0} query executions found";
      this.lciQueryExecutionsFound.TextSize = new System.Drawing.Size(133, 13);
      // 
      // lcGrid
      // 
      this.lcGrid.Control = this.borderGrid;
      this.lcGrid.Location = new System.Drawing.Point(0, 36);
      this.lcGrid.Name = "lcGrid";
      this.lcGrid.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
      this.lcGrid.Size = new System.Drawing.Size(800, 353);
      this.lcGrid.TextSize = new System.Drawing.Size(0, 0);
      this.lcGrid.TextVisible = false;
      // 
      // lciExportToCsv
      // 
      this.lciExportToCsv.Control = this.btExportToCsv;
      this.lciExportToCsv.Location = new System.Drawing.Point(671, 0);
      this.lciExportToCsv.Name = "lciExportToCsv";
      this.lciExportToCsv.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
      this.lciExportToCsv.Size = new System.Drawing.Size(103, 37);
      this.lciExportToCsv.Spacing = new DevExpress.XtraLayout.Utils.Padding(8, 0, 7, 8);
      this.lciExportToCsv.TextSize = new System.Drawing.Size(0, 0);
      this.lciExportToCsv.TextVisible = false;
      // 
      // scMain
      // 
      this.scMain.CollapsePanel = DevExpress.XtraEditors.SplitCollapsePanel.Panel2;
      this.scMain.Dock = System.Windows.Forms.DockStyle.Fill;
      this.scMain.Horizontal = false;
      this.scMain.Location = new System.Drawing.Point(0, 0);
      this.scMain.Name = "scMain";
      this.scMain.Panel1.Controls.Add(this.lcTop);
      this.scMain.Panel1.Location = new System.Drawing.Point(0, 0);
      this.scMain.Panel1.Name = "";
      this.scMain.Panel1.Size = new System.Drawing.Size(800, 389);
      this.scMain.Panel1.TabIndex = 0;
      this.scMain.Panel2.Controls.Add(this.lcBottom);
      this.scMain.Panel2.Location = new System.Drawing.Point(0, 394);
      this.scMain.Panel2.Name = "";
      this.scMain.Panel2.Size = new System.Drawing.Size(800, 206);
      this.scMain.Panel2.TabIndex = 1;
      this.scMain.Size = new System.Drawing.Size(800, 600);
      this.scMain.SplitterPosition = 389;
      this.scMain.TabIndex = 2;
      // 
      // lcBottom
      // 
      this.lcBottom.AllowCustomization = false;
      this.lcBottom.Controls.Add(this.pnQueryText);
      this.lcBottom.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lcBottom.Location = new System.Drawing.Point(0, 0);
      this.lcBottom.Name = "lcBottom";
      this.lcBottom.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(457, 278, 847, 575);
      this.lcBottom.Root = this.lcgBottom;
      this.lcBottom.Size = new System.Drawing.Size(800, 206);
      this.lcBottom.TabIndex = 3;
      // 
      // pnQueryText
      // 
      this.pnQueryText.Location = new System.Drawing.Point(0, 0);
      this.pnQueryText.MinimumSize = new System.Drawing.Size(300, 0);
      this.pnQueryText.Name = "pnQueryText";
      this.pnQueryText.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
      this.pnQueryText.Size = new System.Drawing.Size(800, 206);
      this.pnQueryText.TabIndex = 8;
      // 
      // lcgBottom
      // 
      this.lcgBottom.CustomizationFormText = "Root";
      this.lcgBottom.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
      this.lcgBottom.GroupBordersVisible = false;
      this.lcgBottom.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.lcTextEditor});
      this.lcgBottom.Name = "Root";
      this.lcgBottom.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
      this.lcgBottom.Size = new System.Drawing.Size(800, 206);
      // 
      // lcTextEditor
      // 
      this.lcTextEditor.Control = this.pnQueryText;
      this.lcTextEditor.CustomizationFormText = "lciQueryText";
      this.lcTextEditor.Location = new System.Drawing.Point(0, 0);
      this.lcTextEditor.Name = "lciQueryText";
      this.lcTextEditor.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
      this.lcTextEditor.Size = new System.Drawing.Size(800, 206);
      this.lcTextEditor.TextSize = new System.Drawing.Size(0, 0);
      this.lcTextEditor.TextVisible = false;
      // 
      // updateStateTimer
      // 
      this.updateStateTimer.Interval = 200;
      this.updateStateTimer.Tick += new System.EventHandler(this.updateStateTimer_Tick);
      // 
      // popupMenuGrid
      // 
      this.popupMenuGrid.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.miEditQuery),
            new DevExpress.XtraBars.LinkPersistInfo(this.miCopyToClipboard)});
      this.popupMenuGrid.Manager = this.barManager;
      this.popupMenuGrid.Name = "popupMenuGrid";
      // 
      // miEditQuery
      // 
      this.miEditQuery.Caption = "Edit Query...";
      this.miEditQuery.Id = 0;
      this.miEditQuery.Name = "miEditQuery";
      this.miEditQuery.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miEditQuery_ItemClick);
      // 
      // miCopyToClipboard
      // 
      this.miCopyToClipboard.Caption = "Copy To Clipboard";
      this.miCopyToClipboard.Id = 1;
      this.miCopyToClipboard.Name = "miCopyToClipboard";
      this.miCopyToClipboard.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miCopyToClipboard_ItemClick);
      // 
      // barManager
      // 
      this.barManager.DockControls.Add(this.barDockControlTop);
      this.barManager.DockControls.Add(this.barDockControlBottom);
      this.barManager.DockControls.Add(this.barDockControlLeft);
      this.barManager.DockControls.Add(this.barDockControlRight);
      this.barManager.Form = this;
      this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.miEditQuery,
            this.miCopyToClipboard});
      this.barManager.MaxItemId = 2;
      // 
      // barDockControlTop
      // 
      this.barDockControlTop.CausesValidation = false;
      this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
      this.barDockControlTop.Manager = this.barManager;
      this.barDockControlTop.Size = new System.Drawing.Size(800, 0);
      // 
      // barDockControlBottom
      // 
      this.barDockControlBottom.CausesValidation = false;
      this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.barDockControlBottom.Location = new System.Drawing.Point(0, 600);
      this.barDockControlBottom.Manager = this.barManager;
      this.barDockControlBottom.Size = new System.Drawing.Size(800, 0);
      // 
      // barDockControlLeft
      // 
      this.barDockControlLeft.CausesValidation = false;
      this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
      this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
      this.barDockControlLeft.Manager = this.barManager;
      this.barDockControlLeft.Size = new System.Drawing.Size(0, 600);
      // 
      // barDockControlRight
      // 
      this.barDockControlRight.CausesValidation = false;
      this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
      this.barDockControlRight.Location = new System.Drawing.Point(800, 0);
      this.barDockControlRight.Manager = this.barManager;
      this.barDockControlRight.Size = new System.Drawing.Size(0, 600);
      // 
      // ExecutionHistoryView
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.scMain);
      this.Controls.Add(this.barDockControlLeft);
      this.Controls.Add(this.barDockControlRight);
      this.Controls.Add(this.barDockControlBottom);
      this.Controls.Add(this.barDockControlTop);
      this.Name = "ExecutionHistoryView";
      this.Size = new System.Drawing.Size(800, 600);
      ((System.ComponentModel.ISupportInitialize)(this.lcTop)).EndInit();
      this.lcTop.ResumeLayout(false);
      this.borderGrid.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.gcExecutedItems)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gvExecutedItems)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.riDate.CalendarTimeProperties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.riDate)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.riStatus)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.riDuration)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edStartDate.Properties.CalendarTimeProperties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edStartDate.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edStartDate)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edEndDate.Properties.CalendarTimeProperties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edEndDate.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edEndDate)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lcgRoot)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lciSearch)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lciFrom)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lciTo)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lciQueryExecutionsFound)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lcGrid)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lciExportToCsv)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.scMain.Panel1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.scMain.Panel2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.scMain)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lcBottom)).EndInit();
      this.lcBottom.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.lcgBottom)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lcTextEditor)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenuGrid)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
