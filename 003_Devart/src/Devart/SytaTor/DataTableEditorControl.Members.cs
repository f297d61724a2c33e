/*
 * Small members of the data table editor that the rest of the control calls. Most of them forward
 * to a shared member: the four adapter getters return the same tableAdapter, many updates end in
 * UpdateControls, and column marking goes through ApplyColumnsState. The fetch helpers grow
 * EditTable either by one PageLength or to every row. ExecuteWhenReady defers an action until the
 * table raises FetchFinished. The state queries combine the read-only flags, the chosen table and
 * the refresh state to decide what editing is allowed. ClearCaches drops the lookup caches
 * together so they are rebuilt from the next table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.SytaTor.Data;
using Devart.SytaTor.DataEditor;

namespace Devart.SytaTor
{
  // Members of the data table editor that its pieces call.
  public partial class DataTableEditorControl
  {
    private enum State
    {
      None,
      Appending
    }

    private State currentState;
    private object dataSourceObject;
    private GridCell[] foundCells;
    private bool toFocusRow;
    private DataTable queryColumns;
    private IDictionary<string, ICollection<int>> notGroupingContent;
    private bool readOnlyState;
    private bool hasSizeState;
    private bool hasSizeProperty;
    /// <summary>
    /// The label starts hidden.
    /// </summary>
    private DevExpress.XtraEditors.LabelControl serverSideActiveLabel = new DevExpress.XtraEditors.LabelControl { Visible = false };
    private Image historyLimitIcon;
    private int endRow = int.MaxValue;
    private bool forceUpdate;
    private int refreshCounter;
    private DataEditorOperationMode operationMode;
    private DataEditorControlRefreshOption refreshOption;
    private List<ExtendedGridColumnProperties> extendedColumnProperties;
    private SaveFileDialog saveDialog;

    // ---- data: fetch, refresh, execute ----

    /// <summary>The data adapter of the connection's provider: the bottom editor, metadata, view and filter helper.</summary>
    private DataEditorTableAdapter GetBottomEditor() => tableAdapter;

    private DataEditorTableAdapter GetMetaDataProvider() => tableAdapter;

    private DataEditorTableAdapter GetGridViewHelper() => tableAdapter;

    private DataEditorTableAdapter GetFilterCommands() => tableAdapter;

    /// <summary>
    /// The wrapper needs a wrappable query, an edit table and non-empty select text. A missing
    /// SelectCommand counts as empty text.
    /// </summary>
    private bool CanUseGridWrapper() => !queryNotWrappable && EditTable != null && !string.IsNullOrEmpty(EditTable.SelectCommand?.CommandText);

    private bool RequiresGridWrapper() => HasActiveFilter || HasSorting;

    /// <summary>
    /// Ready means the handle exists, initialisation and refresh are over, and a table is bound.
    /// </summary>
    private bool IsControlReady() => IsHandleCreated && !Initializing && !IsRefreshing && dataTable != null;

    private bool IsVisibleOnScreen() => Visible && IsOnScreen;

    private bool IsActiveWindow() => ContainsFocus;

    /// <summary>Runs the query again (the given one, else the last) through the executor, once pending edits are settled.</summary>
    private void RefreshDataCore(string refreshQuery, bool synchronous)
    {
      // Pending edits are checked before SetDataTable replaces the table.
      CheckChanges();
      SetDataTable(refreshQuery, synchronous);
    }

    private void RefreshDataPostponedWhenVisible()
    {
      // The pending refresh option is cleared before the refresh starts.
      refreshOption = DataEditorControlRefreshOption.None;
      StartRefreshData();
    }

    private void RefreshDataPostponedWhenActive() => RefreshDataPostponedWhenVisible();

    private void StartRefreshCommand(bool allowRefreshData) => SetDataTable(null, allowRefreshData);

    /// <summary>Runs the executor's query; its ShowData event brings the new table to ViewData.</summary>
    private void ExecuteQuery(bool waitControlVisible, bool allowRefreshData)
    {
      // The indicator is switched on through BeginInvoke, so it is queued on the UI thread instead
      // of set inline.
      try
      {
        if (waitControlVisible)
          BeginInvoke(new MethodInvoker(() => fetchingProgressIndicator.Active = true));
        // The page offset is saved before the executor starts.
        savedPageOffset = gridControl.CurrentPageOffset;
        SqlExecutor.Start(true);
      }
      finally
      {
        // The flag is cleared in finally, so it is reset even when Start throws.
        startingExecution = false;
      }
    }

    private void StartFillData(bool forceFill)
    {
      // Nothing happens without a table, or when fetching is finished and no refill is forced.
      if (EditTable == null || (!forceFill && EditTable.IsFetchFinished))
        return;
      RefreshData(null, forceFill);
    }

    private void FetchAllRows()
    {
      // Fetches every remaining row, but only outside paginal mode.
      if (EditTable != null && !EditTable.IsFetchFinished && !PaginalMode)
        EditTable.Fill(int.MaxValue);
    }

    private void FetchRows()
    {
      // Asks for one more page. For example, 100 rows and PageLength 50 give Fill(150).
      if (EditTable != null && !EditTable.IsFetchFinished)
        EditTable.Fill(EditTable.Rows.Count + PageLength);
    }

    private bool CanFetchNextRows() => EditTable != null && !EditTable.IsFetchFinished && !IsRefreshing;

    private void OnHandlerExecuteDataForm_ExactNextRows() => FetchRows();

    private void OnHandlerExecuteDataForm_AllNextRows() => FetchAllRows();

    private void OnHandlerExecute_LoadMoreData() => FetchRows();

    private void OnHandlerExecute_LoadAllData() => FetchAllRows();

    private void ViewDocsApplyLimit(bool allowRefreshData) => TrySetPageLength(miExecuteQueryPageLength.EditValue, allowRefreshData);

    private bool ViewDocsCanBrowseNextData() => PaginalMode && !IsRefreshing;

    /// <summary>Runs the action once every row is fetched: at once when they are, else when the fetch finishes.</summary>
    private void ExecuteWhenReady(MethodInvoker action, bool fetchAll)
    {
      IDbDataTable table = EditTable;
      if (table == null || table.IsFetchFinished)
      {
        action();
        return;
      }
      // The handler is declared as null first so the lambda can refer to itself when
      // unsubscribing.
      EventHandler finished = null;
      finished = (s, e) =>
      {
        // Unsubscribing first makes the action run once per call. BeginInvoke moves it onto the UI
        // thread when a handle exists.
        table.FetchFinished -= finished;
        if (IsHandleCreated)
          BeginInvoke(action);
        else
          action();
      };
      table.FetchFinished += finished;
      // Without fetchAll the action waits for a fetch already under way to finish.
      if (fetchAll)
        RefreshData(null, false);
    }

    private void LastRow(MethodInvoker delayedAction, bool force)
    {
      if (delayedAction == null)
        return;
      // In paginal mode an unforced action runs at once, without waiting for all rows.
      if (force || !PaginalMode)
        ExecuteWhenReady(delayedAction, true);
      else
        delayedAction();
    }

    private bool FetchMoreRows()
    {
      // Returns true only when a further page was requested.
      if (EditTable == null || EditTable.IsFetchFinished)
        return false;
      FetchRows();
      return true;
    }

    private void ShowFetchedData()
    {
      pendingLayoutUpdate = false;
      GridControl.MainView.RefreshData();
    }

    private void AttachDataTable(DataTable table)
    {
      IDbDataTable dbTable = (IDbDataTable)table;
      // Removing before adding keeps a single subscription when the same table is attached again.
      // A table that is not an IDbDataTable makes the cast throw.
      dbTable.FetchFinished -= Adapter_FetchFinished;
      dbTable.FetchFinished += Adapter_FetchFinished;
    }

    private void DetachDataTableEvents()
    {
      if (EditTable != null)
      {
        EditTable.FetchFinished -= Adapter_FetchFinished;
        EditTable.RowFetched -= tableAdapter_RowFetched;
      }
    }

    private void ReleaseDataTable(DataTable table) => table.ReleaseDataTable(this);

    private void ClearTable(DataTable table) => DataTableChanged(table);

    private void ResetDataTableSchema(DataTable table)
    {
      // A null table or the current table is left alone.
      if (table != null && table != dataTable)
        DataTableChanged(table);
    }

    private void tableAdapter_RowFetched(object sender, EventArgs e)
    {
      // Counts every fetched row; this member never resets the counter.
      refreshCounter++;
    }

    private IDbConnectionExtension GetConnectionProvider() => connectionSource?.Connection;

    private bool QueryCanBeChanged() => !queryNotWrappable && gridWrapper != null;

    /// <summary>
    /// The new schema wins; the old one is used only when the new one is null.
    /// </summary>
    private DataTable ConvertSchemaWithExpressions(DataTable oldSchema, DataTable newSchema) => newSchema ?? oldSchema;

    private bool IsRefreshed() => dataTable != null && !IsRefreshing;

    private void SetPaginalMode(bool enabled) => paginalModeCommand.Enabled = enabled;

    private void SetMode() => UpdateControls();

    private void RestorePagePosition() => FocusView();

    private void ResetDataModified()
    {
      hasPendingChanges = false;
      queryModified = false;
    }

    internal void PrepareForRefresh()
    {
      // Edits are checked before the layout is saved.
      CheckChanges();
      SaveLayout();
    }

    internal void RetrievePaginalSettings(DataTable table) => ApplyPagingInfo(table);

    internal bool WaitingForExternalData { get; set; }

    internal string QueryName { get; set; }

    internal bool SuppressTechnicalColumns { get; set; }

    private bool IsTechnicalColumnHiddenSupported() => SuppressTechnicalColumns && EditTable != null;

    internal bool NavigateTo(string column, int row) => FocusCell(column, row);

    // ---- state queries ----

    private bool IsReadOnlyMode() => IsEditingLocked;

    /// <summary>
    /// Read-only is requested by the ReadOnly property or by the initial editor mode.
    /// </summary>
    private bool IsReadOnlyRequested() => ReadOnly || GetActualInitialReadOnlyState() == DataEditorInitialMode.ReadOnly;

    private bool IsEditingDisabled() => IsEditingLocked || readOnlyTableChosen;

    private bool AllowEdit() => !IsEditingDisabled() && dataTable != null && !IsRefreshing;

    private bool HasFocusedViewColumns() => GridControl.FocusedView is ColumnView view && view.Columns.Count > 0;

    /// <summary>The copy commands' state: enabled while rows are selected.</summary>
    private void OnHandlerGetStatus_OnCopyEnabled(ICommand command, ref CommandStatus status, object parameter) => command.Enabled = CopyEnabled;

    private bool CanManageSelection() => dataTable != null && GridControl.MainView.RowCount > 0;

    /// <summary>
    /// &amp;&amp; binds tighter than ||. The result is true with no edit table, or when
    /// UpdatingTable is empty and a read-only table was chosen.
    /// </summary>
    private bool IsSQLResultsetView() => EditTable == null || string.IsNullOrEmpty(EditTable.UpdatingTable) && readOnlyTableChosen;

    private bool IsTableNotEditable() => IsSQLResultsetView() || queryNotWrappable;

    private bool IsRegularTable() => !IsTableInGroupingContent();

    /// <summary>
    /// A schema without the IsReadOnly column means editable. true.Equals also treats DBNull as not
    /// read-only.
    /// </summary>
    private bool IsRowNotEditable(DataRow schemaRow) => schemaRow.Table.Columns.Contains(SchemaTableOptionalColumn.IsReadOnly) && true.Equals(schemaRow[SchemaTableOptionalColumn.IsReadOnly]);

    private bool editTableIsBroken() => EditTable == null || resultSchema == null;

    private bool IsFromFileEnabled() => AllowEdit();

    private bool IsFromQueryEnabled() => AllowEdit();

    /// <summary>
    /// The stored option is cast straight to the enum.
    /// </summary>
    private DataEditorInitialMode GetMetadataRetrievingMode() => (DataEditorInitialMode)ServiceManager.Options.GetValue("DataEditor", "InitialEditorMode");

    private bool IsIndicatorColumnVisible() => IsIndicatorNumbersVisible;

    private bool IsRowNumberColumnVisibleByDefault() => IsIndicatorNumbersVisible;

    /// <summary>
    /// Takes the visible columns and keeps those whose table column is not ReadOnly. With no edit
    /// table the visible list is empty, so EditTable is never indexed.
    /// </summary>
    private IList<int> GetEditableColumns() => GetVisibleColumns().Where(i => !(EditTable.Columns[i].ReadOnly)).ToList();

    private IList<int> GetVisibleColumns()
    {
      List<int> result = new List<int>();
      if (EditTable == null)
        return result;
      // Skips hidden columns, unbound columns and fields missing from the table. Ordinals come out
      // in grid column order.
      foreach (GridColumn column in ((ColumnView)gridControl.MainView).Columns)
        if (column.Visible && !string.IsNullOrEmpty(column.FieldName) && EditTable.Columns.Contains(column.FieldName))
          result.Add(EditTable.Columns[column.FieldName].Ordinal);
      return result;
    }

    /// <summary>
    /// UpdatingTable is preferred; TableName is used only when it is null, not when it is empty.
    /// </summary>
    private string GetBaseTableName() => EditTable?.UpdatingTable ?? EditTable?.TableName;

    /// <summary>
    /// An explicit QueryName overrides the table name.
    /// </summary>
    private string GetQueryOrTableName() => QueryName ?? GetBaseTableName();

    private KeyValuePair<string, string> GetNotGroupingContentHintContent() =>
      new KeyValuePair<string, string>(DataEditorSR.ReadOnly, DataEditorSR.WarningNoColumnNames);

    private KeyValuePair<string, string> GetDisableExpressionHintContent() =>
      new KeyValuePair<string, string>(DataEditorSR.ReadOnly, DataEditorSR.ReadOnly);

    private Image GetHintIcon() => historyLimitIcon;

    // ---- view and toolbar ----

    private void SetDefaultViews() => SwitchView(true);

    /// <summary>Binds the grid to the new table (its plain rows, or the wrapper that runs its filter and sort).</summary>
    private void ShowData(bool reuseSchema) => BindDataSource();

    private void UpdateViewOptions()
    {
      // Both settings are read with true as the default.
      LVDataGridView.OptionsView.ColumnAutoWidth = ReadSetting<bool>("AutoWidth", true);
      // Best fit needs both the bestFitNeeded flag and the setting.
      LVDataGridView.EnableBestFitColumns = bestFitNeeded && ReadSetting<bool>("BestFitColumns", true);
    }

    private void UpdateToolbarState(bool force)
    {
      // Before the handle exists, controls are updated only when forced.
      if (force || IsHandleCreated)
        UpdateControls();
    }

    private void RefreshStatusBar() => UpdateControls();

    private void UpdateIndicatorAppearance()
    {
      if (editorColumn != null)
        editorColumn.Visible = IsIndicatorColumnVisible();
    }

    private void UpdateTopPanelBackGroundColor() => infoLabel.BackColor = BackColor;

    private void UpdateReadOnlyState()
    {
      readOnlyState = readOnly;
      UpdateControls();
    }

    private void UpdateHintsState() => showHints = ReadSetting<bool>("AutoShowHints", true);

    private void UpdateEditTableCommandState() => UpdateControls();

    private void EditTableChanged() => EnableDisableExecuteButton();

    private void EnableDisableExecuteButton() => UpdateControls();

    private void UpdateFiltersVisibility(bool visible) => filterCommandsEnabled = visible;

    private void GridView_FilterBoxean() => LVDataGridView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.ShowAlways;

    private void TryHideFilterPopup() => (GridControl.FocusedView as ColumnView)?.HideEditor();

    private void UpdateLookupDataBindings() => UpdateEditable();

    private void UpdatedColumnInfoSchemaMaped() => columnsInitialized = resultSchema != null;

    private void SetCellsEditState(bool editing) => editingLocked = editing;

    private void DisableDSControls() => paginalModeCommand.Enabled = false;

    private void ActualizeDSControlStates() => paginalModeCommand.Enabled = CalcPaginalOptionsEnabled();

    private void ActualizeDSControlStatesExtended(IDbDataTable table)
    {
      ActualizeDSControlStates();
      UpdateExtendedColumns(table);
    }

    private void OnCanCopyChanged() => UpdateControls();

    private void OnShowContextMenu(Point point) => ShowPopupMenu(point);

    private void OnInvalidRowException(object sender, InvalidRowExceptionEventArgs e)
    {
      // NoAction stops the grid's own handling; the error text is then shown through the message
      // service instead.
      e.ExceptionMode = ExceptionMode.NoAction;
      isShowErrorMessage = true;
      ServiceManager.Messages.ShowError(this, e.ErrorText);
    }

    private void OnDataSourceChanged(object sender, EventArgs e) => UpdateControls();

    private void OnDataLoaded(object sender, EventArgs e) => FocusView();

    private void OnExternalFetchStarted() => UpdateControls();

    private void OnExternalFetchFinished() => UpdateControls();

    private void OnClearing() => notificatorTooltipController.HideHint();

    private void HideWaitMessage()
    {
      // The lost-focus timer is stopped along with hiding the indicator.
      LostFocusTimer.Enabled = false;
      fetchingProgressIndicator.Visible = false;
    }

    private void ShowWarningImageHint(object sender, EventArgs e) => ShowHint(true);

    private void CheckReturnBallon() => ShowHint(false);

    private void RaiseLobDataChanged() => LobDataChanged?.Invoke(this, new LobDataChangedEventArgs(false));

    private void RaiseDismiss() => Dismiss?.Invoke(this, EventArgs.Empty);

    private void ClearCaches()
    {
      // All four caches are dropped together, so none survives a table change.
      columnIndexesByName = null;
      notGroupingContent = null;
      queryColumns = null;
      foundCells = null;
    }

    private void ClearPatterOptions() => patternColumns.Clear();

    private void PopulatePatterOptions(IList<int> columns, bool readOnly, bool restore) => ApplyColumnsState(columns, readOnly, restore);

    private void AltFilterUpdateInternal() => altFilterConditions?.Clear();

    private void SetColumnFilterValues() => filterConditionsBarEditItem.Enabled = dataTable != null;

    /// <summary>
    /// Negative indexes are taken as their absolute value, e.g. -3 marks column 3.
    /// </summary>
    private void MarkProblemColumns(IList<int> columns, bool serverMode, bool restore) => ApplyColumnsState(columns.Select(Math.Abs).ToList(), serverMode, restore);

    private void CreateConstraints(IList<int> columns, bool incompleteData, bool restore) => ApplyColumnsState(columns, incompleteData, restore);

    private void InitExtendedFeatures() => filterConditionsBarEditItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;

    private void FreeEditorManager() => DisposeRepositoryItems();


    private void InitSaveDialog()
    {
      saveDialog = new SaveFileDialog();
      // Adding the dialog to components ties its disposal to the container's.
      components.Add(saveDialog);
    }

    private void TableGridWrapper_QueryChanged(object sender, QueryChangedEventArgs e) => ViewRefreshQueryChanged(sender, e);

    private void TableGridWrapper_UpdatedSchemaTableNeeded(object sender, EventArgs e) => ProceedMetadataQuery();

    private void ParentForm_Deactivate(object sender, EventArgs e) => notificatorTooltipController.HideHint();

    private void DataTableEditorControl_HandleCreated(object sender, EventArgs e) => UpdateControls();

    private void GridControl_GotFocus(object sender, EventArgs e) => OnEnter(e);

    private void CloseConnectionEventHandler(object sender, EventArgs e) => Clear(true);

    /// <summary>
    /// A row update clears the pending-changes flag.
    /// </summary>
    private void DataTableRowUpdating(object sender, RowUpdatingEventArgs e) => hasPendingChanges = false;
  }
}
