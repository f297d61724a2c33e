/*
 * Shows the debugger's watch expressions in an editable grid and keeps it in step with the shared
 * watch manager. Each grid row is a row of a DataTable holding the IWatch, its text, value, type,
 * status icon and change flags. One row with no watch is kept at the end so the user can type a
 * new expression there. Typing, deleting, pasting or dropping text is passed to the watch manager,
 * and its Added, Removed, ValueUpdated and Cleared events rebuild or refresh the matching rows.
 * Debugger start and terminate events turn the grid on and off, and edits in the Value column are
 * written back to the debugger as variable assignments.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraEditors.Repository;

using Devart.Shell;
using Devart.Shell.Debugger;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;

using Devart.Common;
using Devart.SytaTor.Debugger;
using Devart.SytaTor.Base.Debugger;
using Devart.Shell.Controls;
using Devart.SytaTor;


namespace Devart.SytaTor.Base.Debugger
{
  [ToolWindow(Id = "7C52F745-814E-474D-AC62-55448C2145FA", ImageId = 906, Feature = "Debugger", 
    Name = "WatchesCaption", Resource = typeof(DebuggerSR))]
  internal class WatchesControl : ToolWindowControl, IClipboardUser
  {
    /// <summary>
    /// Set while UpdateRow refreshes a row, so gridView_CellValueChanged does not treat that
    /// refresh as a user edit and call EditWatch again.
    /// </summary>
    private bool blockEvents;

    /// <summary>
    /// Set by gridView_KeyDown when Tab or Right is pressed on a watch that failed to evaluate;
    /// grid_FocusedColumnChanged reads it to skip the Value column instead of snapping back to
    /// Expression.
    /// </summary>
    private bool needTab;
    /// <summary>
    /// True only when the grid has input focus, its view has at least one row and no cell editor is
    /// open, so Copy takes the selected rows and not the editor text.
    /// </summary>
    public bool CanCopy
    {
      get
      {
        ColumnView view = null;
        if (ActiveControl == this.gridControl)
          view = gridControl.FocusedView as ColumnView;
        return (view != null && view.RowCount > 0 && view.ActiveEditor == null);
      }
    }
    public bool CanCut
    {
      get { return false; }
    }
    /// <summary>
    /// True when the grid is active with no editor open and the clipboard offers data in the format
    /// named after System.String, which is the format PasteFromClipboard reads.
    /// </summary>
    public bool CanPaste
    {
      get
      {
        ColumnView view = null;
        if (ActiveControl == this.gridControl)
          view = gridControl.FocusedView as ColumnView;
        if (view == null || view.ActiveEditor != null)
          return false;

        string[] formats = null;
        IDataObject dataObj = MiscUtils.GetDataFromClipboard();
        if (dataObj != null)
          formats = dataObj.GetFormats();

        if (formats != null)
        {
          for (int i = 0; i < formats.Length; i++)
          {
            if (formats[i] == typeof(string).FullName)
              return true;
          }
        }
        
        return false;
      }
    }
    private RepositoryItemTextEdit repItemTextEdit;
    private RepositoryItemImageComboBox imgValueComboBox;
    private Devart.Shell.Controls.CustomGridControl gridControl;
    private DevExpress.XtraGrid.Views.Grid.GridView gridView;
    private DataTable dtWatches;
    private DataColumn colIndicator;
    private DataColumn colExpression;
    private DataColumn colValue;
    private DataColumn colType;
    private DataColumn colWatch;
    private DataColumn colChanged;
    private DataColumn colIsNew;
    private PopupMenu contextMenu;
    private DevExpress.XtraBars.BarButtonItem miCopy;
    private DevExpress.XtraBars.BarButtonItem miPaste;
    private DevExpress.XtraBars.BarButtonItem miAdd;
    private DevExpress.XtraBars.BarButtonItem miDelete;
    private DevExpress.XtraBars.BarButtonItem miClear;
    private DevExpress.XtraBars.BarButtonItem miSelectAll;
    private DevExpress.XtraBars.BarButtonItem miEdit;
    private DevExpress.XtraBars.BarManager barManager;
    private System.ComponentModel.IContainer components;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private DevExpress.XtraBars.BarDockControl barDockControlBottom;
    private DevExpress.XtraBars.BarDockControl barDockControlLeft;
    private DevExpress.XtraBars.BarDockControl barDockControlRight;
    /// <summary>
    /// Values stored in the Indicator column; imgValueComboBox maps 0 to the error image and 1 to
    /// the watch image.
    /// </summary>
    private const int iconWatchErr = 0;
    private const int iconWatch = 1;
    private IDebuggerService debuggerService;
    private Devart.Shell.Debugger.IWatchManager watchManager;

    /// <summary>
    /// Order matters here: the services are fetched first because AddAllWatches and
    /// SsubscribeEvents use them, the columns are renamed before the grid is populated from the
    /// table, and the existing watches are loaded before the change events are subscribed.
    /// </summary>
    public WatchesControl()
    {
      debuggerService = ServiceManager.GetService<IDebuggerService>();
      watchManager = ServiceManager.GetService<Devart.Shell.Debugger.IWatchManager>();
      this.InitializeComponent();

      InitializeTable();
      InitializeColumnNames();

      repItemTextEdit = new RepositoryItemTextEdit();
      this.repItemTextEdit.ReadOnly = true;

      this.HelpKeyword = CommonHelpKeywords.WatchesToolWindow;

      gridControl.EditImmediatelly = true;

      imgValueComboBox = new RepositoryItemImageComboBox();
      // The grid columns and the indicator images are only set up when an image service exists.
      if (ServiceManager.Images != null)
      {
        imgValueComboBox.SmallImages = ServiceManager.Images.ImageList;
        imgValueComboBox.GlyphAlignment = HorzAlignment.Center;
        imgValueComboBox.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(iconWatchErr,
          ServiceManager.Images.GetImageIndex(20)));
        imgValueComboBox.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(iconWatch,
          ServiceManager.Images.GetImageIndex(906)));

        InitializeGrid();
      }

      barManager.Images = ServiceManager.Images.ImageList;

      miCopy.ImageIndex = ServiceManager.Images.GetImageIndex(6);
      miPaste.ImageIndex = ServiceManager.Images.GetImageIndex(7);
      miAdd.ImageIndex = ServiceManager.Images.GetImageIndex(906);
      miClear.ImageIndex = ServiceManager.Images.GetImageIndex(51);

      //assign manager
      this.miCopy.Manager = this.barManager;
      this.miPaste.Manager = this.barManager;
      this.miEdit.Manager = this.barManager;
      this.miAdd.Manager = this.barManager;
      this.miDelete.Manager = this.barManager;
      this.miSelectAll.Manager = this.barManager;
      this.miClear.Manager = this.barManager;

      //shortcuts
      miCopy.ItemShortcut = new BarShortcut(System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Control);
      miPaste.ItemShortcut = new BarShortcut(System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Control);
      miDelete.ItemShortcut = new BarShortcut(System.Windows.Forms.Keys.Delete);
      miSelectAll.ItemShortcut = new BarShortcut(System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control);
      this.barManager.ShortcutItemClick += new DevExpress.XtraBars.ShortcutItemClickEventHandler(OnShortcutItemClick);

      // contextMenu
      this.barManager.BeginInit();
      // Builds the context menu inside BeginInit/EndInit; the true flag starts a new group, so
      // Copy and Select All each open a separated section.
      this.contextMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
        new LinkPersistInfo( this.miAdd ),
        new LinkPersistInfo( this.miEdit ),
        new LinkPersistInfo( this.miDelete ),
        new LinkPersistInfo( this.miCopy, true ),
        new LinkPersistInfo( this.miPaste ),
        new LinkPersistInfo( this.miSelectAll, true ),
        new LinkPersistInfo( this.miClear ) } );
      this.barManager.EndInit();

      this.InitializeResources();
      AddAllWatches();

      // The grid stays disabled until a debug session runs; OnDebuggerStarted and
      // OnDebuggerBeforeTerminate toggle it afterwards.
      this.gridControl.Enabled = debuggerService.IsDebugging();

      gridControl.ToolTipController = new DevExpress.Utils.ToolTipController();
      gridControl.ToolTipController.ToolTipLocation = DevExpress.Utils.ToolTipLocation.BottomLeft;
      SsubscribeEvents(true);

      this.RegisterCommandHandlers("Delete", "Standard", new Devart.Shell.CommandHandler(Delete), new Devart.Shell.CommandHandler(Delete_Update));
    }

    /// <summary>
    /// Designer-style layout: creates the bar manager, dock controls, grid, view, the unnamed data
    /// columns and the menu items, and wires the grid, view and menu events. The captions set here
    /// are replaced by InitializeResources.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.barManager = new DevExpress.XtraBars.BarManager(this.components);
      this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
      this.gridControl = new Devart.Shell.Controls.CustomGridControl();
      this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
      this.colIndicator = new System.Data.DataColumn();
      this.colExpression = new System.Data.DataColumn();
      this.colValue = new System.Data.DataColumn();
      this.colType = new System.Data.DataColumn();
      this.colWatch = new System.Data.DataColumn();
      this.colChanged = new System.Data.DataColumn();
      this.colIsNew = new System.Data.DataColumn();
      this.contextMenu = new DevExpress.XtraBars.PopupMenu(this.components);
      this.miCopy = new DevExpress.XtraBars.BarButtonItem();
      this.miPaste = new DevExpress.XtraBars.BarButtonItem();
      this.miAdd = new DevExpress.XtraBars.BarButtonItem();
      this.miDelete = new DevExpress.XtraBars.BarButtonItem();
      this.miClear = new DevExpress.XtraBars.BarButtonItem();
      this.miSelectAll = new DevExpress.XtraBars.BarButtonItem();
      this.miEdit = new DevExpress.XtraBars.BarButtonItem();
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.contextMenu)).BeginInit();
      this.SuspendLayout();
      // 
      // barManager
      // 
      this.barManager.AllowCustomization = false;
      this.barManager.AllowQuickCustomization = false;
      this.barManager.AllowShowToolbarsPopup = false;
      this.barManager.DockControls.Add(this.barDockControlTop);
      this.barManager.DockControls.Add(this.barDockControlBottom);
      this.barManager.DockControls.Add(this.barDockControlLeft);
      this.barManager.DockControls.Add(this.barDockControlRight);
      this.barManager.Form = this;
      this.barManager.MaxItemId = 12;
      // 
      // barDockControlTop
      // 
      this.barDockControlTop.CausesValidation = false;
      this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
      this.barDockControlTop.Manager = this.barManager;
      this.barDockControlTop.Size = new System.Drawing.Size(736, 0);
      // 
      // barDockControlBottom
      // 
      this.barDockControlBottom.CausesValidation = false;
      this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.barDockControlBottom.Location = new System.Drawing.Point(0, 156);
      this.barDockControlBottom.Manager = this.barManager;
      this.barDockControlBottom.Size = new System.Drawing.Size(736, 0);
      // 
      // barDockControlLeft
      // 
      this.barDockControlLeft.CausesValidation = false;
      this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
      this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
      this.barDockControlLeft.Manager = this.barManager;
      this.barDockControlLeft.Size = new System.Drawing.Size(0, 156);
      // 
      // barDockControlRight
      // 
      this.barDockControlRight.CausesValidation = false;
      this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
      this.barDockControlRight.Location = new System.Drawing.Point(736, 0);
      this.barDockControlRight.Manager = this.barManager;
      this.barDockControlRight.Size = new System.Drawing.Size(0, 156);
      // 
      // gridControl
      // 
      this.gridControl.AllowDrop = true;
      this.gridControl.CurrentPageOffset = 0;
      this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gridControl.EditImmediatelly = false;
      this.gridControl.Location = new System.Drawing.Point(0, 0);
      this.gridControl.MainView = this.gridView;
      this.gridControl.Name = "gridControl";
      this.gridControl.PopupMenu = null;
      this.gridControl.Size = new System.Drawing.Size(736, 156);
      this.gridControl.TabIndex = 0;
      this.gridControl.UseDisabledStatePainter = false;
      this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
        this.gridView});
      this.gridControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.DragDrop);
      this.gridControl.DragEnter += new System.Windows.Forms.DragEventHandler(this.DragEnter);
      this.gridControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridControl_MouseUp);
      // 
      // gridView
      // 
      this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
      this.gridView.GridControl = this.gridControl;
      this.gridView.Name = "gridView";
      this.gridView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
      this.gridView.OptionsCustomization.AllowFilter = false;
      this.gridView.OptionsCustomization.AllowGroup = false;
      this.gridView.OptionsMenu.EnableColumnMenu = false;
      this.gridView.OptionsMenu.EnableFooterMenu = false;
      this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
      this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
      this.gridView.OptionsSelection.MultiSelect = true;
      this.gridView.OptionsView.EnableAppearanceEvenRow = true;
      this.gridView.OptionsView.RowAutoHeight = true;
      this.gridView.OptionsView.ShowGroupPanel = false;
      this.gridView.OptionsView.ShowIndicator = false;
      this.gridView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.gridView_RowCellStyle);
      this.gridView.CustomRowCellEditForEditing += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.gridView_CustomRowCellEditForEditing);
      this.gridView.FocusedColumnChanged += new DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventHandler(this.grid_FocusedColumnChanged);
      this.gridView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gridView_CellValueChanged);
      this.gridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridView_KeyDown);
      this.gridView.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(this.repositoryItemTextEdit1_Validating);
      // 
      // contextMenu
      // 
      this.contextMenu.Manager = this.barManager;
      this.contextMenu.Name = "contextMenu";
      this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
      // 
      // miCopy
      // 
      this.miCopy.Caption = "&Copy";
      this.miCopy.Id = 0;
      this.miCopy.Name = "miCopy";
      this.miCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuItem_Handler);
      // 
      // miPaste
      // 
      this.miPaste.Caption = "&Paste";
      this.miPaste.Id = 1;
      this.miPaste.Name = "miPaste";
      this.miPaste.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuItem_Handler);
      // 
      // miAdd
      // 
      this.miAdd.Caption = "&Add Watch";
      this.miAdd.Id = 2;
      this.miAdd.Name = "miAdd";
      this.miAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuItem_Add);
      // 
      // miDelete
      // 
      this.miDelete.Caption = "&Delete Watch";
      this.miDelete.Id = 3;
      this.miDelete.Name = "miDelete";
      this.miDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuItem_Handler);
      // 
      // miClear
      // 
      this.miClear.Caption = "Clea&r All";
      this.miClear.Id = 4;
      this.miClear.Name = "miClear";
      this.miClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuItem_Handler);
      // 
      // miSelectAll
      // 
      this.miSelectAll.Caption = "&Select All";
      this.miSelectAll.Id = 5;
      this.miSelectAll.Name = "miSelectAll";
      this.miSelectAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuItem_Handler);
      // 
      // miEdit
      // 
      this.miEdit.Caption = "&Edit Value";
      this.miEdit.Id = 6;
      this.miEdit.Name = "miEdit";
      this.miEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.MenuItem_Edit);
      // 
      // WatchesControl
      // 
      this.Controls.Add(this.gridControl);
      this.Controls.Add(this.barDockControlLeft);
      this.Controls.Add(this.barDockControlRight);
      this.Controls.Add(this.barDockControlBottom);
      this.Controls.Add(this.barDockControlTop);
      this.Name = "WatchesControl";
      this.Size = new System.Drawing.Size(736, 156);
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.contextMenu)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Adds the columns created in InitializeComponent to a new table. Indicator holds an int,
    /// Watch holds the IWatch object, Changed and IsNew are bools, and the other columns keep the
    /// default string type. The name "colIndicator" set here is later replaced by "Indicator" in
    /// InitializeColumnNames.
    /// </summary>
    private void InitializeTable()
    {
      dtWatches = new DataTable();
      dtWatches.BeginInit();
      this.dtWatches.Columns.AddRange(new DataColumn[] {
                                                         this.colIndicator,
                                                         this.colExpression,
                                                         this.colValue,
                                                         this.colType,
                                                         this.colWatch,
                                                         this.colChanged,
                                                         this.colIsNew});
      this.dtWatches.TableName = "dtWatches";
      this.colIndicator.ColumnName = "colIndicator";
      this.colIndicator.DataType = typeof(Int32);
      this.colExpression.Caption = GlossaryRes.Name;
      this.colValue.Caption = GlossaryRes.Value;
      this.colType.Caption = GlossaryRes.Type;
      this.colWatch.Caption = string.Empty;
      this.colWatch.DataType = typeof(object);
      this.colChanged.Caption = string.Empty;
      this.colChanged.DataType = typeof(bool);
      this.colIsNew.Caption = string.Empty;
      this.colIsNew.DataType = typeof(bool);
      dtWatches.EndInit();

    }

    /// <summary>
    /// Unsubscribes only while both services are still held; clearing them afterwards keeps a
    /// second Dispose call from unsubscribing again.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        imgValueComboBox.TryDispose();
        imgValueComboBox = null;

        if (debuggerService != null && watchManager != null)
        {
          SsubscribeEvents(false);
          debuggerService = null;
          watchManager = null;
        }

        if (barManager != null)
        {
          barManager.Dispose();
          barManager = null;
        }
      }
      base.Dispose(disposing);
    }

    private IWatch CurrentWatch
    {
      get
      {
        return GetWatch(gridView.FocusedRowHandle);
      }
    }

    /// <summary>
    /// Returns null for a row handle with no data row and for the trailing empty row, whose Watch
    /// cell is DBNull and so fails the IWatch cast.
    /// </summary>
    private IWatch GetWatch(int rowHandle)
    {
      DataRow row = gridView.GetDataRow(rowHandle);
      if (row == null)
        return null;
      return row["Watch"] as IWatch;
    }

    protected override bool ProcessKeyPreview(ref Message msg)
    {
      // 0x100 is the Windows key-down message; keys are only intercepted while a cell editor is
      // open.
      if (msg.Msg == 0x100 && gridView.IsEditing)
      {
        Keys key = (Keys)(int)msg.WParam;
        if (key == Keys.Escape)   //restore data on ESC
        {
          // Escape discards the edit: the row is rewritten from its IWatch, the editor closes, and
          // returning true consumes the key.
          if (IsColumn(gridView.FocusedColumn, "Expression", "Value")) // evaluate value again
          {
            UpdateRow(gridView.FocusedRowHandle);
          }

          gridView.HideEditor();
          return true;
        }
        else if (key == Keys.Up || key == Keys.Down)
        {
          // Up and Down first commit the editor text, which can trigger EditWatch, and then fall
          // through to the base handling so the focus still moves.
          gridView.PostEditor();
          gridView.HideEditor();
        }
      }

      return base.ProcessKeyPreview(ref msg);
    }

    private bool IsColumn(DevExpress.XtraGrid.Columns.GridColumn column, params string[] columnNames)
    {
      if (column == null || columnNames == null)
        return false;

      foreach (string columnName in columnNames)
      {
        if (column.FieldName == columnName)
          return true;
      }
      return false;
    }

    private void RemoveColumn(GridView view, string fieldName)
    {
      GridColumn existColumn = view.Columns.ColumnByFieldName(fieldName);
      if (existColumn != null)
        view.Columns.Remove(existColumn);
    }

    /// <summary>
    /// These names are the keys used everywhere else, both as DataRow indexers and as grid field
    /// names, so they must match those string literals.
    /// </summary>
    private void InitializeColumnNames()
    {
      colIndicator.ColumnName = "Indicator";
      colExpression.ColumnName = "Expression";
      colValue.ColumnName = "Value";
      colType.ColumnName = "Type";
      colWatch.ColumnName = "Watch";
      colChanged.ColumnName = "Changed";
      colIsNew.ColumnName = "IsNew";
    }

    /// <summary>
    /// PopulateColumns creates a grid column for every table column; the three bookkeeping columns
    /// are then removed, leaving Indicator, Expression, Value and Type in that order.
    /// gridView_RowCellStyle relies on this order when it treats column index 2 as Value.
    /// </summary>
    private void InitializeGrid()
    {
      this.gridControl.DataSource = dtWatches;
      gridView.PopulateColumns(dtWatches);
      RemoveColumn(gridView, "IsNew");
      RemoveColumn(gridView, "Changed");
      RemoveColumn(gridView, "Watch");
      this.gridView.Columns["Expression"].Caption = colExpression.Caption;
      this.gridView.Columns["Expression"].Width = WinUtils.Scale(300);
      this.gridView.Columns["Value"].Caption = colValue.Caption;
      this.gridView.Columns["Value"].Width = WinUtils.Scale(300);
      this.gridView.Columns["Type"].Caption = colType.Caption;

      //Set columns properties
      for (int i = 1; i < gridView.Columns.Count; i++)
      {
        gridView.Columns[i].OptionsColumn.AllowSize = true;
        gridView.Columns[i].OptionsColumn.AllowFocus = true;
        gridView.Columns[i].OptionsColumn.AllowEdit = true;
        gridView.Columns[i].OptionsColumn.AllowMove = false;
        gridView.Columns[i].OptionsColumn.AllowSort = DefaultBoolean.False;
      }
      this.gridView.SortInfo.Clear();

      //Indicator Column
      gridView.Columns["Indicator"].Width = WinUtils.Scale(24);
      gridView.Columns["Indicator"].OptionsColumn.ShowCaption = false;
      gridView.Columns["Indicator"].OptionsColumn.FixedWidth = true;
      gridView.Columns["Indicator"].OptionsColumn.AllowEdit = false;
      gridView.Columns["Indicator"].OptionsColumn.AllowFocus = false;
      gridView.Columns["Indicator"].OptionsColumn.AllowMove = false;
      gridView.Columns["Indicator"].OptionsColumn.AllowSize = false;
      gridView.Columns["Indicator"].Caption = "Name";

      gridView.Columns["Indicator"].ColumnEdit = imgValueComboBox;

      gridView.Columns["Type"].OptionsColumn.AllowEdit = false;
    }

    /// <summary>
    /// The same six handlers are added or removed together; Dispose calls this with false.
    /// </summary>
    private void SsubscribeEvents(bool subscribe)
    {
      if (subscribe)
      {
        debuggerService.Started += new EventHandler<DebugEventArgs>(OnDebuggerStarted);
        debuggerService.BeforeTerminate += new EventHandler(OnDebuggerBeforeTerminate);
        watchManager.Added += new EventHandler<EventArgs<IWatch>>(OnWatchAdded);
        watchManager.Removed += new EventHandler<EventArgs<IWatch>>(OnWatchRemoved);
        watchManager.ValueUpdated += new EventHandler<WatchValueUpdatedEventArgs>(OnValueUpdated);
        watchManager.Cleared += new EventHandler(OnWatchesCleared);
      }
      else
      {
        debuggerService.Started -= new EventHandler<DebugEventArgs>(OnDebuggerStarted);
        debuggerService.BeforeTerminate -= new EventHandler(OnDebuggerBeforeTerminate);
        watchManager.Added -= new EventHandler<EventArgs<IWatch>>(OnWatchAdded);
        watchManager.Removed -= new EventHandler<EventArgs<IWatch>>(OnWatchRemoved);
        watchManager.ValueUpdated -= new EventHandler<WatchValueUpdatedEventArgs>(OnValueUpdated);
        watchManager.Cleared -= new EventHandler(OnWatchesCleared);
      }
    }

    private void InitializeResources()
    {
      this.miCopy.Caption = DebuggerRes.WatchesControl_miCopy_Caption;
      this.miPaste.Caption = DebuggerRes.WatchesControl_miPaste_Caption;
      this.miAdd.Caption = DebuggerRes.WatchesControl_miAdd_Caption;
      this.miDelete.Caption = DebuggerRes.WatchesControl_miDelete_Caption;
      this.miClear.Caption = DebuggerRes.WatchesControl_miClear_Caption;
      this.miSelectAll.Caption = DebuggerRes.WatchesControl_miSelectAll_Caption;
      this.miEdit.Caption = DebuggerRes.WatchesControl_miEdit_Caption;
    }

    /// <summary>
    /// Rejects expressions longer than 300 characters with an error message. For example, a
    /// 300-character text passes and a 301-character one is refused.
    /// </summary>
    private bool CanAddWatch(string newExpression)
    {
      if (newExpression.Length > 300)
      {
        ServiceManager.Messages.ShowError(ServiceManager.MainWindow, DbErrorsRes.LongWatchException);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Compares the Watch cell to the given object by reference and returns the first matching
    /// table index, or -1 when no row holds that watch.
    /// </summary>
    private int GetRowIndex(IWatch watch)
    {
      for (int i = 0; i < dtWatches.Rows.Count; i++)
      {
        if (dtWatches.Rows[i]["Watch"] == watch)
          return i;
      }
      return -1;
    }

    private void AddEmptyLine()
    {
      DataRow dr = dtWatches.NewRow();
      dtWatches.Rows.Add(dr);
    }

    /// <summary>
    /// Scans from the end and removes only the first row without an IWatch, then stops. For rows
    /// [w1, w2, empty] it removes index 2, so AddWatch can add the new watch and then a fresh empty
    /// row at the end.
    /// </summary>
    private void ClearEmptyLines()
    {
      for (int i = dtWatches.Rows.Count - 1; i >= 0; i--)
      {
        if (!(dtWatches.Rows[i]["Watch"] is IWatch))
        {
          dtWatches.Rows.RemoveAt(i);
          break;
        }
      }
    }

    /// <summary>
    /// Loads every watch the manager passes to the callback, then adds the single trailing empty
    /// row used for typing new expressions.
    /// </summary>
    private void AddAllWatches()
    {
      watchManager.ProcessWatches(delegate(IWatch watch)
      {
        AddWatch(watch);
        return true;
      });

      AddEmptyLine();
      this.gridControl.RefreshDataSource();
    }

    /// <summary>
    /// Resolves all selected handles to watches before removing any, because each removal raises
    /// Removed, and OnWatchRemoved deletes table rows, which shifts the handles. The empty row
    /// resolves to null and is never removed.
    /// </summary>
    private void RemoveSelectedWatches()
    {
      if (gridView.SelectedRowsCount > 0)
      {
        int[] rows = gridView.GetSelectedRows();
        List<IWatch> watches = new List<IWatch>();
        for (int i = 0; i < rows.Length; i++)
        {
          IWatch watch = GetWatch(rows[i]);
          if (watch != null)
            watches.Add(watch);
        }

        // The first selected handle is kept so the selection lands on the row that moves into its
        // place, or on the last row if it was past the end.
        int increment = rows[0];
        for (int i = 0; i < watches.Count; i++)
        {
          watchManager.RemoveWatch(watches[i]);
        }

        if (increment < gridView.RowCount)
          gridView.SelectRow(increment);
        else
          gridView.SelectRow(gridView.RowCount - 1);
      }
    }

    /// <summary>
    /// Takes the first tab- or CR-delimited field of each line as an expression, matching the
    /// layout Copy writes. For "a\t1\tint\nb\t2\n" it adds "a" when it reaches the first tab,
    /// ignores the rest of that line until the newline, then adds "b". Delimiters that come before
    /// any text are skipped, and with "\r\n" the '\r' ends the field.
    /// </summary>
    private void PasteFromClipboard(IDataObject dataObject)
    {
      try
      {
        if (dataObject != null && dataObject.GetDataPresent(typeof(string)))
        {
          string formattedExpression = (dataObject.GetData(typeof(string))).ToString();
          StringBuilder expression = new StringBuilder();
          bool needExpression = true;
          for (int i = 0; i < formattedExpression.Length; i++)
          {
            if (formattedExpression[i] == '\n' && !needExpression)
            {
              needExpression = true;
            }
            else if (needExpression)
            {
              if (formattedExpression[i] == '\r' || formattedExpression[i] == '\t' || formattedExpression[i] == '\n')
              {
                if (expression.Length > 0)
                {
                  watchManager.AddWatch(expression.ToString());
                  expression.Remove(0, expression.Length);
                  needExpression = false;
                }
              } else
                expression.Append(formattedExpression[i]);
            }
          }
          // Text after the last delimiter becomes one more watch. Only this trailing piece goes
          // through the whitespace check and CanAddWatch; the pieces split off inside the loop are
          // added as they are found.
          if (expression.Length != 0)  //last symbol not \n
          {
            string newExpression = expression.ToString();
            if (newExpression.Trim() != string.Empty && CanAddWatch(newExpression))
              watchManager.AddWatch(newExpression);
          }
        }
      }
      catch (Exception ex)
      {
        Tracer.WriteException(ex);
      }
    }

    /// <summary>
    /// Takes a data-source row index, converts it to a grid row handle, and makes that row the only
    /// selected row and the focused one.
    /// </summary>
    private void GoToRow(int rowNumber)
    {
      gridView.ClearSelection();

      int rowHandle = gridView.GetRowHandle(rowNumber);
      gridView.SelectRow(rowHandle);
      gridView.FocusedRowHandle = rowHandle;
    }

    /// <summary>
    /// Rewrites Expression and Value from the row's IWatch, discarding whatever the user typed.
    /// blockEvents keeps the refresh from re-entering EditWatch.
    /// </summary>
    private void UpdateRow(int rowHandle)
    {
      DataRow row = gridView.GetDataRow(rowHandle);
      IWatch watch = row["Watch"] as IWatch;

      row["Value"] = watch != null ? watch.Value : null;
      row["Expression"] = watch != null ? watch.WatchText : null;
      blockEvents = true;
      gridView.RefreshRow(rowHandle);
      blockEvents = false;
    }

    /// <summary>
    /// Takes a DataTable index rather than a grid handle, and blanks the row so it becomes an empty
    /// entry line again.
    /// </summary>
    private void ClearWatch(int rowHandle)
    {
      DataRow row = dtWatches.Rows[rowHandle];

      row["Watch"] = null;
      row["Expression"] = null;
      row["Value"] = null;
      row["Indicator"] = null;
    }

    private int GetRowIndex(string expression)
    {
      for (int index = dtWatches.Rows.Count - 1; index >= 0; index--)
      {
        if (dtWatches.Rows[index]["Expression"] == expression)
          return index;
      }
      return -1;
    }

    private void AddWatch(IWatch watch)
    {
      ClearEmptyLines();

      DataRow dr = dtWatches.NewRow();

      dr["Watch"] = watch;
      dr["Expression"] = watch.WatchText;
      dr["IsNew"] = true;
      dr["Value"] = watch.Value;
      dr["Type"] = GetTypeName(watch);
      dr["Indicator"] = (watch.Value != null && watch.IsCorrect) ? iconWatch : iconWatchErr;
      dtWatches.Rows.Add(dr);

      AddEmptyLine();
    }

    /// <summary>
    /// True when the watch evaluated and its expression is a plain variable; GetVariable uses it as
    /// the precondition for looking the variable up in the current frame.
    /// </summary>
    private bool IsReadOnlyVariable(IWatch watch)
    {
      return watch != null && watch.IsCorrect && watch.Expression.IsVariable();
    }

    /// <summary>
    /// Returns null unless the watch is a plain variable and a current stack frame exists. The
    /// lookup uses only the first variable name of the expression.
    /// </summary>
    private DebugVariable GetVariable(IWatch watch)
    {
      DebugVariable debugVariable = null;

      if (IsReadOnlyVariable(watch))
      {
        IStackFrame currentFrame = ServiceManager.GetService<ICallStackManager>().CurrentFrame;

        if (currentFrame != null)
        {
          string name = watch.Expression.Variables[0];
          debugVariable = debuggerService.GetVariable(name, currentFrame);
        }
      }

      return debugVariable;
    }

    private bool IsEditableValue(IWatch watch)
    {
      DebugVariable var = GetVariable(watch);
      return (var != null && var.ReadOnly == false);
    }

    /// <summary>
    /// The Type column and Copy show a type only for watches that resolve to a variable in the
    /// current frame; every other watch gets null.
    /// </summary>
    private string GetTypeName(IWatch watch)
    {
      DebugVariable var = GetVariable(watch);
      if (var == null)
        return null;
      return var.TypeName;
    }

    /// <summary>
    /// A watch that failed to evaluate shows the formatted not-evaluated message built from its
    /// text instead of its raw value.
    /// </summary>
    private string GetValueString(IWatch watch)
    {
      if (!watch.IsCorrect)
        return string.Format(System.Globalization.CultureInfo.CurrentCulture, DebuggerSR.NotEvaluated, watch.WatchText);

      return watch.Value;
    }

    /// <summary>
    /// The hit test uses the current cursor position rather than the event point. Add, Edit and
    /// Delete are disabled when the focused row has no watch, which includes the empty entry row.
    /// </summary>
    private void gridControl_MouseUp(object sender, MouseEventArgs e)
    {
      GridHitInfo info = this.gridView.CalcHitInfo(this.gridControl.PointToClient(Cursor.Position));

      if (e.Button == MouseButtons.Right)
      {
        if (info.InRow || info.HitTest == GridHitTest.EmptyRow)
        {
          if (this.CurrentWatch != null)
          {
            miEdit.Enabled = IsEditableValue(this.CurrentWatch);
            miAdd.Enabled = true;
            miDelete.Enabled = true;
          }
          else
          {
            miEdit.Enabled = false;
            miAdd.Enabled = false;
            miDelete.Enabled = false;
          }
          miSelectAll.Enabled = this.gridView.OptionsSelection.MultiSelect;
          contextMenu.ShowPopup(System.Windows.Forms.Cursor.Position);
        }
      }
    }

    private void MenuItem_Copy(object sender, ItemClickEventArgs e)
    {
      this.Copy();
    }

    /// <summary>
    /// Copy and Paste availability is recomputed each time the menu opens, since it depends on
    /// focus, editor state and the current clipboard.
    /// </summary>
    private void contextMenu_Popup(object sender, EventArgs e)
    {
      miCopy.Enabled = ((IClipboardUser)this).CanCopy;
      miPaste.Enabled = ((IClipboardUser)this).CanPaste;
    }

    /// <summary>
    /// Applies an Expression edit. On the empty row a non-empty, short enough text becomes a new
    /// watch and focus moves to the next row; otherwise the row is blanked. On an existing watch,
    /// empty text removes it, valid text changes its expression and clears the Changed highlight,
    /// and text longer than 300 characters restores the old row after CanAddWatch has shown its
    /// error.
    /// </summary>
    private void EditWatch(int rowHandle, object value)
    {
      DataRow row = gridView.GetDataRow(rowHandle);
      // dataSourceIndex is the DataTable position used by ClearWatch and GoToRow, which may differ
      // from the grid handle.
      int dataSourceIndex = gridView.GetDataSourceRowIndex(rowHandle);

      IWatch watch = row["Watch"] as IWatch;
      string strValue = value.ToString().Trim();

      if (watch == null)
      {
        if (strValue != string.Empty && CanAddWatch(strValue))
        {
          watchManager.AddWatch(strValue);
          GoToRow(dataSourceIndex + 1);
        }
        else
        {
          ClearWatch(dataSourceIndex);
        }
      }
      else
      {
        if (strValue == string.Empty)
        {
          watchManager.RemoveWatch(watch);
          GoToRow(dataSourceIndex);
        }
        else if (CanAddWatch(strValue))
        {
          watchManager.ChangeExpression(watch, strValue);
          row["Changed"] = false;
          GoToRow(dataSourceIndex + 1);
        }
        else
        {
          UpdateRow(rowHandle);  //restore data
        }
      }
    }

    private void SaveValue(int rowHandle, object value)
    {
      IWatch watch = gridView.GetDataRow(rowHandle)["Watch"] as IWatch;
      string strValue = value.ToString();
      if (watch.Value != strValue)
      {
        IStackFrame currentFrame = ServiceManager.GetService<Devart.Shell.Debugger.ICallStackManager>().CurrentFrame;
        DebugVariable var = debuggerService.GetVariable(watch.Expression.Variables[0], currentFrame);
      }
    }

    /// <summary>
    /// Bound to the view's ValidatingEditor event. A changed Value on a watch is written to the
    /// debugger as an assignment to the watch's first variable in the current frame. Without a
    /// current frame nothing is sent.
    /// </summary>
    private void repositoryItemTextEdit1_Validating(object sender, DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs e)
    {
      if (IsColumn(gridView.FocusedColumn, "Value"))
      {
        IWatch watch = GetWatch(gridView.FocusedRowHandle);
        string newValue = e.Value.ToString();
        if (watch != null && watch.Value != newValue)
        {
          IStackFrame currentFrame = ServiceManager.GetService<Devart.Shell.Debugger.ICallStackManager>().CurrentFrame;
          if (currentFrame != null)
          {
            DebugVariable var = debuggerService.GetVariable(watch.Expression.Variables[0], currentFrame);
            debuggerService.SetVariable(var, currentFrame, newValue);
          }
        }
      }
    }

    /// <summary>
    /// Only Expression edits are routed to EditWatch; Value edits are handled in the validating
    /// handler above.
    /// </summary>
    private void gridView_CellValueChanged(object sender, CellValueChangedEventArgs e)
    {
      if (!blockEvents && IsColumn(e.Column, "Expression"))
      {
        EditWatch(e.RowHandle, e.Value);
      }
    }

    private void OnDebuggerStarted(object sender, DebugEventArgs e)
    {
      IDebuggerInfo debuggerInfo = debuggerService.GetDebuggerInfo(e.Context.DebuggerId);
      // The Edit Value menu item is shown only when the started debugger reports that it can edit
      // variable values.
      miEdit.Visibility = debuggerInfo.EditVariableValue ? BarItemVisibility.Always : BarItemVisibility.Never;
      this.gridControl.Enabled = true;
    }

    private void OnDebuggerBeforeTerminate(object sender, EventArgs e)
    {
      this.gridControl.Enabled = false;
    }

    private void OnWatchAdded(object sender, EventArgs<IWatch> e)
    {
      AddWatch(e.Value);
      gridControl.RefreshDataSource();
    }

    /// <summary>
    /// Rows for watches not shown in the table give -1 and are ignored.
    /// </summary>
    private void OnWatchRemoved(object sender, EventArgs<IWatch> e)
    {
      int rowIndex = GetRowIndex(e.Value);
      if (rowIndex >= 0)
      {
        dtWatches.Rows.RemoveAt(rowIndex);
        gridView.RefreshData();
      }
    }

    /// <summary>
    /// Refreshes the row of the updated watch in place. Changed becomes true only for a watch that
    /// evaluates now, is not new, had a value different from OldValue, and was not showing the
    /// error icon before. The Indicator check reads the old icon because it runs before the icon is
    /// overwritten below.
    /// </summary>
    private void OnValueUpdated(object sender, WatchValueUpdatedEventArgs e)
    {
      IWatch watch = e.Watch;
      int rowIndex = GetRowIndex(e.Watch);
      if (rowIndex >= 0)
      {
        DataRow foundRow = dtWatches.Rows[rowIndex];

        foundRow["Changed"] = watch.IsCorrect
          && !(bool)foundRow["IsNew"]
          && watch.Value != e.OldValue
          && (int)foundRow["Indicator"] != iconWatchErr;

        foundRow["Value"] = GetValueString(watch);
        foundRow["Type"] = GetTypeName(watch);
        foundRow["Indicator"] = watch.IsCorrect ? iconWatch : iconWatchErr;
        // Cleared after the first update, so a newly added watch never shows as changed on that
        // first update. For example, added with "5", then updated to "6", it is not highlighted; a
        // later update to "7" highlights it.
        foundRow["IsNew"] = false;

        int rowHandle = gridView.GetRowHandle(rowIndex);
        gridView.RefreshRow(rowHandle);
      }
    }

    /// <summary>
    /// Clear removes every row, the empty entry row included, so one is added back and focused.
    /// </summary>
    private void OnWatchesCleared(object sender, EventArgs e)
    {
      dtWatches.Clear();
      AddEmptyLine();
      GoToRow(dtWatches.Rows.Count - 1);
      gridView.RefreshData();
    }

    /// <summary>
    /// Column index 2 is Value, per the column order left by InitializeGrid. Changed values get the
    /// skin's changed color except on selected rows, and values that are not changed are drawn
    /// black when the cell has the focused-cell background. Changed is DBNull on the empty row and
    /// is checked before the cast.
    /// </summary>
    private void gridView_RowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
    {
      if (e.RowHandle >= 0 && e.Column == gridView.Columns[2])  //Value column
      {
        DataRow dr = gridView.GetDataRow(e.RowHandle);
        if (dr != null && dr["Changed"] != null && dr["Changed"] != System.DBNull.Value && (bool)dr["Changed"] == true)
        {
          if (e.Appearance.BackColor != gridView.Appearance.SelectedRow.BackColor)
          {
            e.Appearance.ForeColor = ServiceManager.VisualStyle.GetColor(SkinColors.ActionItemChangedForeColor);
          }
        }
        else  //non-changed value
        {
          if (e.Appearance.BackColor == gridView.Appearance.FocusedCell.BackColor)
          {
            e.Appearance.ForeColor = Color.Black;
          }
        }
      }
    }

    /// <summary>
    /// Values that cannot be assigned get the read-only text editor; editable variables keep the
    /// column's default editor.
    /// </summary>
    private void gridView_CustomRowCellEditForEditing(object sender, CustomRowCellEditEventArgs e)
    {
      if (IsColumn(e.Column, "Value"))
      {
        IWatch watch = GetWatch(e.RowHandle);
        if ((watch != null) && !IsEditableValue(watch))
        {
          e.RepositoryItem = repItemTextEdit;
        }
      }
    }

    private void MenuItem_Edit(object sender, ItemClickEventArgs e)
    {
      if (this.CurrentWatch != null)
      {
        gridView.FocusedColumn = gridView.Columns["Value"];
        gridView.ShowEditor();
      }
    }

    /// <summary>
    /// Each selected row's expression is added again as a new watch, and focus then moves to the
    /// last table row, which is the trailing empty row.
    /// </summary>
    private void MenuItem_Add(object sender, ItemClickEventArgs e)
    {
      if (gridView.SelectedRowsCount > 0)
      {
        foreach (int rowIndex in gridView.GetSelectedRows())
        {
          DataRow dr = gridView.GetDataRow(rowIndex);
          watchManager.AddWatch(dr["Expression"].ToString());
        }
        GoToRow(dtWatches.Rows.Count - 1);
      }
    }

    private void MenuItem_Handler(object sender, ItemClickEventArgs e)
    {
      if (e.Item == miClear)
      {
        watchManager.ClearAll();
      }
      else if (e.Item == miDelete)
      {
        RemoveSelectedWatches();
      }
      else if (e.Item == miSelectAll)
      {
        gridView.SelectAll();
      }
      else if (e.Item == miCopy)
      {
        Copy();
      }
      else if (e.Item == miPaste)
      {
        Paste();
      }
    }

    /// <summary>
    /// Writes one line per selected watch: expression, value and type separated by tabs when the
    /// watch evaluated and has a type, otherwise expression and value text. PasteFromClipboard
    /// reads back only the first field. Clipboard errors are logged rather than raised.
    /// </summary>
    public void Copy()
    {
      DataObject dataObj = null;
      if (gridView.SelectedRowsCount > 0)
      {
        StringBuilder watch = new StringBuilder();
        int[] rows = gridView.GetSelectedRows();
        for (int i = 0; i < rows.Length; i++)
        {
          IWatch watchRow = GetWatch(rows[i]);
          if (watchRow != null)
          {
            string typeName = GetTypeName(watchRow);
            if (watchRow.IsCorrect && typeName != null)  //only available var value and expression
              watch.AppendFormat("{0}\t{1}\t{2}\n", watchRow.Expression.ExpressionText, watchRow.Value, typeName);
            else
              watch.AppendFormat("{0}\t{1}\n", watchRow.Expression.ExpressionText, GetValueString(watchRow));
          }
        }
        
        dataObj = new DataObject(watch.ToString());
      }
      if (dataObj != null)
      {
        try
        {
          Clipboard.SetDataObject(dataObj, true);
        }
        catch (Exception ex)
        {
          Tracer.WriteException(ex);
        }
      }
    }

    public void Cut()
    {
    }

    public void Paste()
    {
      IDataObject data = MiscUtils.GetDataFromClipboard();
      PasteFromClipboard(data);
    }

    /// <summary>
    /// Drops are accepted only when the dragged data can be read as a string, which is what
    /// PasteFromClipboard needs.
    /// </summary>
    private void DragEnter(object sender, DragEventArgs e)
    {
      e.Effect = e.Data.GetDataPresent(typeof(string)) ? DragDropEffects.Copy : DragDropEffects.None;
    }

    private void DragDrop(object sender, DragEventArgs e)
    {
      PasteFromClipboard(e.Data);
    }

    private void gridView_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Tab || e.KeyCode == Keys.Right)
      {
        if (this.CurrentWatch != null && !this.CurrentWatch.IsCorrect)
          needTab = true;
      }
    }

    /// <summary>
    /// Focus is kept off the Value cell of the empty row and of watches that failed to evaluate. A
    /// Tab or Right from gridView_KeyDown sends another Tab key-down to move past Value; any other
    /// arrival snaps focus back to Expression.
    /// </summary>
    private void grid_FocusedColumnChanged(object sender, FocusedColumnChangedEventArgs e)
    {
      if (e.FocusedColumn != null && e.FocusedColumn.Name == "Value")
      {
        if (this.CurrentWatch == null || this.CurrentWatch.IsCorrect == false)
        {
          if (!needTab)
          {
            gridView.FocusedColumn = gridView.Columns["Expression"];
          }
          else
          {
            UnsafeNativeMethods.SendMessage(gridControl.Handle, 0x100, (uint)System.Windows.Forms.Keys.Tab, 0u);
            needTab = false;
          }
        }
      }
    }

    /// <summary>
    /// When the command is disabled its status becomes indeterminate.
    /// </summary>
    private void Delete_Update(ICommand sender, ref CommandStatus status, object parameter)
    {
      sender.Enabled = gridControl.Focused && gridView.SelectedRowsCount > 0;
      if (!sender.Enabled)
        status = CommandStatus.IndeterminateState;
    }

    private void Delete(ICommand sender, ref CommandStatus status, object parameter)
    {
      RemoveSelectedWatches();
    }

    /// <summary>
    /// Bar shortcuts such as Ctrl+C, Ctrl+V, Ctrl+A and Delete are cancelled while the grid lacks
    /// focus or a cell editor is open, so those keys do not act on whole watch rows during text
    /// editing.
    /// </summary>
    private void OnShortcutItemClick(object sender, DevExpress.XtraBars.ShortcutItemClickEventArgs e)
    {
      e.Cancel = !gridControl.IsFocused || gridView.ActiveEditor != null;
    }
  }
}
