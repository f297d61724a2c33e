// Stand-in for DevExpress WinForms (not served): DevExpress.XtraGrid and its views, written from the project's
// callers. The grid control is a WinForms DataGridView in virtual mode: its rows are the view's data
// controller rows and its cells show the view's display text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Filter;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
  public class ViewOperationEventArgs : EventArgs
  {
    public ViewOperationEventArgs(BaseView view) { View = view; }
    public BaseView View { get; }
  }

  public delegate void ViewOperationEventHandler(object sender, ViewOperationEventArgs e);

  public enum ColumnFilterMode { Value, DisplayText }
  public enum ColumnSortMode { Default, Value, DisplayText, Custom }

  /// <summary>Holds the views and shows the main view's rows and columns.</summary>
  public partial class GridControl : DataGridView, ISupportInitialize
  {
    /// <summary>
    /// Both values are one above DevExpress's constants. There, InvalidRowHandle is int.MinValue
    /// and NewItemRowHandle is int.MinValue + 1, so code that compares handles with those literal
    /// numbers behaves differently under this stub.
    /// </summary>
    public const int InvalidRowHandle = int.MinValue + 1;
    public const int NewItemRowHandle = int.MinValue + 2;

    private BaseView mainView;
    private object dataSource;
    private int updateCount;
    private readonly InfoCollection availableViews = new InfoCollection();

    public GridControl()
    {
      VirtualMode = true;
      AutoGenerateColumns = false;
      AllowUserToAddRows = false;
      AllowUserToDeleteRows = false;
      RowHeadersVisible = false;
      SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      RegisterAvailableViewsCore(availableViews);
      Views.CollectionChanged += OnViewsChanged;
    }

    public event ViewOperationEventHandler ViewRegistered;
    public event ViewOperationEventHandler ViewRemoved;

    public ViewCollection Views { get; } = new ViewCollection();
    public EditorContainerHelper EditorHelper => editorHelper ?? (editorHelper = CreateHelper());
    private EditorContainerHelper editorHelper;
    public InfoCollection AvailableViews => availableViews;
    public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    public ToolTipController ToolTipController { get; set; }
    public IDXMenuManager MenuManager { get; set; }
    public bool UseDisabledStatePainter { get; set; } = true;
    public GridLevelTree LevelTree { get; } = new GridLevelTree();
    public BaseView FocusedView { get; set; }

    public BaseView MainView
    {
      get => mainView;
      set
      {
        if (mainView == value) return;
        mainView = value;
        if (value != null)
        {
          if (!Views.Contains(value)) Views.Add(value);
          value.SetGridControl(this);
          value.DataController.DataSource = dataSource;
        }
        FocusedView = value;
        RefreshDataView();
      }
    }

    public new object DataSource
    {
      get => dataSource;
      set
      {
        dataSource = value;
        if (mainView != null) mainView.DataController.DataSource = value;
        RefreshDataView();
      }
    }

    /// <summary>
    /// The member name is stored but never read. The main view's data controller always receives
    /// the whole DataSource object, whereas DevExpress binds to the named member of that source.
    /// </summary>
    public string DataMember { get; set; }

    protected virtual void RegisterAvailableViewsCore(InfoCollection collection) => collection.Add(new GridInfoRegistrator());

    protected virtual EditorContainerHelper CreateHelper() => new GridEditorContainerHelper(this);

    private void OnViewsChanged(object sender, CollectionChangeEventArgs e)
    {
      BaseView view = e.Element as BaseView;
      if (view == null) return;
      if (e.Action == CollectionChangeAction.Add)
      {
        view.SetGridControl(this);
        ViewRegistered?.Invoke(this, new ViewOperationEventArgs(view));
      }
      else if (e.Action == CollectionChangeAction.Remove)
        ViewRemoved?.Invoke(this, new ViewOperationEventArgs(view));
    }

    public virtual void BeginInit() => updateCount++;

    public virtual void EndInit()
    {
      if (updateCount > 0) updateCount--;
      if (mainView == null && Views.Count > 0) MainView = Views[0];
      RefreshDataView();
    }

    void ISupportInitialize.BeginInit() => BeginInit();
    void ISupportInitialize.EndInit() => EndInit();

    public void BeginUpdate() => updateCount++;
    public void EndUpdate() { if (updateCount > 0 && --updateCount == 0) RefreshDataView(); }
    public void ForceInitialize() => RefreshDataView();
    public void RefreshDataSource() { mainView?.DataController.RefreshData(); RefreshDataView(); }

    /// <summary>
    /// Any point inside the client area gives the main view, and any point outside gives null.
    /// DevExpress hit-tests the point and can return a detail view instead.
    /// </summary>
    public BaseView GetViewAt(Point pt) => ClientRectangle.Contains(pt) ? mainView : null;

    internal ColumnView ShownView => mainView as ColumnView;

    /// <summary>Builds the shown columns from the main view's visible columns and sets the row count.</summary>
    internal void RefreshDataView()
    {
      if (updateCount > 0 || IsDisposed) return;
      ColumnView view = ShownView;
      List<GridColumn> shown = view == null ? new List<GridColumn>() : view.Columns.Cast<GridColumn>().Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
      bool same = Columns.Count == shown.Count && shown.Select((c, i) => Columns[i].Tag == c).All(b => b);
      if (!same)
      {
        RowCount = 0;
        Columns.Clear();
        // A shown column is read-only only when OptionsColumn.AllowEdit is false.
        // OptionsColumn.ReadOnly is not consulted here, while in DevExpress a ReadOnly column also
        // refuses value changes.
        foreach (GridColumn column in shown)
          Columns.Add(new DataGridViewTextBoxColumn { HeaderText = column.GetCaption(), Tag = column, Width = Math.Max(20, column.Width), ReadOnly = !column.OptionsColumn.AllowEdit, SortMode = DataGridViewColumnSortMode.Programmatic });
      }
      int rows = Columns.Count == 0 || view == null ? 0 : view.DataController.VisibleRowCount;
      if (RowCount != rows) { RowCount = 0; RowCount = rows; }
      Invalidate();
    }

    protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
    {
      if (ShownView != null && Columns[e.ColumnIndex].Tag is GridColumn column)
        e.Value = ShownView.GetRowCellDisplayText(e.RowIndex, column);
      base.OnCellValueNeeded(e);
    }

    protected override void OnCellValuePushed(DataGridViewCellValueEventArgs e)
    {
      if (ShownView != null && Columns[e.ColumnIndex].Tag is GridColumn column)
        ShownView.SetRowCellValue(e.RowIndex, column, e.Value);
      base.OnCellValuePushed(e);
    }

    protected override void OnCurrentCellChanged(EventArgs e)
    {
      base.OnCurrentCellChanged(e);
      if (ShownView != null && CurrentCell != null)
      {
        ShownView.FocusedRowHandle = CurrentCell.RowIndex;
        ShownView.FocusedColumn = Columns[CurrentCell.ColumnIndex].Tag as GridColumn;
      }
    }

    protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
    {
      base.OnColumnHeaderMouseClick(e);
      if (ShownView is GridView view && Columns[e.ColumnIndex].Tag is GridColumn column && view.CanSortColumn(column))
        view.DoMouseSortColumnInternal(column, Control.ModifierKeys);
    }

    protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
    {
      base.OnColumnWidthChanged(e);
      if (e.Column.Tag is GridColumn column) column.Width = e.Column.Width;
    }
  }

  public class ViewCollection : CollectionBase
  {
    public event CollectionChangeEventHandler CollectionChanged;
    public BaseView this[int index] => (BaseView)List[index];
    public int Add(BaseView view) => List.Add(view);
    public void AddRange(BaseView[] views) { foreach (BaseView v in views) Add(v); }
    public void Remove(BaseView view) => List.Remove(view);
    public bool Contains(BaseView view) => List.Contains(view);
    protected override void OnInsertComplete(int index, object value) => CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, value));
    protected override void OnRemoveComplete(int index, object value) => CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, value));
  }

  public class GridLevelNode
  {
    public string RelationName { get; set; }
    public BaseView LevelTemplate { get; set; }
    public List<GridLevelNode> Nodes { get; } = new List<GridLevelNode>();
  }

  public class GridLevelTree : GridLevelNode { }

  public class GridEditorContainerHelper : EditorContainerHelper
  {
    public GridEditorContainerHelper(GridControl grid) { Grid = grid; }
    public GridControl Grid { get; }
    protected override IDXMenuManager MenuManager => Grid.MenuManager;
  }
}

namespace DevExpress.XtraEditors.Container
{
  /// <summary>Creates and keeps the in-place editors of a container control, one per repository item.</summary>
  public partial class EditorContainerHelper
  {
    private readonly Dictionary<RepositoryItem, BaseEdit> editors = new Dictionary<RepositoryItem, BaseEdit>();

    protected virtual IDXMenuManager MenuManager => null;

    public virtual BaseEdit GetEditor(RepositoryItem item)
    {
      if (!editors.TryGetValue(item, out BaseEdit editor))
      {
        editor = item.CreateEditor();
        editor.InplaceType = InplaceType.Grid;
        editor.Properties.Assign(item);
        editor.MenuManager = MenuManager;
        editors[item] = editor;
      }
      return editor;
    }
  }
}

namespace DevExpress.XtraGrid.Registrator
{
  /// <summary>Creates the view-info, handler and painter parts of a kind of view.</summary>
  public partial class BaseInfoRegistrator
  {
    public virtual string ViewName => "BaseView";
    public virtual BaseViewHandler CreateHandler(BaseView view) => new BaseViewHandler(view);
    public virtual BaseViewInfo CreateViewInfo(BaseView view) => new BaseViewInfo(view);
  }

  public partial class GridInfoRegistrator : BaseInfoRegistrator
  {
    public override string ViewName => "GridView";
    public override BaseViewHandler CreateHandler(BaseView view) => new Views.Grid.Handler.GridHandler((GridView)view);
    public override BaseViewInfo CreateViewInfo(BaseView view) => new GridViewInfo((GridView)view);
  }

  public class InfoCollection : CollectionBase
  {
    public BaseInfoRegistrator this[string viewName]
    {
      get { foreach (BaseInfoRegistrator r in List) if (r.ViewName == viewName) return r; return null; }
    }
    public int Add(BaseInfoRegistrator registrator) => List.Add(registrator);
  }
}

namespace DevExpress.XtraGrid.Columns
{
  using DevExpress.XtraGrid;
  public enum FixedStyle { None, Left, Right }
  public enum ColumnFilterType { None, Custom, Value }

  public partial class OptionsColumn
  {
    public bool AllowMove { get; set; } = true;
    public bool AllowEdit { get; set; } = true;
    public bool AllowFocus { get; set; } = true;
    public DefaultBoolean AllowSort { get; set; } = DefaultBoolean.Default;
    public bool AllowSize { get; set; } = true;
    public bool ReadOnly { get; set; }
    public bool ShowCaption { get; set; } = true;
    public bool ShowInCustomizationForm { get; set; } = true;
    public bool FixedWidth { get; set; }
  }

  public partial class OptionsColumnFilter
  {
    public bool AllowFilter { get; set; } = true;
    public bool AllowAutoFilter { get; set; } = true;
  }

  public class ColumnFilterInfo
  {
    public ColumnFilterInfo() { }
    public ColumnFilterInfo(Data.Filtering.CriteriaOperator filterCriteria) : this(ColumnFilterType.Custom, null, filterCriteria, null) { }
    public ColumnFilterInfo(string filterString) : this(ColumnFilterType.Custom, null, Data.Filtering.CriteriaParser.Parse(filterString), filterString) { }
    public ColumnFilterInfo(ColumnFilterType type, object value, Data.Filtering.CriteriaOperator filterCriteria, string displayText)
    { Type = type; Value = value; FilterCriteria = filterCriteria; DisplayText = displayText; }
    public ColumnFilterType Type { get; }
    public object Value { get; }
    public Data.Filtering.CriteriaOperator FilterCriteria { get; }
    public string DisplayText { get; }
  }

  /// <summary>A column of a view: which field it shows and how.</summary>
  public partial class GridColumn : Component
  {
    /// <summary>
    /// A new column starts visible here. In DevExpress a new GridColumn is hidden, with
    /// VisibleIndex -1, until it is shown. As a result, Add and AddField give visible columns in
    /// this stub, and AddVisible differs from AddField only in name.
    /// </summary>
    private bool visible = true;
    private int visibleIndex = -1;
    private int width = 75;
    private ColumnSortOrder sortOrder;
    private int groupIndex = -1;

    public GridColumn() { }

    public ColumnView View { get; internal set; }
    public string Name { get; set; }
    public string FieldName { get; set; } = string.Empty;
    public string Caption { get; set; }
    public string ToolTip { get; set; }
    public object Tag { get; set; }
    public int ColumnHandle => View == null ? -1 : View.DataController.Columns.FindIndex(c => c.Name == FieldName);
    public int AbsoluteIndex => View == null ? -1 : View.Columns.IndexOf(this);
    public Type ColumnType => View?.DataController.GetColumnType(FieldName) ?? UnboundType switch { UnboundColumnType.Boolean => typeof(bool), UnboundColumnType.Integer => typeof(int), UnboundColumnType.String => typeof(string), _ => typeof(object) };
    public UnboundColumnType UnboundType { get; set; }
    public RepositoryItem ColumnEdit { get; set; }
    public RepositoryItem RealColumnEdit => ColumnEdit ?? (View?.GetDefaultColumnEdit(this));
    public FormatInfo DisplayFormat { get; } = new FormatInfo();
    public AppearanceObjectEx AppearanceCell { get; } = new AppearanceObjectEx();
    public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
    public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
    private ColumnFilterInfo filterInfo = new ColumnFilterInfo();
    public ColumnFilterInfo FilterInfo { get => filterInfo; set { filterInfo = value ?? new ColumnFilterInfo(); View?.OnColumnFilterChanged(); } }
    public ColumnFilterMode FilterMode { get; set; }
    public ColumnSortMode SortMode { get; set; }
    public int SortIndex { get; set; } = -1;
    public int MinWidth { get; set; } = 20;
    public int MaxWidth { get; set; }
    public ShowButtonModeEnum ShowButtonMode { get; set; }
    public int VisibleWidth => visible ? width : 0;

    public bool Visible
    {
      get => visible;
      set { if (visible == value) return; visible = value; if (value && visibleIndex < 0) visibleIndex = View?.VisibleColumns.Count ?? 0; else if (!value) visibleIndex = -1; View?.OnColumnChanged(this); }
    }

    public int VisibleIndex
    {
      get => visible ? visibleIndex : -1;
      set { visibleIndex = value; visible = value >= 0; View?.OnColumnChanged(this); }
    }

    public int Width
    {
      get => width;
      set { if (width == value) return; width = Math.Max(MinWidth, MaxWidth > 0 ? Math.Min(MaxWidth, value) : value); View?.OnColumnChanged(this); }
    }

    public ColumnSortOrder SortOrder
    {
      get => sortOrder;
      set { if (sortOrder == value) return; sortOrder = value; View?.OnColumnSortChanged(this); }
    }

    public int GroupIndex
    {
      get => groupIndex;
      // Grouping is not applied here. The index is stored and only triggers a relayout, whereas
      // DevExpress groups rows by it and adds group rows.
      set { groupIndex = value; View?.OnColumnChanged(this); }
    }

    public string GetCaption() => string.IsNullOrEmpty(Caption) ? FieldName : Caption;
    public void BestFit() { if (View != null) Width = View.CalcColumnBestWidth(this); }
    public override string ToString() => GetCaption();
  }

  public partial class GridColumnCollection : CollectionBase, IEnumerable<GridColumn>
  {
    private readonly ColumnView view;

    public GridColumnCollection(ColumnView view) { this.view = view; }

    public event CollectionChangeEventHandler CollectionChanged;

    public GridColumn this[int index] => (GridColumn)List[index];
    public GridColumn this[string fieldName] => ColumnByFieldName(fieldName);

    public GridColumn Add() { GridColumn c = new GridColumn(); Add(c); return c; }
    public int Add(GridColumn column) => List.Add(column);
    public GridColumn AddField(string fieldName) { GridColumn c = new GridColumn { FieldName = fieldName, Caption = fieldName }; Add(c); return c; }
    public GridColumn AddVisible(string fieldName) { GridColumn c = AddField(fieldName); c.Visible = true; return c; }
    public void AddRange(GridColumn[] columns) { foreach (GridColumn c in columns) Add(c); }
    public void Remove(GridColumn column) => List.Remove(column);
    public bool Contains(GridColumn column) => List.Contains(column);
    public int IndexOf(GridColumn column) => List.IndexOf(column);
    public GridColumn ColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);

    protected override void OnInsertComplete(int index, object value)
    {
      GridColumn column = (GridColumn)value;
      column.View = view;
      if (column.Visible && column.VisibleIndex < 0) column.VisibleIndex = view.VisibleColumns.Count - 1;
      CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Add, value));
    }

    protected override void OnRemoveComplete(int index, object value)
    {
      ((GridColumn)value).View = null;
      CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Remove, value));
    }

    protected override void OnClearComplete() => CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));

    public new IEnumerator<GridColumn> GetEnumerator() { foreach (object o in List) yield return (GridColumn)o; }
  }

}

namespace DevExpress.XtraGrid.Views.Base
{
  public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowOnlyInEditor, ShowForFocusedCell }

  public class AppearanceObjectEx : AppearanceObject { }

  public class CustomDrawEventArgs : EventArgs
  {
    public CustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance) { Cache = cache; Bounds = bounds; Appearance = appearance; }
    public GraphicsCache Cache { get; }
    public Graphics Graphics => Cache.Graphics;
    public Rectangle Bounds { get; }
    public AppearanceObject Appearance { get; }
    public bool Handled { get; set; }
  }

  public class CustomDrawObjectEventArgs : CustomDrawEventArgs
  {
    public CustomDrawObjectEventArgs(GraphicsCache cache, ObjectPainter painter, ObjectInfoArgs info, AppearanceObject appearance) : base(cache, info.Bounds, appearance) { Painter = painter; Info = info; }
    public ObjectPainter Painter { get; }
    public ObjectInfoArgs Info { get; }
  }

  public class RowCellCustomDrawEventArgs : CustomDrawEventArgs
  {
    public RowCellCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, int rowHandle, GridColumn column, object value, string displayText)
      : base(cache, bounds, appearance) { RowHandle = rowHandle; Column = column; CellValue = value; DisplayText = displayText; }
    public int RowHandle { get; }
    public GridColumn Column { get; }
    public object CellValue { get; }
    public string DisplayText { get; set; }
    public object Cell { get; set; }
  }

  public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

  public class RowObjectCustomDrawEventArgs : CustomDrawObjectEventArgs
  {
    public RowObjectCustomDrawEventArgs(GraphicsCache cache, int rowHandle, ObjectPainter painter, ObjectInfoArgs info, AppearanceObject appearance) : base(cache, painter, info, appearance) { RowHandle = rowHandle; }
    public int RowHandle { get; }
  }

  public delegate void RowObjectCustomDrawEventHandler(object sender, RowObjectCustomDrawEventArgs e);

  public class RowObjectEventArgs : EventArgs
  {
    public RowObjectEventArgs(int rowHandle, object row) { RowHandle = rowHandle; Row = row; }
    public int RowHandle { get; }
    public object Row { get; }
  }

  public class CustomColumnDisplayTextEventArgs : EventArgs
  {
    public CustomColumnDisplayTextEventArgs(int listSourceRowIndex, int groupRowHandle, GridColumn column, object value, string displayText)
    { ListSourceRowIndex = listSourceRowIndex; GroupRowHandle = groupRowHandle; Column = column; Value = value; DisplayText = displayText; }
    public int ListSourceRowIndex { get; }
    public int GroupRowHandle { get; }
    public GridColumn Column { get; }
    public object Value { get; }
    public string DisplayText { get; set; }
  }

  public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

  public partial class CustomColumnSortEventArgs : EventArgs
  {
    public CustomColumnSortEventArgs(GridColumn column, object value1, object value2, ColumnSortOrder sortOrder) { Column = column; Value1 = value1; Value2 = value2; SortOrder = sortOrder; }
    public GridColumn Column { get; }
    public object Value1 { get; }
    public object Value2 { get; }
    public ColumnSortOrder SortOrder { get; }
    public int Result { get; set; }
    public bool Handled { get; set; }
  }

  public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);

  public class CellValueChangedEventArgs : EventArgs
  {
    public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value) { RowHandle = rowHandle; Column = column; Value = value; }
    public int RowHandle { get; }
    public GridColumn Column { get; }
    public object Value { get; }
  }

  public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

  public class FocusedRowChangedEventArgs : EventArgs
  {
    public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle) { PrevFocusedRowHandle = prevFocusedRowHandle; FocusedRowHandle = focusedRowHandle; }
    public int PrevFocusedRowHandle { get; }
    public int FocusedRowHandle { get; }
  }

  public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

  public class FocusedRowObjectChangedEventArgs : EventArgs
  {
    public FocusedRowObjectChangedEventArgs(int focusedRowHandle, object row) { FocusedRowHandle = focusedRowHandle; Row = row; }
    public int FocusedRowHandle { get; }
    public object Row { get; }
  }

  public delegate void FocusedRowObjectChangedEventHandler(object sender, FocusedRowObjectChangedEventArgs e);

  public class FocusedColumnChangedEventArgs : EventArgs
  {
    public FocusedColumnChangedEventArgs(GridColumn prevFocusedColumn, GridColumn focusedColumn) { PrevFocusedColumn = prevFocusedColumn; FocusedColumn = focusedColumn; }
    public GridColumn PrevFocusedColumn { get; }
    public GridColumn FocusedColumn { get; }
  }

  public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);

  public class ValidateRowEventArgs : RowObjectEventArgs
  {
    public ValidateRowEventArgs(int rowHandle, object row) : base(rowHandle, row) { }
    public bool Valid { get; set; } = true;
    public string ErrorText { get; set; }
  }

  public delegate void ValidateRowEventHandler(object sender, ValidateRowEventArgs e);

  /// <summary>A way of showing the rows of a data controller.</summary>
  public abstract partial class BaseView : Component
  {
    private int updateCount;
    private BaseViewInfo viewInfo;
    private BaseViewHandler handler;

    protected BaseView() { }

    public event EventHandler Layout;
    public event KeyEventHandler KeyDown;
    public event KeyEventHandler KeyUp;
    public event MouseEventHandler MouseDown;
    public event MouseEventHandler MouseUp;
    public event MouseEventHandler MouseMove;
    public event EventHandler Click;
    public event EventHandler DoubleClick;

    public GridControl GridControl { get => gridControl; set => SetGridControl(value); }
    private GridControl gridControl;
    public string Name { get; set; }
    public object Tag { get; set; }
    public BaseView ParentView { get; internal set; }
    public object ParentInfo { get; internal set; }
    public UserLookAndFeel LookAndFeel => GridControl?.LookAndFeel ?? UserLookAndFeel.Default;
    public virtual BaseEdit ActiveEditor { get; protected set; }
    public bool IsLockUpdate => updateCount > 0;
    public virtual bool IsEmpty => true;
    protected virtual string ViewName => "BaseView";

    public BaseViewInfo ViewInfo => viewInfo ?? (viewInfo = GetRegistrator().CreateViewInfo(this));

    protected virtual BaseViewHandler CreateHandler() => GetRegistrator().CreateHandler(this);

    private BaseInfoRegistrator GetRegistrator() =>
      GridControl?.AvailableViews[ViewName] ?? (this is GridView ? new GridInfoRegistrator() : new BaseInfoRegistrator());

    public void SetGridControl(GridControl gridControl) { this.gridControl = gridControl; if (gridControl != null && !gridControl.Views.Contains(this)) gridControl.Views.Add(this); if (gridControl != null) SetupInfoCore(); }

    protected virtual BaseView CreateInstance() => (BaseView)Activator.CreateInstance(GetType());

    public BaseView CreateInstanceCopy() => CreateInstance();

    public virtual void BeginUpdate() => updateCount++;

    public virtual void EndUpdate()
    {
      if (updateCount > 0 && --updateCount == 0) EndUpdateCore(false);
    }

    protected virtual void EndUpdateCore(bool synchronized) => LayoutChanged();

    /// <summary>
    /// Only nests the view's update counter, exactly like BeginUpdate. DevExpress's BeginDataUpdate
    /// also holds back data-controller work until EndDataUpdate. Here, for example, a sort change
    /// inside the pair still re-sorts at once, because OnColumnSortChanged calls RefreshData on the
    /// data controller regardless of the lock.
    /// </summary>
    public void BeginDataUpdate() { BeginUpdate(); }
    public void EndDataUpdate() { EndUpdate(); }

    public virtual void LayoutChanged()
    {
      if (IsLockUpdate) return;
      GridControl?.RefreshDataView();
      Layout?.Invoke(this, EventArgs.Empty);
    }

    public virtual void Invalidate() => GridControl?.Invalidate();
    public virtual void Focus() { GridControl?.Focus(); }
    /// <summary>
    /// Does nothing here, and ColumnView does not override it. DevExpress's RefreshData reloads the
    /// view's data from its source. In this stub only GridControl.RefreshDataSource, which calls
    /// the data controller directly, has that effect.
    /// </summary>
    public virtual void RefreshData() { }

    internal void RaiseKeyDown(KeyEventArgs e) => KeyDown?.Invoke(this, e);

    protected virtual ViewDrawArgs CreateDrawArgs(DXPaintEventArgs e, GraphicsCache cache) => new ViewDrawArgs(cache, ViewInfo, ViewInfo.Bounds);

    internal abstract DataController DataControllerInternal { get; }
    public DataController DataController => DataControllerInternal;
  }

  /// <summary>A view with columns: focus, values, display text, sorting, filtering and editing.</summary>
  public abstract partial class ColumnView : BaseView
  {
    private readonly DataController dataController;
    private int focusedRowHandle = GridControl.InvalidRowHandle;
    private GridColumn focusedColumn;
    private string activeFilterString = string.Empty;
    private Data.Filtering.CriteriaOperator activeFilterCriteria;
    private bool activeFilterEnabled = true;

    protected ColumnView()
    {
      dataController = CreateDataController();
      dataController.VisualClient = this;
      Columns = new GridColumnCollection(this);
      Columns.CollectionChanged += (s, e) => LayoutChanged();
      dataController.VisibleRowCountChanged += (s, e) => OnDataController_VisibleRowCountChanged(s, e);
      dataController.ListChanged += (s, e) => OnDataController_ListChanged(s, e);
    }

    public event FocusedRowChangedEventHandler FocusedRowChanged;
    public event FocusedRowObjectChangedEventHandler FocusedRowObjectChanged;
    public event FocusedColumnChangedEventHandler FocusedColumnChanged;
    public event CellValueChangedEventHandler CellValueChanged;
    public event CellValueChangedEventHandler CellValueChanging;
    public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
    public event CustomColumnSortEventHandler CustomColumnSort;
    public event SelectionChangedEventHandler SelectionChanged;
    public event CancelEventHandler ShowingEditor;
    public event EventHandler ShownEditor;
    public event EventHandler HiddenEditor;
    public event BaseContainerValidateEditorEventHandler ValidatingEditor;
    public event InvalidValueExceptionEventHandler InvalidValueException;
    public event ValidateRowEventHandler ValidateRow;
    public event EventHandler ColumnFilterChanged;
    public event EventHandler EndSorting;
    public event EventHandler StartSorting;
    public event EventHandler RowCountChanged;
    public event CustomRowCellEditEventHandler CustomRowCellEdit;

    internal override DataController DataControllerInternal => dataController;
    public DataController DataControllerCore => dataController;
    public GridColumnCollection Columns { get; }
    public List<GridColumn> VisibleColumns => Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
    public List<GridColumn> SortedColumns => Columns.Where(c => c.SortOrder != ColumnSortOrder.None).OrderBy(c => c.SortIndex).ToList();
    public override bool IsEmpty => RowCount == 0;
    public virtual int RowCount => dataController.VisibleRowCount;
    public int SelectedRowsCount => dataController.Selection.Count;
    public virtual bool IsMultiSelect => OptionsSelection.MultiSelect;
    public RepositoryItem DefaultEdit { get; set; }

    public string ActiveFilterString
    {
      get => activeFilterString;
      // Only stores the text and raises ColumnFilterChanged. The string is not parsed and no rows
      // are filtered. In DevExpress, setting ActiveFilterString applies the filter, while here
      // only ActiveFilterCriteria reaches the data controller.
      set { activeFilterString = value ?? string.Empty; ColumnFilterChanged?.Invoke(this, EventArgs.Empty); }
    }

    public Data.Filtering.CriteriaOperator ActiveFilterCriteria
    {
      get => activeFilterCriteria;
      set
      {
        activeFilterCriteria = value;
        activeFilterString = Data.Filtering.CriteriaOperator.ToString(value);
        ApplyFilter();
        ColumnFilterChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public bool ActiveFilterEnabled
    {
      get => activeFilterEnabled;
      set { activeFilterEnabled = value; ApplyFilter(); }
    }

    private void ApplyFilter()
    {
      dataController.FilterCriteria = activeFilterEnabled ? activeFilterCriteria : null;
      dataController.RefreshData();
      LayoutChanged();
    }

    public int FocusedRowHandle
    {
      get => focusedRowHandle;
      set
      {
        if (focusedRowHandle == value) return;
        DoChangeFocusedRowInternal(value, true);
      }
    }

    protected virtual void DoChangeFocusedRowInternal(int newRowHandle, bool updateCurrentRow)
    {
      int prev = focusedRowHandle;
      // Leaving a row ends its edit (validated) first; a row that can't be left keeps the focus.
      if (updateCurrentRow && prev != newRowHandle && IsValidRowHandle(prev) && !CheckCanLeaveRow(prev, true)) return;
      focusedRowHandle = newRowHandle;
      if (GridControl != null && GridControl.MainView == this && IsValidRowHandle(newRowHandle) && GridControl.Columns.Count > 0
        && (GridControl.CurrentCell == null || GridControl.CurrentCell.RowIndex != newRowHandle))
        GridControl.CurrentCell = GridControl.Rows[newRowHandle].Cells[Math.Max(0, GridControl.CurrentCell?.ColumnIndex ?? 0)];
      FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prev, newRowHandle));
      FocusedRowObjectChanged?.Invoke(this, new FocusedRowObjectChangedEventArgs(newRowHandle, GetRow(newRowHandle)));
    }

    public virtual GridColumn FocusedColumn
    {
      get => focusedColumn;
      set
      {
        if (focusedColumn == value) return;
        GridColumn prev = focusedColumn;
        focusedColumn = value;
        FocusedColumnChanged?.Invoke(this, new FocusedColumnChangedEventArgs(prev, value));
      }
    }

    public bool IsValidRowHandle(int rowHandle) => dataController.IsValidControllerRowHandle(rowHandle);
    public bool IsDataRow(int rowHandle) => IsValidRowHandle(rowHandle);
    /// <summary>
    /// Always false, since this stub makes no group rows. DevExpress returns true for the negative
    /// handles it gives group rows.
    /// </summary>
    public virtual bool IsGroupRow(int rowHandle) => false;
    public int GetDataSourceRowIndex(int rowHandle) => dataController.GetListSourceRowIndex(rowHandle);
    public int GetRowHandle(int listSourceRowIndex) => dataController.GetControllerRow(listSourceRowIndex);
    public object GetRow(int rowHandle) => dataController.GetRow(rowHandle);
    public object GetFocusedRow() => GetRow(FocusedRowHandle);
    /// <summary>
    /// Returns the visible index unchanged. DevExpress maps it through grouping, where group rows
    /// take negative handles. The two agree only because this stub never groups.
    /// </summary>
    public int GetVisibleRowHandle(int visibleIndex) => visibleIndex;

    public virtual object GetRowCellValue(int rowHandle, GridColumn column) => column == null ? null : dataController.GetRowValue(rowHandle, column.FieldName);
    public object GetRowCellValue(int rowHandle, string fieldName) => dataController.GetRowValue(rowHandle, fieldName);
    public object GetFocusedRowCellValue(string fieldName) => GetRowCellValue(FocusedRowHandle, fieldName);

    public void SetRowCellValue(int rowHandle, GridColumn column, object value)
    {
      if (column != null) SetRowCellValueCore(rowHandle, column, value, false);
    }

    internal void SetRowCellValueInternal(int rowHandle, GridColumn column, object value)
    {
      if (column == null) return;
      CellValueChanging?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
      dataController.SetRowValue(rowHandle, column.FieldName, value);
      CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value));
      InvalidateRow(rowHandle);
    }

    public void SetRowCellValue(int rowHandle, string fieldName, object value) => SetRowCellValue(rowHandle, Columns.ColumnByFieldName(fieldName), value);
    public void SetFocusedRowCellValue(string fieldName, object value) => SetRowCellValue(FocusedRowHandle, fieldName, value);

    internal RepositoryItem GetDefaultColumnEdit(GridColumn column)
    {
      CustomRowCellEditEventArgs args = new CustomRowCellEditEventArgs(FocusedRowHandle, column, DefaultEdit);
      CustomRowCellEdit?.Invoke(this, args);
      if (args.RepositoryItem != null) return args.RepositoryItem;
      return column.DefaultColumnEdit ?? (column.DefaultColumnEdit = column.ColumnType == typeof(bool) ? new RepositoryItemCheckEdit() : new RepositoryItemTextEdit());
    }

    public string GetRowCellDisplayText(int rowHandle, GridColumn column)
    {
      if (column == null) return string.Empty;
      RepositoryItem item = column.RealColumnEdit;
      return GetRowCellDisplayTextCore(rowHandle, column, item.CreateViewInfo(), GetRowCellValue(rowHandle, column), false);
    }

    protected virtual string GetRowCellDisplayTextCore(int rowHandle, GridColumn column, BaseEditViewInfo bev, object value, bool forGroupRow)
    {
      FormatInfo format = string.IsNullOrEmpty(column.DisplayFormat.FormatString) ? bev.Item.DisplayFormat : column.DisplayFormat;
      string text = bev.Item.GetDisplayText(format, value);
      CustomColumnDisplayTextEventArgs args = new CustomColumnDisplayTextEventArgs(GetDataSourceRowIndex(rowHandle), forGroupRow ? rowHandle : GridControl.InvalidRowHandle, column, value, text);
      RaiseCustomColumnDisplayText(args);
      return args.DisplayText;
    }

    protected virtual void RaiseCustomColumnDisplayText(CustomColumnDisplayTextEventArgs e) => CustomColumnDisplayText?.Invoke(this, e);

    internal void OnColumnChanged(GridColumn column) => LayoutChanged();

    internal void OnColumnSortChanged(GridColumn column)
    {
      StartSorting?.Invoke(this, EventArgs.Empty);
      dataController.SortInfo.Clear();
      foreach (GridColumn c in SortedColumns) dataController.SortInfo.Add(new KeyValuePair<string, ColumnSortOrder>(c.FieldName, c.SortOrder));
      dataController.RefreshData();
      LayoutChanged();
      EndSorting?.Invoke(this, EventArgs.Empty);
    }

    public void ClearSorting()
    {
      BeginUpdate();
      try { foreach (GridColumn c in Columns) c.SortOrder = ColumnSortOrder.None; } finally { EndUpdate(); }
      OnColumnSortChanged(null);
    }

    public virtual bool CanSortColumn(GridColumn column) => column != null && column.OptionsColumn.AllowSort != DefaultBoolean.False;

    public void PopulateColumns()
    {
      BeginUpdate();
      try
      {
        Columns.Clear();
        foreach (DataColumnInfo info in dataController.Columns)
        {
          GridColumn column = new GridColumn { FieldName = info.Name, Caption = info.Caption, Visible = true };
          Columns.Add(column);
          RaiseColumnPopulated(column, info, info.Index);
        }
      }
      finally { EndUpdate(); }
      OnPopulateColumns();
    }

    public virtual void SelectRow(int rowHandle) { if (dataController.Selection.Select(rowHandle)) OnSelectionChanged(new SelectionChangedEventArgs(CollectionChangeAction.Add, rowHandle)); }
    public bool IsRowSelected(int rowHandle) => dataController.Selection.IsSelected(rowHandle);
    public int[] GetSelectedRows() => dataController.Selection.GetSelectedRows();
    public virtual void ClearSelection() { if (dataController.Selection.Count == 0) return; dataController.Selection.Clear(); OnSelectionChanged(new SelectionChangedEventArgs()); }
    public virtual void SelectAll() { for (int i = 0; i < RowCount; i++) dataController.Selection.Select(i); OnSelectionChanged(new SelectionChangedEventArgs()); }
    protected virtual void OnSelectionChanged(SelectionChangedEventArgs e) { if (selectionLock == 0) SelectionChanged?.Invoke(this, e); else selectionChangedWhileLocked = true; }
    private int selectionLock;
    private bool selectionChangedWhileLocked;
    public void BeginSelection() => selectionLock++;
    public void EndSelection() { if (selectionLock > 0 && --selectionLock == 0 && selectionChangedWhileLocked) { selectionChangedWhileLocked = false; OnSelectionChanged(new SelectionChangedEventArgs()); } }

    public virtual void InvalidateRow(int rowHandle) => GridControl?.InvalidateRow(rowHandle >= 0 && rowHandle < (GridControl?.RowCount ?? 0) ? rowHandle : 0);

    internal void ShowEditorCore()
    {
      CancelEventArgs args = new CancelEventArgs();
      ShowingEditor?.Invoke(this, args);
      if (args.Cancel || FocusedColumn == null || !IsValidRowHandle(FocusedRowHandle)) return;
      ActiveEditor = GridControl?.EditorHelper.GetEditor(FocusedColumn.RealColumnEdit);
      if (ActiveEditor == null) return;
      ActiveEditor.EditValue = GetRowCellValue(FocusedRowHandle, FocusedColumn);
      ActiveEditor.EditValueChanging += OnActiveEditor_ValueChanging;
      ActiveEditor.EditValueChanged += OnActiveEditor_ValueChanged;
      RaiseShownEditor();
    }

    protected virtual void RaiseShownEditor() => ShownEditor?.Invoke(this, EventArgs.Empty);

    public virtual void HideEditor()
    {
      if (ActiveEditor == null) return;
      ActiveEditor.EditValueChanging -= OnActiveEditor_ValueChanging;
      ActiveEditor.EditValueChanged -= OnActiveEditor_ValueChanged;
      ActiveEditor = null;
      HiddenEditor?.Invoke(this, EventArgs.Empty);
    }

    public virtual void CloseEditor() { PostEditor(); HideEditor(); }

    /// <summary>Validates the active editor's value and writes it into the focused cell.</summary>
    public virtual bool PostEditor()
    {
      if (ActiveEditor == null) return true;
      BaseContainerValidateEditorEventArgs args = new BaseContainerValidateEditorEventArgs(ActiveEditor.EditValue);
      ValidatingEditor?.Invoke(this, args);
      if (!args.Valid)
      {
        InvalidValueExceptionEventArgs ex = new InvalidValueExceptionEventArgs(args.ErrorText, null, args.Value);
        RaiseInvalidValueException(ex);
        return false;
      }
      SetRowCellValueCore(FocusedRowHandle, FocusedColumn, args.Value, true);
      return true;
    }

    /// <summary>
    /// Only raises ValidateRow and reports its Valid flag. Nothing is posted to the data source and
    /// no error is shown. DevExpress's UpdateCurrentRow also saves the focused row's pending values
    /// when validation passes.
    /// </summary>
    public virtual bool UpdateCurrentRow()
    {
      ValidateRowEventArgs args = new ValidateRowEventArgs(FocusedRowHandle, GetFocusedRow());
      ValidateRow?.Invoke(this, args);
      return args.Valid;
    }

    protected virtual void RaiseInvalidValueException(InvalidValueExceptionEventArgs e) => InvalidValueException?.Invoke(this, e);

    protected virtual void OnActiveEditor_ValueChanging(object sender, ChangingEventArgs e) { }
    protected virtual void OnActiveEditor_ValueChanged(object sender, EventArgs e) { }

    protected virtual void OnDataController_VisibleRowCountChanged(object sender, EventArgs e)
    {
      RowCountChanged?.Invoke(this, EventArgs.Empty);
      LayoutChanged();
    }

    protected virtual void OnDataController_ListChanged(object sender, ListChangedEventArgs e) => LayoutChanged();

    protected virtual Form CreateFilterBuilderDialog(FilterColumnCollection filterColumns, FilterColumn defaultFilterColumn) =>
      new FilterBuilder(filterColumns, defaultFilterColumn);

    protected virtual FilterCustomDialog CreateCustomFilterDialog(GridColumn column) => new FilterCustomDialog(column);

    protected virtual bool IsAllowHighlightFind(GridColumn column) => true;
    protected virtual string GetFindMatchedText(string column, string displayText) => string.Empty;

    public virtual void BestFitColumns() { foreach (GridColumn c in VisibleColumns) c.Width = CalcColumnBestWidth(c); }

    /// <summary>The widest of the header and the first BestFitMaxRowCount cells, measured in the grid's font.</summary>
    public virtual int CalcColumnBestWidth(GridColumn column)
    {
      Font font = GridControl?.Font ?? Control.DefaultFont;
      int width = TextRenderer.MeasureText(column.GetCaption(), font).Width;
      int rows = BestFitMaxRowCount > 0 ? Math.Min(RowCount, BestFitMaxRowCount) : RowCount;
      for (int i = 0; i < rows; i++) width = Math.Max(width, TextRenderer.MeasureText(GetRowCellDisplayText(i, column) ?? string.Empty, font).Width);
      return width + 10;
    }

    public int BestFitMaxRowCount { get; set; } = -1;
  }

  public class DXPaintEventArgs : PaintEventArgs
  {
    public DXPaintEventArgs(PaintEventArgs e) : base(e.Graphics, e.ClipRectangle) { }
  }
}

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
  public partial class BaseViewInfo
  {
    public BaseViewInfo(BaseView view) { View = view; }
    public BaseView View { get; }
    public Rectangle Bounds => View.GridControl?.ClientRectangle ?? Rectangle.Empty;
    public bool IsReady => View.GridControl != null;
  }
}

namespace DevExpress.XtraGrid.Views.Base.Handler
{
  /// <summary>Turns keyboard and mouse input into view actions.</summary>
  public class BaseViewHandler
  {
    public BaseViewHandler(BaseView view) { View = view; }
    public BaseView View { get; }

    public virtual bool ProcessKey(KeyEventArgs e)
    {
      OnKeyDown(e);
      return e.Handled;
    }

    protected virtual void OnKeyDown(KeyEventArgs e) => View.RaiseKeyDown(e);
  }
}

namespace DevExpress.XtraGrid.Drawing
{
  public class ViewDrawArgs
  {
    public ViewDrawArgs(GraphicsCache cache, BaseViewInfo viewInfo, Rectangle bounds) { Cache = cache; ViewInfo = viewInfo; Bounds = bounds; }
    public GraphicsCache Cache { get; }
    public Graphics Graphics => Cache.Graphics;
    public BaseViewInfo ViewInfo { get; }
    public Rectangle Bounds { get; }
  }

}

namespace DevExpress.XtraGrid.Filter
{
  /// <summary>A dialog that builds one column's filter: an operator and a value.</summary>
  public class FilterCustomDialog : Form
  {
    private readonly ComboBox operators = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
    private readonly TextBox value = new TextBox { Dock = DockStyle.Top };

    public FilterCustomDialog(GridColumn column)
    {
      Column = column;
      Text = column?.GetCaption();
      operators.Items.AddRange(new object[] { Data.Filtering.BinaryOperatorType.Equal, Data.Filtering.BinaryOperatorType.NotEqual, Data.Filtering.BinaryOperatorType.Like,
        Data.Filtering.BinaryOperatorType.Greater, Data.Filtering.BinaryOperatorType.Less });
      operators.SelectedIndex = 0;
      Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
      Controls.AddRange(new Control[] { value, operators, ok });
      AcceptButton = ok;
      ClientSize = new Size(260, 90);
      StartPosition = FormStartPosition.CenterParent;
    }

    public GridColumn Column { get; }

  }
}

namespace DevExpress.XtraGrid.Views.Grid
{
  public class ColumnHeaderCustomDrawEventArgs : CustomDrawObjectEventArgs
  {
    public ColumnHeaderCustomDrawEventArgs(GraphicsCache cache, GridColumn column, ObjectPainter painter, GridColumnInfoArgs info) : base(cache, painter, info, info.Appearance) { Column = column; }
    public GridColumn Column { get; }
    public new GridColumnInfoArgs Info => (GridColumnInfoArgs)base.Info;
  }

  public delegate void ColumnHeaderCustomDrawEventHandler(object sender, ColumnHeaderCustomDrawEventArgs e);

  public class CustomRowCellEditEventArgs : EventArgs
  {
    public CustomRowCellEditEventArgs(int rowHandle, GridColumn column) : this(rowHandle, column, null) { }
    public CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem repositoryItem) { RowHandle = rowHandle; Column = column; RepositoryItem = repositoryItem; }
    public int RowHandle { get; }
    public GridColumn Column { get; }
    public RepositoryItem RepositoryItem { get; set; }
  }

  public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);
}
