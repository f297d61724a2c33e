/*
 * Handles the data grid editor's export and script generation from the current selection, page
 * navigation over a paged query result, and saving and restoring the grid layout between data
 * reloads. Export and script generation both go through GetSelectedInfoFromView, which turns the
 * selected grid columns into schema rows plus row values. The page commands move
 * gridControl.CurrentPageOffset and then call StartRefreshData; lastPageReached and
 * totalRecordCount hold paging state between the Can/Move pairs. SaveLayout records column, filter
 * and focus state into fields that RestoreLayout and ApplyLayout later read back, so SaveLayout
 * must run before a reload for the restore to have anything to apply.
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
using Devart.Common;
using Devart.SytaTor.Data;
using Devart.SytaTor.DataExport;
using Devart.Shell;
using Devart.Shell.Controls;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Grid;
using Wintellect.PowerCollections;
using ColumnInfo = Devart.Shell.Controls.ColumnInfo;

namespace Devart.SytaTor
{
	public partial class DataTableEditorControl : ToolWindowControlWithToolbar, ILobDataProvider, ITextSearchProvider, IDataTableEditor, IDataAwarable, IErrorProvider, ICommandTarget, IClipboardUser
	{
        /// <summary>
        /// Export only carries the selected columns: the schema rows of the selected columns are
        /// copied into an empty clone of resultSchema and passed to CreateMapping, while Rows lists
        /// the selected grid rows as data source indexes. The export is written into a string,
        /// which then goes either to a file or to the clipboard, and the format is reported to
        /// analytics.
        /// </summary>
        private void ExportSelectedRows(FileFormats format, bool saveToFile = false)
        {
            // withUnique is false here, so no unselected key columns are added; only the schema
            // rows (Item1) are used, not the values.
            DataRow[] item = GetSelectedInfoFromView((DataTable)EditTable, ActiveView, resultSchema, false).Item1;
            List<int> list = ActiveView.GetSelectedRows().Select(GetDataSourceRowIndex).ToList();
            Export export = new Export(ServiceManager.GetContainer(ConnectionSupport.Provider));
            export.ConnectionSupport = ConnectionSupport;
            export.GeneralOptions.Rows = list;
            export.GeneralOptions.ExportRecordCount = list.Count;
            export.ExportFormat = format;
            // The wrapper pairs the table's DefaultView with the active view, so row indexes in
            // Rows are read against what the grid shows.
            export.SetDataSource(new DataViewListWrapper(((DataTable)EditTable).DefaultView, ActiveView), true);
            DataTable dataTable = resultSchema.Clone();
            DataRow[] array = item;
            foreach (DataRow row in array)
            {
                dataTable.LoadDataRow(row.ItemArray, fAcceptChanges: true);
            }
            export.CreateMapping(dataTable);
            StringBuilder stringBuilder = new StringBuilder();
            export.DestinationWriter = new StringWriter(stringBuilder);
            export.Execute(null);
            if (saveToFile)
            {
                SytaTorUtils.SaveToFile(stringBuilder.ToString(), format, this, null);
            }
            else
            {
                // NUL characters in the exported text are turned into spaces before it is copied
                // as clipboard text.
                stringBuilder.Replace("\0", " ");
                Clipboard.SetText(stringBuilder.ToString());
            }
            ServiceManager.Analytics.TrackFeature("DataViewer.Export." + format);
        }

        /// <summary>
        /// Builds an SQL script from the selected cells of the list view for one of six command
        /// names, then sends it to a new query document, a file or the clipboard. An unmatched
        /// command name leaves the script null.
        /// </summary>
        private void GenerateSourceCode(string command, SourceCodeGenerator.CodeDestination target)
        {
            // A failed guard is rethrown as a NullReferenceException whose message names the
            // active document and window, with the guard's exception kept as the inner exception.
            try
            {
                Guard.ArgumentNotNull(connectionSupport, "connectionSupport");
                Guard.ArgumentNotNull(EditTable, "EditTable");
            }
            catch (Exception ex)
            {
                throw new NullReferenceException("ActiveDocument - " + ServiceManager.Documents.ActiveDocument.Moniker + ", ActiveWindow - " + ServiceManager.Windows.ActiveWindow.Caption, ex);
            }
            IIocContainer container = ServiceManager.GetContainer(connectionSupport.Provider);
            // Asks for key information to be loaded later, then ShowHint(true) runs before the schema is
            // read for the script.
            EditTable.ExtendedProperties["GetKeyInfoLater"] = true;
            ShowHint(true);
            string script = null;
            (DataRow[] schemaColumns, IEnumerable<object[]> values, IEnumerable<int> uniqueIndexes) = GetSelectedInfoFromView((DataTable)EditTable, LVDataGridView, resultSchema, command == "GenerateAsUpdate");
            // The generator is resolved from the provider's container with the server information,
            // and only inside the matching case.
            Func<IDataViewScriptGenerator> createGenerator = () => container.Resolve<IDataViewScriptGenerator>(new object[] { connectionSupport.ServerInformation });
            switch (command)
            {
            case "GenerateAsWhereIn":
                script = createGenerator().ScriptAsWhereIn(schemaColumns, values);
                break;
            case "GenerateAsWhereAndOr":
                script = createGenerator().ScriptAsWhereAndOr(schemaColumns, values);
                break;
            case "GenerateAsInsertTmpTable":
                script = createGenerator().ScriptAsInsertTmpTable(schemaColumns, values);
                break;
            case "GenerateAsInsert":
                script = createGenerator().ScriptAsInsert(schemaColumns, values);
                break;
            case "GenerateAsBulkInsert":
                script = createGenerator().ScriptAsBulkInsert(schemaColumns, values);
                break;
            case "GenerateAsUpdate":
                script = createGenerator().ScriptAsUpdate(schemaColumns, values, uniqueIndexes);
                break;
            }
            switch (target)
            {
            case SourceCodeGenerator.CodeDestination.Query:
            {
                // A new SQL document is created with a generated moniker, bound to this editor's
                // connection, filled with the script and opened in its own window.
                string moniker = DocumentUtils.GenerateSqlMoniker(string.Empty, "Code");
                ISqlDocument document = (ISqlDocument)ServiceManager.Documents.CreateDocument(moniker, "Code", Guid.Empty, true, null, null, null);
                ((IConnectable)document).ConnectionSupport = ConnectionSupport;
                document.Sql = script;
                ServiceManager.Windows.CreateDocumentWindow(document);
                break;
            }
            case SourceCodeGenerator.CodeDestination.File:
                SytaTorUtils.SaveToFile(script, FileFormats.Sql, this, null);
                break;
            case SourceCodeGenerator.CodeDestination.Clipboard:
                Clipboard.SetText(script);
                break;
            }
            ServiceManager.Analytics.TrackFeature("DataViewer." + command + "." + target);
        }

        /// <summary>
        /// Returns the columns to treat as selected: for a CustomCardView every column whose
        /// ColumnHandle is not -1, for a DataGridView its own selected columns, and null for any
        /// other view type.
        /// </summary>
        public static List<GridColumn> GetSelectedColumns(ColumnView view)
        {

            if (view is CustomCardView)
            {
                return view.Columns.Where((GridColumn column) => column.ColumnHandle != -1).ToList();
            }
            if (view is DataGridView)
            {
                return ((DataGridView)view).GetSelectedColumns().ToList();
            }
            return null;
        }

        /// <summary>
        /// Returns the schema rows of the selected columns, the values of the selected rows for
        /// those columns, and the positions of added key columns. Each column's ColumnHandle is
        /// used as an index into schemaTable.Rows, so the schema table must list columns in the
        /// grid's handle order.
        /// </summary>
        public static (DataRow[] schemaColumns, IEnumerable<object[]> values, IEnumerable<int> uniqueIndexes) GetSelectedInfoFromView(DataTable table, ColumnView view, DataTable schemaTable, bool withUnique)
        {
            bool isLobsColumn = "{17ECA200-FCD7-4e61-8082-C85F16EDCB60}" == view.Columns[0].Name;
            List<DataRow> schemaRows = new List<DataRow>();
            foreach (GridColumn selectedColumn in GetSelectedColumns(view))
            {
                schemaRows.Add(schemaTable.Rows[selectedColumn.ColumnHandle]);
            }
            // GetSelectedColumns is called a second time; the handle list lines up with schemaRows
            // only because both calls return columns in the same order.
            List<int> columnHandles = new List<int>(from p in GetSelectedColumns(view)
                                            select p.ColumnHandle);
            List<int> keyIndexes = new List<int>();
            // For UPDATE scripts, key columns the user did not select are added to the end so each
            // row can still be identified. keyIndexes records where each added key sits in the schema
            // list. Selecting columns 2 and 5 with key column 0 gives handles [2,5,0] and unique
            // index [2].
            if (withUnique)
            {
                for (int i = 0; i < schemaTable.Rows.Count; i++)
                {
                    DataRow dataRow = schemaTable.Rows[i];
                    // IsKey must hold a bool; DBNull or any other type stops the whole call with
                    // an exception rather than being treated as false.
                    object obj = dataRow[SchemaTableColumn.IsKey];
                    if (!(obj is bool))
                    {
                        throw new Exception($"Invalid type {obj.GetType().FullName} in schema column for IsKey value. Value = {obj}");
                    }
                    if ((bool)obj && !columnHandles.Contains(i))
                    {
                        keyIndexes.Add(schemaRows.Count);
                        columnHandles.Add(i);
                        schemaRows.Add(dataRow);
                    }
                }
            }
            // Values are produced for the selected grid rows in the order of columnHandles, so any
            // added key values come after the selected ones in each row array.
            IEnumerable<object[]> item = new DataViewListWrapper(table.DefaultView, view).EnumerateValues(columnHandles, view.GetSelectedRows());
            return (schemaColumns: schemaRows.ToArray(), values: item, uniqueIndexes: keyIndexes);
        }

        /// <summary>
        /// First page is available only in paged mode, when no refresh is running and the offset is
        /// past zero.
        /// </summary>
        private bool CanMoveFirstPage()
        {
            if (!IsRefreshing && paginalMode)
            {
                return gridControl.CurrentPageOffset > 0;
            }
            return false;
        }

        /// <summary>
        /// The offset is reset in all cases; data is reloaded only when the caller asks and a table
        /// is loaded.
        /// </summary>
        private void MoveFirstPage(bool refresh)
        {
            gridControl.CurrentPageOffset = 0;
            if (refresh && dataTable != null)
            {
                StartRefreshData();
            }
        }

        /// <summary>
        /// Last page stays available until MoveLastPage sets lastPageReached.
        /// </summary>
        private bool CanMoveLastPage()
        {
            if (paginalMode && EditTable != null && !IsRefreshing)
            {
                return !lastPageReached;
            }
            return false;
        }

        /// <summary>
        /// Counts all records of the query, then jumps to the offset of the last page and reloads.
        /// If the count fails without a fatal error, a warning is shown and the page does not
        /// change.
        /// </summary>
        private void MoveLastPage()
        {
            IDbDataTable tempTable = EditTable;
            Guard.ArgumentNotNull(ConnectionSupport, "ConnectionSupport");
            ConnectionSupport.Open();
            // With KeepConnection the table reuses the connection of its select command;
            // otherwise, or when that connection is not open, a connection is locked from
            // ConnectionSupport and the finally block unlocks it.
            bool keepConnection = DataTableExtensions.GetInfo(EditTable).KeepConnection;
            if (keepConnection && EditTable.Connection == null)
            {
                EditTable.Connection = (IDbConnectionExtension)EditTable.SelectCommand.Connection;
                if (EditTable.Connection == null)
                {
                    throw new ArgumentNullException("EditTable.Connection (keeping connection)");
                }
            }
            if (!keepConnection || EditTable.Connection.State != ConnectionState.Open)
            {
                EditTable.Connection = ConnectionSupport.LockIDbConnection(null);
                Guard.ArgumentNotNull(EditTable.SelectCommand, "EditTable.SelectCommand");
                EditTable.SelectCommand.Connection = (IDbConnection)(object)EditTable.Connection;
            }
            // When fetching has finished the count runs on a new table with a cloned select
            // command, so the loaded EditTable is not prepared again.
            if (EditTable.IsFetchFinished)
            {
                tempTable = ConnectionSupport.CreateDataTable();
                tempTable.SelectCommand = (IDbCommandExtension)((ICloneable)EditTable.SelectCommand).Clone();
            }
            // The counting connection is switched to the table's stored database when the two
            // differ.
            if (!string.IsNullOrEmpty(DataTableExtensions.GetInfo(EditTable).Database))
            {
                string database = DataTableExtensions.GetInfo(EditTable).Database;
                Guard.ArgumentNotNull(tempTable.SelectCommand.Connection, "tempTable.SelectCommand.Connection");
                if (!string.IsNullOrEmpty(database) && tempTable.SelectCommand.Connection.Database != database)
                {
                    tempTable.SelectCommand.Connection.ChangeDatabase(database);
                }
            }
            try
            {
                // Trailing whitespace and then trailing semicolons are removed from the command
                // text before QueryRecordCount and Prepare produce RecordCount.
                tempTable.SelectCommand.CommandText = tempTable.SelectCommand.CommandText.TrimEnd(Array.Empty<char>()).TrimEnd(';');
                tempTable.QueryRecordCount = true;
                tempTable.Prepare();
                totalRecordCount = tempTable.RecordCount;
            }
            catch (QueryRecordCountException ex)
            {
                // Fatal errors, as judged by connectionSupport, are rethrown as the inner
                // exception; all others only show the warning.
                if (connectionSupport.IsFatalError(ex.InnerException))
                {
                    throw ex.InnerException;
                }
                ServiceManager.Messages.ShowWarning(null, DataEditorSR.QueryRecordCountFail);
                return;
            }
            finally
            {
                // Runs after success and failure alike, releasing a locked connection and
                // refreshing command states.
                if (!DataTableExtensions.GetInfo(EditTable).KeepConnection)
                {
                    ConnectionSupport.UnlockIDbConnection(EditTable.Connection, true, false);
                }
                UpdateControls();
            }
            // The last page index is the record count divided by the page size, lowered by one
            // when the count is an exact multiple. Example: 250 records with 100 per page give
            // index 2 and offset 200; 200 records give 2, lowered to 1, so offset 100; 0 records
            // stay at offset 0.
            int pageSize = PageLength;
            int lastPageIndex = totalRecordCount / pageSize;
            if (lastPageIndex * pageSize >= totalRecordCount && lastPageIndex > 0)
            {
                lastPageIndex--;
            }
            // When already on the last page only the flag is set and no reload starts.
            if (gridControl.CurrentPageOffset == lastPageIndex * pageSize)
            {
                lastPageReached = true;
            }
            else
            {
                gridControl.CurrentPageOffset = lastPageIndex * pageSize;
                StartRefreshData();
                lastPageReached = true;
            }
        }

        /// <summary>
        /// Next page needs a positive page length, an attached grid control, a loaded table, and
        /// the last page not yet reached.
        /// </summary>
        private bool CanMoveNextPage()
        {
            if (!IsRefreshing && paginalMode && LVDataGridView.GridControl != null && !lastPageReached && pageLength > 0)
            {
                return EditTable != null;
            }
            return false;
        }

        private void MoveNextPage()
        {
            // The offset before the move is kept in savedPageOffset.
            savedPageOffset = gridControl.CurrentPageOffset;
            gridControl.CurrentPageOffset += pageLength;
            StartRefreshData();
        }

        private bool CanMovePreviousPage()
        {
            if (!IsRefreshing && paginalMode)
            {
                return gridControl.CurrentPageOffset > 0;
            }
            return false;
        }

        /// <summary>
        /// Moves back one page length and clamps at zero. Example: offset 50 with page length 100
        /// gives -50, which becomes 0.
        /// </summary>
        private void MovePreviousPage()
        {
            savedPageOffset = gridControl.CurrentPageOffset;
            gridControl.CurrentPageOffset -= pageLength;
            if (gridControl.CurrentPageOffset < 0)
            {
                gridControl.CurrentPageOffset = 0;
            }
            StartRefreshData();
        }

        /// <summary>
        /// Presses one of the five editing buttons of the embedded navigator by raising its click
        /// as the navigator's owner. Navigation types and any other type return without doing
        /// anything.
        /// </summary>
        public void DoButtonClick(NavigatorButtonType type)
        {
            NavigatorButtonBase button = null;
            switch (type)
            {
            case NavigatorButtonType.Append:
                button = gridControl.EmbeddedNavigator.Buttons.Append;
                break;
            case NavigatorButtonType.CancelEdit:
                button = gridControl.EmbeddedNavigator.Buttons.CancelEdit;
                break;
            case NavigatorButtonType.Edit:
                button = gridControl.EmbeddedNavigator.Buttons.Edit;
                break;
            case NavigatorButtonType.EndEdit:
                button = gridControl.EmbeddedNavigator.Buttons.EndEdit;
                break;
            case NavigatorButtonType.Remove:
                button = gridControl.EmbeddedNavigator.Buttons.Remove;
                break;
            case NavigatorButtonType.First:
            case NavigatorButtonType.Last:
            case NavigatorButtonType.Next:
            case NavigatorButtonType.NextPage:
            case NavigatorButtonType.Prev:
            case NavigatorButtonType.PrevPage:
            default:
                return;
            }
            NavigatorButtonClickEventArgs e = new NavigatorButtonClickEventArgs(button);
            ((INavigatorOwner)gridControl.EmbeddedNavigator).OnButtonClick(e);
        }

        /// <summary>
        /// Null when dataTable is not an IDbDataTable, which the checks against EditTable elsewhere
        /// depend on.
        /// </summary>
        private IDbDataTable EditTable => dataTable as IDbDataTable;

        /// <summary>
        /// Applies the same editable state to every column view of the grid, master and detail
        /// views alike.
        /// </summary>
        private void UpdateEditable()
        {
            foreach (BaseView view in gridControl.Views)
            {
                if (view is ColumnView)
                {
                    ((ColumnView)(object)view).OptionsBehavior.Editable = !IsEditingDisabled();
                }
            }
        }

        /// <summary>
        /// The main view's layout is recalculated each time the control's visibility changes.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            GridControl.MainView.LayoutChanged();
        }

        /// <summary>
        /// When enterSuppressed is set, nothing runs, not even base.OnEnter. Otherwise the toolbar
        /// is activated and, if the data view service exists, this control becomes its active LOB
        /// data control and listeners are told the LOB data changed.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            if (enterSuppressed)
            {
                return;
            }
            ((IBarManagerControl)barManager).Activate();
            IDataViewService service = ServiceManager.TryGetService<IDataViewService>();
            if (service != null)
            {
                service.ActiveLobDataControl = this;
                RaiseLobDataChanged();
            }
            base.OnEnter(e);
        }

        /// <summary>
        /// Mirrors OnEnter: the toolbar is deactivated and RaiseDismiss is called before the base
        /// handler.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            ((IBarManagerControl)barManager)?.Deactivate();
            RaiseDismiss();
            base.OnLeave(e);
        }

        /// <summary>
        /// Makes the same key-down test as ProcessKeyPreview, with 27 being the value of
        /// Keys.Escape. The message is consumed only when CancelEditing had something to cancel;
        /// otherwise it goes on to the base class.
        /// </summary>
        public override bool PreProcessMessage(ref Message msg)
        {
            if (msg.Msg == 256 && (int)msg.WParam == 27 && CancelEditing())
            {
                return true;
            }
            return base.PreProcessMessage(ref msg);
        }

        protected override bool ProcessKeyPreview(ref Message m)
        {
            if (m.Msg == 256)
            {
                Keys keys = (Keys)(int)m.WParam;
                if (keys == Keys.Escape && CancelEditing())
                {
                    return true;
                }
            }
            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// After the base update, returns early while the control is being disposed. Refresh
        /// commands are hidden when embedded, the filter row command is disabled for wrapper
        /// binding or the card view, and the page length item follows the paged mode command.
        /// </summary>
        protected override void UpdateControls()
        {
            base.UpdateControls();
            if (base.Disposing || base.IsDisposed)
            {
                return;
            }
            refreshCommand.Visibility = (Embedded ? BarItemVisibility.Never : BarItemVisibility.Always);
            refreshCancelCommand.Visibility = (Embedded ? BarItemVisibility.Never : BarItemVisibility.Always);
            showFilterRowCommand.Enabled = !boundToWrapper && !cardViewIsMain;
            showFilterRowCommand.Checked = LVDataGridView.OptionsView.ShowGroupPanel;
            if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
            {
                ApplyEditTableCommandEnabled();
            }
            SetNavigatorColumns();
            UpdateEditable();
            miExecuteQueryPageLength.Enabled = paginalModeCommand.Checked;
            LVDataGridView.OptionsCustomization.AllowGroup = !boundToWrapper;
            // Grouping is disallowed and the group panel forced off when bound to a wrapper; the
            // &= can turn the panel off but never on.
            LVDataGridView.OptionsView.ShowGroupPanel &= !boundToWrapper;
        }

        /// <summary>
        /// Escape first closes an open cell editor. With no editor open, it cancels the current
        /// row's changes only when the focused row handle equals the value checked below, and
        /// otherwise reports that nothing was cancelled.
        /// </summary>
        private bool CancelEditing()
        {
            ColumnView columnView = gridControl.FocusedView as ColumnView;
            if (columnView.ActiveEditor != null)
            {
                columnView.HideEditor();
            }
            else
            {
                if (columnView.FocusedRowHandle != -2147483647)
                {
                    return false;
                }
                columnView.CancelUpdateCurrentRow();
            }
            return true;
        }

        /// <summary>
        /// Clears the grid's data source before rebinding. The navigator shows the plain text
        /// format when the total is known, that is when the record count was queried, paged mode is
        /// on or fetching has finished, and the other format otherwise.
        /// </summary>
        private void BindDataSource()
        {
            if (gridControl == null)
            {
                return;
            }
            gridControl.DataSource = null;
            if (dataTable != null)
            {
                IDbDataTable dbDataTable = dataTable as IDbDataTable;
                gridControl.EmbeddedNavigator.TextStringFormat = ((dbDataTable.QueryRecordCount || PaginalMode || dbDataTable.IsFetchFinished) ? DataEditorSR.NavigatorTextFormat : DataEditorSR.NavigatorTextFormatPlus);
                BindDataSource(dataTable);
            }
        }

        /// <summary>
        /// With hide set, the main view is first switched to the other view and then back, so the
        /// wanted view is set anew even when it was already the main view. The view then gets focus
        /// on row 0 and rebuilt columns, except while the grid is loading.
        /// </summary>
        private void SwitchView(bool hide)
        {
            if (gridControl == null)
            {
                return;
            }
            if (!cardViewIsMain)
            {
                if (hide)
                {
                    gridControl.MainView = CVDataGridView;
                }
                gridControl.MainView = LVDataGridView;
            }
            else
            {
                if (hide)
                {
                    gridControl.MainView = LVDataGridView;
                }
                gridControl.MainView = CVDataGridView;
                ((CardView)(object)CVDataGridView).OptionsView.ShowQuickCustomizeButton = (dataTable != null);
                ((CardView)(object)CVDataGridView).CardWidth = 150;
            }
            ColumnView cView = (ColumnView)(object)gridControl.MainView;
            cView.FocusedRowHandle = 0;
            cView.Columns.Clear();
            if (!gridControl.IsLoading)
            {
                cView.PopulateColumns();
                if (gridControl.MainView == LVDataGridView)
                {
                    // The row indicator column is added only to the list view.
                    InitializeRowIndicatorColumn();
                }
            }
            LVDataGridView.CollapseAllDetails();
            OnViewStateChanged(gridControl.MainView, EventArgs.Empty);
        }

        /// <summary>
        /// Sets editability, turns multi-line column captions into one line, and expands every
        /// master row of a grid view whose first row is a MasterRow. Example: a caption with the
        /// parts Order and Date on separate lines becomes OrderDate, since the parts are joined
        /// without a separator.
        /// </summary>
        private void AdjustView()
        {
            if (gridControl == null || dataTable == null)
            {
                return;
            }
            if (!(gridControl.MainView is ColumnView columnView))
            {
                return;
            }
            columnView.OptionsBehavior.Editable = !IsEditingDisabled();
            foreach (GridColumn column in columnView.Columns)
            {
                if (column.Caption.Contains(Environment.NewLine))
                {
                    string[] array = column.Caption.Split(new string[1]
                    {
                        Environment.NewLine
                    }, StringSplitOptions.RemoveEmptyEntries);
                    column.Caption = string.Concat(array);
                }
            }
            // Master rows are expanded only when the first row is a MasterRow, because only those
            // rows have details to show.
            if (columnView.RowCount <= 0 || !(columnView.GetRow(0) is MasterRow))
            {
                return;
            }
            if (columnView is DataGridView dataGridView)
            {
                int num = 0;
                while (true)
                {
                    if (num < dataGridView.RowCount)
                    {
                        dataGridView.SetMasterRowExpanded(num, expanded: true);
                    }
                    else
                    {
                        return;
                    }
                    num++;
                }
            }
        }

        /// <summary>
        /// Takes a snapshot of every column of the main view in column order, or null when there is
        /// no column view or it has no columns.
        /// </summary>
        private ColumnInfo[] GetColumnInfos()
        {
            ColumnView columnView = gridControl.MainView as ColumnView;
            if (columnView == null || columnView.Columns.Count == 0)
            {
                return null;
            }
            ColumnInfo[] array = new ColumnInfo[columnView.Columns.Count];
            for (int i = 0; i < columnView.Columns.Count; i++)
            {
                array[i] = new ColumnInfo(columnView.Columns[i]);
            }
            return array;
        }

        /// <summary>
        /// Without the ExtendedDataEditor feature, or when nothing is saved yet, columnInfos is
        /// rebuilt from the current columns; with the feature and saved infos, the existing infos
        /// are kept and only filter and focus state are saved again. When no column qualifies,
        /// columnInfos becomes null and nothing else is saved.
        /// </summary>
        private void SaveLayout()
        {
            ColumnView columnView = gridControl.MainView as ColumnView;
            if (columnView == null)
            {
                return;
            }
            if (!ServiceManager.Features.IsAvailable("ExtendedDataEditor") || columnInfos == null)
            {
                columnInfos = new List<ColumnInfo>(columnView.Columns.Count);
                for (int i = 0; i < columnView.Columns.Count; i++)
                {
                    // Columns named in hiddenColumnNames are kept only while they are visible.
                    if (!hiddenColumnNames.Contains(columnView.Columns[i].FieldName) || columnView.Columns[i].Visible)
                    {
                        columnInfos.Add(new ColumnInfo(columnView.Columns[i]));
                    }
                }
                if (columnInfos.Count == 0)
                {
                    columnInfos = null;
                    return;
                }
            }
            savedActiveFilterEnabled = columnView.ActiveFilterEnabled;
            GridColumn focusedColumn = columnView.FocusedColumn;
            // An empty string stands for no focused column.
            focusedColumnFieldName = focusedColumn?.FieldName ?? string.Empty;
            savedFocusedRowHandle = columnView.FocusedRowHandle;
            // In a grouped list view, the focused handle is also stored as focusedGroupRowValue
            // when that row has no valid parent row and is expanded.
            if (columnView == LVDataGridView && LVDataGridView.GroupCount > 0)
            {
                int parentRowHandle = LVDataGridView.GetParentRowHandle(savedFocusedRowHandle);
                if (!LVDataGridView.IsValidRowHandle(parentRowHandle) && LVDataGridView.GetRowExpanded(savedFocusedRowHandle))
                {
                    focusedGroupRowValue = savedFocusedRowHandle;
                }
            }
        }

        /// <summary>
        /// Calls SuspendFill on the table once it holds more rows than the saved focused row
        /// handle, so fetching stops after the row to refocus is loaded.
        /// </summary>
        private void OnRowFetched(object sender, EventArgs e)
        {
            if (EditTable.Rows.Count > savedFocusedRowHandle)
            {
                EditTable.SuspendFill();
            }
        }

        /// <summary>
        /// When the saved focused row is past the loaded rows, or data is grouped on the client,
        /// and the table is still fetching, the layout is saved again once the editor is ready
        /// instead of being applied now. Otherwise the pending flag is cleared and the layout is
        /// applied at once.
        /// </summary>
        private void RestoreLayout()
        {
            // A restore asked for during a pending operation is only marked with pendingLayoutUpdate and done
            // later.
            if (backgroundFilling)
            {
                pendingLayoutUpdate = true;
                return;
            }
            ColumnView cView = gridControl.MainView as ColumnView;
            if (cView == null)
            {
                return;
            }
            if (EditTable != null)
            {
                // The handler is removed before it may be added again, so it is never attached
                // twice.
                EditTable.RowFetched -= OnRowFetched;
            }
            if ((savedFocusedRowHandle > cView.RowCount || groupedOnClient) && EditTable != null && !EditTable.IsFetchFinished && !backgroundFilling)
            {
                if (!groupedOnClient)
                {
                    EditTable.RowFetched += OnRowFetched;
                }
                // reusingSchema is captured now, so the deferred action sets boundToWrapper from
                // its value at this moment, not at the time the action runs.
                bool wasReusingSchema = reusingSchema;
                ExecuteWhenReady(delegate
                {
                    groupedOnClient = backgroundFilling;
                    boundToWrapper = wasReusingSchema;
                    SaveLayout();
                    if (columnInfos != null)
                    {
                        savedColumnInfos = GetColumnInfos();
                    }
                }, true);
            }
            else
            {
                pendingLayoutUpdate = false;
                ApplyLayout(cView);
            }
        }

        /// <summary>
        /// Sorting and grid updates are suspended for the whole restore and resumed in finally,
        /// also on the early return when nothing is saved.
        /// </summary>
        private void ApplyLayout(ColumnView view)
        {
            gridControl.BeginUpdate();
            view.BeginSort();
            try
            {
                view.ClearSelection();
                if (columnInfos == null)
                {
                    return;
                }
                // Orders saved columns by sort index first and visible index second. Example: sort
                // indexes 1 and 0 with visible indexes 0 and 5 give (1-0)*1000+0-5 = 995, so the
                // first column goes after the second; visible index only decides while such
                // differences stay below 1000.
                columnInfos = new List<ColumnInfo>(Algorithms.Sort(columnInfos, (ColumnInfo t, ColumnInfo b) => (t.SortIndex - b.SortIndex) * 1000 + t.VisibleIndex - b.VisibleIndex));
                int num = 0;
                if (savedColumnInfos != null)
                {
                    // Each saved column is matched by name against the snapshot and the grid. The
                    // column with the fixed name is neither updated nor counted; a column missing
                    // from the grid ends the search for that entry; hidden columns are updated but
                    // not counted.
                    for (int i = 0; i < columnInfos.Count; i++)
                    {
                        ColumnInfo columnInfo = columnInfos[i];
                        for (int j = 0; j < savedColumnInfos.Length; j++)
                        {
                            ColumnInfo savedColumnInfo = savedColumnInfos[j];
                            if (savedColumnInfo.Name != columnInfo.Name)
                            {
                                continue;
                            }
                            GridColumn gridColumn = view.Columns[columnInfo.Name];
                            if (!(columnInfo.Name == "{17ECA200-FCD7-4e61-8082-C85F16EDCB60}"))
                            {
                                if (gridColumn == null)
                                {
                                    break;
                                }
                                columnInfo.Update(gridColumn, bestFitNeeded, CardViewMode || IsAllDataFetched || boundToWrapper);
                                if (hiddenColumnNames.Contains(columnInfo.Name))
                                {
                                    break;
                                }
                                num++;
                            }
                            break;
                        }
                    }
                }
                // The saved filter is turned back on only when every ordinary column was matched.
                // The count leaves out one service column and the hiddenColumnNames columns.
                if (num == view.Columns.Count - 1 - hiddenColumnNames.Count)
                {
                    view.ActiveFilterEnabled = savedActiveFilterEnabled;
                }
                // The row number column stays first. When best fit is off it gets its best width from the view.
                if (editorColumn != null && editorColumn.Visible)
                {
                    editorColumn.VisibleIndex = 0;
                    if (!LVDataGridView.EnableBestFitColumns)
                    {
                        editorColumn.Width = LVDataGridView.CalcColumnBestWidth(editorColumn);
                    }
                }
            }
            finally
            {
                view.EndSort();
                gridControl.EndUpdate();
            }
        }
    }
}
