/*
 * Provides a DevExpress grid view for a data editor. Focus changes pass through a cancellable
 * BeforeNavigation event, and the view tracks whether the current row has been edited. Values
 * written by paste go through SetRowCellValueCore, which converts text or other input to the
 * column's provider type and writes only when the value actually differs. Copy puts tab-separated
 * text and a custom clipboard format of cell offsets on the clipboard. Paste reads that format
 * back, or else plain text or an image, and writes into rows relative to the focused cell. Colors,
 * fonts and print settings come from the "DataEditor" option group and are reapplied when options
 * change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Data.Helpers;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Scrolling;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrintingLinks;
using Devart.Common;
using Devart.SytaTor.Data;
using Devart.SytaTor.Utils;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;

namespace Devart.SytaTor
{
  public class DataGridView : CheckColumnGridView, ILDataGridView
  {
    /// <summary>
    /// Mirrors the "BestFitColumns" option. DoBestFitColumns resizes columns only when this and
    /// enableBestFitColumns are both true.
    /// </summary>
    private bool bestFitColumns;
    /// <summary>
    /// True between BeforePrintRow and AfterPrintRow. While it is set, GetRowCellStyle skips its
    /// italic-null and focused-row styling, so printed rows keep the base appearance.
    /// </summary>
    private bool isPrintingRow;
    /// <summary>
    /// Reset to empty at the start of each SetRowCellValueCore call and set there when a provider
    /// converter throws. RepositoryItemException then copies it into the editor's error text.
    /// </summary>
    private string valueConversionError;
    /// <summary>
    /// True only while OnCurrentControllerRowChanged runs. CheckCanLeaveRow reads it so a row
    /// change started by the data controller does not cancel the new item row.
    /// </summary>
    private bool isControllerRowChanging;
    /// <summary>
    /// Set when SetRowCellValueCore really changes a value. Cleared by a successful
    /// UpdateCurrentRowCore or by CancelUpdateCurrentRow. CheckCanLeaveRow discards a new item row
    /// that was never modified.
    /// </summary>
    private bool rowDataModified;
    private bool neverWorkAsLookUp;
    private bool groupPanelHidden;

    /// <summary>
    /// Defaults are cell-level multi-select, editors opening on click, no column auto-width, no
    /// group panel and word-wrapped HTML headers.
    /// </summary>
    public DataGridView()
    {
      this.applyPrintSettings = true;
      this.enableBestFitColumns = true;
      this.popupSize = Size.Empty;
      this.BestFitMaxRowCount = 25;
      this.OptionsNavigation.AutoFocusNewRow = true;
      this.OptionsView.ColumnAutoWidth = false;
      this.OptionsView.ShowGroupPanel = false;
      this.OptionsSelection.MultiSelect = true;
      this.OptionsSelection.MultiSelectMode = GridMultiSelectMode.CellSelect;
      this.OptionsBehavior.EditorShowMode = EditorShowMode.Click;
      this.OptionsView.AllowHtmlDrawHeaders = true;
      this.Appearance.HeaderPanel.Options.UseTextOptions = true;
      this.Appearance.HeaderPanel.TextOptions.WordWrap = WordWrap.Wrap;
      // The option service may be absent. In that case bestFitColumns stays false and no
      // OptionsChanged subscription is made.
      IOptionService service = ServiceManager.TryGetService<IOptionService>();
      if (service != null)
        this.bestFitColumns = (bool) service.GetValue("DataEditor", "BestFitColumns");
      if (service != null)
        service.OptionsChanged += new EventHandler<OptionsChangedEventArgs>(this.OptionsChanged);
      // The print-row handlers only toggle isPrintingRow. The other handlers cover double-click
      // and invalid-value errors.
      this.AfterPrintRow += new AfterPrintRowEventHandler(this.OnAfterPrintRow);
      this.BeforePrintRow += new BeforePrintRowEventHandler(this.OnBeforePrintRow);
      this.DoubleClick += new EventHandler(this.OnGridDoubleClick);
      this.InvalidValueException += new InvalidValueExceptionEventHandler(this.RepositoryItemException);
    }

    /// <summary>
    /// True until the first OnPrintInitialize call, so page settings are copied from options once
    /// per view instance.
    /// </summary>
    private bool applyPrintSettings;
    private bool enableBestFitColumns;
    /// <summary>
    /// Empty until a lob editor popup closes. OnQueryPopupSize then reuses that size so later
    /// popups reopen as large as the last one.
    /// </summary>
    private Size popupSize;

    /// <summary>
    /// Unsubscribes OptionsChanged from ServiceManager.Options before the base view is disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        ServiceManager.Options.OptionsChanged -= new EventHandler<OptionsChangedEventArgs>(this.OptionsChanged);
      }
      base.Dispose(disposing);
    }

    public bool RowDataModified
    {
      get
      {
        return this.rowDataModified;
      }
      set
      {
        this.rowDataModified = value;
      }
    }

    public bool EnableBestFitColumns
    {
      get
      {
        return this.enableBestFitColumns;
      }
      set
      {
        this.enableBestFitColumns = value;
      }
    }

    public bool NeverWorkAsLookUp
    {
      get
      {
        return this.neverWorkAsLookUp;
      }
      set
      {
        this.neverWorkAsLookUp = value;
      }
    }

    /// <summary>
    /// The view acts as a lookup only when the base view says so and NeverWorkAsLookUp is false.
    /// </summary>
    public override bool WorkAsLookup
    {
      get
      {
        if (base.WorkAsLookup)
          return !this.NeverWorkAsLookUp;
        return false;
      }
    }

    protected override string ViewName
    {
      get
      {
        return "DataGridView";
      }
    }

    internal event EventHandler<GetColumnCaptionEventArgs> QueryColumnCaption;

    /// <summary>
    /// The caption is whatever the subscribed handlers leave in the event args. With no handler it
    /// is the value the args were created with.
    /// </summary>
    internal string GetColumnCaption(GridColumn column)
    {
      GetColumnCaptionEventArgs e = new GetColumnCaptionEventArgs(column);
      this.QueryColumnCaption?.Invoke(this, e);
      return e.Caption;
    }

    public event EventHandler<CancelEventArgs> BeforeNavigation;

    /// <summary>
    /// Returns true unless a subscriber sets Cancel. The FocusedColumn setter and
    /// DoChangeFocusedRowInternal both abort the move when it returns false.
    /// </summary>
    private bool RaiseBeforeNavigation()
    {
      CancelEventArgs e = new CancelEventArgs();
      this.BeforeNavigation?.Invoke(this, e);
      return !e.Cancel;
    }

    public override GridColumn FocusedColumn
    {
      get
      {
        return base.FocusedColumn;
      }
      set
      {
        // The event is raised only when focus would move to another column. Assigning the current
        // column again skips the check.
        if (value != base.FocusedColumn && !this.RaiseBeforeNavigation())
          return;
        base.FocusedColumn = value;
      }
    }

    protected override void DoChangeFocusedRowInternal(int newRowHandle, bool updateCurrentRow)
    {
      // The same gate applies to rows: moving to the already focused handle never raises
      // BeforeNavigation.
      if (newRowHandle != base.FocusedRowHandle && !this.RaiseBeforeNavigation())
        return;
      base.DoChangeFocusedRowInternal(newRowHandle, updateCurrentRow);
    }

    /// <summary>
    /// When the base view refuses a filter button, one is still shown while the data controller is
    /// not ready, provided the customization options allow filtering.
    /// </summary>
    public override bool CanShowFilterButton(GridColumn column)
    {
      if (!base.CanShowFilterButton(column))
        return !((DataControllerBase) base.DataController).IsReady && base.OptionsCustomization.AllowFilter;
      return true;
    }

    /// <summary>
    /// A row is deleted only when its cell in every column of Columns is selected. For example,
    /// with all cells of row 2 selected and one cell of row 3, only row 2 is deleted.
    /// </summary>
    public void DeleteFullySelectedRows(bool ask)
    {
      int[] selectedRows = DataController.Selection.GetNormalizedSelectedRowsEx();
      List<int> rowsToDelete = new List<int>();
      foreach (int iRow in selectedRows)
      {
        bool bSelectedRow = true;
        foreach (GridColumn column in (CollectionBase) this.Columns)
        {
          if (!this.IsCellSelected(iRow, column))
          {
            bSelectedRow = false;
            break;
          }
        }
        if (bSelectedRow)
          rowsToDelete.Add(iRow);
      }
      if (rowsToDelete.Count < 1)
        return;
      // The new-row test looks at the first selected row: a detached DataRow, or no DataRow while
      // the focused row object exists.
      DataRow row = this.GetDataRow(selectedRows[0]);
      bool new_row = row != null && row.RowState == DataRowState.Detached || (row == null && this.GetRow(base.FocusedRowHandle) != null);
      // `&` binds tighter than `||`. Confirmation is skipped when ask is false or when exactly one
      // row is deleted and it is new; otherwise the user must answer yes.
      if (!ask || rowsToDelete.Count == 1 & new_row || ServiceManager.Messages.AskQuestion(null, DataEditorSR.AskRowsDelete))
      {
        try
        {
          // The delegate ignores its int argument and deletes all collected rows in one DeleteRows
          // call.
          this.ProcessRowActions(delegate (int param)
          {
              DataController.DeleteRows(rowsToDelete.ToArray());
          }, 0);
        }
        catch (Exception ex)
        {
          // Database, concurrency and invalid-operation errors are rewrapped as MessageException
          // with the same text. Any other exception is rethrown unchanged.
          if (ex is DbException || ex is DBConcurrencyException || ex is InvalidOperationException)
            throw new MessageException(ex.Message, ex);
          throw;
        }
      }
    }

    /// <summary>
    /// Does not move directly. It asks the owning DataGridControl to reach the last row and passes
    /// base.MoveLastVisible as the callback to run afterwards. Without a grid control nothing
    /// happens.
    /// </summary>
    public override void MoveLastVisible()
    {
      if (base.GridControl == null)
        return;
      ((DataGridControl) base.GridControl).RaiseLastRowRequested(new LastRowRequestedEventArgs(new MethodInvoker(base.MoveLastVisible), true));
    }

    /// <summary>
    /// Rows exposed through IDbDataRowView yield their underlying DataRow. Other rows fall back to
    /// the base lookup.
    /// </summary>
    public override DataRow GetDataRow(int rowHandle)
    {
      if (this.GetRow(rowHandle) is IDbDataRowView dataRowView)
        return dataRowView.Row;
      return base.GetDataRow(rowHandle);
    }

    /// <summary>
    /// A DbException while reading a cell is recorded as a column error and the cell reads as null
    /// instead of propagating.
    /// </summary>
    public override object GetRowCellValue(int rowHandle, GridColumn column)
    {
      try
      {
        return base.GetRowCellValue(rowHandle, column);
      }
      catch (DbException ex)
      {
        this.SetColumnError(column, ex.Message);
        return null;
      }
    }

    /// <summary>
    /// After the base filter is applied, a last-row request is raised with no callback.
    /// </summary>
    public override void ApplyColumnsFilter()
    {
      base.ApplyColumnsFilter();
      ((DataGridControl) base.GridControl).RaiseLastRowRequested(new LastRowRequestedEventArgs(null, false));
    }

    /// <summary>
    /// Discarding the row edit also clears the modified flag, so CheckCanLeaveRow treats the row as
    /// untouched.
    /// </summary>
    public override void CancelUpdateCurrentRow()
    {
      base.CancelUpdateCurrentRow();
      this.RowDataModified = false;
    }

    /// <summary>
    /// The helper builds the filter from the chosen popup item. Only when it returns null does the
    /// base filtering logic run.
    /// </summary>
    protected override void ApplyColumnFilter(GridColumn column, FilterItem listBoxItem)
    {
      ColumnFilterInfo filter = DataColumnViewHelper.PrepareFilterInfo(column, listBoxItem);
      if (filter != null)
        base.ActiveFilter.Add(column, filter);
      else
        base.ApplyColumnFilter(column, listBoxItem);
    }

    /// <summary>
    /// For lookup columns, the custom filter dialog uses a copy of the editor that knows the field
    /// name. The original editor is put back in finally, even when the dialog throws.
    /// </summary>
    protected override ColumnFilterInfo DoCustomFilter(GridColumn column, ColumnFilterInfo filterInfo)
    {
      RepositoryItemDataGridLookup repositoryItemLobEdit = column.RealColumnEdit as RepositoryItemDataGridLookup;
      try
      {
        if (repositoryItemLobEdit != null)
        {
          RepositoryItemDataGridLookup filterLobEdit = new RepositoryItemDataGridLookup();
          filterLobEdit.Assign(repositoryItemLobEdit);
          filterLobEdit.ReorganizeForStandaloneWork(column.FieldName);
          column.ColumnEdit = filterLobEdit;
        }
        return base.DoCustomFilter(column, filterInfo);
      }
      finally
      {
        if (repositoryItemLobEdit != null)
          column.ColumnEdit = repositoryItemLobEdit;
      }
    }

    /// <summary>
    /// Lob columns that restrict filtering get an empty value list. A field unknown to the data
    /// controller returns null rather than an empty array.
    /// </summary>
    protected override object[] GetFilterPopupValues(GridColumn column, OperationCompleted completed)
    {
      if (column.RealColumnEdit is IRepositoryItemLobEdit repositoryItemLobEdit && repositoryItemLobEdit.RestrictFiltering)
        return new object[0];
      // Unique values honour the popup criteria and the record limit from OptionsFilter, and null
      // is treated like an empty string when filtering.
      ColumnView.ColumnFilterArguments filterPopupByColumnCriteria = this.GetFilterPopupByColumnCriteria(column);
      ColumnValuesArguments columnValues = new ColumnValuesArguments()
      {
        IgnoreAppliedFilter = filterPopupByColumnCriteria.ShowAllValues,
        Filter = filterPopupByColumnCriteria.FilterCriteria,
        MaxCount = base.OptionsFilter.ColumnFilterPopupMaxRecordsCount,
        RoundDateTime = this.IsRoundDateTime(column),
        ImplyNullLikeEmptyStringWhenFiltering = true
      };
      DataColumnInfo columnInfo = ((DataControllerBase) base.DataController).Columns[column.FieldName];
      if (columnInfo == null)
        return null;
      object[] values = new DataControllerFilterHelper(DataController).GetUniqueColumnValues(columnInfo, columnValues, completed);
      // Only the first null-like entry found is replaced with DBNull.Value.
      int index = Array.FindIndex<object>(values, value => MiscUtils.IsNull(value));
      if (index >= 0)
        values[index] = DBNull.Value;
      return values;
    }

    protected override FilterColumnCollection CreateFilterColumnCollection()
    {
      return DataColumnViewHelper.UpdateFilterColumnCollection(new CustomFilterColumnCollection(this));
    }

    /// <summary>
    /// The mode is preset to NoAction before the base raises the event. If no handler changes it,
    /// the helper handles the error; if a handler picks another mode, the helper is skipped.
    /// </summary>
    protected override void RaiseInvalidRowException(InvalidRowExceptionEventArgs ex)
    {
            ex.ExceptionMode = ExceptionMode.NoAction;
      base.RaiseInvalidRowException(ex);
      if (ex.ExceptionMode != ExceptionMode.NoAction)
        return;
      DataColumnViewHelper.view_InvalidRowException(this, ex);
    }

    /// <summary>
    /// When the base forbids editing, a column whose ColumnEdit implements IValueViewer still gets
    /// an editor. RequestCellEditor then marks that editor as a viewer.
    /// </summary>
    protected override bool GetCanShowEditor(GridColumn column)
    {
      if (!base.GetCanShowEditor(column))
        return column != null && column.ColumnEdit is IValueViewer;
      return true;
    }

    /// <summary>
    /// ScrollInfo layout is refreshed before the base recomputes the scroll bars, so the base works
    /// from the current layout.
    /// </summary>
    protected override void UpdateScrollBars()
    {
      this.ScrollInfo.LayoutChanged();
      base.UpdateScrollBars();
    }

    /// <summary>
    /// The modified flag is cleared only when the row commit succeeds. A failed commit keeps it
    /// set.
    /// </summary>
    protected override bool UpdateCurrentRowCore(bool force)
    {
      if (base.UpdateCurrentRowCore(force))
      {
        this.RowDataModified = false;
        return true;
      }
      return false;
    }

    /// <summary>
    /// On leaving the new item row, unless the data controller is changing rows, the editor is
    /// closed first so a pending value lands. If nothing was modified and no list-changed event is
    /// in progress, the empty new row is cancelled instead of committed.
    /// </summary>
    protected override bool CheckCanLeaveRow(int currentRowHandle, bool raiseUpdateCurrentRow)
    {
      if (raiseUpdateCurrentRow && base.IsNewItemRow(currentRowHandle) & !this.isControllerRowChanging)
      {
        base.CloseEditor();
        if (!this.RowDataModified && !base.IsInListChangedEvent)
                    this.CancelUpdateCurrentRow();
      }
      // Invalid handles, such as none focused, can always be left without the base check.
      if (this.IsValidRowHandle(currentRowHandle))
        return base.CheckCanLeaveRow(currentRowHandle, raiseUpdateCurrentRow);
      return true;
    }

    /// <summary>
    /// The flag is cleared in finally so an exception in the base handler cannot leave
    /// CheckCanLeaveRow permanently skipping its new-row logic.
    /// </summary>
    protected override void OnCurrentControllerRowChanged(CurrentRowEventArgs e)
    {
      this.isControllerRowChanging = true;
      try
      {
        base.OnCurrentControllerRowChanged(e);
      }
      finally
      {
        this.isControllerRowChanging = false;
      }
    }

    /// <summary>
    /// Paper kind and orientation are read from options only on the first print. Later prints use
    /// whatever page settings the printing system holds.
    /// </summary>
    protected override void OnPrintInitialize(IPrintingSystem printingSystem, PrintableComponentLinkBase link)
    {
      if (applyPrintSettings)
      {
        XtraPageSettingsBase xtraPageSettingsBase = ((PrintingSystemBase) printingSystem).PageSettings;
        xtraPageSettingsBase.PaperKind = (PaperKind) ServiceManager.Options.GetValue("DataEditor", "PrintPaperSize");
        xtraPageSettingsBase.Landscape = (bool) ServiceManager.Options.GetValue("DataEditor", "PrintLandscape");
        this.applyPrintSettings = false;
      }
      base.OnPrintInitialize(printingSystem, link);
    }

    internal ObjectPainter GetColumnIndicatorPainter()
    {
      return this.Painter.ElementsPainter.ColumnIndicator;
    }

    /// <summary>
    /// Appearance options are reapplied each time the base sets up view info, so they override
    /// defaults set during setup.
    /// </summary>
    protected override void SetupInfo()
    {
      base.SetupInfo();
      this.ApplyAppearanceOptions();
    }

    /// <summary>
    /// Does nothing without an option service. The styles dictionary must contain OddRow, EvenRow,
    /// InactiveCell, SelectedCell and FocusedRow, or the indexer throws KeyNotFoundException.
    /// </summary>
    internal void ApplyAppearanceOptions()
    {
      IOptionService optionService = ServiceManager.TryGetService<IOptionService>();
      IVisualStyleService visualStyleService = ServiceManager.TryGetService<IVisualStyleService>();
      if (optionService == null)
        return;
      IDictionary<string, ColoredElement> dictionary = (IDictionary<string, ColoredElement>) optionService.GetValue("DataEditor", "DataEditorStyles");
      DevExpress.Skins.Skin gridSkin = DevExpress.Skins.GridSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default);
      DevExpress.Skins.Skin commonSkin = DevExpress.Skins.CommonSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default);
      this.OptionsView.EnableAppearanceOddRow = (bool) optionService.GetValue("DataEditor", "EnableAppearanceOddRows");
      this.OptionsView.EnableAppearanceEvenRow = (bool) optionService.GetValue("DataEditor", "EnableAppearanceEvenRows");
      AppearanceOptions oddRowBackOptions = this.Appearance.OddRow.Options;
      AppearanceOptions oddRowForeOptions = this.Appearance.OddRow.Options;
      AppearanceOptions evenRowBackOptions = this.Appearance.EvenRow.Options;
      AppearanceOptions evenRowForeOptions = this.Appearance.EvenRow.Options;
      // All these use-flags are cleared first, so a color removed from options reverts to the skin
      // default. An empty Color means the option is not set.
      oddRowBackOptions.UseBackColor = oddRowForeOptions.UseForeColor = evenRowBackOptions.UseBackColor = evenRowForeOptions.UseForeColor = this.Appearance.HideSelectionRow.Options.UseBackColor = this.Appearance.HideSelectionRow.Options.UseForeColor = false;
      if (!dictionary["OddRow"].BackColor.IsEmpty)
      {
        this.Appearance.OddRow.Options.UseBackColor = true;
        this.Appearance.OddRow.BackColor = dictionary["OddRow"].BackColor;
      }
      if (!dictionary["OddRow"].ForeColor.IsEmpty)
      {
        this.Appearance.OddRow.Options.UseForeColor = true;
        this.Appearance.OddRow.ForeColor = dictionary["OddRow"].ForeColor;
      }
      if (!dictionary["EvenRow"].BackColor.IsEmpty)
      {
        this.Appearance.EvenRow.Options.UseBackColor = true;
        this.Appearance.EvenRow.BackColor = dictionary["EvenRow"].BackColor;
      }
      if (!dictionary["EvenRow"].ForeColor.IsEmpty)
      {
        this.Appearance.EvenRow.Options.UseForeColor = true;
        this.Appearance.EvenRow.ForeColor = dictionary["EvenRow"].ForeColor;
      }
      if (!dictionary["InactiveCell"].BackColor.IsEmpty)
      {
        this.Appearance.HideSelectionRow.Options.UseBackColor = true;
        this.Appearance.HideSelectionRow.BackColor = dictionary["InactiveCell"].BackColor;
      }
      if (!dictionary["InactiveCell"].ForeColor.IsEmpty)
      {
        this.Appearance.HideSelectionRow.Options.UseForeColor = true;
        this.Appearance.HideSelectionRow.ForeColor = dictionary["InactiveCell"].ForeColor;
      }
      // Focused and selected rows always use their own colors. Options win, and the skin's
      // highlight colors are the fallback.
      this.Appearance.FocusedRow.Options.UseBackColor = true;
      this.Appearance.SelectedRow.Options.UseBackColor = true;
      this.Appearance.FocusedRow.Options.UseForeColor = true;
      this.Appearance.SelectedRow.Options.UseForeColor = true;
      if (!dictionary["SelectedCell"].BackColor.IsEmpty)
      {
        this.Appearance.SelectedRow.BackColor = dictionary["SelectedCell"].BackColor;
      }
      else
      {
        this.Appearance.SelectedRow.BackColor = commonSkin.Colors[DevExpress.Skins.CommonColors.Highlight];
      }
      if (!dictionary["SelectedCell"].ForeColor.IsEmpty)
      {
        this.Appearance.SelectedRow.ForeColor = dictionary["SelectedCell"].ForeColor;
      }
      else
      {
        this.Appearance.SelectedRow.ForeColor = commonSkin.Colors[DevExpress.Skins.CommonColors.HighlightText];
      }
      // Focused-row background order: the option color, then a fixed dark gray for the dark style,
      // a fixed light gray for high contrast, and finally the skin's control color.
      if (!dictionary["FocusedRow"].BackColor.IsEmpty)
      {
        this.Appearance.FocusedRow.BackColor = dictionary["FocusedRow"].BackColor;
      }
      else if (visualStyleService != null && visualStyleService.Style == VisualStyle.Dark)
        this.Appearance.FocusedRow.BackColor = Color.FromArgb(64, 64, 64);
      else if (visualStyleService != null && visualStyleService.Style == VisualStyle.HighContrast)
        this.Appearance.FocusedRow.BackColor = Color.FromArgb(230, 230, 230);
      else
        this.Appearance.FocusedRow.BackColor = commonSkin.Colors[DevExpress.Skins.CommonColors.Control];
      if (!dictionary["FocusedRow"].ForeColor.IsEmpty)
      {
        this.Appearance.FocusedRow.ForeColor = dictionary["FocusedRow"].ForeColor;
      }
      else
      {
        this.Appearance.FocusedRow.ForeColor = commonSkin.Colors[DevExpress.Skins.CommonColors.ControlText];
      }
      WinUtils.FixFPU();
      AppearanceObject row = this.Appearance.Row;
      AppearanceObject groupRow = this.Appearance.GroupRow;
      Font font;
      // A single Font built from the FontFamily and FontSize options is shared by the header
      // panel, group rows and data rows.
      groupRow.Font = font = this.Appearance.HeaderPanel.Font = new Font((string) optionService.GetValue("DataEditor", "FontFamily"), (float) optionService.GetValue("DataEditor", "FontSize"));
      row.Font = font;
    }

    /// <summary>
    /// Returns the base best-fit width plus the width of "00" in the grid font as padding. The
    /// graphics object taken from GInfo is released in finally even if measuring throws.
    /// </summary>
    internal int CalcColumnBestWidth(GridColumn column)
    {
      int width = base.ViewInfo.CalcColumnBestBounds(column).Width;
      Graphics graphics = ViewInfo.GInfo.AddGraphics(null);
      try
      {
        width += (int) graphics.MeasureString("00", GridControl.Font).Width;
      }
      finally
      {
                ViewInfo.GInfo.ReleaseGraphics();
      }
      return width;
    }

    /// <summary>
    /// Skipped for the column named by the fixed GUID string and while a row is printing. Null
    /// cells are drawn in italics. Cells of the focused row that are not themselves focused take
    /// the focused-row colors.
    /// </summary>
    protected override AppearanceObject GetRowCellStyle(int rowHandle, GridColumn column, GridRowCellState state, AppearanceObject appearance)
    {
      if (column.Name != "{17ECA200-FCD7-4e61-8082-C85F16EDCB60}" && !this.isPrintingRow)
      {
        if (MiscUtils.IsNull(this.GetRowCellValueCore(rowHandle, column)))
          appearance.Font = new Font(appearance.Font, FontStyle.Italic);
        if (rowHandle == base.FocusedRowHandle && (state & GridRowCellState.Focused) == GridRowCellState.Default)
        {
          appearance.BackColor = this.Appearance.FocusedRow.BackColor;
          appearance.ForeColor = this.Appearance.FocusedRow.ForeColor;
        }
      }
      return base.GetRowCellStyle(rowHandle, column, state, appearance);
    }

    /// <summary>
    /// The cell appearance is recomputed first, and the italic used for null values is turned off
    /// so the editor shows regular text.
    /// </summary>
    protected override void ActivateEditor(GridCellInfo cell)
    {
      this.ViewInfo.UpdateCellAppearance(cell);
      if (cell.Appearance.Font.Italic)
        cell.Appearance.Font = new Font(cell.Appearance.Font, FontStyle.Regular);
      base.ActivateEditor(cell);
    }

    /// <summary>
    /// Viewer editors are flagged read-only exactly when the base would not allow editing this
    /// column.
    /// </summary>
    protected override RepositoryItem RequestCellEditor(GridCellInfo cell)
    {
      RepositoryItem repositoryItem = base.RequestCellEditor(cell);
      if (repositoryItem is IValueViewer valueViewer)
        valueViewer.IsViewer = !base.GetCanShowEditor(cell.Column);
      return repositoryItem;
    }

    /// <summary>
    /// Acts only while an in-place editor is active, by sending a window message to the focused
    /// window. With no active editor nothing is cut.
    /// </summary>
    public void Cut()
    {
      if (this.ActiveEditor != null)
      {
        UnsafeNativeMethods.SendMessage(UnsafeNativeMethods.GetFocus(), 768, 0, 0);
      }
    }

    private void PasteCellData(IDataObject dataObject)
    {
      if (!(dataObject.GetData(CommonConstants.DataEditorClipboardFormat) is List<CellData> cells))
        return;
      cells.Sort((x, y) => x.RowOffset - y.RowOffset);
      // rowCount counts the target rows, so a paste of more than one row asks first. On the new item
      // row the count is 1 however many rows are pasted.
      int rowCount = 0;
      int lastRowOffset = -1;
      // Each distinct row offset whose target handle is valid adds one. For example, offsets
      // 0,0,1,2 from focused handle 5, with handles 5 and 6 valid and 7 not, give 2, so the user
      // is asked.
      if (this.IsNewItemRow(base.FocusedRowHandle) && cells.Count > 0)
        rowCount = 1;
      else
        cells.ForEach(cell =>
        {
          if (cell.RowOffset != lastRowOffset)
          {
            lastRowOffset = cell.RowOffset;
            if (!this.IsValidRowHandle(this.FocusedRowHandle + cell.RowOffset))
              return;
            ++rowCount;
          }
        });
      if (rowCount > 1 && !ServiceManager.Messages.AskQuestion(null, string.Format(DataEditorSR.PasteNRows, rowCount)))
        return;
      // Update locks are paired with EndDataUpdate and EndUpdate in finally. Focus returns to the
      // row that was focused before the paste.
      this.BeginUpdate();
      this.BeginDataUpdate();
      this.ClearSelection();
      int focusedRowHandle = base.FocusedRowHandle;
      int previousRowOffset = 0;
      CellData lastCell = null;
      try
      {
        foreach (CellData cell in cells)
        {
          // A new offset means a new target row. Pasting into the new item row adds one row per
          // offset step, so going from 0 to 2 adds two rows. Otherwise the paste stops at the
          // first offset past the last valid row, and the previous row is committed before the
          // next one is focused and edited.
          if (cell.RowOffset != previousRowOffset)
          {
            if (this.IsNewItemRow(focusedRowHandle))
            {
              for (int index = previousRowOffset; index < cell.RowOffset; ++index)
                this.AddNewRow();
            }
            else
            {
              if (!this.IsValidRowHandle(focusedRowHandle + cell.RowOffset))
                break;
              if (this.IsValidRowHandle(focusedRowHandle + previousRowOffset))
                this.UpdateCurrentRowCore(true);
              base.FocusedRowHandle = cell.RowOffset + focusedRowHandle;
              base.DataController.BeginCurrentRowEdit();
            }
          }
          previousRowOffset = cell.RowOffset;
          lastCell = cell;
          // The target column is the focused column's visible index plus ColOffset. Cells beyond
          // the last visible column or in non-editable columns are skipped, and each written cell
          // is selected.
          int visibleIndex = this.FocusedColumn.VisibleIndex + cell.ColOffset;
          if (visibleIndex < this.VisibleColumns.Count)
          {
            GridColumn visibleColumn = this.VisibleColumns[visibleIndex];
            if (visibleColumn.OptionsColumn.AllowEdit)
            {
              this.SetRowCellValueCore(base.FocusedRowHandle, visibleColumn, cell.Data, false);
              this.SelectCell(base.FocusedRowHandle, visibleColumn);
            }
          }
        }
        // Commits the last pasted row. Earlier rows were committed as the loop moved on.
        this.UpdateCurrentRowCore(true);
      }
      catch (Exception ex)
      {
        // HandlePasteException turns format, database, overflow and cast errors into
        // MessageException and swallows cancellation. Any other exception is rethrown.
        if (!this.HandlePasteException(ex, this.FocusedColumn.VisibleIndex + lastCell.ColOffset, lastCell.Data))
          throw;
      }
      finally
      {
        base.EndDataUpdate();
        base.FocusedRowHandle = focusedRowHandle;
        base.EndUpdate();
      }
    }

    /// <summary>
    /// Only the first line of the clipboard text is pasted, into the focused row starting at the
    /// focused column. An empty clipboard, no focused column or no visible columns means nothing
    /// happens.
    /// </summary>
    private void PasteText()
    {
      string text = Clipboard.GetText();
      if (text == string.Empty || this.FocusedColumn == null || this.VisibleColumns.Count == 0)
        return;
      int visibleIndex = this.VisibleColumns.IndexOf(this.FocusedColumn);
      this.PasteTextRow(text.Split(new char[1]{ '\n' })[0], base.FocusedRowHandle, visibleIndex);
    }

    /// <summary>
    /// An in-memory bitmap with no file format is saved as PNG; other images keep their raw format.
    /// The bytes are written to the focused cell inside a row edit.
    /// </summary>
    private void PasteImage()
    {
      MemoryStream memoryStream = new MemoryStream();
      Image image = Clipboard.GetImage();
      image.Save(memoryStream, image.RawFormat.Guid == ImageFormat.MemoryBmp.Guid ? ImageFormat.Png : image.RawFormat);
      base.DataController.BeginCurrentRowEdit();
      try
      {
        this.SetRowCellValueCore(base.FocusedRowHandle, this.FocusedColumn, memoryStream.ToArray(), false);
        base.DataController.EndCurrentRowEdit();
      }
      catch (Exception ex)
      {
                // Any failure cancels the row edit first. Format and database errors become
                // MessageException, a cast error becomes the CannotPaste message, cancellation is
                // swallowed, and anything else is rethrown.
                this.CancelUpdateCurrentRow();
        if (ex is FormatException || ex is DbException)
          throw new MessageException(ex.Message, ex);
        if (ex is InvalidCastException)
          throw new MessageException(string.Format(CultureInfo.CurrentCulture, DataEditorSR.CannotPaste, GlossaryRes.Data, FocusedColumn.FieldName, ""));
        if (!(ex is OperationCanceledException))
          throw;
      }
    }

    /// <summary>
    /// With an active editor, a window message goes to the focused window. Otherwise the grid
    /// control stays in paste mode for the whole operation, and sources are tried in order: the
    /// custom cell format, then text, then an image.
    /// </summary>
    public void Paste()
    {
      if (this.ActiveEditor != null)
      {
        UnsafeNativeMethods.SendMessage(UnsafeNativeMethods.GetFocus(), 770, 0, 0);
      }
      else
      {
        ((DataGridControl) base.GridControl).SetPasteMode(true);
        try
        {
          IDataObject dataFromClipboard = Devart.Shell.Common.Utils.MiscUtils.GetDataFromClipboard();
          if (dataFromClipboard != null && dataFromClipboard.GetDataPresent(CommonConstants.DataEditorClipboardFormat))
          {
            this.PasteCellData(dataFromClipboard);
          }
          else
          {
            bool flag = false;
            try
            {
              // Clipboard.ContainsText can throw ExternalException while another process holds the
              // clipboard, so it is tried once more. A second failure propagates.
              flag = Clipboard.ContainsText();
            }
            catch (ExternalException)
            {
              flag = Clipboard.ContainsText();
            }
            if (flag)
              this.PasteText();
            else if (Clipboard.ContainsImage())
              this.PasteImage();
          }
        }
        finally
        {
          ((DataGridControl) base.GridControl).SetPasteMode(false);
        }
      }
    }

    /// <summary>
    /// AllowHeaders is on only for this copy, so GetHeadersText adds the header line. It is reset
    /// in finally even if copying throws.
    /// </summary>
    public void CopyWithHeader()
    {
      base.AllowHeaders = true;
      try
      {
        this.CopyToClipboard();
      }
      finally
      {
        base.AllowHeaders = false;
      }
    }

    /// <summary>
    /// Writes the field names of the selected columns, tab-separated, followed by a newline only
    /// when at least one name was written.
    /// </summary>
    protected override void GetHeadersText(StringBuilder sb)
    {
      if (!base.AllowHeaders)
        return;
      int num = 0;
      foreach (GridColumn selectedColumn in this.GetSelectedColumns())
        sb.Append(num++ > 0 ? "\t" : string.Empty).Append(selectedColumn.FieldName);
      if (num <= 0)
        return;
      sb.Append(Environment.NewLine);
    }

    public IOrderedEnumerable<GridColumn> GetSelectedColumns()
    {
      // Distinct columns of the selected cells, leaving out negative column handles, ordered by
      // VisibleIndex.
      return this.GetSelectedCells().Select<GridCell, GridColumn>(c => c.Column).Distinct<GridColumn>().Where<GridColumn>(c => c.ColumnHandle >= 0).OrderBy<GridColumn, int>(col => col.VisibleIndex);
    }

    /// <summary>
    /// With an active editor, a window message goes to the focused window. Otherwise the selection
    /// goes to the clipboard as text and, when available, as the custom cell format that
    /// PasteCellData reads.
    /// </summary>
    public override void CopyToClipboard()
    {
      if (this.ActiveEditor != null)
      {
        UnsafeNativeMethods.SendMessage(UnsafeNativeMethods.GetFocus(), 769, 0, 0);
      }
      else
      {
        DataObject dataObject = new DataObject();
        string text = this.GetText();
        if (text.EndsWith(Environment.NewLine))
          text = text.Substring(0, text.Length - 2);
        if (!string.IsNullOrEmpty(text))
          dataObject.SetText(text);
        object selectedData = this.GetSelectedData();
        if (selectedData != null)
          dataObject.SetData(CommonConstants.DataEditorClipboardFormat, selectedData);
        // Clipboard failures are ignored. Passing true keeps the data on the clipboard after the
        // application exits.
        try
        {
          Clipboard.SetDataObject(dataObject, true);
        }
        catch
        {
        }
      }
    }

    internal bool GroupPanelHidden
    {
      get
      {
        return this.groupPanelHidden;
      }
      set
      {
        this.groupPanelHidden = value;
      }
    }

    /// <summary>
    /// After a sort change, if any grouping exists, the group panel is shown unless
    /// GroupPanelHidden is set. With no groups the panel is left as it is.
    /// </summary>
    protected override void OnColumnSortInfoCollectionChanged(CollectionChangeEventArgs e)
    {
      base.OnColumnSortInfoCollectionChanged(e);
      if (this.GroupCount <= 0)
        return;
      this.OptionsView.ShowGroupPanel = !this.GroupPanelHidden;
    }

    protected override object GetSelectedData()
    {
      // The custom offset format is built only in cell multi-select mode. Other modes use the base
      // data.
      if (!this.OptionsSelection.MultiSelect || this.OptionsSelection.MultiSelectMode != GridMultiSelectMode.CellSelect)
        return base.GetSelectedData();
      GridCell[] selectedCells = this.GetSelectedCells();
      List<CellData> selectedCell = new List<CellData>(selectedCells.Length);
      int topRowHandle = int.MinValue;
      // Tracks the smallest visible index among the selected cells, so offsets start at column 0.
      int leftVisibleIndex = int.MaxValue;
      foreach (GridCell gridCell in selectedCells)
      {
        if (!(gridCell.Column.Name == "{17ECA200-FCD7-4e61-8082-C85F16EDCB60}"))
        {
          if (gridCell.Column.VisibleIndex < leftVisibleIndex)
            leftVisibleIndex = gridCell.Column.VisibleIndex;
          // Tracks the smallest non-negative row handle. Any handle, even a negative one, is taken
          // while topRowHandle is not yet a valid handle.
          if (gridCell.RowHandle >= 0 && gridCell.RowHandle < topRowHandle || !this.IsValidRowHandle(topRowHandle))
            topRowHandle = gridCell.RowHandle;
          // Each CellData starts with its absolute row handle and visible index, and is flagged
          // binary when the column's lob editor holds binary data. The column with the fixed GUID
          // name is skipped.
          selectedCell.Add(new CellData(gridCell.RowHandle, gridCell.Column.VisibleIndex, this.GetRowCellValue(gridCell.RowHandle, gridCell.Column), gridCell.Column.ColumnEdit is RepositoryItemLobEdit repositoryItemLobEdit && ((Lob) repositoryItemLobEdit.DefaultLobData).Binary));
        }
      }
      // Converts absolute positions to offsets from the top-left cell. For example, cells at rows
      // 4 and 5 in visible columns 2 and 3 get row offsets 0–1 and column offsets 0–1.
      selectedCell.ForEach(cellData =>
      {
          cellData.RowOffset -= topRowHandle;
          cellData.ColOffset -= leftVisibleIndex;
      });
      return selectedCell;
    }

    /// <summary>
    /// If the first visible column has ColumnHandle -1, it is removed from the row's selection
    /// info.
    /// </summary>
    protected override GridRowSelectionInfo GetSelectionInfo(int rowHandle)
    {
      GridRowSelectionInfo selectionInfo = base.GetSelectionInfo(rowHandle);
      GridColumn column = this.VisibleColumns.Count != 0 ? this.VisibleColumns[0] : null;
      if (selectionInfo != null && column != null && column.ColumnHandle == -1)
        selectionInfo.Remove(column);
      return selectionInfo;
    }

    /// <summary>
    /// When the new value enters the last page, above Maximum minus LargeChange, the base scroll is
    /// not run. A last-row request is raised instead, with MakeLastRowVisible as the callback. For
    /// example, with Maximum 1000 and LargeChange 20, values from 981 up trigger it.
    /// </summary>
    protected override void OnVertScroll(object sender, ScrollEventArgs e)
    {
      if (e.NewValue != e.OldValue && e.NewValue > this.ScrollInfo.VScrollArgs.Maximum - this.ScrollInfo.VScrollArgs.LargeChange)
      {
        ((DataGridControl) base.GridControl).RaiseLastRowRequested(new LastRowRequestedEventArgs(new MethodInvoker(this.MakeLastRowVisible), false));
      }
      else
        base.OnVertScroll(sender, e);
    }

    /// <summary>
    /// For the "DataEditor" group, appearance is reapplied, and columns are best-fitted again when
    /// the option differs from the stored one or the font size differs from the row font after
    /// ApplyAppearanceOptions ran. Print options are then copied. The "Shell" group reapplies
    /// appearance only, and other groups are ignored.
    /// </summary>
    protected void OptionsChanged(object sender, OptionsChangedEventArgs args)
    {
      if (args.OptionGroupId == "DataEditor")
      {
        this.ApplyAppearanceOptions();
        bool bestFit = args.OptionGroup.GetValue<bool>("BestFitColumns");
        float fontSize = args.OptionGroup.GetValue<float>("FontSize");
        if (bestFit != this.bestFitColumns || (double) fontSize != (double) this.Appearance.Row.Font.Size)
        {
          this.bestFitColumns = bestFit;
          this.DoBestFitColumns();
        }
        this.OptionsPrint.AutoWidth = args.OptionGroup.GetValue<bool>("AutoWidth");
        this.OptionsPrint.PrintHorzLines = args.OptionGroup.GetValue<bool>("PrintHorizontalLines");
        this.OptionsPrint.PrintVertLines = args.OptionGroup.GetValue<bool>("PrintVerticalLines");
      }
      else
      {
        if (!(args.OptionGroupId == "Shell"))
          return;
        this.ApplyAppearanceOptions();
      }
    }

    /// <summary>
    /// Remove is disabled when the controller disallows removal, there are no rows, a cell is being
    /// edited, or the new item row is being edited. Otherwise GetAllowDeleteRows decides.
    /// </summary>
    protected override bool IsNavigatorActionEnabled(NavigatorButtonType type)
    {
      if (type != NavigatorButtonType.Remove)
        return base.IsNavigatorActionEnabled(type);
      if (!DataController.AllowRemove || this.RowCount == 0 || (this.IsEditing || ((BaseListSourceDataController) this.DataController).IsNewItemRowEditing))
        return false;
      return this.GetAllowDeleteRows();
    }

    protected override ColumnViewHelper CreateColumnViewHelper()
    {
      return new DataColumnViewHelper(this);
    }

    /// <summary>
    /// Server mode gets CustomServerDataController. Every other mode gets
    /// CustomCurrencyDataController, unless the base already returned one of these types.
    /// </summary>
    protected override BaseGridController CreateDataController()
    {
      BaseGridController dataController = base.CreateDataController();
      if (dataController is CustomServerDataController || dataController is CustomCurrencyDataController)
        return dataController;
      if (this.requireDataControllerType == BaseView.DataControllerType.ServerMode)
        return new CustomServerDataController();
      return new CustomCurrencyDataController();
    }

    /// <summary>
    /// The copy is a fresh DataGridView attached to this view's grid control, with the constructor
    /// defaults.
    /// </summary>
    protected override BaseView CreateInstance()
    {
      DataGridView dataGridView = new DataGridView();
      dataGridView.SetGridControl(base.GridControl);
      return dataGridView;
    }

    protected override ScrollInfo CreateScrollInfo()
    {
      return new DataGridScroolInfo(this);
    }

    /// <summary>
    /// When the grid control asks for it, the editor's exception is thrown to the caller instead of
    /// going through normal invalid-value handling.
    /// </summary>
    protected override void RaiseInvalidValueException(InvalidValueExceptionEventArgs e)
    {
      if (((DataGridControl) base.GridControl).ThrowOnInvalidValue())
        throw e.Exception;
      base.RaiseInvalidValueException(e);
    }

    protected override void SetRowCellValueCore(int rowHandle, GridColumn column, object _value, bool fromEditor)
    {
      // Steps: null-like values become DBNull; a non-editor string equal to the editor's NullText
      // becomes DBNull; other values whose type does not fit the column are converted; and the
      // value is written only if it differs from the current one.
      this.valueConversionError = string.Empty;
      if (MiscUtils.IsNull(_value))
      {
        _value = DBNull.Value;
      }
      else
      {
        // The NullText comparison is ordinal and skipped for editor input, so typed text that
        // happens to match NullText is kept.
        if (_value is string a && !fromEditor && string.CompareOrdinal(a, column.RealColumnEdit.NullText) == 0)
          _value = DBNull.Value;
        else if (!column.ColumnType.IsAssignableFrom(_value.GetType()))
        {
          if (!(column.ColumnEdit is IProviderValueConverter converter))
          {
            // Without a provider converter, editor input is written unconverted. Other input is
            // converted from its own type, or else as a string through a string converter, and
            // conversion errors become MessageException.
            if (!fromEditor)
            {
              TypeConverter typeConverter = null;
              if (_value != null)
                typeConverter = TypeConvertersTable.GetConverterToProviderType(column.ColumnType, _value.GetType());
              if (typeConverter == null)
              {
                typeConverter = TypeConvertersTable.GetConverterToProviderType(column.ColumnType, typeof (string));
                if (typeConverter != null)
                  _value = _value.ToString();
              }
              if (typeConverter != null)
              {
                try
                {
                  _value = typeConverter.ConvertFrom(_value);
                }
                catch (Exception ex)
                {
                  throw new MessageException(ex.Message, ex);
                }
              }
            }
          }
          else
          {
            try
            {
              _value = converter.ConvertToProviderValue(_value);
            }
            catch (Exception ex)
            {
              // Provider conversion errors are not thrown. The message is stored, using a generic
              // text with the value or "NULL" for NotSupportedException, and the unconverted value
              // is still written, leaving the error to the invalid-value handler.
              this.valueConversionError = !(ex is NotSupportedException) ? ex.Message : string.Format(CultureInfo.InvariantCulture, ErrorsRes.EditorInvalidValue, _value == null ? "NULL" : _value.ToString());
            }
          }
        }
      }
      // Both null means no write. Otherwise the value is written only if null-ness, runtime type
      // or Equals differ. For example, pasting "42" into an int column whose current value is 42
      // converts to 42 and changes nothing, so RowDataModified stays as it was.
      object rowCellValueCore = this.GetRowCellValueCore(rowHandle, column);
      if (MiscUtils.IsNull(rowCellValueCore) && MiscUtils.IsNull(_value))
        return;
      if (MiscUtils.IsNull(rowCellValueCore) || MiscUtils.IsNull(_value) || _value.GetType() != rowCellValueCore.GetType() || !_value.Equals(rowCellValueCore))
      {
        base.SetRowCellValueCore(rowHandle, column, _value, fromEditor);
        this.RowDataModified = true;
        this.UpdateNavigator();
      }
    }

    /// <summary>
    /// Sequential fetch is switched off while the base handles the editor value change, and turned
    /// back on in finally only if it was on before.
    /// </summary>
    protected override void OnActiveEditor_ValueChanged(object sender, EventArgs e)
    {
      ISequentialFetchController dataController = base.DataController as ISequentialFetchController;
      bool flag = dataController != null && dataController.IsSequentialFetchUsed;
      if (flag)
        dataController.IsSequentialFetchUsed = false;
      try
      {
        base.OnActiveEditor_ValueChanged(sender, e);
      }
      finally
      {
        if (flag)
          dataController.IsSequentialFetchUsed = flag;
      }
    }

    private void OnAfterPrintRow(object sender, PrintRowEventArgs e)
    {
      this.isPrintingRow = false;
    }

    private void OnBeforePrintRow(object sender, CancelPrintRowEventArgs e)
    {
      this.isPrintingRow = true;
    }

    /// <summary>
    /// Ignored while an editor is active or when the args are null. In a read-only view, a
    /// double-click on a cell opens the data viewer. Otherwise, if the cell's editor is a button
    /// edit with exactly one visible button, the editor is activated, that button is clicked and
    /// the event is marked handled.
    /// </summary>
    private void OnGridDoubleClick(object sender, EventArgs e)
    {
      DXMouseEventArgs mouseEventArgs = e as DXMouseEventArgs;
      if (this.ActiveEditor != null)
        return;
      if (e == null)
        return;
      GridHitInfo gridHitInfo = base.CalcHitInfo(mouseEventArgs.Location);
      if (!this.Editable && gridHitInfo.InRowCell)
      {
        ServiceManager.GetService<IDataViewService>().ShowDataViewer();
        return;
      }
      GridCellInfo cellInfo = this.GetCellInfo((BaseHitInfo)gridHitInfo);
      ButtonEditViewInfo editViewInfo = this.GetCellEditInfo(cellInfo) as ButtonEditViewInfo;
      if (editViewInfo == null || editViewInfo.Item.Buttons.VisibleCount != 1)
        return;
      this.ActivateEditor(cellInfo);
      if (!(this.ActiveEditor is ButtonEdit activeEditor))
        return;
      activeEditor.DoButtonClickAtPoint(Point.Empty);
      mouseEventArgs.Handled = true;
    }

    /// <summary>
    /// Best fit runs only when both the option and EnableBestFitColumns are on.
    /// </summary>
    private void DoBestFitColumns()
    {
      if (!this.bestFitColumns || !this.enableBestFitColumns)
        return;
      this.BestFitColumns();
    }

    /// <summary>
    /// A trailing '\r' left by CRLF splitting is removed, then values are split on tabs. With
    /// "a\tb\tc" at visible index 4 of 6 columns, "a" goes to 4, "b" to 5 and "c" is dropped. A
    /// cancelled cell is skipped and the rest continue.
    /// </summary>
    private void PasteTextRow(string pasteText, int focusedRowHandle, int focColumn)
    {
      if (!string.IsNullOrEmpty(pasteText) && pasteText[pasteText.Length - 1] == '\r')
        pasteText = pasteText.Remove(pasteText.Length - 1);
      string[] strArray = pasteText.Split(new char[1]{ '\t' });
      for (int index = 0; index < strArray.Length && index + focColumn < this.VisibleColumns.Count; ++index)
      {
        try
        {
          this.SetRowCellValueCore(focusedRowHandle, this.VisibleColumns[focColumn + index], strArray[index], false);
        }
        catch (Exception ex)
        {
          if (!this.HandlePasteException(ex, focColumn + index, strArray[index]))
            throw;
        }
      }
            GridControl.EmbeddedNavigator.Refresh();
    }

    /// <summary>
    /// Returns true only for OperationCanceledException, which the caller swallows. False makes the
    /// caller rethrow. Format, database and overflow errors show the value cut to 200 characters
    /// plus "...".
    /// </summary>
    private bool HandlePasteException(Exception e, int columnVisIdx, object value)
    {
      if (e is FormatException || e is DbException || e is OverflowException)
      {
        string str = value.ToString();
        if (str.Length > 200)
          str = str.Substring(0, 200) + "...";
        throw new MessageException(string.Format(CultureInfo.CurrentCulture, DataEditorSR.CannotPaste, "'" + str + "'", VisibleColumns[columnVisIdx].FieldName, e.Message));
      }
      if (e is InvalidCastException)
        throw new MessageException(string.Format(CultureInfo.CurrentCulture, DataEditorSR.CannotPaste, DataEditorSR.Data, VisibleColumns[columnVisIdx].FieldName, DataEditorSR.IncompatibleDataTypes), e);
      return e is OperationCanceledException;
    }

    /// <summary>
    /// Popup-size handlers are attached to every lob editor among the main view's columns, then
    /// columns are best-fitted if both flags allow it.
    /// </summary>
    protected override void OnPopulateColumns()
    {
      base.OnPopulateColumns();
      foreach (GridColumn column in (CollectionBase) (base.GridControl.MainView as ColumnView).Columns)
      {
        if (column.ColumnEdit is RepositoryItemBaseLobEdit columnEdit)
        {
          columnEdit.QueryPopupSize += new EventHandler<SizeEventArgs>(this.OnQueryPopupSize);
          columnEdit.PopupCloseSize += new EventHandler<Size>(this.OnPopupCloseSize);
        }
      }
      this.DoBestFitColumns();
    }

    /// <summary>
    /// Moves focus down by the difference in visible row index, then to the focusable column
    /// nearest the target visible index. In cell-select mode the starting cell becomes the anchor
    /// if none exists, and the selection extends from the anchor to the new cell.
    /// </summary>
    internal void MoveFocusAndSelect(int iVisibleIndex, int iVisibleIndexTo)
    {
      this.DoMoveFocusedRow(iVisibleIndex - this.GetVisibleIndex(base.FocusedRowHandle), new KeyEventArgs(Keys.Down));
      GridCell gridCell = new GridCell(base.FocusedRowHandle, this.FocusedColumn);
            this.FocusedColumn = base.GetNearestCanFocusedColumn(this.FocusedColumn, iVisibleIndexTo - this.FocusedColumn.VisibleIndex, true);
      GridCell nextCell = new GridCell(base.FocusedRowHandle, this.FocusedColumn);
      if (!this.IsCellSelect)
        return;
      if (this.SelectionAnchorRowHandle == int.MinValue)
        this.SelectionAnchor = new GridCell(gridCell.RowHandle, gridCell.Column);
      if (this.SelectionAnchorRowHandle != int.MinValue)
        this.VisualSelectRowsCore(this.SelectionAnchor, nextCell, false, true);
      else if (nextCell.RowHandle == gridCell.RowHandle)
        this.VisualSelectRowsCore(gridCell, nextCell, true, true);
      else
        this.SelectFocusedCellCore(new KeyEventArgs(Keys.None));
    }

    /// <summary>
    /// Only acts for a DataGridControl. A conversion message saved by SetRowCellValueCore replaces
    /// the editor's error text, and the helper chooses the exception mode.
    /// </summary>
    private void RepositoryItemException(object sender, InvalidValueExceptionEventArgs e)
    {
      DataGridControl gridControl = this.GridControl as DataGridControl;
      if (gridControl == null)
        return;
      if (!string.IsNullOrEmpty(this.valueConversionError))
                e.ErrorText = this.valueConversionError;
            e.ExceptionMode = DataColumnViewHelper.HandleInvalidValueException(gridControl, e.ErrorText);
    }

    /// <summary>
    /// Callback passed with the last-row request from OnVertScroll. It scrolls the last row into
    /// view once the grid control has acted.
    /// </summary>
    private void MakeLastRowVisible()
    {
      base.MakeRowVisible(this.RowCount - 1, false);
    }

    /// <summary>
    /// Keeps the popup's default size until one has been recorded by OnPopupCloseSize.
    /// </summary>
    private void OnQueryPopupSize(object sender, SizeEventArgs e)
    {
      if (this.popupSize.IsEmpty)
        return;
      e.Size = this.popupSize;
    }

    private void OnPopupCloseSize(object sender, Size size)
    {
      this.popupSize = size;
    }
  }
}
