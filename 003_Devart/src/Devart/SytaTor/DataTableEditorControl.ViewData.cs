/*
 * Loads a new result table into the grid and binds it, either directly or through a grid wrapper,
 * and provides the clipboard, search, refresh, paging and export commands of the data editor.
 * ViewData is the central path: it clears errors, detaches the old wrapper, swaps dataTable,
 * reconciles resultSchema with the edit table's schema, and rebuilds the views inside BeginUpdate
 * and BeginInit. Its finally blocks then refresh lookups, column infos, control states and column
 * checks, and last bind the data source unless background filling is under way. Boolean fields
 * such as reusingSchema, bindingData, inViewData, boundToWrapper and backgroundFilling carry state
 * between these steps and the other parts of the class. Clipboard members prefer an in-place
 * editor that implements IClipboardUser and otherwise act on the focused view.
 */
using Devart.SytaTor.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Grid;
using Devart.Common;
using Devart.Shell;
using Devart.Shell.Controls;

using Devart.SytaTor.Data;
using Devart.SytaTor.DataEditor;

namespace Devart.SytaTor
{
  /// <summary>
  /// UI component for editing the data in data tables.
  /// </summary>
  public partial class DataTableEditorControl : ToolWindowControlWithToolbar,
    ILobDataProvider, ITextSearchProvider, IDataTableEditor, IDataAwarable, IErrorProvider, ICommandTarget, IClipboardUser
  {
    // The control's state that the pieces share.
    private bool bindingData, fetchFinishedWhileBinding, reusingSchema, startingExecution, cardViewIsMain, editTableChosen, boundToWrapper, readOnlyTableChosen, showingPageLengthError, setDataTableSuppressed, enterSuppressed, canManagePaginalOptions, queryNotWrappable, savedActiveFilterEnabled, aq9, keyInfoReloaded, settingUpQuery, initialModeAsked, inViewData, pageOffsetChanged, bestFitNeeded,
      lastPageReached, columnEditorsInitialized, backgroundFilling, groupedOnClient, editModeSet;
    private int totalRecordCount, savedPageOffset;
    private string filePath, chosenEditTable;
    private object savedGridTag;
    /// <summary>
    /// One schema-table row per result column, read by position through grid column handles and
    /// ordinals, so it must stay aligned with EditTable's columns for header drawing and mismatch
    /// checks to work.
    /// </summary>
    private DataTable resultSchema;
    private System.Drawing.Color disabledForeColor;
    private EventHandler tableTypeChanged;
    private readonly Dictionary<LookupConstraintInfo, List<GridColumn>> lookupColumns = new Dictionary<LookupConstraintInfo, List<GridColumn>>();

    /// <summary>
    /// Decides whether the editor opens editable or read-only. A read-only control or an empty
    /// select text always gives ReadOnly. Only the first call after initialModeAsked is cleared
    /// consults the table's own setting or can prompt; later calls return the stored global option
    /// as is.
    /// </summary>
    DataEditorInitialMode GetActualInitialReadOnlyState()
    {
      if (ReadOnly || String.IsNullOrEmpty(EditTable.SelectCommand.CommandText))
        return DataEditorInitialMode.ReadOnly;
      if (initialModeAsked)
        return (DataEditorInitialMode)ServiceManager.Options.GetValue("DataEditor", "InitialEditorMode");
      initialModeAsked = true;
      DataEditorInitialMode res;
      if (dataTable.GetInfo().InitialEditorMode.HasValue)
      {
        res = dataTable.GetInfo().InitialEditorMode.Value;
        // A per-table setting must be a concrete mode; Ask is accepted only from the global
        // option.
        if (res == DataEditorInitialMode.Ask)
          throw new NotSupportedException();
        return res;
      }
      res = (DataEditorInitialMode)ServiceManager.Options.GetValue("DataEditor", "InitialEditorMode");
      if (res == DataEditorInitialMode.Ask)
      {
        bool noMore = false;
        // Button index 0 is "make editable"; any other answer, including closing the dialog, keeps
        // the editor read-only.
        if (ServiceManager.Messages.ShowMessage(this, DataEditorSR.InitialReadOnlyStateMessage, String.Empty, String.Empty,
          new string[] { DataEditorSR.MakeEditable, DataEditorSR.KeepReadOnly }, 0, 0,
          MessageIcon.Question, StringsRes.DoNotShowMessageAgain, ref noMore) == 0)
          res = DataEditorInitialMode.EditAll;
        else
          res = DataEditorInitialMode.ReadOnly;

        // Ticking "do not show again" stores the chosen mode globally, so later lookups read it
        // instead of Ask.
        if (noMore)
        {
          ServiceManager.Options.SetValue("DataEditor", "InitialEditorMode", res);
        }
      }
      return res;
    }

    private void ResetData(object sender, ShowDataEventArgs e)
    {
      // Only the first table of the event is shown.
      ViewData(e.Tables[0]);
    }

    /// <summary>
    /// Replaces the displayed table with newDataTable. When reusingSchema is set the current schema
    /// and wrapper are kept, otherwise they are rebuilt. Errors raised while binding are traced and
    /// passed to the shell's handler instead of propagating, and the finally blocks always end the
    /// grid update and clear inViewData.
    /// </summary>
    public void ViewData(System.Data.DataTable newDataTable)
    {
      // A disposed control or one without a grid ignores the call.
      if (IsDisposed || gridControl == null)
        return;
      ServiceManager.ErrorList.RemoveErrors(this);

      ConnectionSupport = newDataTable.GetInfo().DataConnectionSupport;

      SytaTorUtils.AddReferenceToDataTable(newDataTable, this);

      if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
        edChooseEditTable.Enabled = true;

      GetBottomEditor().SetAdditionalProperties((IDbDataTable)newDataTable);
      GetBottomEditor().Reset();

      // Only a SELECT statement can be wrapped for server-side filtering and sorting; this flag
      // later forces direct binding.
      if (!reusingSchema)
        queryNotWrappable = newDataTable.GetInfo().StatementType != SqlStatementType.Select;

      inViewData = true;
      if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
        columnEditorsInitialized = false;
      keyInfoReloaded = false;
      readOnlyTableChosen = false;

      // A new schema needs a fresh wrapper, so the old one is unhooked here and recreated by
      // TryBindGridWrapper or BindDataSource.
      if (!reusingSchema && gridWrapper != null)
      {
        gridWrapper.QueryChanged -= TableGridWrapper_QueryChanged;
        gridWrapper = null;
      }

      // An open combo popup in the toolbar is closed so it does not act on the table being
      // replaced.
      ComboBoxEdit combo = barManager.ActiveEditor as ComboBoxEdit;
      if (combo != null)
        combo.CancelPopup();

      try
      {
        DisableDSControls();

        bestFitNeeded = false;
        LVDataGridView.EnableBestFitColumns = false;
        // The flag is sticky until the finally block clears it: it turns true when the grid's page
        // offset differs from the executor's and stays true otherwise.
        pageOffsetChanged = pageOffsetChanged || (sqlExecutor != null && gridControl.CurrentPageOffset != sqlExecutor.PageOffset);
        // Columns are best-fitted only when the query text differs from the previous one, so
        // refreshing the same query keeps the user's column widths.
        if (!reusingSchema && lastQueryText != ((IDbDataTable)newDataTable).SelectCommand.CommandText)
        {
          bestFitNeeded = true;
          LVDataGridView.EnableBestFitColumns = true;
        }

        lastQueryText = ((IDbDataTable)newDataTable).SelectCommand.CommandText;

        // Any running fetch and any pending edits of the old table are dropped before the table
        // reference is switched.
        AbortFetch(false);

        CancelChanges();

        System.Data.DataTable oldDataTable = dataTable;
        dataTable = newDataTable;

        if (EditTable != null)
        {
          System.Data.DataTable schemaForEdit = EditTable.GetInfo().Schema;
          if (reusingSchema)
          {
            // When the schema is reused, expression columns are merged into the previous result
            // schema; if the merge yields the edit schema itself, the columns are best-fitted
            // again.
            resultSchema = ConvertSchemaWithExpressions(resultSchema, schemaForEdit);
            if (!bestFitNeeded && (resultSchema == schemaForEdit))
              bestFitNeeded = true;
          }
          else
          {
            // For a new schema the edit table's schema is adopted; the comparison decides whether
            // to best-fit.
            if (!bestFitNeeded && (schemaForEdit == ConvertSchemaWithExpressions(resultSchema, schemaForEdit)))
              bestFitNeeded = true;
            resultSchema = schemaForEdit;
          }
        }

        savedGridTag = gridControl.Tag;
        if (!reusingSchema)
          lastPageReached = false;
        // In paginal mode a page shorter than pageLength means the end was reached; for example 37
        // rows with pageLength 100 sets the flag, and the OR keeps an earlier true while the
        // schema is reused.
        lastPageReached |= paginalMode && EditTable.Rows.Count < pageLength;
        // bindingData stays true until the inner finally block, marking that grid events fire
        // during rebinding.
        bindingData = true;
        gridControl.BeginUpdate();

        try
        {
          try
          {
            IDbDataTable itable = newDataTable as IDbDataTable;
            // The new table's fetch and row-update events are hooked here.
            itable.FetchFinished += Adapter_FetchFinished;
            itable.RowUpdating += rowUpdatingHandler;

            object temp = ((System.ComponentModel.IListSource)newDataTable).GetList()[200];

            if (sqlExecutor != null)
            {
              // The grid's offset is taken from the executor so row numbering matches the fetched
              // page.
              gridControl.CurrentPageOffset = sqlExecutor.PageOffset;
            }

            gridControl.BeginInit();
            try
            {
              // The old table is handed over for schema cleanup before views are rebuilt, and the
              // local reference is then dropped.
              ResetDataTableSchema(oldDataTable);
              oldDataTable = null;

              SetDefaultViews();
              UpdateViewOptions();

              ShowData(false);
            }
            finally
            {
              gridControl.EndInit();
            }

            this.GridControl.ForceInitialize();
            // If forcing initialization produced no columns, the views are refreshed to make the
            // grid build them from the data source.
            if (((ColumnView)gridControl.MainView).Columns.Count == 0)
            {
              gridControl.ForceRefreshViews();
            }

            UpdateTopPanelBackGroundColor();

            if (gridControl.MainView == LVDataGridView)
              UpdateDataGridViewFont();
          }
          finally
          {
            pageOffsetChanged = false;
            UpdateLookupDataBindings();

            // Column infos are read before bindingData is cleared and stored after the checks, so
            // savedColumnInfos holds the layout of this binding.
            Devart.Shell.Controls.ColumnInfo[] curCols = GetColumnInfos();
            bindingData = false;

            if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
              ActualizeDSControlStatesExtended(EditTable);
            else
              ActualizeDSControlStates();

            // Run after control states are updated, since column checks need EditTable and the
            // views in their new state.
            CheckColumnNames();
            UpdatedColumnInfoSchemaMaped();

            savedColumnInfos = curCols;
          }
        }
        catch (Exception ex)
        {
          Devart.Shell.Common.Tracer.WriteException(ex);
          ServiceManager.HandleException(this, ex);
        }
      }
      finally
      {
        gridControl.EndUpdate();
        try
        {
          // Column filter values are applied after EndUpdate, once the grid holds its new columns.
          if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
            SetColumnFilterValues();
        }
        finally
        {
          inViewData = false;
          UpdateControls();

          UpdateIndicatorAppearance();
        }

        // During background filling binding is postponed and only the progress indicator's tag is
        // cleared; otherwise the wrapper is tried first and the table is bound directly only when
        // the query cannot be wrapped or no wrapper applies.
        if (!backgroundFilling)
        {
          if (queryNotWrappable || !TryBindGridWrapper(reusingSchema))
            ActivateDataSource();

          ResetDataModified();
          SetCellsEditState(false);

          ((ColumnView)gridControl.MainView).LayoutChanged();
        }
        else
        {
          fetchingProgressIndicator.Tag = null;
        }
      }
    }

    void UpdateDataGridViewFont()
    {
      if (this.EditTable == null)
        return;

      // The header row height is recomputed from the view's current font, and only when an edit
      // table exists.
      LVDataGridView.ColumnPanelRowHeight = DataViewEditorHelper.CalcMinColumnRowHeight(LVDataGridView, -1, 2);
    }

    /// <summary>
    /// Replaces the indicator caption of a column with its field name plus the provider type string
    /// from the schema row at the column's handle; negative handles are skipped. A handle outside
    /// resultSchema is rethrown with diagnostic details.
    /// </summary>
    void viewDataGridView_CustomDrawRowIndicator(object sender, RowIndicatorCaptionEventArgs e)
    {
      try
      {
        if (e.GetColumn() != null && e.GetColumn().ColumnHandle > -1)
        {
          DataRow columnRow = resultSchema.Rows[e.GetColumn().ColumnHandle];
          e.SetCaption(DataViewEditorHelper.AddTypeStringToColumnHeader(columnRow, ConnectionSupport.Provider, e.GetColumn().FieldName));
        }
      }
      catch (System.IndexOutOfRangeException)
      {
        ThrowColumnNotFoundInSchema(e.GetColumn());
      }
    }

    /// <summary>
    /// Adds the provider type string to each column header caption, looking up resultSchema by
    /// column handle. On a handle outside the schema, the schema XML is traced and a new exception
    /// naming the column's caption, handle and field name is thrown.
    /// </summary>
    void tablesDataGridView_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
    {
      try
      {
        if (e.Column != null && e.Column.ColumnHandle > -1)
        {
          DataRow columnRow = resultSchema.Rows[e.Column.ColumnHandle];
          e.Info.Caption = DataViewEditorHelper.AddTypeStringToColumnHeader(columnRow, ConnectionSupport.Provider, e.Column.FieldName);
        }
      }
      catch (System.IndexOutOfRangeException)
      {
        StringBuilder schemaText = new StringBuilder();
        resultSchema.WriteXml(new StringWriter(schemaText));
        Devart.Shell.Common.Tracer.WriteErrorLine(schemaText.ToString());

        throw new System.IndexOutOfRangeException(String.Format("Column {0}, Handle {1}, FieldName {2} not found in schema",
          e.Column.Caption, e.Column.ColumnHandle, e.Column.FieldName));
      }
    }

    /// <summary>
    /// Always throws; the message lists the column's identity, the edit table's XML schema and the
    /// resultSchema rows, so the mismatch can be diagnosed from the trace.
    /// </summary>
    void ThrowColumnNotFoundInSchema(GridColumn column)
    {
      StringWriter writer = new StringWriter();
      writer.WriteLine(String.Format("Column {0}, Handle {1}, FieldName {2} not found in schema",
        column.Caption, column.ColumnHandle, column.FieldName));
      writer.WriteLine("Dataset schema: ");
      ((System.Data.DataTable)EditTable).WriteXmlSchema(writer);
      writer.WriteLine("schemaTable:");
      resultSchema.WriteXml(writer);
      throw new System.IndexOutOfRangeException(writer.ToString());
    }

    /// <summary>
    /// Puts the selected column names on the clipboard as one comma-separated Unicode string, e.g.
    /// columns Id and Name give "Id, Name". With withTypes each name is followed by a space and its
    /// provider type string, found via the column's ordinal in EditTable into resultSchema.
    /// </summary>
    void CopySelectedColumnNames(bool withTypes)
    {
      StringBuilder names = new StringBuilder();
      IProviderTypesMap typesMap = ServiceManager.GetContainer(ConnectionSupport.Provider).Resolve<IProviderTypesMap>();
      // The column whose Name equals this fixed identifier string is left out of the list.
      foreach (GridColumn column in GetSelectedColumns(ActiveView).Where(s => s.Name != "{17ECA200-FCD7-4e61-8082-C85F16EDCB60}"))
      {
        names.Append(names.Length > 0 ? ", " : "").Append(column.FieldName);
        if (withTypes)
        {
          DataRow columnRow = resultSchema.Rows[EditTable.Columns[column.FieldName].Ordinal];
          IDbColumnType columnType = typesMap.TypeToColumnType(columnRow);
          names.Append(" ").Append(columnType.GetTypeString());
        }
      }
      Clipboard.SetText(names.ToString(), TextDataFormat.UnicodeText);
    }

    /// <summary>
    /// Finishes binding: the schema-reuse flag is cleared and a wrapper that has a table is
    /// activated. A pending MoveLast is reset to None before the move, so it runs once; otherwise
    /// controls are updated and the page position is restored if a fetch finished during binding.
    /// </summary>
    void ActivateDataSource()
    {
      reusingSchema = false;
      if (gridWrapper != null && gridWrapper.DataTable != null)
        gridWrapper.Active = true;

      if (operationMode == DataEditorOperationMode.MoveLast)
      {
        operationMode = DataEditorOperationMode.None;
        ((ColumnView)GridControl.MainView).MoveLast();
      }
      else
      {
        UpdateControls();
        if (paginalMode && fetchFinishedWhileBinding)
          RestorePagePosition();
      }

      // BeginInvoke needs a window handle, so the status bar refresh is only posted once the
      // handle exists.
      if (IsHandleCreated)
        BeginInvoke(new Action(RefreshStatusBar));
    }

    /// <summary>
    /// Binds the grid through a DataTableGridWrapper when data is still being fetched (server mode)
    /// and the wrapper can be used or is required, or when it was already bound to one. Client-side
    /// grouping always disables the wrapper. Returns false when nothing was bound, so the caller
    /// binds directly.
    /// </summary>
    bool TryBindGridWrapper(bool reuseSchema)
    {
      if (groupedOnClient)
        return false;
      bool serverMode = !IsAllDataFetched;
      bool useWrapper = (serverMode || boundToWrapper) && CanUseGridWrapper();
      bool needWrapper = serverMode && RequiresGridWrapper();
      if (useWrapper | needWrapper)
      {
        boundToWrapper = true;
        if (gridWrapper == null)
        {
          gridWrapper = CreateTableGridWrapper((IDbDataTable)dataTable);
          gridWrapper.ConnectionSupport = ConnectionSupport;
          gridWrapper.QueryChanged += TableGridWrapper_QueryChanged;
        }
        else
        {
          gridWrapper.DataTable = (IDbDataTable)dataTable;
        }
        // The data source is set to null before it is assigned again, so the grid rebinds even
        // when the same wrapper instance is set.
        gridControl.DataSource = null;
        if (!reuseSchema)
        {
          // With a new schema the wrapper is first applied with empty arguments before activation;
          // a reused schema keeps the wrapper's current state.
          gridWrapper.Apply(null, null, 0, null, null);
          gridWrapper.Active = true;
        }
        gridControl.DataSource = gridWrapper;
        gridWrapper.Active = true;
        reusingSchema = false;
        return true;
      }
      return false;
    }

    public void RefreshData()
    {
      // The three refresh entry points differ only in the query text and the flag they pass to
      // RefreshDataCore; the empty string is passed when no refresh query is given.
      RefreshDataCore("", true);
    }

    public void StartRefreshData()
    {
      RefreshDataCore("", false);
    }

    public void StartRefreshData(string refreshQuery)
    {
      RefreshDataCore(refreshQuery, false);
    }

    public void SelectAll()
    {
      gridControl.SelectAll();
    }

    /// <summary>
    /// Focuses the cell at an absolute row index across pages. Example: PageLength 100, offset 0, a
    /// full page and rowIndex 250 set the offset to 250/100*100 = 200, start a refresh and focus
    /// handle 50. Returns false when the row lies beyond a short last page, or beyond the loaded
    /// rows outside paginal mode.
    /// </summary>
    internal bool FocusCell(string fieldName, int rowIndex)
    {
      ColumnView view = gridControl.MainView as ColumnView;
      // && binds tighter than ||, so the second part applies only in paginal mode.
      if (view == null || paginalMode && view.RowCount < PageLength && gridControl.CurrentPageOffset + view.RowCount <= rowIndex)
        return false;

      view.ClearSelection();
      if (gridControl.CurrentPageOffset + view.RowCount <= rowIndex)
      {
        if (paginalMode)
        {
          if (view.RowCount < PageLength)
            return false;
          gridControl.CurrentPageOffset = rowIndex / PageLength * PageLength;
          StartRefreshData();
        }
        else
          return false;
      }
      else if (paginalMode && gridControl.CurrentPageOffset > rowIndex)
      {
        // Rows before the current page move the offset back to the page holding rowIndex.
        gridControl.CurrentPageOffset = rowIndex / PageLength * PageLength;
        StartRefreshData();
      }

      view.FocusedColumn = view.Columns.ColumnByFieldName(fieldName);
      view.FocusedRowHandle = view.GetRowHandle(rowIndex - gridControl.CurrentPageOffset);
      view.ClearSelection();
      view.SelectRow(view.FocusedRowHandle);
      return true;
    }

    /// <summary>
    /// Overridable factory; each wrapper it creates is subscribed to UpdatedSchemaTableNeeded,
    /// while QueryChanged is hooked by the callers.
    /// </summary>
    protected virtual DataTableGridWrapper CreateTableGridWrapper(IDbDataTable table)
    {
      DataTableGridWrapper wrapper = new DataTableGridWrapper(table);
      wrapper.UpdatedSchemaTableNeeded += TableGridWrapper_UpdatedSchemaTableNeeded;
      return wrapper;
    }

    /// <summary>
    /// Binds the table directly when all data is fetched with no active filter or sorting, or
    /// whenever the query cannot be wrapped or is grouped on the client; otherwise it binds through
    /// the wrapper. An active wrapper already bound to the same table is deactivated during the
    /// assignment and reactivated in finally, even if the assignment throws.
    /// </summary>
    void BindDataSource(System.Data.DataTable table)
    {
      IDbDataTable dbTable = table as IDbDataTable;
      gridControl.BindingContext = new BindingContext();
      if (IsAllDataFetched && !HasActiveFilter && !HasSorting || (queryNotWrappable || groupedOnClient))
      {
        boundToWrapper = false;
        gridControl.DataSource = table;
        return;
      }

      bool reactivate = boundToWrapper && gridWrapper != null && gridWrapper.DataTable == dbTable && gridWrapper.Active;
      boundToWrapper = true;
      if (gridWrapper == null)
      {
        gridWrapper = CreateTableGridWrapper(dbTable);
        gridWrapper.QueryChanged += TableGridWrapper_QueryChanged;
      }
      else
      {
        gridWrapper.DataTable = dbTable;
      }
      gridWrapper.ConnectionSupport = ConnectionSupport;
      if (reactivate)
        gridWrapper.Active = false;
      try
      {
        gridControl.DataSource = gridWrapper;
      }
      finally
      {
        if (reactivate)
          gridWrapper.Active = true;
      }
    }

    /// <summary>
    /// Checks result column names against the schema. With mismatches, a warning is shown in server
    /// mode, and with the extended editor the columns are marked and the method stops. Without
    /// mismatches, columns whose CanServerSort property is false lose sorting and grouping when
    /// data goes through the server or a wrapper.
    /// </summary>
    void CheckColumnNames()
    {
      IList<int> mismatchedColumns = GetMismatchedColumns();
      bool serverMode = !IsAllDataFetched;
      if (mismatchedColumns.Count > 0)
      {
        if (serverMode && sqlExecutor.ErrorProvider != null)
          ShowWarning(DataEditorSR.WarningNoColumnNames);
        if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
        {
          MarkProblemColumns(mismatchedColumns, serverMode, false);
          return;
        }
      }
      else if (serverMode || gridWrapper != null)
      {
        ColumnView view = GridControl.MainView as ColumnView;
        GridColumn column;
        foreach (DataColumn dataColumn in EditTable.Columns)
        {
          if (dataColumn.ExtendedProperties.Contains("CanServerSort") && !(bool)dataColumn.ExtendedProperties["CanServerSort"])
          {
            if ((column = view.Columns.ColumnByFieldName(dataColumn.ColumnName)) != null)
              column.OptionsColumn.AllowSort = column.OptionsColumn.AllowGroup = DefaultBoolean.False;
          }
        }
      }
    }

    void OnViewStateChanged(object sender, EventArgs e)
    {
      UpdateControls();
    }

    /// <summary>
    /// The focused card's caption is painted with the view's focused-card caption appearance.
    /// </summary>
    void viewDataGridView_CustomDrawCardCaption(object sender, CardCaptionCustomDrawEventArgs e)
    {
      CardView cardView = sender as CardView;
      bool isFocusedCard = e.RowHandle == cardView.FocusedRowHandle;
      DevExpress.XtraGrid.Views.Card.ViewInfo.CardInfo cardInfor = (DevExpress.XtraGrid.Views.Card.ViewInfo.CardInfo)e.CardInfo;
      if (isFocusedCard && cardInfor.CaptionInfo.PaintAppearance != null)
        cardInfor.CaptionInfo.PaintAppearance.Assign(cardView.PaintAppearance.FocusedCardCaption);
    }

    /// <summary>
    /// The info label always follows the row font; for the DataEditor group the indicator setting
    /// is reread and the editor column is kept first with its visibility recomputed.
    /// </summary>
    private void OptionsChanged(object sender, OptionsChangedEventArgs e)
    {
      infoLabel.Font = LVDataGridView.Appearance.Row.Font;
      if (e.OptionGroupId == "DataEditor")
      {
        showNumbersInIndicator = ReadSetting<bool>("ShowNumbersInIndicator", false);
        if (editorColumn != null)
        {
          editorColumn.VisibleIndex = 0;
          editorColumn.Visible = IsIndicatorColumnVisible();
        }

        UpdateIndicatorAppearance();
      }
    }

    void actionStopFetch_ExecuteSimple(object sender, EventArgs e)
    {
      AbortFetch(true);
    }

    #region ITextSearchProvider Members

    /// <summary>
    /// The control exposes a single search target, the grid, with no next target to chain to.
    /// </summary>
    public int ItemCount { get { return 1; } }

    public ITextSearchProvider NextTarget
    {
      get { return null; }
    }

    public virtual ITextSearchProvider SearchTarget
    {
      get { return gridControl; }
    }

    #endregion

    #region IClipboardUser Members
    internal bool CopyWithHeaderEnabled
    {
      get { return CopyEnabled; }
    }

    /// <summary>
    /// Copying needs a focused column view with at least one selected row.
    /// </summary>
    private bool CopyEnabled
    {
      get
      {
        ColumnView dataView = gridControl.FocusedView as ColumnView;
        return dataView != null && dataView.SelectedRowsCount > 0;
      }
    }

    public void CopyWithHeader()
    {
      ICopyWithHeader view = gridControl.FocusedView as ICopyWithHeader;
      if (view != null)
        view.CopyWithHeader();
    }

    /// <summary>
    /// An in-place editor implementing IClipboardUser decides first; otherwise the focused view's
    /// selection does.
    /// </summary>
    public bool CanCopy
    {
      get
      {
        IClipboardUser intf = GridControl.MainView.ActiveEditor as IClipboardUser;
        if (intf != null)
          return intf.CanCopy;
        else
          return CopyEnabled;
      }
    }

    public bool CanCut
    {
      get
      {
        IClipboardUser intf = GridControl.MainView.ActiveEditor as IClipboardUser;
        if (intf != null)
          return intf.CanCut;
        else
          return CanCopy && this.gridControl.FocusedView.ActiveEditor != null;
      }
    }

    public bool CanPaste
    {
      get
      {
        IClipboardUser intf = GridControl.MainView.ActiveEditor as IClipboardUser;
        if (intf != null)
          return intf.CanPaste;
        else
          return this.gridControl.FocusedView is DataGridView && PasteEnabled;
      }
    }

    /// <summary>
    /// Copies in three ways: through an editor implementing IClipboardUser, by sending a Windows
    /// message to the window with keyboard focus for any other active editor, or by copying the
    /// focused view's selection.
    /// </summary>
    public void Copy()
    {
      IClipboardUser intf = GridControl.MainView.ActiveEditor as IClipboardUser;
      if (intf != null)
      {
        intf.Copy();
      }
      else if (GridControl.MainView.ActiveEditor != null)
      {
        // The message goes to the window with keyboard focus, so the active editor's own window
        // performs the copy.
        UnsafeNativeMethods.SendMessage(UnsafeNativeMethods.GetFocus(), 0x0301, 0, 0);
      }
      else
      {
        ColumnView dataView = gridControl.FocusedView as ColumnView;
        if (dataView == null)
          return;
        dataView.CopyToClipboard();
      }
    }

    /// <summary>
    /// Same three-way dispatch as Copy; outside an editor only a DataGridView cuts.
    /// </summary>
    public void Cut()
    {
      IClipboardUser intf = GridControl.MainView.ActiveEditor as IClipboardUser;
      if (intf != null)
      {
        intf.Cut();
      }
      else if (GridControl.MainView.ActiveEditor != null)
      {
        UnsafeNativeMethods.SendMessage(UnsafeNativeMethods.GetFocus(), 0x0300, 0, 0);
      }
      else
      {
        DataGridView dataView = gridControl.FocusedView as DataGridView;
        if (dataView != null)
          dataView.Cut();
      }
    }

    /// <summary>
    /// Same three-way dispatch as Copy; outside an editor only a DataGridView pastes.
    /// </summary>
    public void Paste()
    {
      IClipboardUser intf = GridControl.MainView.ActiveEditor as IClipboardUser;
      if (intf != null)
      {
        intf.Paste();
      }
      else if (GridControl.MainView.ActiveEditor != null)
      {
        UnsafeNativeMethods.SendMessage(UnsafeNativeMethods.GetFocus(), 0x0302, 0, 0);
      }
      else
      {
        DataGridView dataView = gridControl.FocusedView as DataGridView;
        if (dataView != null)
          dataView.Paste();
      }
    }

    /// <summary>
    /// The paste is deferred through ExecuteWhenReady; the view is captured now, so it runs against
    /// the view focused at call time.
    /// </summary>
    public void PasteAsNew()
    {
      DataGridView currView = gridControl.FocusedView as DataGridView;
      if (currView != null)
      {
        ExecuteWhenReady(delegate
        {
          currView.PasteAsNew();
        }, true);
      }
    }
    #endregion

    #region Data commands
    /// <summary>
    /// False without an executor or while refreshing; otherwise it requires connection support, a
    /// table, and a select command with text that is not a stored procedure, on a table whose info
    /// allows refreshing.
    /// </summary>
    private bool IsRefreshDataAvailable
    {
      get
      {
        if (sqlExecutor == null)
          return false;
        if (IsRefreshing)
          return false;
        bool canRefreshData = connectionSupport != null && dataTable != null;
        if (canRefreshData)
        {
          System.Data.IDbCommand cmd = this.SelectCommand;
          canRefreshData = cmd != null && !String.IsNullOrEmpty(cmd.CommandText) && cmd.CommandType != CommandType.StoredProcedure && dataTable.GetInfo().CanRefreshData;
        }
        return canRefreshData;
      }
    }

    /// <summary>
    /// A null dataTable makes this throw, so callers check dataTable first, as
    /// IsRefreshDataAvailable does.
    /// </summary>
    System.Data.IDbCommand SelectCommand
    {
      get { return ((IDbDataTable)dataTable).SelectCommand; }
    }

    /// <summary>
    /// Background filling can always be stopped; otherwise stopping needs a running refresh without
    /// an earlier cancel request, so the command turns off after one stop.
    /// </summary>
    public bool CanStopRefreshData
    {
      get
      {
        if (backgroundFilling)
          return true;
        else
          return (IsRefreshing && sqlExecutor != null && !sqlExecutor.CancelRequested);
      }
    }

    public bool CanSelectAll
    {
      get
      {
        return gridControl.CanSelectAll;
      }
    }

    public bool CanManagePaginalOptions
    {
      get { return canManagePaginalOptions; }
      set { canManagePaginalOptions = value; }
    }

    /// <summary>
    /// With no table yet the options are enabled, so paging can be set before the first query runs.
    /// </summary>
    internal bool CalcPaginalOptionsEnabled()
    {
      if (!CanManagePaginalOptions)
        return false;
      if (dataTable == null)
        return true;
      System.Data.IDbCommand selectCommand = SelectCommand;
      return IsRefreshDataAvailable && this.SelectCommand != null;
    }

    /// <summary>
    /// Pasting needs an editable, selected cell whose focused column in the current base view, card
    /// or grid, allows editing.
    /// </summary>
    internal bool PasteEnabled
    {
      get
      {
        bool res = !IsReadOnlyMode() && HasSelection();

        if (res)
        {
          ColumnView baseView = CardViewMode ? CVDataGridView : LVDataGridView;
          return baseView.FocusedColumn != null && baseView.FocusedColumn.OptionsColumn.AllowEdit;
        }
        return res;
      }
    }

    /// <summary>
    /// Exporting visible data needs a main view with at least one row and no refresh in progress.
    /// </summary>
    bool CalcWhatYouSeeExportEnabled()
    {
      return !IsRefreshing
        && gridControl != null
        && gridControl.MainView != null
        && gridControl.MainView.RowCount > 0;
    }

    /// <summary>
    /// Exports the data of the view chosen for export after cancelling pending edits. Without an
    /// edit table the table is taken from the view's DataView. When fetching is still running in
    /// non-paginal mode, the export is recorded as the pending operation and the method returns.
    /// </summary>
    public void ExportData()
    {
      CancelChanges();
      ColumnView view = gridControl.GetViewToExport();
      IDbDataTable dt = this.EditTable;
      if (!PaginalMode)
      {
        if (dt != null)
        {
          if (!dt.IsFetchFinished)
          {
            int[] list = null;
            GridCell[] cells = null;
            if (view == LVDataGridView)
            {
              cells = LVDataGridView.GetSelectedCells();
            }
            else
            {
              list = view.GetSelectedRows();
            }
            operationMode = DataEditorOperationMode.ExportData;
            ExecuteWhenReady(
              delegate
              {
              }
                , true);
            return;
          }
        }
        else if (view.DataSource is System.Data.DataView)
          dt = (view.DataSource as System.Data.DataView).Table as IDbDataTable;
      }
      // A filter hiding rows makes a clone holding only the visible rows; e.g. 1000 rows filtered
      // to 12 export 12. If the clone is not an IDbDataTable, the full table is exported.
      if (!view.ActiveFilter.IsEmpty && (view.RowCount != dt.Rows.Count))
      {
        IDbDataTable ndt = dt.Clone() as IDbDataTable;
        if (ndt != null)
        {
          for (int i = 0; i < view.RowCount; i++)
          {
            int row = view.GetVisibleRowHandle(i);
            ndt.Rows.Add(view.GetDataRow(row).ItemArray);
          }
          ExportData(ndt, view);
          return;
        }
      }
      ExportData(dt, view);
    }

    /// <summary>
    /// Lists problem columns by position: i for an empty, non-hidden schema name, and -i for a
    /// schema name that differs from EditTable's column at the same ordinal; e.g. column 3 named
    /// differently gives -3.
    /// </summary>
    IList<int> GetMismatchedColumns()
    {
      DataEditorTableAdapter.LogImplementWithRender(EditTable, resultSchema);
      List<int> result = new List<int>();
      System.Data.DataTable table = (System.Data.DataTable)EditTable;
      if (table != null && resultSchema != null)
      {
        for (int i = 0; i < resultSchema.Rows.Count; i++)
        {
          if (String.IsNullOrEmpty((string)resultSchema.Rows[i][SchemaTableColumn.ColumnName])
            && !SytaTorUtils.SafeGetSchemaValue<bool>(resultSchema, i, SchemaTableOptionalColumn.IsHidden, false))
            result.Add(i);
          else if ((string)resultSchema.Rows[i][SchemaTableColumn.ColumnName] != table.Columns[i].ColumnName)
            result.Add(-i);
        }
      }
      return result;
    }

    void ExportData(IDbDataTable table, ColumnView view)
    {
      CreateExportWizard(table, view).Execute();
    }

    /// <summary>
    /// Builds the export wizard with the table name split from the schema: part 0 is the table,
    /// part 1 the schema and an optional part 2 the database. Each part is quoted by the provider's
    /// name converter and joined outward, table inside schema inside database; without schema info
    /// the table name is used alone.
    /// </summary>
    IWizard CreateExportWizard(IDbDataTable table, ColumnView view)
    {
      string tableName;
      string schemaName = null;
      string databaseName = null;
      if (table.GetInfo().Schema != null)
      {
        string[] nameParts = DataViewControl.ExtractTableName(table.GetInfo().Schema);
        if (nameParts.Length > 2)
          databaseName = nameParts[2];
        tableName = nameParts[0];
        schemaName = nameParts[1];
      }
      else
      {
        tableName = table.TableName;
      }

      ISchemaObjectNameConverter converter = ServiceManager.GetContainer(ConnectionSupport.Provider).Resolve<ISchemaObjectNameConverter>();
      string sqlTableName = converter.Validate(tableName, ValidateOptions.QuoteIdentifier | ValidateOptions.IgnoreCase);
      if (!String.IsNullOrEmpty(schemaName))
        sqlTableName = converter.Build(new string[] { converter.Validate(schemaName, ValidateOptions.QuoteIdentifier | ValidateOptions.IgnoreCase), sqlTableName });
      if (!String.IsNullOrEmpty(databaseName))
        sqlTableName = converter.Build(new string[] { converter.Validate(databaseName, ValidateOptions.QuoteIdentifier | ValidateOptions.IgnoreCase), sqlTableName });

      IWizard wizard = ServiceManager.GetContainer(ConnectionSupport.Provider).Resolve<IWizard>("DataExportWizard");
            wizard.SetProperty("ConnectionSupport", ConnectionSupport);
            wizard.SetProperty("WizardPropertyTableName", tableName);
            wizard.SetProperty("WizardPropertyDataSource", table);
            wizard.SetProperty("WizardPropertySqlTableName", sqlTableName);
            wizard.SetProperty("WizardPropertyGridView", view);
      return wizard;
    }
    #endregion
  }
}
