// Stand-in for DevExpress WinForms (not served): the grid and card view members that the data editor's grid
// (DataGridView, DataCardView, DataGridControl and their handler, row navigators and view infos) overrides and calls,
// written from those callers: the row edit and leave rules, cell values set through one core method, the column
// filters and filter popup values, the columns populated from the data controller, invalid-row errors, scrolling,
// selection anchors, appearances, print options and the paint parts (plain: the grid is a WinForms DataGridView).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Scrolling;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraEditors.Controls
{
  /// <summary>An error of an edit: its text and what the grid does with it.</summary>
  public class ExceptionEventArgs : EventArgs
  {
    public ExceptionEventArgs(string errorText, Exception exception) { ErrorText = errorText; Exception = exception; }
    public string ErrorText { get; set; }
    public Exception Exception { get; }
    public ExceptionMode ExceptionMode { get; set; }
  }
}

namespace DevExpress.XtraGrid.Views.Base
{
  public delegate void MethodIntInvoker(int value);

  public delegate void ColumnPopulatedDelegate(GridColumn column, DataColumnInfo info, int columnIndex);

  public class InvalidRowExceptionEventArgs : ExceptionEventArgs
  {
    public InvalidRowExceptionEventArgs(Exception exception, string errorText, int rowHandle, object row) : base(errorText, exception) { RowHandle = rowHandle; Row = row; }
    public int RowHandle { get; }
    public object Row { get; }
  }

  public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);

  /// <summary>A filter value offered in the column's filter popup.</summary>
  public class FilterItem
  {
    public FilterItem(string text, object value) { Text = text; Value = value; }
    public string Text { get; set; }
    public object Value { get; set; }
    public override string ToString() => Text;
  }

  public class ColumnViewOptionsView
  {
    public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
    public ShowButtonModeEnum ShowButtonMode { get; set; }
  }

  public class ColumnViewOptionsFilter
  {
    public int ColumnFilterPopupMaxRecordsCount { get; set; } = -1;
  }

  public partial class ViewFilter
  {
    /// <summary>Sets the column's filter (the view's filter joins the column filters).</summary>
    public void Add(GridColumn column, ColumnFilterInfo filter) => column.FilterInfo = filter;
  }

  public abstract partial class BaseView
  {
    /// <summary>The view's look is set up when it is put in a grid.</summary>
    internal virtual void SetupInfoCore() { }

    public enum DataControllerType { Regular, RegularNoCurrencyManager, ServerMode, InstantFeedback }

    /// <summary>The kind of data controller the view's data source needs (a server-mode list or not).</summary>
    protected DataControllerType requireDataControllerType = DataControllerType.Regular;
  }

  public partial class ColumnView
  {
    /// <summary>The filter and the show-all flag of the column's filter popup.</summary>
    public class ColumnFilterArguments
    {
      public ColumnFilterArguments(CriteriaOperator filterCriteria, bool showAllValues) { FilterCriteria = filterCriteria; ShowAllValues = showAllValues; }
      public CriteriaOperator FilterCriteria { get; }
      public bool ShowAllValues { get; }
    }

    private ScrollInfo scrollInfo;
    private readonly Dictionary<GridColumn, string> columnErrors = new Dictionary<GridColumn, string>();
    private int listChangedLevel;

    public event ColumnPopulatedDelegate ColumnPopulated;
    public event Grid.FilterPopupListBoxEventHandler ShowFilterPopupListBox;
    public event InvalidRowExceptionEventHandler InvalidRowException;

    public ColumnViewOptionsFilter OptionsFilter { get; } = new ColumnViewOptionsFilter();
    private readonly ColumnViewOptionsView optionsView = new ColumnViewOptionsView();
    /// <summary>The view's options (a grid or card view's own options object).</summary>
    public ColumnViewOptionsView OptionsView => OptionsViewCore;
    protected virtual ColumnViewOptionsView OptionsViewCore => optionsView;
    public bool IsServerMode => DataControllerCore.IsServerMode;
    public object FocusedValue => GetRowCellValue(FocusedRowHandle, FocusedColumn);
    public ScrollInfo ScrollInfo => scrollInfo ?? (scrollInfo = CreateScrollInfo());
    protected bool IsInListChangedEvent => listChangedLevel > 0;

    protected virtual BaseGridController CreateDataController() => new CurrencyDataController();
    protected virtual ScrollInfo CreateScrollInfo() => new ScrollInfo(this);
    protected virtual void SetupInfo() { }

    /// <summary>The rows are read again from the list (the rows kept across the refresh stay selected).</summary>
    public override void RefreshData() { DataControllerCore.Refresh(true); LayoutChanged(); }
    internal override void SetupInfoCore() => SetupInfo();
    protected virtual void UpdateScrollBars() => ScrollInfo.LayoutChanged();
    protected virtual void OnPopulateColumns() { }

    public bool IsNewItemRow(int rowHandle) => rowHandle == GridControl.NewItemRowHandle;

    /// <summary>The value as the data controller holds it, without the view's read handling.</summary>
    public object GetRowCellValueCore(int rowHandle, GridColumn column) => column == null ? null : DataControllerCore.GetRowValue(rowHandle, column.FieldName);

    /// <summary>Writes the value into the row (from an editor or not) and raises the change events.</summary>
    protected virtual void SetRowCellValueCore(int rowHandle, GridColumn column, object value, bool fromEditor) => SetRowCellValueInternal(rowHandle, column, value);

    public void SetColumnError(GridColumn column, string errorText)
    {
      if (column == null) return;
      if (string.IsNullOrEmpty(errorText)) columnErrors.Remove(column); else columnErrors[column] = errorText;
    }

    public string GetColumnError(GridColumn column) => column != null && columnErrors.TryGetValue(column, out string text) ? text : string.Empty;

    /// <summary>Saves the focused row: the row is validated, then its edit is ended.</summary>
    protected virtual bool UpdateCurrentRowCore(bool force)
    {
      if (!UpdateCurrentRow()) return false;
      try
      {
        return DataControllerCore.EndCurrentRowEdit(force);
      }
      catch (Exception e)
      {
        InvalidRowExceptionEventArgs args = new InvalidRowExceptionEventArgs(e, e.Message, FocusedRowHandle, GetFocusedRow()) { ExceptionMode = ExceptionMode.DisplayError };
        RaiseInvalidRowException(args);
        if (args.ExceptionMode == ExceptionMode.ThrowException) throw;
        return false;
      }
    }

    /// <summary>Whether the focus may leave the row: its changes are saved first when asked.</summary>
    protected virtual bool CheckCanLeaveRow(int currentRowHandle, bool raiseUpdateCurrentRow) => !raiseUpdateCurrentRow || UpdateCurrentRowCore(false);

    protected virtual void RaiseInvalidRowException(InvalidRowExceptionEventArgs e) => InvalidRowException?.Invoke(this, e);

    protected virtual void OnCurrentControllerRowChanged(CurrentRowEventArgs e) => FocusedRowHandle = e.NewControllerRow;

    /// <summary>Runs an action on the rows while the list's change notices are counted (IsInListChangedEvent).</summary>
    protected void ProcessRowActions(MethodIntInvoker method, int value)
    {
      listChangedLevel++;
      BeginDataUpdate();
      try { method(value); }
      finally { listChangedLevel--; EndDataUpdate(); }
    }

    protected bool GetAllowDeleteRows() => Editable && OptionsBehavior.AllowDeleteRows != DefaultBoolean.False;

    /// <summary>
    /// In this stub a valid row handle is taken as its own visible index and any other handle gives
    /// -1; in DevExpress the two differ once rows are grouped, because group rows have negative
    /// handles and still take visible positions.
    /// </summary>
    public int GetVisibleIndex(int rowHandle) => IsValidRowHandle(rowHandle) ? rowHandle : -1;

    public virtual void ApplyColumnsFilter() => OnColumnFilterChanged();

    /// <summary>A value of the filter popup: the column keeps the rows equal to it.</summary>
    protected virtual void ApplyColumnFilter(GridColumn column, FilterItem listBoxItem)
    {
      column.FilterInfo = listBoxItem == null ? new ColumnFilterInfo()
        : new ColumnFilterInfo(listBoxItem.Value == null || listBoxItem.Value is DBNull ? new UnaryOperator(UnaryOperatorType.IsNull, new OperandProperty(column.FieldName)) : new BinaryOperator(column.FieldName, listBoxItem.Value));
    }

    /// <summary>The custom filter dialog of the column: its filter when confirmed, the given one otherwise.</summary>
    protected virtual ColumnFilterInfo DoCustomFilter(GridColumn column, ColumnFilterInfo filterInfo)
    {
      using (Filter.FilterCustomDialog dialog = CreateCustomFilterDialog(column))
        return dialog.ShowDialog(GridControl) == DialogResult.OK ? column.FilterInfo : filterInfo;
    }

    /// <summary>The other columns' filters (the popup lists the values that pass them).</summary>
    protected ColumnFilterArguments GetFilterPopupByColumnCriteria(GridColumn column)
    {
      CriteriaOperator[] others = Columns.Where(c => c != column).Select(c => c.FilterInfo.FilterCriteria).Where(f => !ReferenceEquals(f, null)).ToArray();
      return new ColumnFilterArguments(others.Length == 0 ? null : others.Length == 1 ? others[0] : new GroupOperator(GroupOperatorType.And, others), false);
    }

    protected virtual bool IsRoundDateTime(GridColumn column) => false;

    /// <summary>The values that the column's filter popup lists.</summary>
    protected virtual object[] GetFilterPopupValues(GridColumn column, OperationCompleted completed)
    {
      DataColumnInfo info = DataControllerCore.Columns[column.FieldName];
      if (info == null) return null;
      ColumnFilterArguments filter = GetFilterPopupByColumnCriteria(column);
      return new DataControllerFilterHelper(DataControllerCore).GetUniqueColumnValues(info,
        new ColumnValuesArguments { Filter = filter.FilterCriteria, IgnoreAppliedFilter = filter.ShowAllValues, MaxCount = OptionsFilter.ColumnFilterPopupMaxRecordsCount, RoundDateTime = IsRoundDateTime(column) }, completed);
    }

    /// <summary>The columns that the filter builder offers: the view's columns that allow filtering.</summary>
    protected virtual FilterColumnCollection CreateFilterColumnCollection()
    {
      FilterColumnCollection columns = new FilterColumnCollection();
      foreach (GridColumn c in Columns.Where(c => c.OptionsFilter.AllowFilter))
      {
        FilterColumn fc = new FilterColumn(c.FieldName, c.GetCaption(), c.ColumnType);
        fc.SetColumnEditor(c.RealColumnEdit);
        columns.Add(fc);
      }
      return columns;
    }

    internal void RaiseColumnPopulated(GridColumn column, DataColumnInfo info, int index) => ColumnPopulated?.Invoke(column, info, index);

    protected virtual void OnColumnSortInfoCollectionChanged(CollectionChangeEventArgs e) { }

    /// <summary>The data that a copy puts on the clipboard besides its text: the selected rows' objects.</summary>
    protected virtual object GetSelectedData() => GetSelectedRows().Select(GetRow).ToArray();

    /// <summary>The text of the selected rows (or the focused one): the visible columns' texts, tab-separated, a row a line.</summary>
    protected virtual string GetText()
    {
      int[] rows = SelectedRowsCount > 0 ? GetSelectedRows() : new[] { FocusedRowHandle };
      StringBuilder text = new StringBuilder();
      foreach (int row in rows.Where(IsValidRowHandle))
        text.AppendLine(string.Join("\t", VisibleColumns.Select(c => GetRowCellDisplayText(row, c))));
      return text.ToString();
    }

    /// <summary>Moves the focus by delta rows, within the rows.</summary>
    protected virtual void DoMoveFocusedRow(int delta, KeyEventArgs e)
    {
      if (RowCount == 0) return;
      FocusedRowHandle = Math.Max(0, Math.Min(RowCount - 1, (IsValidRowHandle(FocusedRowHandle) ? FocusedRowHandle : 0) + delta));
    }

    /// <summary>The visible column delta columns from the given one (within the visible columns).</summary>
    protected GridColumn GetNearestCanFocusedColumn(GridColumn column, int delta, bool allowChangeFocusedRow)
    {
      List<GridColumn> columns = VisibleColumns.Where(c => c.OptionsColumn.AllowFocus).ToList();
      if (columns.Count == 0) return column;
      int index = Math.Max(0, columns.IndexOf(column));
      return columns[Math.Max(0, Math.Min(columns.Count - 1, index + delta))];
    }

    public void UpdateNavigator() => (GridControl?.EmbeddedNavigator as Control)?.Invalidate();

    protected virtual void OnVertScroll(object sender, ScrollEventArgs e)
    {
      if (GridControl != null && e.NewValue >= 0 && e.NewValue < GridControl.RowCount) GridControl.FirstDisplayedScrollingRowIndex = e.NewValue;
    }

    protected virtual bool IsNavigatorActionEnabled(NavigatorButtonType type)
    {
      switch (type)
      {
        case NavigatorButtonType.First:
        case NavigatorButtonType.Prev: return FocusedRowHandle > 0;
        case NavigatorButtonType.Next:
        case NavigatorButtonType.Last: return FocusedRowHandle < RowCount - 1;
        case NavigatorButtonType.Append: return Editable && DataControllerCore.AllowNew;
        case NavigatorButtonType.Remove: return RowCount > 0 && DataControllerCore.AllowRemove && GetAllowDeleteRows();
        case NavigatorButtonType.EndEdit:
        case NavigatorButtonType.CancelEdit: return IsEditing || DataControllerCore.IsCurrentRowEditing;
        default: return true;
      }
    }

    internal bool IsNavigatorActionEnabledInternal(NavigatorButtonType type) => IsNavigatorActionEnabled(type);

    /// <summary>Brings the row into the grid's shown rows.</summary>
    public void MakeRowVisible(int rowHandle, bool invalidate)
    {
      if (GridControl != null && GridControl.MainView == this && rowHandle >= 0 && rowHandle < GridControl.RowCount && !GridControl.Rows[rowHandle].Displayed)
        GridControl.FirstDisplayedScrollingRowIndex = rowHandle;
      if (invalidate) Invalidate();
    }
  }

}

namespace DevExpress.XtraGrid.Views.Grid
{
  using DevExpress.XtraGrid.Views.Base;

  [Flags]
  public enum GridRowCellState { Default = 0, Focused = 1, Selected = 2, FocusedCell = 4, FocusedAndGridFocused = 8, GridFocused = 16, Dirty = 32, Even = 64, Odd = 128 }

  public enum GroupDrawMode { Default, Standard, Office2003, Office }

  /// <summary>The selected columns of a row.</summary>
  public class GridRowSelectionInfo : List<GridColumn>
  {
  }

  public partial class GridOptionsView
  {
    public bool EnableAppearanceOddRow { get; set; }
    public bool AllowHtmlDrawHeaders { get; set; }
    public bool ColumnAutoWidth { get; set; } = true;
  }

  public partial class GridOptionsNavigation
  {
    public bool AutoFocusNewRow { get; set; }
  }

  public partial class GridViewAppearances
  {
    public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
    public AppearanceObject OddRow { get; } = new AppearanceObject();
    public AppearanceObject EvenRow { get; } = new AppearanceObject();
    public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();
    public AppearanceObject FocusedRow { get; } = new AppearanceObject();
    public AppearanceObject GroupRow { get; } = new AppearanceObject();
  }

  public partial class GridOptionsPrint
  {
    public bool AutoWidth { get; set; } = true;
  }

  public partial class GridOptionsBehavior
  {
    public bool AllowIncrementalSearch { get; set; }
  }

  public partial class GridView
  {
    private GridCell selectionAnchor;

    protected override ColumnViewOptionsView OptionsViewCore => OptionsView;

    public event Printing.AfterPrintRowEventHandler AfterPrintRow;
    public event Printing.BeforePrintRowEventHandler BeforePrintRow;

    public Drawing.GridPainter Painter => painter ?? (painter = new Drawing.GridPainter(this));
    private Drawing.GridPainter painter;
    public virtual bool WorkAsLookup => false;

    protected int SelectionAnchorRowHandle => selectionAnchor?.RowHandle ?? int.MinValue;
    protected GridCell SelectionAnchor { get => selectionAnchor; set => selectionAnchor = value; }

    /// <summary>Selects the block of cells between the two (rows from one to the other).</summary>
    protected void VisualSelectRowsCore(GridCell from, GridCell to, bool clearPrevious, bool setAnchor)
    {
      if (from == null || to == null) return;
      BeginSelection();
      try
      {
        if (clearPrevious) ClearSelection();
        for (int row = Math.Min(from.RowHandle, to.RowHandle); row <= Math.Max(from.RowHandle, to.RowHandle); row++) SelectCell(row, to.Column);
      }
      finally { EndSelection(); }
      if (setAnchor && selectionAnchor == null) selectionAnchor = from;
    }

    public void MakeColumnVisible(GridColumn column)
    {
      GridControl grid = GridControl;
      if (grid == null || column == null) return;
      for (int i = 0; i < grid.Columns.Count; i++)
        if (grid.Columns[i].Tag == column && !grid.Columns[i].Displayed && grid.Columns[i].Frozen == false) grid.FirstDisplayedScrollingColumnIndex = i;
    }

    public virtual bool CanShowFilterButton(GridColumn column) => OptionsCustomization.AllowFilter && (column == null || column.OptionsFilter.AllowFilter);

    protected virtual AppearanceObject GetRowCellStyle(int rowHandle, GridColumn column, GridRowCellState state, AppearanceObject appearance) => appearance;

    protected virtual RepositoryItem RequestCellEditor(GridCellInfo cell) => cell?.Editor;

    protected virtual GridRowSelectionInfo GetSelectionInfo(int rowHandle)
    {
      if (!IsRowSelected(rowHandle)) return null;
      GridRowSelectionInfo info = new GridRowSelectionInfo();
      info.AddRange(VisibleColumns);
      return info;
    }

    /// <summary>
    /// The body is empty here, so nothing is set on the printing system or the link. In DevExpress,
    /// the grid view prepares the printing of its rows at this step.
    /// </summary>
    protected virtual void OnPrintInitialize(XtraPrinting.IPrintingSystem printingSystem, XtraPrintingLinks.PrintableComponentLinkBase link) { }

    public GridCellInfo GetCellInfo(BaseHitInfo hitInfo) => GetCellInfo(hitInfo as GridHitInfo ?? new GridHitInfo());

    /// <summary>The copied text: the headers (GetHeadersText) and then the rows.</summary>
    protected override string GetText()
    {
      StringBuilder sb = new StringBuilder();
      GetHeadersText(sb);
      return sb.Append(base.GetText()).ToString();
    }

    protected void RaiseBeforePrintRow(Printing.CancelPrintRowEventArgs e) => BeforePrintRow?.Invoke(this, e);
    protected void RaiseAfterPrintRow(Printing.PrintRowEventArgs e) => AfterPrintRow?.Invoke(this, e);
  }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
  public partial class GridColumnInfo
  {
    public bool AllowBottomBorder { get; set; } = true;
  }

  public partial class GridViewInfo
  {
    public Drawing.GridPainter Painter => View.Painter;
    public GridViewAppearances PaintAppearance => View.Appearance;

    protected virtual void CalcColumnInfo(GridColumnInfoArgs ci, ref int lastLeft, bool lastColumn) => lastLeft += ci.Column?.Width ?? 0;

    /// <summary>The bounds a column needs: its header caption and the first best-fit rows' texts.</summary>
    public Rectangle CalcColumnBestBounds(GridColumn column) => new Rectangle(0, 0, View.CalcColumnBestWidth(column), ColumnRowHeight);

    /// <summary>The cell's appearance: the row's, with the odd/even and focused row colours where the view uses them.</summary>
    public void UpdateCellAppearance(GridCellInfo cell)
    {
      if (cell == null) return;
      AppearanceObject appearance = new AppearanceObject(View.Appearance.Row);
      if (cell.RowHandle == View.FocusedRowHandle) appearance.Assign(View.Appearance.FocusedRow);
      else if (View.OptionsView.EnableAppearanceOddRow && cell.RowHandle % 2 == 1) appearance.Assign(View.Appearance.OddRow);
      else if (View.OptionsView.EnableAppearanceEvenRow && cell.RowHandle % 2 == 0) appearance.Assign(View.Appearance.EvenRow);
      cell.Appearance = appearance;
    }
  }

  public partial class GridColumnInfoArgs
  {
    private string caption;
    public GridColumnInfoArgs(GraphicsCache cache, GridColumn column) : this(column) { Cache = cache; }
    public DrawElementInfoCollection InnerElements { get; } = new DrawElementInfoCollection();
    public bool UseHtmlTextDraw { get; set; }
    public void SetAppearance(AppearanceObject appearance) => Appearance = new AppearanceObject(appearance);
  }
}

namespace DevExpress.XtraGrid.Views.Grid.Drawing
{
  using DevExpress.XtraGrid.Drawing;
  using DevExpress.XtraGrid.Views.Base;

  /// <summary>The painters of a grid's parts; their bounds are measured from the appearance's font.</summary>
  public class GridElementsPainter
  {
    public ObjectPainter ColumnIndicator { get; } = new ObjectPainter();
    public ObjectPainter FilterButton { get; } = new ObjectPainter();
    public HeaderObjectPainter Column { get; } = new HeaderObjectPainter();
  }

  /// <summary>Measures a column header: its caption's text height plus the inner elements' heights.</summary>
  public class HeaderObjectPainter : ObjectPainter
  {
    public override Rectangle CalcObjectMinBounds(ObjectInfoArgs e)
    {
      StyleObjectInfoArgs info = e as StyleObjectInfoArgs;
      Font font = info?.Appearance.Font ?? AppearanceObject.DefaultFont;
      string text = (e as ViewInfo.GridColumnInfoArgs)?.Caption ?? "Wg";
      int height = TextRenderer.MeasureText(string.IsNullOrEmpty(text) ? "Wg" : text, font).Height + 4;
      return new Rectangle(e.Bounds.Location, new Size(0, height));
    }
  }

  public class GridPainter : BaseViewPainter
  {
    public GridPainter(BaseView view) : base(view) { }
    public GridElementsPainter ElementsPainter { get; } = new GridElementsPainter();
  }

  /// <summary>The look of a grid view: it makes the view's view info and painters.</summary>
  public class GridPaintStyle : Registrator.ViewPaintStyle
  {
    public virtual GridElementsPainter CreateElementsPainter(BaseView view) => new GridElementsPainter();
    public override BaseViewPainter CreatePainter(BaseView view) => new GridPainter(view);
    public override BaseViewInfo CreateViewInfo(BaseView view) => new ViewInfo.GridViewInfo((GridView)view);
    public virtual GroupDrawMode GetGroupDrawMode(BaseView view) => GroupDrawMode.Default;
  }
}

namespace DevExpress.XtraGrid.Drawing
{
  using DevExpress.XtraGrid.Views.Base;

  public class BaseViewPainter
  {
    public BaseViewPainter(BaseView view) { View = view; }
    public BaseView View { get; }
  }
}

namespace DevExpress.Utils
{
  /// <summary>The default appearance of a named element of a view.</summary>
  public class AppearanceDefaultInfo
  {
    public AppearanceDefaultInfo(string name, AppearanceDefault appearance) { Name = name; DefaultAppearance = appearance; }
    public string Name { get; }
    public AppearanceDefault DefaultAppearance { get; }
  }

  public class AppearanceDefault
  {
    public Color ForeColor { get; set; }
    public Color BackColor { get; set; }
  }
}

namespace DevExpress.Utils.Drawing
{
  public partial class GraphicsInfo
  {
    public GraphicsCache Cache => Graphics == null ? null : new GraphicsCache(Graphics);

    public void ReleaseGraphics()
    {
      Graphics g = Graphics;
      Graphics = null;
      if (bitmap != null) { g?.Dispose(); bitmap.Dispose(); bitmap = null; }
    }
  }

  /// <summary>Draws a border of the given style.</summary>
  public class BorderPainter : ObjectPainter { }

  /// <summary>An element drawn inside another (a glyph or a button in a column header).</summary>
  public class DrawElementInfo
  {
    public DrawElementInfo(ObjectPainter painter, ObjectInfoArgs info, StringAlignment alignment) { ElementPainter = painter; ElementInfo = info; Alignment = alignment; }
    public ObjectPainter ElementPainter { get; }
    public ObjectInfoArgs ElementInfo { get; }
    public StringAlignment Alignment { get; }
  }

  public class DrawElementInfoCollection : List<DrawElementInfo>
  {
    public void Add(ObjectPainter painter, ObjectInfoArgs info) => Add(new DrawElementInfo(painter, info, StringAlignment.Far));
  }

  public class GlyphElementPainter : ObjectPainter { }

  public class GlyphElementInfoArgs : ObjectInfoArgs
  {
    public GlyphElementInfoArgs(object imageList, int imageIndex, Image image) { ImageList = imageList; ImageIndex = imageIndex; Image = image; }
    public object ImageList { get; }
    public int ImageIndex { get; }
    public Image Image { get; }
  }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
  public class GridFilterButtonInfoArgs : StyleObjectInfoArgs { }
}

namespace DevExpress.XtraGrid.Registrator
{
  using DevExpress.LookAndFeel;
  using DevExpress.XtraGrid.Drawing;
  using DevExpress.XtraGrid.Views.Base;

  /// <summary>A look of a kind of view: it makes the view info and painters of the view.</summary>
  public abstract class ViewPaintStyle : IDisposable
  {
    public virtual bool CanUsePaintStyle => true;
    public virtual bool IsSkin => false;
    public virtual string Name => GetType().Name;
    public abstract BaseViewInfo CreateViewInfo(BaseView view);
    public abstract BaseViewPainter CreatePainter(BaseView view);
    public virtual AppearanceDefaultInfo[] GetAppearanceDefaultInfo(BaseView view) => new AppearanceDefaultInfo[0];
    public virtual BorderPainter GetBorderPainter(BaseView view, BorderStyles borderStyle) => new BorderPainter();
    public virtual void UpdateElementsLookAndFeel(BaseView view) { }
    public virtual void Dispose() { }
  }

  public partial class BaseInfoRegistrator
  {
    /// <summary>
    /// In this stub the base registrator gives null for every look and feel. DevExpress picks a
    /// registered paint style that fits the look and feel or the style name.
    /// </summary>
    public virtual ViewPaintStyle PaintStyleByLookAndFeel(UserLookAndFeel lookAndFeel, string paintStyleName) => null;
  }

  public partial class GridInfoRegistrator
  {
    /// <summary>
    /// Both arguments are ignored, and each call gives a new GridPaintStyle. DevExpress chooses
    /// among the grid's registered styles (skin, flat, Office and so on) by the look and feel and
    /// the style name.
    /// </summary>
    public override ViewPaintStyle PaintStyleByLookAndFeel(UserLookAndFeel lookAndFeel, string paintStyleName) => new Views.Grid.Drawing.GridPaintStyle();
  }

  public class CardInfoRegistrator : BaseInfoRegistrator
  {
    public override string ViewName => "CardView";
    public override BaseViewInfo CreateViewInfo(BaseView view) => new Views.Card.ViewInfo.CardViewInfo((Views.Card.CardView)view);
    public override ViewPaintStyle PaintStyleByLookAndFeel(UserLookAndFeel lookAndFeel, string paintStyleName) => new Views.Card.CardPaintStyle();
  }
}

namespace DevExpress.XtraGrid.Views.Grid.Handler
{
  using DevExpress.XtraGrid.Views.Base;

  public partial class GridHandler
  {
    private GridRowNavigator rowNavigator, newRowNavigator;

    /// <summary>The navigator of the focused row: the new-item row's or the regular one.</summary>
    public GridRowNavigator RowNavigator => View.IsNewItemRow(View.FocusedRowHandle)
      ? newRowNavigator ?? (newRowNavigator = CreateNewRowNavigator())
      : rowNavigator ?? (rowNavigator = CreateRowNavigator());

    protected virtual GridRowNavigator CreateRowNavigator() => new GridRegularRowNavigator(this);
    protected virtual GridRowNavigator CreateNewRowNavigator() => new GridRegularRowNavigator(this);
    protected virtual void DoMouseSortColumn(GridColumn column, Keys key) => View.DoMouseSortColumnInternal(column, key);
  }

  /// <summary>Moves the focus through the rows of a grid view from the keyboard and the mouse.</summary>
  public class GridRowNavigator
  {
    public GridRowNavigator(GridHandler handler) { Handler = handler; }
    public GridHandler Handler { get; }
    public GridView View => Handler.View;

    public virtual bool OnMouseDown(GridHitInfo hitInfo, DXMouseEventArgs e)
    {
      if (!hitInfo.InRowCell) return false;
      View.FocusedRowHandle = hitInfo.RowHandle;
      View.FocusedColumn = hitInfo.Column;
      return true;
    }

    public virtual bool OnMouseUp(GridHitInfo hitInfo, DXMouseEventArgs e) => false;
    public virtual void OnKeyUp(KeyEventArgs e) { }

    public void ProcessKey(KeyEventArgs e) => DoNavigation(e);

    /// <summary>Arrows, Home/End and Page keys move the focused row and column.</summary>
    protected virtual void DoNavigation(KeyEventArgs e)
    {
      // Only arrows, Home/End and PageUp/PageDown are handled here, and every other key does
      // nothing. In DevExpress the navigator also handles keys such as Tab and Enter, according to
      // the view's navigation options.
      int page = Math.Max(1, View.GridControl?.DisplayedRowCount(false) ?? 1);
      List<GridColumn> columns = View.VisibleColumns;
      switch (e.KeyCode)
      {
        case Keys.Up: View.FocusedRowHandle = Math.Max(0, View.FocusedRowHandle - 1); break;
        case Keys.Down: if (View.FocusedRowHandle < View.RowCount - 1) View.FocusedRowHandle++; break;
        case Keys.PageUp: View.FocusedRowHandle = Math.Max(0, View.FocusedRowHandle - page); break;
        case Keys.PageDown: View.FocusedRowHandle = Math.Min(View.RowCount - 1, View.FocusedRowHandle + page); break;
        case Keys.Home: if (e.Control) View.MoveFirst(); else if (columns.Count > 0) View.FocusedColumn = columns[0]; break;
        case Keys.End: if (e.Control) View.MoveLast(); else if (columns.Count > 0) View.FocusedColumn = columns[columns.Count - 1]; break;
        case Keys.Left: if (columns.Count > 0) View.FocusedColumn = columns[Math.Max(0, columns.IndexOf(View.FocusedColumn) - 1)]; break;
        case Keys.Right: if (columns.Count > 0) View.FocusedColumn = columns[Math.Min(columns.Count - 1, columns.IndexOf(View.FocusedColumn) + 1)]; break;
      }
    }
  }

  public class GridRegularRowNavigator : GridRowNavigator
  {
    public GridRegularRowNavigator(GridHandler handler) : base(handler) { }
  }
}

namespace DevExpress.XtraGrid.Scrolling
{
  using DevExpress.XtraGrid.Views.Base;

  public class ScrollArgs
  {
    public int Maximum { get; set; }
    public int LargeChange { get; set; } = 1;
    public int Value { get; set; }
  }

  /// <summary>The scroll bars of a view: their ranges follow the view's rows and the grid's columns.</summary>
  public class ScrollInfo
  {
    private HCrkScrollBar hScroll;

    public ScrollInfo(BaseView view) { View = view; }
    public BaseView View { get; }
    public ScrollArgs VScrollArgs { get; } = new ScrollArgs();
    public ScrollArgs HScrollArgs { get; } = new ScrollArgs();
    public HCrkScrollBar HScroll => hScroll ?? (hScroll = CreateHScroll());

    protected virtual HCrkScrollBar CreateHScroll() => new HCrkScrollBar(this);

    public virtual void LayoutChanged()
    {
      GridControl grid = View.GridControl;
      VScrollArgs.Maximum = Math.Max(0, View.RowCount - 1);
      VScrollArgs.LargeChange = Math.Max(1, grid?.DisplayedRowCount(false) ?? 1);
      VScrollArgs.Value = grid == null || grid.RowCount == 0 ? 0 : Math.Max(0, grid.FirstDisplayedScrollingRowIndex);
      HScrollArgs.Maximum = grid == null ? 0 : Math.Max(0, grid.Columns.GetColumnsWidth(DataGridViewElementStates.Visible) - 1);
      HScrollArgs.LargeChange = Math.Max(1, grid?.DisplayRectangle.Width ?? 1);
      HScrollArgs.Value = grid?.HorizontalScrollingOffset ?? 0;
      if (hScroll != null) hScroll.UpdateScrollInfo();
    }
  }

  /// <summary>The horizontal scroll bar of a view; its range is the scroll info's horizontal range.</summary>
  public class HCrkScrollBar : System.Windows.Forms.HScrollBar
  {
    private int updateCount;

    public HCrkScrollBar(ScrollInfo scrollInfo) { ScrollInfo = scrollInfo; }
    public ScrollInfo ScrollInfo { get; }

    public void BeginUpdate() => updateCount++;
    public void EndUpdate() { if (updateCount > 0 && --updateCount == 0) UpdateScrollInfo(); }

    internal void UpdateScrollInfo()
    {
      if (updateCount > 0) return;
      ScrollArgs args = ScrollInfo.HScrollArgs;
      Maximum = Math.Max(0, args.Maximum);
      LargeChange = Math.Max(1, args.LargeChange);
      Value = Math.Max(Minimum, Math.Min(Maximum, args.Value));
      Invalidate();
    }
  }
}

namespace DevExpress.XtraGrid.Views.Printing
{
  public class PrintRowEventArgs : EventArgs
  {
    public PrintRowEventArgs(int rowHandle) { RowHandle = rowHandle; }
    public int RowHandle { get; }
  }

  public class CancelPrintRowEventArgs : PrintRowEventArgs
  {
    public CancelPrintRowEventArgs(int rowHandle) : base(rowHandle) { }
    public bool Cancel { get; set; }
  }

  public delegate void AfterPrintRowEventHandler(object sender, PrintRowEventArgs e);
  public delegate void BeforePrintRowEventHandler(object sender, CancelPrintRowEventArgs e);
}

namespace DevExpress.XtraPrinting
{
  public interface IPrintingSystem { }

  public class XtraPageSettingsBase
  {
    public PaperKind PaperKind { get; set; } = PaperKind.A4;
    public bool Landscape { get; set; }
  }

  public class PrintingSystemBase : IPrintingSystem
  {
    public XtraPageSettingsBase PageSettings { get; } = new XtraPageSettingsBase();
  }
}

namespace DevExpress.XtraPrintingLinks
{
  public class PrintableComponentLinkBase
  {
    public object Component { get; set; }
  }
}
