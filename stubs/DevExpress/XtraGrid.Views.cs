// Stand-in for DevExpress WinForms (not served): DevExpress.XtraGrid grid, card, layout, tile and explorer views,
// hit information, menus and localization, written from the project's callers.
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
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Localization
{
  public enum GridStringId
  {
    MenuGroupBy, MenuFooterSortSum, MenuColumnColumnCustomization, MenuColumnHide, MenuColumnSortAscending, MenuColumnSortDescending,
    MenuColumnClearSorting, MenuColumnBestFit, MenuColumnBestFitAllColumns, MenuColumnFilterEditor, MenuColumnUnGroup
  }

  /// <summary>The English text of the grid's own strings.</summary>
  public class GridLocalizer
  {
    public static GridLocalizer Active { get; set; } = new GridLocalizer();

    public virtual string GetLocalizedString(GridStringId id)
    {
      switch (id)
      {
        case GridStringId.MenuGroupBy: return "Group By This Column";
        case GridStringId.MenuFooterSortSum: return "Sum";
        case GridStringId.MenuColumnColumnCustomization: return "Column Chooser";
        case GridStringId.MenuColumnHide: return "Hide This Column";
        case GridStringId.MenuColumnSortAscending: return "Sort Ascending";
        case GridStringId.MenuColumnSortDescending: return "Sort Descending";
        case GridStringId.MenuColumnClearSorting: return "Clear Sorting";
        case GridStringId.MenuColumnBestFit: return "Best Fit";
        case GridStringId.MenuColumnBestFitAllColumns: return "Best Fit (all columns)";
        case GridStringId.MenuColumnUnGroup: return "UnGroup";
        default: return "Filter Editor...";
      }
    }
  }
}

namespace DevExpress.XtraGrid.Menu
{
  /// <summary>The context menu a grid view offers for a column, row or group panel.</summary>
  public class GridViewMenu : DXPopupMenu
  {
    public GridViewMenu(GridView view) { View = view; }
    public GridView View { get; }

    protected DXMenuItem CreateMenuItem(GridStringId id, EventHandler click) =>
      new DXMenuItem(GridLocalizer.Active.GetLocalizedString(id), click) { Tag = id };
  }

  /// <summary>The column header menu: sorting, best fit, hiding and the column chooser.</summary>
  public class GridViewColumnMenu : GridViewMenu
  {
    public GridViewColumnMenu(GridView view, GridColumn column) : base(view)
    {
      Column = column;
      Items.Add(CreateMenuItem(GridStringId.MenuColumnSortAscending, (s, e) => column.SortOrder = ColumnSortOrder.Ascending));
      Items.Add(CreateMenuItem(GridStringId.MenuColumnSortDescending, (s, e) => column.SortOrder = ColumnSortOrder.Descending));
      Items.Add(CreateMenuItem(GridStringId.MenuColumnClearSorting, (s, e) => column.SortOrder = ColumnSortOrder.None));
      Items.Add(CreateMenuItem(GridStringId.MenuColumnHide, (s, e) => column.Visible = false));
      Items.Add(CreateMenuItem(GridStringId.MenuColumnColumnCustomization, (s, e) => view.ColumnsCustomization(Point.Empty)));
      Items.Add(CreateMenuItem(GridStringId.MenuColumnBestFit, (s, e) => column.BestFit()));
      Items.Add(CreateMenuItem(GridStringId.MenuColumnBestFitAllColumns, (s, e) => view.BestFitColumns()));
      Items.Add(CreateMenuItem(GridStringId.MenuColumnUnGroup, (s, e) => column.GroupIndex = -1));
    }

    public GridColumn Column { get; }
  }
}

namespace DevExpress.XtraGrid.Views.Grid
{
  public enum GridMenuType { User, Summary, Column, Group, Row }
  public enum GridState { Normal, Editing, EditingField, ColumnDragging, ColumnSizing, Selection, Scrolling }
  public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }
  public enum GridMultiSelectMode { RowSelect, CellSelect }
  public enum NewItemRowPosition { None, Top, Bottom }

  public partial class GridOptionsView : Base.ColumnViewOptionsView
  {
    public bool EnableAppearanceEvenRow { get; set; }
    public bool ShowColumnHeaders { get; set; } = true;
    public bool ShowIndicator { get; set; } = true;
    public DefaultBoolean ShowVerticalLines { get; set; }
    public bool ShowGroupPanel { get => showGroupPanel; set { if (showGroupPanel == value) return; showGroupPanel = value; OnPropertyChanged(nameof(ShowGroupPanel)); } }
    public bool ShowAutoFilterRow { get; set; }
    public bool RowAutoHeight { get; set; }
    public bool ShowDetailButtons { get; set; } = true;
    public DrawFocusRectStyle FocusRectStyle { get; set; } = DrawFocusRectStyle.CellFocus;
    public DefaultBoolean ShowHorizontalLines { get; set; }
  }

  public partial class GridOptionsBehavior : ColumnViewOptionsBehavior
  {
    public DefaultBoolean AllowAddRows { get; set; }
    public bool FocusLeaveOnTab { get; set; }
  }

  public partial class GridOptionsSelection : ColumnViewOptionsSelection
  {
    public GridMultiSelectMode MultiSelectMode { get; set; }
  }

  public class GridOptionsMenu
  {
    public bool EnableFooterMenu { get; set; } = true;
    public bool EnableGroupPanelMenu { get; set; } = true;
    public bool EnableColumnMenu { get; set; } = true;
    public bool ShowAutoFilterRowItem { get; set; } = true;
  }

  public partial class GridOptionsCustomization
  {
    public bool AllowFilter { get; set; } = true;
    public bool AllowGroup { get; set; } = true;
    public bool AllowColumnMoving { get; set; } = true;
    public bool AllowQuickHideColumns { get; set; } = true;
    public bool AllowSort { get; set; } = true;
  }

  public partial class GridOptionsNavigation
  {
    public bool UseTabKey { get; set; } = true;
  }

  public class GridOptionsFind
  {
    public bool HighlightFindResults { get; set; } = true;
    public string FindFilterColumns { get; set; } = "*";
    public bool AllowFindPanel { get; set; } = true;
  }

  public partial class GridOptionsHint
  {
    public bool ShowCellHints { get; set; } = true;
  }

  public partial class GridViewAppearances
  {
    public AppearanceObject Empty { get; } = new AppearanceObject();
    public AppearanceObject SelectedRow { get; } = new AppearanceObject();
    public AppearanceObject FocusedCell { get; } = new AppearanceObject();
  }

  public class RowCellClickEventArgs : DXMouseEventArgs
  {
    public RowCellClickEventArgs(DXMouseEventArgs e, int rowHandle, GridColumn column) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { RowHandle = rowHandle; Column = column; }
    public int RowHandle { get; }
    public GridColumn Column { get; }
  }

  public delegate void RowCellClickEventHandler(object sender, RowCellClickEventArgs e);

  public class RowStyleEventArgs : EventArgs
  {
    public RowStyleEventArgs(int rowHandle, AppearanceObject appearance) { RowHandle = rowHandle; Appearance = appearance; }
    public int RowHandle { get; }
    public AppearanceObject Appearance { get; }
  }

  public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);

  public class PopupMenuShowingEventArgs : EventArgs
  {
    public PopupMenuShowingEventArgs(GridMenuType menuType, GridViewMenu menu, GridHitInfo hitInfo) { MenuType = menuType; Menu = menu; HitInfo = hitInfo; }
    public GridMenuType MenuType { get; }
    public GridViewMenu Menu { get; set; }
    public GridHitInfo HitInfo { get; }
    public Point Point => HitInfo?.HitPoint ?? Point.Empty;
    public bool Allow { get; set; } = true;
  }

  public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

  /// <summary>Rows and columns as a table.</summary>
  public partial class GridView : ColumnView
  {
    public string GroupFormat { get; set; } = "{0}: [#image]{1} {2}";
    private GridState state;

    public GridView() { }
    public GridView(GridControl grid) { SetGridControl(grid); }

    public event RowCellClickEventHandler RowCellClick;
    public event RowCellCustomDrawEventHandler CustomDrawCell;
    public event RowObjectCustomDrawEventHandler CustomDrawGroupRow;
    public event ColumnHeaderCustomDrawEventHandler CustomDrawColumnHeader;
    public event RowStyleEventHandler RowStyle;
    public event PopupMenuShowingEventHandler PopupMenuShowing;
    public event EventHandler ShowCustomizationForm;
    public event EventHandler TopRowChanged;

    protected override string ViewName => "GridView";
    public GridOptionsView OptionsView { get; } = new GridOptionsView();
    public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
    public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
    public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();
    public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();
    public GridOptionsHint OptionsHint { get; } = new GridOptionsHint();
    public GridViewAppearances Appearance { get; } = new GridViewAppearances();
    public new GridViewInfo ViewInfo => (GridViewInfo)base.ViewInfo;
    public GridState State { get => ActiveEditor != null ? GridState.Editing : state; protected set => state = value; }
    public bool IsCellSelect => OptionsSelection.MultiSelect && OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect;
    public int GroupCount => Columns.Count(c => c.GroupIndex >= 0);
    public int RowHeight { get; set; } = -1;
    public int TopRowIndex
    {
      get => GridControl?.FirstDisplayedScrollingRowIndex ?? 0;
      set { if (GridControl != null && value >= 0 && value < GridControl.RowCount) { GridControl.FirstDisplayedScrollingRowIndex = value; TopRowChanged?.Invoke(this, EventArgs.Empty); } }
    }
    protected virtual bool CanShowHint => OptionsHint.ShowCellHints;

    /// <summary>
    /// Always 0 in this stub; in DevExpress this gives the nesting level of a row, which is greater
    /// than 0 for rows inside groups.
    /// </summary>
    public virtual int GetRowLevel(int rowHandle) => 0;
    /// <summary>
    /// Always 0 in this stub; in DevExpress this gives how many child rows a group row has.
    /// </summary>
    public virtual int GetChildRowCount(int rowHandle) => 0;
    /// <summary>
    /// Always the invalid handle in this stub; in DevExpress this gives the handle of the group row
    /// that holds the row.
    /// </summary>
    public virtual int GetParentRowHandle(int rowHandle) => GridControl.InvalidRowHandle;
    /// <summary>
    /// Empty in this stub, so groups stay as they are; in DevExpress this expands every group row
    /// of the view.
    /// </summary>
    public void ExpandAllGroups() { }
    public void MoveNext() { if (FocusedRowHandle + 1 < RowCount) FocusedRowHandle++; }
    public void InvalidateColumnHeader(GridColumn column) => GridControl?.Invalidate();

    public virtual int GetColumnMinWidth(GridColumn column) => column.MinWidth;
    public virtual int GetColumnMaxWidth(GridColumn column) => column.MaxWidth > 0 ? column.MaxWidth : int.MaxValue;

    public new GridHitInfo CalcHitInfo(Point pt) => ViewInfo.CalcHitInfo(pt);
    protected override Base.ViewInfo.BaseHitInfo CalcHitInfoCore(Point pt) => CalcHitInfo(pt);
    public GridHitInfo CalcHitInfo(int x, int y) => CalcHitInfo(new Point(x, y));

    public GridCellInfo GetCellInfo(GridHitInfo hitInfo) => ViewInfo.GetGridCellInfo(hitInfo);

    public virtual void ColumnsCustomization(Point showPoint) => RaiseShowCustomizationForm(EventArgs.Empty);
    protected virtual void RaiseShowCustomizationForm(EventArgs e) => ShowCustomizationForm?.Invoke(this, e);

    protected virtual void RaiseRowCellClick(RowCellClickEventArgs e) => RowCellClick?.Invoke(this, e);
    protected virtual void RaisePopupMenuShowing(PopupMenuShowingEventArgs e) => PopupMenuShowing?.Invoke(this, e);

    /// <summary>Shows the column header menu, or the row menu, after PopupMenuShowing lets it.</summary>
    public void ShowGridMenu(GridHitInfo hitInfo)
    {
      // Only Column, Row and User come out here, so the Group and Summary menu types that
      // DevExpress raises for the group panel and the footer never reach PopupMenuShowing in this
      // stub.
      GridMenuType type = hitInfo.InColumn ? GridMenuType.Column : hitInfo.InRow ? GridMenuType.Row : GridMenuType.User;
      // Only a column header gets a built menu in this stub; in DevExpress the group panel and the
      // footer also get their own menus.
      GridViewMenu menu = hitInfo.InColumn && OptionsMenu.EnableColumnMenu ? new GridViewColumnMenu(this, hitInfo.Column) : null;
      PopupMenuShowingEventArgs args = new PopupMenuShowingEventArgs(type, menu, hitInfo);
      RaisePopupMenuShowing(args);
      if (args.Allow && args.Menu != null && GridControl != null)
        args.Menu.CreateStrip().Show(GridControl, hitInfo.HitPoint);
    }

    internal void DoMouseSortColumnInternal(GridColumn column, Keys key) => DoMouseSortColumn(column, key);
    protected virtual void OnBeforeMouseSortColumn() { }

    /// <summary>A header click cycles None, Ascending, Descending; without Shift the other columns stop sorting.</summary>
    protected virtual void DoMouseSortColumn(GridColumn column, Keys key)
    {
      // A header click here always sets Ascending or Descending and ignores Ctrl; in DevExpress,
      // Ctrl+click on a header clears that column's sorting.
      ColumnSortOrder next = column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
      BeginUpdate();
      try
      {
        if ((key & Keys.Shift) == 0) foreach (GridColumn c in Columns) if (c != column) c.SortOrder = ColumnSortOrder.None;
        column.SortOrder = next;
      }
      finally { EndUpdate(); }
    }

    public virtual void ShowEditorByKeyPress(KeyPressEventArgs e)
    {
      ShowEditor();
      if (ActiveEditor is TextEdit edit && !char.IsControl(e.KeyChar)) { edit.EditValue = e.KeyChar.ToString(); edit.SelectionStart = 1; }
    }

    // In cell select mode, the cells selected one by one, by row; a row selected as a whole has no entry here.
    private readonly Dictionary<int, HashSet<GridColumn>> selectedCells = new Dictionary<int, HashSet<GridColumn>>();
    public void SelectCell(int rowHandle, GridColumn column)
    {
      if (IsCellSelect && !IsRowSelected(rowHandle)) selectedCells[rowHandle] = new HashSet<GridColumn>();
      if (selectedCells.TryGetValue(rowHandle, out HashSet<GridColumn> columns)) columns.Add(column);
      SelectRow(rowHandle);
    }
    public bool IsCellSelected(int rowHandle, GridColumn column) => IsRowSelected(rowHandle) && (!selectedCells.TryGetValue(rowHandle, out HashSet<GridColumn> columns) || columns.Contains(column));
    public GridCell[] GetSelectedCells() => GetSelectedRows().SelectMany(r => VisibleColumns.Where(c => IsCellSelected(r, c)).Select(c => new GridCell(r, c))).ToArray();
    public override void ClearSelection() { selectedCells.Clear(); base.ClearSelection(); }
    public override void SelectAll() { selectedCells.Clear(); base.SelectAll(); }
    public void SelectFocusedCell() { if (IsValidRowHandle(FocusedRowHandle)) SelectCell(FocusedRowHandle, FocusedColumn); }
    protected virtual void SelectFocusedCellCore(KeyEventArgs e) { if (!e.Shift) ClearSelection(); SelectFocusedCell(); }

    protected virtual void GetHeadersText(StringBuilder sb) => sb.AppendLine(string.Join("\t", VisibleColumns.Select(c => c.GetCaption())));
  }

  public class EditFormValidateEditorEventArgs : XtraEditors.Controls.BaseContainerValidateEditorEventArgs
  {
    public EditFormValidateEditorEventArgs(GridColumn column, object value) : base(value) { Column = column; }
    public GridColumn Column { get; }
  }

  public class GridCell
  {
    public GridCell(int rowHandle, GridColumn column) { RowHandle = rowHandle; Column = column; }
    public int RowHandle { get; }
    public GridColumn Column { get; }
  }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
  public enum GridHitTest { None, Column, ColumnEdge, RowCell, Row, RowIndicator, RowDetailIndicator, RowGroupCaption, RowPreview, EmptyRow, EmptyRowIndicator, GroupPanel, GroupPanelColumn, FilterPanel, FilterPanelCustomizeButton, Footer }

  /// <summary>What lies under a point of the grid.</summary>
  public partial class GridHitInfo : Base.ViewInfo.BaseHitInfo
  {
    public GridHitTest HitTest { get; set; }
    public Point HitPoint { get; set; }
    public int RowHandle { get; set; } = GridControl.InvalidRowHandle;
    public GridColumn Column { get; set; }
    public GridView View { get; set; }
    public bool InRow => HitTest == GridHitTest.Row || HitTest == GridHitTest.RowCell || HitTest == GridHitTest.RowIndicator;
    public bool InRowCell => HitTest == GridHitTest.RowCell;
    public bool InGroupRow => HitTest == GridHitTest.RowGroupCaption;
    public bool InDataRow => InRow && RowHandle >= 0;
    public bool InColumn => HitTest == GridHitTest.Column;
    public bool InColumnPanel => HitTest == GridHitTest.Column || HitTest == GridHitTest.ColumnEdge;
    public bool InGroupPanel => HitTest == GridHitTest.GroupPanel || HitTest == GridHitTest.GroupPanelColumn;
    public bool InGroupColumn => HitTest == GridHitTest.GroupPanelColumn;
    public bool InFilterPanel => HitTest == GridHitTest.FilterPanel || HitTest == GridHitTest.FilterPanelCustomizeButton;
    public bool IsValid => View != null;
  }

  public partial class GridColumnInfo
  {
    public int StartRow { get; set; }
    public int RowCount { get; set; } = 1;
  }

  public partial class GridColumnInfoArgs : StyleObjectInfoArgs
  {
    public GridColumnInfoArgs(GridColumn column) { Column = column; }
    public GridColumn Column { get; }
    public string Caption { get => caption ?? Column?.GetCaption(); set => caption = value; }
    public Rectangle CaptionRect { get; set; }
    public GridColumnInfo Info { get; } = new GridColumnInfo();
  }

  /// <summary>A row as the grid lays it out.</summary>
  public class GridRowInfo : ObjectInfoArgs
  {
    public GridRowInfo() { }
    public GridRowInfo(int rowHandle) { RowHandle = rowHandle; }
    public int RowHandle { get; set; }
    public int RowLineHeight { get; set; } = 20;
    public int VisibleIndex { get; set; } = -1;
  }

  public class GridDataRowInfo : GridRowInfo
  {
    public GridDataRowInfo(GridViewInfo viewInfo, int rowHandle, int level) : base(rowHandle) { ViewInfo = viewInfo; Level = level; Cells = new GridCellInfoCollection(this); }
    public GridViewInfo ViewInfo { get; }
    public int Level { get; }
    public GridCellInfoCollection Cells { get; }
  }

  public class GridCellInfoCollection
  {
    private readonly GridDataRowInfo row;
    internal GridCellInfoCollection(GridDataRowInfo row) { this.row = row; }
    public GridCellInfo this[GridColumn column] => row.ViewInfo.GetGridCellInfo(row.RowHandle, column);
  }

  public partial class GridGroupRowInfo : GridRowInfo
  {
    public GridGroupRowInfo(int rowHandle) : base(rowHandle) { }
    public string GroupText { get; set; }
    public GridColumn Column { get; set; }
  }

  public class GridRowInfoCollection : List<GridRowInfo>
  {
    public GridRowInfo FindRow(int rowHandle) => this.FirstOrDefault(r => r.RowHandle == rowHandle);
  }

  /// <summary>A cell as the grid shows it.</summary>
  public class GridCellInfo
  {
    public GridCellInfo() { }
    public GridCellInfo(GridColumnInfoArgs columnInfo, GridRowInfo rowInfo, Rectangle bounds) { ColumnInfo = columnInfo; RowInfo = rowInfo; Bounds = bounds; CellValueRect = bounds; }
    public GridColumnInfoArgs ColumnInfo { get; set; }
    public GridRowInfo RowInfo { get; set; }
    public GridColumn Column => ColumnInfo?.Column;
    public int RowHandle => RowInfo?.RowHandle ?? GridControl.InvalidRowHandle;
    public Rectangle Bounds { get; set; }
    public Rectangle CellValueRect { get; set; }
    public BaseEditViewInfo ViewInfo { get; set; }
    public RepositoryItem Editor => ViewInfo?.Item ?? Column?.RealColumnEdit;
    public AppearanceObject Appearance { get; set; } = new AppearanceObject();
    public GridCellInfo MergedCell { get; set; }
    public bool IsDataCell => RowHandle >= 0;
  }

  /// <summary>Maps grid points to rows and columns through the shown DataGridView.</summary>
  public partial class GridViewInfo : BaseViewInfo
  {
    public GridViewInfo(GridView view) : base(view) { }
    public new GridView View => (GridView)base.View;
    public int ColumnRowHeight => View.GridControl?.ColumnHeadersHeight ?? 0;

    public GridHitInfo CalcHitInfo(Point pt)
    {
      GridHitInfo info = new GridHitInfo { HitPoint = pt, View = View };
      GridControl grid = View.GridControl;
      if (grid == null || grid.MainView != View) return info;
      DataGridView.HitTestInfo hit = grid.HitTest(pt.X, pt.Y);
      GridColumn column = hit.ColumnIndex >= 0 ? grid.Columns[hit.ColumnIndex].Tag as GridColumn : null;
      info.Column = column;
      switch (hit.Type)
      {
        case DataGridViewHitTestType.ColumnHeader: info.HitTest = GridHitTest.Column; break;
        case DataGridViewHitTestType.Cell: info.HitTest = GridHitTest.RowCell; info.RowHandle = hit.RowIndex; break;
        case DataGridViewHitTestType.RowHeader: info.HitTest = GridHitTest.RowIndicator; info.RowHandle = hit.RowIndex; break;
        // Every other DataGridView hit, such as the top-left header or the empty area, becomes
        // EmptyRow, so this stub never reports GroupPanel, FilterPanel, Footer, ColumnEdge or
        // RowGroupCaption, which DevExpress does report for those areas.
        default: info.HitTest = GridHitTest.EmptyRow; break;
      }
      return info;
    }

    public GridCellInfo GetGridCellInfo(int rowHandle, GridColumn column)
    {
      GridControl grid = View.GridControl;
      if (grid == null || column == null || rowHandle < 0 || rowHandle >= grid.RowCount) return null;
      int index = -1;
      for (int i = 0; i < grid.Columns.Count; i++) if (grid.Columns[i].Tag == column) index = i;
      if (index < 0) return null;
      Rectangle bounds = grid.GetCellDisplayRectangle(index, rowHandle, false);
      GridCellInfo cell = new GridCellInfo(new GridColumnInfoArgs(column), new GridRowInfo(rowHandle), bounds) { ViewInfo = column.RealColumnEdit.CreateViewInfo() };
      cell.ViewInfo.EditValue = View.GetRowCellValue(rowHandle, column);
      cell.ViewInfo.Bounds = bounds;
      return cell;
    }

    public GridCellInfo GetGridCellInfo(GridHitInfo hit) => GetGridCellInfo(hit.RowHandle, hit.Column);
  }
}

namespace DevExpress.XtraGrid.Views.Grid.Handler
{
  /// <summary>Keyboard handling of a grid view: Enter and F2 open the editor, Escape closes it.</summary>
  public partial class GridHandler : BaseViewHandler
  {
    public GridHandler(GridView view) : base(view) { }
    public new GridView View => (GridView)base.View;
    protected GridHitInfo DownPointHitInfo { get; set; }

    /// <summary>Shows the grid menu for the place the mouse went down on.</summary>
    protected void DoCheckShowMenu() { if (DownPointHitInfo != null) View.ShowGridMenu(DownPointHitInfo); }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      if (e.Handled) return;
      if (e.KeyCode == Keys.F2 || e.KeyCode == Keys.Enter && View.ActiveEditor == null) { View.ShowEditor(); e.Handled = View.ActiveEditor != null; }
      else if (e.KeyCode == Keys.Escape && View.ActiveEditor != null) { View.HideEditor(); e.Handled = true; }
      else if (e.KeyCode == Keys.Enter) { View.CloseEditor(); e.Handled = true; }
    }
  }
}

namespace DevExpress.XtraGrid.Views.Card
{
  using DevExpress.XtraGrid.Views.Base;
  public class CardOptionsView : Base.ColumnViewOptionsView
  {
    public bool ShowQuickCustomizeButton { get; set; } = true;
    public bool ShowLines { get; set; } = true;
    public bool ShowHorzScrollBar { get; set; } = true;
    public bool ShowEmptyFields { get; set; } = true;
    public bool ShowCardExpandButton { get; set; } = true;
    public bool ShowCardCaption { get; set; } = true;
  }

  public partial class CardOptionsBehavior : ColumnViewOptionsBehavior
  {
    public bool FieldAutoHeight { get; set; }
    public bool AutoHorzWidth { get; set; }
    public bool AutoFocusNewCard { get; set; }
    public bool AllowExpandCollapse { get; set; } = true;
  }

  /// <summary>Rows as cards of caption/value fields; shown by the grid as rows.</summary>
  public partial class CardView : ColumnView
  {
    private readonly Card.ViewInfo.CardViewInfo fViewInfo;

    public CardView() { fViewInfo = new Card.ViewInfo.CardViewInfo(this); }
    protected override string ViewName => "CardView";
    public CardOptionsView OptionsView { get; } = new CardOptionsView();
    public new CardOptionsBehavior OptionsBehavior => (CardOptionsBehavior)base.OptionsBehavior;
    protected override ColumnViewOptionsBehavior CreateOptionsBehavior() => new CardOptionsBehavior();
    public string CardCaptionFormat { get; set; }

    protected override Base.ViewInfo.BaseHitInfo CalcHitInfoCore(Point pt) => CalcHitInfo(pt);

    public new Card.ViewInfo.CardHitInfo CalcHitInfo(Point pt)
    {
      Card.ViewInfo.CardHitInfo info = new Card.ViewInfo.CardHitInfo { HitPoint = pt };
      if (GridControl == null) return info;
      DataGridView.HitTestInfo hit = GridControl.HitTest(pt.X, pt.Y);
      // Only a cell yields a hit here, as FieldValue; in DevExpress the card, its caption, field
      // captions and the expand button give their own hit types, which stay None in this stub.
      if (hit.Type == DataGridViewHitTestType.Cell)
      {
        info.HitTest = Card.ViewInfo.CardHitTest.FieldValue;
        info.RowHandle = hit.RowIndex;
        info.Column = GridControl.Columns[hit.ColumnIndex].Tag as GridColumn;
      }
      return info;
    }

    protected virtual void DoMouseSortColumn(GridColumn column, Keys key) =>
      column.SortOrder = column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;

    protected virtual CardQuickCustomizationForm CreateCardQuickCustomizationForm() => new CardQuickCustomizationForm(this);

    public void ShowQuickCustomization()
    {
      using (CardQuickCustomizationForm form = CreateCardQuickCustomizationForm()) form.ShowDialog(GridControl);
    }
  }

  /// <summary>Lets the user pick the shown fields and the sort field of a card view.</summary>
  public partial class CardQuickCustomizationForm : Form
  {
    private readonly CheckedListBox fields = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

    public CardQuickCustomizationForm(CardView view)
    {
      View = view;
      FormBorderStyle = FormBorderStyle.SizableToolWindow;
      StartPosition = FormStartPosition.CenterParent;
      foreach (GridColumn c in view.Columns) fields.Items.Add(c, c.Visible);
      fields.ItemCheck += (s, e) => ((GridColumn)fields.Items[e.Index]).Visible = e.NewValue == CheckState.Checked;
      Controls.Add(fields);
      SortEdit = CreateRepositoryItem();
    }

    public CardView View { get; }
    protected RepositoryItemPopupBase SortEdit { get; }
    protected virtual RepositoryItemPopupBase CreateRepositoryItem() => new RepositoryItemPopupContainerEdit();
  }
}

namespace DevExpress.XtraGrid.Views.Card.ViewInfo
{
  /// <summary>A field of a card as shown.</summary>
  public class CardFieldInfo
  {
    public GridColumn Column { get; set; }
    public XtraEditors.ViewInfo.BaseEditViewInfo EditViewInfo { get; set; }
    public Rectangle Bounds { get; set; }
  }

  /// <summary>A card as shown: the row it stands for and its bounds in the grid.</summary>
  public partial class CardInfo
  {
    public CardInfo(int rowHandle, Rectangle clientBounds) { RowHandle = rowHandle; ClientBounds = clientBounds; }
    public int RowHandle { get; }
    public Rectangle ClientBounds { get; }
  }

  public class CardInfoCollection : List<CardInfo>
  {
    public CardInfo CardInfoByRow(int rowHandle) => this.FirstOrDefault(c => c.RowHandle == rowHandle);
  }

  /// <summary>The shown cards: one per displayed grid row.</summary>
  public partial class CardViewInfo : Base.ViewInfo.BaseViewInfo
  {
    public CardViewInfo(CardView view) : base(view) { }

    public CardInfoCollection Cards
    {
      get
      {
        CardInfoCollection cards = new CardInfoCollection();
        GridControl grid = View.GridControl;
        if (grid == null) return cards;
        foreach (DataGridViewRow row in grid.Rows)
          if (row.Displayed) cards.Add(new CardInfo(row.Index, grid.GetRowDisplayRectangle(row.Index, false)));
        return cards;
      }
    }
  }

  public enum CardHitTest { None, Card, CardCaption, Field, FieldCaption, FieldValue, FieldPopupActionArea, ExpandButton }

  public class CardHitInfo : Base.ViewInfo.BaseHitInfo
  {
    public CardHitTest HitTest { get; set; }
    public Point HitPoint { get; set; }
    public int RowHandle { get; set; } = GridControl.InvalidRowHandle;
    public GridColumn Column { get; set; }
    public bool InField => HitTest == CardHitTest.Field || HitTest == CardHitTest.FieldCaption || HitTest == CardHitTest.FieldValue;
  }
}

// Marker type: the project imports this namespace but names nothing in it.
namespace DevExpress.XtraGrid.Views.Layout
{
  public class LayoutView { }
}

// Marker type: the project imports this namespace but names nothing in it.
namespace DevExpress.XtraGrid.Views.Layout.Handler
{
  public class LayoutViewHandler { }
}

// Marker type: the project imports this namespace but names nothing in it.
namespace DevExpress.XtraGrid.Views.Tile
{
  public class TileView { }
}

namespace DevExpress.XtraGrid.Views.WinExplorer
{
  public enum WinExplorerViewStyle { Default, Large, Medium, Small, List, Content }

  public class WinExplorerViewOptionsView
  {
    public WinExplorerViewStyle Style { get; set; }
  }

  /// <summary>Rows as icons with text, like a file explorer; shown by the grid as rows.</summary>
  public partial class WinExplorerView : ColumnView
  {
    protected override string ViewName => "WinExplorerView";
  }
}

// Marker type: the project imports this namespace but names nothing in it.
namespace DevExpress.XtraGrid.Views.WinExplorer.ViewInfo
{
  public class WinExplorerViewInfo { }
}

// Marker type: the project imports this namespace but names nothing in it.
namespace DevExpress.XtraGrid.Views.BandedGrid
{
  public class BandedGridView { }
}

// Marker type: the project imports this namespace but names nothing in it.
namespace DevExpress.XtraGrid.Views.BandedGrid.Handler
{
  public class BandedGridHandler { }
}

namespace DevExpress.XtraGrid.Scrolling
{
  /// <summary>The grid's vertical scroll bar.</summary>
  public class VCrkScrollBar : System.Windows.Forms.VScrollBar { }
}

// Marker type: the project imports this namespace but names nothing in it.
namespace DevExpress.XtraGrid.Blending
{
  public class XtraGridBlending { }
}

// Marker type: the project imports this namespace but names nothing in it.
namespace DevExpress.XtraGrid.Repository
{
  public class RepositoryItemGridLookUpEdit { }
}
