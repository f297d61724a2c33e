// Stand-in for DevExpress WinForms (not served): the rest of the grid members the project's files call —
// master-detail rows, synchronization, layout info, find filter and selection — on the same DataGridView display.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.Utils
{
  public enum EditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused }
}

namespace DevExpress.Utils.Drawing
{
  /// <summary>A graphics borrowed for measuring, released after use.</summary>
  public partial class GraphicsInfo
  {
    private Bitmap bitmap;
    public Graphics Graphics { get; private set; }

    public Graphics AddGraphics(Graphics g)
    {
      if (Graphics != null) return Graphics;
      if (g == null) { bitmap = new Bitmap(1, 1); g = Graphics.FromImage(bitmap); }
      return Graphics = g;
    }

  }
}

namespace DevExpress.Data
{
  /// <summary>The selected row handles of a data controller.</summary>
  public partial class SelectionController
  {
    private readonly HashSet<int> rows = new HashSet<int>();
    public int Count => rows.Count;
    public bool Select(int rowHandle) => rows.Add(rowHandle);
    public bool IsSelected(int rowHandle) => rows.Contains(rowHandle);
    public void Clear() => rows.Clear();
    public int[] GetSelectedRows() => rows.OrderBy(r => r).ToArray();
  }

  public partial class DataController
  {
    public SelectionController Selection => selection ?? (selection = CreateSelectionController());
    public bool AllowCurrentRowObjectForGroupRow { get; set; } = true;
  }
}

namespace DevExpress.Data.Filtering
{
  /// <summary>Reads the one criteria form the project writes as text: [Field] = 'value'.</summary>
  public static class CriteriaParser
  {
    private static readonly Regex Equality = new Regex(@"^\s*\[(?<f>[^\]]+)\]\s*=\s*'(?<v>(?:[^']|'')*)'\s*$");

    /// <summary>
    /// This stub reads only one form: a bracketed field, an equals sign and a single-quoted value
    /// in which a doubled quote stands for one quote. For example, [Name] = 'it''s' gives Name
    /// equal to it's. Any other text throws NotSupportedException, and null or empty text gives
    /// null. DevExpress parses its whole criteria language.
    /// </summary>
    public static CriteriaOperator Parse(string text)
    {
      if (string.IsNullOrEmpty(text)) return null;
      Match m = Equality.Match(text);
      if (!m.Success) throw new NotSupportedException("Criteria text is not parsed: " + text);
      return new BinaryOperator(new OperandProperty(m.Groups["f"].Value), new OperandValue(m.Groups["v"].Value.Replace("''", "'")), BinaryOperatorType.Equal);
    }
  }
}

namespace DevExpress.XtraGrid
{
  /// <summary>The detail-level views of a grid.</summary>
  public class ViewRepository
  {
    public List<BaseView> Views { get; } = new List<BaseView>();
  }

  /// <summary>Dragging of columns and rows inside the grid.</summary>
  public class GridDragController
  {
    public bool IsDragging { get; internal set; }
    public object DragObject { get; internal set; }
    public void CancelDrag() { IsDragging = false; DragObject = null; }
  }

  public partial class GridControl
  {
    public GridDragController DragController { get; } = new GridDragController();
    public ViewRepository ViewRepository { get; } = new ViewRepository();
  }
}

namespace DevExpress.XtraGrid.Columns
{
  public partial class GridColumn
  {
    public AppearanceObjectEx AppearanceHeader { get; } = new AppearanceObjectEx();
    public void ClearFilter() => FilterInfo = new ColumnFilterInfo();
    public int GetBestWidth() => View?.CalcColumnBestWidth(this) ?? Width;
    public int ImageIndex { get; set; } = -1;
    public void Group() => GroupIndex = View?.Columns.Max(c => c.GroupIndex) + 1 ?? 0;
  }
}

namespace DevExpress.XtraGrid.Views.Base
{
  public enum ShowFilterPanelMode { Default, ShowAlways, Never }
  public enum SynchronizationMode { None, Visual, Data, FocusedPropery, Presentation }
  public enum RowVisibleState { Hidden, Visible, Partially }
  public enum ScrollVisibility { Never, Always, Auto }

  public delegate void RowObjectEventHandler(object sender, RowObjectEventArgs e);

  public class ColumnViewOptionsBehavior
  {
    public bool Editable { get; set; } = true;
    public bool ReadOnly { get; set; }
    public bool AutoSelectAllInEditor { get; set; } = true;
    public EditorShowMode EditorShowMode { get; set; }
    public bool ImmediateUpdateRowPosition { get; set; } = true;
    public DefaultBoolean AllowDeleteRows { get; set; }
    public DefaultBoolean AllowAddRows { get; set; }
  }

  public class ColumnViewOptionsSelection
  {
    public bool MultiSelect { get; set; }
    public bool EnableAppearanceFocusedCell { get; set; } = true;
    public bool EnableAppearanceFocusedRow { get; set; } = true;
    public bool EnableAppearanceHideSelection { get; set; } = true;
    public bool UseIndicatorForSelection { get; set; } = true;
    public bool InvertSelection { get; set; }
  }

  public partial class BaseView
  {
    public event EventHandler RowCountChanged;
    public virtual int DataRowCount => 0;
    public virtual bool Editable => false;
    public int SourceRowHandle { get; internal set; } = GridControl.InvalidRowHandle;
    public ViewRepository ViewRepository => GridControl?.ViewRepository ?? new ViewRepository();
    public DevExpress.XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
    public virtual void ShowEditor() { }
  }

  public partial class ColumnView : ISupportInitialize
  {
    private ColumnViewOptionsSelection optionsSelection;
    private ColumnViewOptionsBehavior optionsBehavior;

    public event RowObjectEventHandler RowUpdated;
    private int synchronizationLock;

    protected static Keys ModifierKeys => Control.ModifierKeys;
    protected static MouseButtons MouseButtons => Control.MouseButtons;
    protected bool CanSynchronized => synchronizationLock == 0 && GridControl != null;
    public ScrollVisibility VertScrollVisibility { get; set; } = ScrollVisibility.Auto;
    public virtual System.Data.DataRow GetDataRow(int rowHandle) => (GetRow(rowHandle) as System.Data.DataRowView)?.Row;
    public int GetFocusedDataSourceRowIndex() => GetDataSourceRowIndex(FocusedRowHandle);
    public void ClearColumnsFilter() => ActiveFilterString = string.Empty;
    public void BeginInit() => BeginUpdate();
    public void EndInit() => EndUpdate();
    /// <summary>Binds the view to a list and makes a column for each of its fields.</summary>
    public void PopulateColumns(object dataSource)
    {
      DataController.DataSource = dataSource;
      PopulateColumns();
    }
    protected void BeginSynchronization() => synchronizationLock++;
    protected void EndSynchronization() { if (synchronizationLock > 0) synchronizationLock--; }
    protected virtual void OnViewPropertiesChanged(SynchronizationMode mode) => LayoutChanged();
    protected virtual void EndDataUpdateCore(bool sortOnly) { DataController.RefreshData(); EndUpdate(); }
    protected virtual void OnBeforeMouseSortColumn() { }

    public ColumnViewOptionsSelection OptionsSelection => optionsSelection ?? (optionsSelection = CreateOptionsSelection());
    public ColumnViewOptionsBehavior OptionsBehavior => optionsBehavior ?? (optionsBehavior = CreateOptionsBehavior());
    protected virtual ColumnViewOptionsSelection CreateOptionsSelection() => new ColumnViewOptionsSelection();
    protected virtual ColumnViewOptionsBehavior CreateOptionsBehavior() => new ColumnViewOptionsBehavior();
    public override int DataRowCount => DataController.VisibleRowCount;
    public override bool Editable => OptionsBehavior.Editable && !OptionsBehavior.ReadOnly;
    public int DetailLevel => ParentView == null ? 0 : ((ParentView as ColumnView)?.DetailLevel ?? 0) + 1;
    public bool IsEditing => ActiveEditor != null;

    public BaseHitInfo CalcHitInfo(Point pt) => CalcHitInfoCore(pt);
    protected virtual BaseHitInfo CalcHitInfoCore(Point pt) => new BaseHitInfo { HitPoint = pt };

    public virtual string GetFocusedDisplayText() => GetRowCellDisplayText(FocusedRowHandle, FocusedColumn);

    /// <summary>The column filters, joined with And, filter the rows.</summary>
    internal void OnColumnFilterChanged()
    {
      CriteriaOperator[] filters = Columns.Select(c => c.FilterInfo.FilterCriteria).Where(f => !ReferenceEquals(f, null)).ToArray();
      ActiveFilterCriteria = filters.Length == 0 ? null : filters.Length == 1 ? filters[0] : new GroupOperator(GroupOperatorType.And, filters);
    }

    public override void ShowEditor() => ShowEditorCore();
  }

  public partial class CustomColumnSortEventArgs
  {
    public object RowObject1 { get; set; }
    public object RowObject2 { get; set; }
  }
}

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
  /// <summary>What lies under a point of a view.</summary>
  public class BaseHitInfo
  {
    public Point HitPoint { get; set; }
  }

  /// <summary>The areas of a view: the whole bounds and the column header panel.</summary>
  public class ViewRects
  {
    public Rectangle Bounds { get; set; }
    public int ColumnPanelWidth { get; set; }
    public int ColumnPanelLeft { get; set; }
  }

  public partial class BaseViewInfo
  {
    public GraphicsInfo GInfo { get; } = new GraphicsInfo();
  }
}

namespace DevExpress.XtraGrid.Views.Grid
{
  public class GridViewPaintAppearances
  {
    public AppearanceObject Row { get; } = new AppearanceObject();
  }

  public class MasterRowInfo
  {
    public int ParentControllerRow { get; set; }
  }

  public class DetailInfo
  {
    public MasterRowInfo MasterRow { get; } = new MasterRowInfo();
  }

  public partial class GridView
  {
    public object Images { get; set; }
    private readonly Dictionary<int, BaseView> expandedDetails = new Dictionary<int, BaseView>();
    private string findFilterText = string.Empty;
    private string incrementalText = string.Empty;

    public event EventHandler EndGrouping;

    public new GridOptionsSelection OptionsSelection => (GridOptionsSelection)base.OptionsSelection;
    protected override ColumnViewOptionsSelection CreateOptionsSelection() => new GridOptionsSelection();
    public new GridOptionsBehavior OptionsBehavior => (GridOptionsBehavior)base.OptionsBehavior;
    protected override ColumnViewOptionsBehavior CreateOptionsBehavior() => new GridOptionsBehavior();
    public GridViewPaintAppearances PaintAppearance { get; } = new GridViewPaintAppearances();
    public new DetailInfo ParentInfo => base.ParentInfo as DetailInfo ?? new DetailInfo();
    public DrawFocusRectStyle FocusRectStyle { get => OptionsView.FocusRectStyle; set => OptionsView.FocusRectStyle = value; }
    public int GroupRowHeight { get; set; } = -1;
    public object DataSource => DataController.DataSource;
    public bool CanShowEditor => Editable && FocusedColumn != null && FocusedColumn.OptionsColumn.AllowEdit;
    protected bool CanCalculateLayout => GridControl != null && GridControl.IsHandleCreated;
    public GridViewInfo GetViewInfo() => ViewInfo;

    /// <summary>Opens the editor of the focused cell again when none is open.</summary>
    public void RestoreEditor() { if (ActiveEditor == null) ShowEditor(); }

    /// <summary>Posts and closes the editor and gives the focus back to the grid.</summary>
    public void CloseEditAndFocus() { CloseEditor(); GridControl?.Focus(); }
    public GridCell EditingCell => ActiveEditor != null && FocusedColumn != null ? new GridCell(FocusedRowHandle, FocusedColumn) : null;
    public bool IsDefaultState => State == GridState.Normal;

    public int ColumnPanelRowHeight
    {
      get => GridControl?.ColumnHeadersHeight ?? -1;
      set { if (GridControl != null && value > 3) GridControl.ColumnHeadersHeight = value; }
    }

    /// <summary>Shows only rows whose visible (or OptionsFind.FindFilterColumns) cells contain the text.</summary>
    public string FindFilterText
    {
      get => findFilterText;
      set
      {
        findFilterText = value ?? string.Empty;
        // Setting a find text here replaces ActiveFilterCriteria, so it drops any column filter,
        // and clearing the text clears every filter. In DevExpress the find panel's filter is kept
        // apart from the view's own filter.
        if (findFilterText.Length == 0) { ActiveFilterCriteria = null; return; }
        IEnumerable<GridColumn> columns = OptionsFind.FindFilterColumns == "*" || string.IsNullOrEmpty(OptionsFind.FindFilterColumns)
          ? VisibleColumns : OptionsFind.FindFilterColumns.Split(';').Select(f => Columns.ColumnByFieldName(f.Trim())).Where(c => c != null);
        ActiveFilterCriteria = new GroupOperator(GroupOperatorType.Or,
          columns.Select(c => (CriteriaOperator)new FunctionOperator(FunctionOperatorType.Contains, new OperandProperty(c.FieldName), new OperandValue(findFilterText))).ToArray());
      }
    }

    public void ClearGrouping() { BeginUpdate(); try { foreach (GridColumn c in Columns) c.GroupIndex = -1; } finally { EndUpdate(); } EndGrouping?.Invoke(this, EventArgs.Empty); }
    /// <summary>
    /// This stub always gives an invalid handle, since it has no group rows. DevExpress returns the
    /// handle of the group row's child at that index.
    /// </summary>
    public int GetChildRowHandle(int rowHandle, int childIndex) => GridControl.InvalidRowHandle;
    /// <summary>
    /// The handle comes back unchanged here. DevExpress gives the first data row of the group row.
    /// </summary>
    public int GetDataRowHandleByGroupRowHandle(int rowHandle) => rowHandle;
    public DataRow GetFocusedDataRow() => GetDataRow(FocusedRowHandle);
    public string GetIncrementalText() => incrementalText;
    public void StopIncrementalSearch() => incrementalText = string.Empty;
    /// <summary>
    /// DataGridView marks a partly shown row as Displayed, so this gives only Visible or Hidden,
    /// never Partially as DevExpress can.
    /// </summary>
    public RowVisibleState IsRowVisible(int rowHandle) =>
      GridControl == null || rowHandle < 0 || rowHandle >= GridControl.RowCount ? RowVisibleState.Hidden : GridControl.Rows[rowHandle].Displayed ? RowVisibleState.Visible : RowVisibleState.Hidden;
    public void RefreshRow(int rowHandle) => InvalidateRow(rowHandle);

    /// <summary>The first level-tree relation: a property (or DataRelation) of the row that lists its detail rows.</summary>
    private IList GetDetailList(int rowHandle)
    {
      // Only the first node of the level tree is used, so a master row has at most one relation
      // here. In DevExpress each level-tree node can be a relation.
      GridLevelNode level = GridControl?.LevelTree.Nodes.FirstOrDefault();
      object row = GetRow(rowHandle);
      if (level == null || row == null) return null;
      if (row is DataRowView drv) return drv.Row.Table.ChildRelations.Contains(level.RelationName) ? drv.CreateChildView(level.RelationName) : null;
      return TypeDescriptor.GetProperties(row).Find(level.RelationName, false)?.GetValue(row) as IList;
    }

    public bool IsMasterRow(int rowHandle) => GetDetailList(rowHandle) != null;
    public bool IsMasterRowEmpty(int rowHandle) => (GetDetailList(rowHandle)?.Count ?? 0) == 0;
    public bool CanExpandMasterRow(int rowHandle) => IsMasterRow(rowHandle) && !IsMasterRowEmpty(rowHandle);
    public bool GetMasterRowExpanded(int rowHandle) => expandedDetails.ContainsKey(rowHandle);

    public void SetMasterRowExpanded(int rowHandle, bool expanded)
    {
      if (!expanded) { expandedDetails.Remove(rowHandle); return; }
      if (expandedDetails.ContainsKey(rowHandle) || !CanExpandMasterRow(rowHandle)) return;
      GridLevelNode level = GridControl.LevelTree.Nodes[0];
      BaseView detail = level.LevelTemplate?.CreateInstanceCopy() ?? new GridView();
      detail.ParentView = this;
      detail.ParentInfo = new DetailInfo { MasterRow = { ParentControllerRow = rowHandle } };
      detail.SourceRowHandle = rowHandle;
      detail.DataController.DataSource = GetDetailList(rowHandle);
      expandedDetails[rowHandle] = detail;
    }

    /// <summary>
    /// relationIndex is ignored: each row keeps at most one detail view, made from the first
    /// level-tree node.
    /// </summary>
    public BaseView GetDetailView(int rowHandle, int relationIndex) => expandedDetails.TryGetValue(rowHandle, out BaseView view) ? view : null;

    protected void CheckLoaded() => GridControl?.ForceInitialize();

    protected virtual bool CanResizeColumn(GridColumn column) => column.Visible && column.OptionsColumn.AllowSize && !column.OptionsColumn.FixedWidth;
    protected virtual int GetColumnIndent(GridColumn column) => 0;
    protected virtual bool GetCanShowEditor(GridColumn column) => Editable && column != null && column.OptionsColumn.AllowEdit;

    public BaseEditViewInfo GetCellEditInfo(GridCellInfo cell) => cell?.ViewInfo;

    /// <summary>Focuses the cell and opens its editor.</summary>
    protected virtual void ActivateEditor(GridCellInfo cell)
    {
      if (cell == null) return;
      FocusedRowHandle = cell.RowHandle;
      FocusedColumn = cell.Column;
      ShowEditor();
    }
  }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
  public partial class GridHitInfo { }

  public partial class GridViewInfo
  {
    /// <summary>The header panel: DataGridView's column header row.</summary>
    public ViewRects ViewRects
    {
      get
      {
        GridControl grid = View.GridControl;
        return grid == null ? new ViewRects() : new ViewRects { Bounds = grid.ClientRectangle, ColumnPanelLeft = grid.RowHeadersVisible ? grid.RowHeadersWidth : 0, ColumnPanelWidth = grid.DisplayRectangle.Width - (grid.RowHeadersVisible ? grid.RowHeadersWidth : 0) };
      }
    }

    /// <summary>The header info of every shown column, left to right.</summary>
    public List<GridColumnInfoArgs> ColumnsInfo
    {
      get
      {
        List<GridColumnInfoArgs> list = new List<GridColumnInfoArgs>();
        GridControl grid = View.GridControl;
        if (grid == null) return list;
        for (int i = 0; i < grid.Columns.Count; i++)
          if (grid.Columns[i].Tag is GridColumn c)
            list.Add(new GridColumnInfoArgs(c) { Bounds = grid.GetCellDisplayRectangle(i, -1, false), CaptionRect = grid.GetCellDisplayRectangle(i, -1, true) });
        return list;
      }
    }

    public GridRowInfoCollection RowsInfo
    {
      get
      {
        GridRowInfoCollection rows = new GridRowInfoCollection();
        GridControl grid = View.GridControl;
        if (grid == null) return rows;
        foreach (DataGridViewRow row in grid.Rows)
          if (row.Displayed) rows.Add(new GridDataRowInfo(this, row.Index, 0) { Bounds = grid.GetRowDisplayRectangle(row.Index, false), RowLineHeight = row.Height, VisibleIndex = row.Index });
        return rows;
      }
    }

    /// <summary>
    /// The body is empty, so this stub computes no layout. In DevExpress, Calc fills the view info
    /// for the given bounds.
    /// </summary>
    public void Calc(Graphics g, Rectangle bounds) { }
    public Size CalcDetailRowSize(int rowHandle) => View.GridControl?.ClientSize ?? Size.Empty;
    public void RecalcColumnWidthes() => View.GridControl?.RefreshDataView();

    public GridColumnInfoArgs CalcColumnHitInfo(Point pt, List<GridColumnInfoArgs> columns) => columns.FirstOrDefault(c => c.Bounds.Contains(pt));

    public int GetColumnLeftCoord(GridColumn column) => ColumnsInfo.FirstOrDefault(c => c.Column == column)?.Bounds.Left ?? 0;

    /// <summary>The shown column at the x of the point, or the closest one.</summary>
    public GridColumn GetNearestColumn(Point pt)
    {
      List<GridColumnInfoArgs> columns = ColumnsInfo;
      return columns.FirstOrDefault(c => pt.X >= c.Bounds.Left && pt.X < c.Bounds.Right)?.Column
        ?? columns.OrderBy(c => Math.Min(Math.Abs(pt.X - c.Bounds.Left), Math.Abs(pt.X - c.Bounds.Right))).FirstOrDefault()?.Column;
    }

    /// <summary>Creates the cell's editor view info for its column editor and value.</summary>
    public void CreateCellEditViewInfo(GridCellInfo cell, bool calc)
    {
      RepositoryItem item = cell.Column?.RealColumnEdit ?? new RepositoryItemTextEdit();
      cell.ViewInfo = item.CreateViewInfo();
      cell.ViewInfo.EditValue = View.GetRowCellValue(cell.RowHandle, cell.Column);
      if (calc) cell.ViewInfo.CalcViewInfo(null);
    }

    public void CalcRowCellDrawInfoCore(GridRowInfo row, GridColumnInfoArgs column, GridCellInfo cell, object nextRow, bool calcEditInfo, object nextColumn, bool allowCache)
    {
      cell.CellValueRect = cell.Bounds;
      if (cell.ViewInfo == null || calcEditInfo) CreateCellEditViewInfo(cell, false);
      cell.ViewInfo.Bounds = cell.Bounds;
      cell.ViewInfo.CalcViewInfo(null);
    }
  }
}

namespace DevExpress.XtraGrid.Views.Card
{
  public partial class CardView
  {
    public void InvalidateCard(int rowHandle) => InvalidateRow(rowHandle);
    public event RowCellCustomDrawEventHandler CustomDrawCardFieldValue;
  }
}

namespace DevExpress.XtraGrid.Views.WinExplorer
{
  public class WinExplorerViewHitInfo : Base.ViewInfo.BaseHitInfo
  {
    public int RowHandle { get; set; } = GridControl.InvalidRowHandle;
    public bool InItem => RowHandle >= 0;
  }

  public partial class WinExplorerView
  {
    public new WinExplorerViewHitInfo CalcHitInfo(Point pt)
    {
      WinExplorerViewHitInfo info = new WinExplorerViewHitInfo { HitPoint = pt };
      if (GridControl != null)
      {
        DataGridView.HitTestInfo hit = GridControl.HitTest(pt.X, pt.Y);
        if (hit.Type == DataGridViewHitTestType.Cell) info.RowHandle = hit.RowIndex;
      }
      return info;
    }

    protected override Base.ViewInfo.BaseHitInfo CalcHitInfoCore(Point pt) => CalcHitInfo(pt);
  }
}

namespace DevExpress.XtraEditors
{
  public partial class NavigatorButton
  {
    public bool Enabled { get; set; } = true;
    public bool Visible { get; set; } = true;
    public string Hint { get; set; }
  }

  public partial class NavigatorButtonClickEventArgs : EventArgs
  {
    public NavigatorButtonClickEventArgs(NavigatorButton button) { Button = button; }
    public NavigatorButton Button { get; }
    public bool Handled { get; set; }
  }

  public delegate void NavigatorButtonClickEventHandler(object sender, NavigatorButtonClickEventArgs e);

  public interface INavigatorOwner
  {
    void OnButtonClick(NavigatorButtonClickEventArgs e);
  }
}
