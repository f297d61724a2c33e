/*
 * Controls which result columns the grid lets the user edit, and adds foreign-key lookup editors
 * to those columns. Key metadata for the query is reloaded once into resultSchema.
 * CreateUpdatableTablesDictionary turns that schema into columnIndexesByName, which maps each
 * quoted base-table name to the ordinals of its result columns. Those names fill a toolbar combo
 * led by a read-only entry. Choosing an entry goes through EditValueChanging and then
 * EditValueChanged into OnChooseEditTableEditValueChanged, which builds the lookup editors on the
 * first real choice and sets AllowEdit on each grid column from the stored
 * extendedColumnProperties. The SqlExecutor property creates and wires the executor lazily, and
 * its setter only detaches it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Devart.Common;
using Devart.SytaTor.Data;
using Devart.SytaTor.Data.Interfaces;
using Devart.SytaTor.Utils;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.Shell.UI;

namespace Devart.SytaTor
{
    public partial class DataTableEditorControl : ToolWindowControlWithToolbar, ILobDataProvider, ITextSearchProvider, IDataTableEditor, IDataAwarable, IErrorProvider, ICommandTarget, IClipboardUser
    {
        /// <summary>
        /// Win32 GetAncestor flag that asks for the root window in the control's chain of parents.
        /// </summary>
        private const int GA_ROOT = 2;

        /// <summary>
        /// Reloads key metadata for the current edit table at most once, through the keyInfoReloaded flag.
        /// Returns false when the table cannot be refreshed, has no text query, is a stored
        /// procedure or was already queried.
        /// </summary>
        private bool ProceedMetadataQuery()
        {
            IDbDataTable table = EditTable;
            // Key info is fetched only for tables that defer it and can refresh data.
            if (table == null || !table.GetInfo().GetKeyInfoLater || !table.GetInfo().CanRefreshData)
                return false;

            if (keyInfoReloaded || table.SelectCommand == null || string.IsNullOrEmpty(table.SelectCommand.CommandText) || table.SelectCommand.CommandType == CommandType.StoredProcedure)
                return false;

            // With AddWithKey the schema refresh also loads primary key information into the
            // table.
            table.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            // The current command text is saved here and restored in finally. While the schema is
            // read, the wrapper's original query replaces it.
            string commandText = table.SelectCommand.CommandText;
            if (gridWrapper != null)
                table.SelectCommand.CommandText = gridWrapper.OriginalQuery;

            // When the table does not keep its own connection, one is opened and locked just for
            // this query. The finally block unlocks it and detaches it again.
            if (!table.GetInfo().KeepConnection)
            {
                ConnectionSupport.Open();
                table.SelectCommand.Connection = ConnectionSupport.LockIDbConnection(SqlExecutor.Database);
            }

            try
            {
                // Only DbException is caught below. Any other exception still runs the finally
                // block, which sets keyInfoReloaded, so the query is not retried.
                table.RefreshSchemaTable();
                DataTable schema = GetMetaDataProvider().RetrieveSchemaTable(table);
                // The schema is accepted only when it has one row per table column, because
                // GetColumn maps schema row i to EditTable.Columns[i]. For example, a 5-column
                // table with a 4-row schema leaves resultSchema as it was.
                if (schema != null && schema.Rows.Count == table.Columns.Count)
                {
                    resultSchema = schema;
                    table.GetInfo().Schema = resultSchema;
                }
            }
            catch (DbException ex)
            {
                Tracer.WriteException(ex);
            }
            finally
            {
                // Restoring the text and releasing the connection happen whether or not the schema
                // call succeeded.
                table.SelectCommand.CommandText = commandText;
                if (!table.GetInfo().KeepConnection)
                {
                    ConnectionSupport.UnlockIDbConnection(table.SelectCommand.Connection, true, false);
                    table.SelectCommand.Connection = null;
                }
                keyInfoReloaded = true;
            }

            // The dictionary is rebuilt from whatever resultSchema now holds, so a rejected schema
            // leaves the previous mapping in use.
            if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
                columnIndexesByName = CreateUpdatableTablesDictionary(resultSchema, false, ConnectionSupport, SqlExecutor.Database);

            return true;
        }

        protected override void OnDefaultStyleChanged(IVisualStyleService visualStyleService)
        {
            // The skin's disabled text colour is cached before the base class handles the style
            // change.
            disabledForeColor = visualStyleService.GetColor(SkinColors.DisabledForeColor);
            base.OnDefaultStyleChanged(visualStyleService);
        }

        /// <summary>
        /// Takes a snapshot of each column's edit, sort and filter settings from the active view.
        /// ApplyColumnsState and OnChooseEditTableEditValueChanged later restore or reapply these
        /// settings.
        /// </summary>
        private void FillProperties()
        {
            extendedColumnProperties = new List<ExtendedGridColumnProperties>();
            ColumnView view;
            if (CardViewMode)
                view = CVDataGridView;
            else
                view = LVDataGridView;

            // Entries are added in the view's column order. ApplyColumnsState reads the list back
            // by AbsoluteIndex, so it must match the same view.
            foreach (GridColumn col in view.Columns)
                extendedColumnProperties.Add(new ExtendedGridColumnProperties(col.OptionsColumn.AllowEdit, col.OptionsColumn.AllowSort, col.OptionsFilter.AllowFilter, col.AbsoluteIndex));
        }

        /// <summary>
        /// Updates all data columns that are specific to this editor.
        /// </summary>
        private void UpdateExtendedColumns(IDbDataTable currentTable)
        {
            if (currentTable != null)
            {
                // The executor's database is taken from the table first, because
                // CreateUpdatableTablesDictionary uses it as the default for rows that have no
                // catalog.
                SqlExecutor.Database = currentTable.GetInfo().Database;
                columnIndexesByName = CreateUpdatableTablesDictionary(resultSchema, false, ConnectionSupport, SqlExecutor.Database);
            }
            else
            {
                // With no mapping, the chooser offers only the read-only entry, and no table
                // column counts as editable.
                columnIndexesByName = null;
            }

            FillProperties();
        }

        private bool IsJoinedField(LookupConstraintInfo fieldInfo, IDbDataTable table)
        {
            // Returns true only if every link column of the lookup resolves to a result column. A
            // lookup with no link columns also returns true.
            foreach (LookupColumnInfo link in fieldInfo.ColumnInfo)
            {
                if (GetColumn(fieldInfo.TableInfo, link.ColumnName) == null)
                    return false;
            }

            return true;
        }

        private void InitColumnEditors()
        {
            IDbDataTable table = EditTable;
            // The lookup map is rebuilt from scratch. Editors created earlier stay in
            // repositoryItems until DisposeRepositoryItems runs.
            lookupColumns.Clear();
            if (table != null && SqlExecutor != null && SqlExecutor.ConnectionSupport != null)
            {
                ICollection<LookupConstraintInfo> lookUpInfos = GetMetaDataProvider().LookupForeignKeys(EditTable);
                if (lookUpInfos != null)
                {
                    foreach (LookupConstraintInfo lookUpInfo in lookUpInfos)
                    {
                        if (IsJoinedField(lookUpInfo, table))
                        {
                            // The list is sized for every link, but only the grid columns that get
                            // a new lookup editor are added to it.
                            lookupColumns[lookUpInfo] = new List<GridColumn>(lookUpInfo.ColumnInfo.Count);

                            foreach (LookupColumnInfo link in lookUpInfo.ColumnInfo)
                            {
                                DataColumn column = GetColumn(lookUpInfo.TableInfo, link.ColumnName);
                                if (column == null)
                                {
                                    break;
                                }

                                // A data column whose "Editor" extended property already holds a
                                // lookup editor is left alone and does not enter this lookup's
                                // list.
                                if (!(column.ExtendedProperties["Editor"] is RepositoryItemDataGridLookup))
                                {
                                    // The first grid column whose FieldName equals the data column
                                    // name gets the editor.
                                    foreach (GridColumn viewColumn in CardViewMode ? CVDataGridView.Columns : LVDataGridView.Columns)
                                    {
                                        if (viewColumn.FieldName == column.ColumnName)
                                        {
                                            RepositoryItemDataGridLookup editor = CreateLookUpEditor(lookUpInfo);
                                            // The horizontal alignment is copied from the column's
                                            // current editor, so values keep their position in the
                                            // cell.
                                            editor.Appearance.TextOptions.HAlignment = viewColumn.RealColumnEdit.Appearance.TextOptions.HAlignment;
                                            viewColumn.ColumnEdit = editor;
                                            // lookupColumns records which grid columns belong to each
                                            // lookup, in link order; the popup handler reads them
                                            // back in that order.
                                            lookupColumns[lookUpInfo].Add(viewColumn);
                                            break;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }

        private DataColumn GetColumn(LookupTableInfo tableInfo, string columnName)
        {
            // Scans resultSchema, which must be non-null. The row position i is returned as
            // EditTable.Columns[i], which holds because ProceedMetadataQuery only stores a schema
            // with one row per column.
            for (int i = 0; i < resultSchema.Rows.Count; i++)
            {
                DataRow row = resultSchema.Rows[i];

                // When the lookup table has no schema name, its DatabaseName is compared with the
                // row's BaseSchemaName and the schema check is skipped. Otherwise DatabaseName is
                // compared with BaseCatalogName and SchemaName with BaseSchemaName.
                string catalogColumnName = string.IsNullOrEmpty(tableInfo.SchemaName) ? SchemaTableColumn.BaseSchemaName : SchemaTableOptionalColumn.BaseCatalogName;
                string schemaColumnName = string.IsNullOrEmpty(tableInfo.SchemaName) ? null : SchemaTableColumn.BaseSchemaName;

                // A row with an empty catalog passes this check. A row with a catalog passes only
                // when DatabaseName is set and equal to it.
                string columnCatalog = row[catalogColumnName] as string;
                if (!string.IsNullOrEmpty(columnCatalog) && (string.IsNullOrEmpty(tableInfo.DatabaseName) || tableInfo.DatabaseName != columnCatalog))
                    continue;

                if (!string.IsNullOrEmpty(schemaColumnName) && (string.IsNullOrEmpty(tableInfo.SchemaName) || tableInfo.SchemaName != row[schemaColumnName] as string))
                    continue;

                // An empty table or column name can match no row, so GetColumn then returns null.
                if (string.IsNullOrEmpty(tableInfo.TableName))
                    continue;

                if (tableInfo.TableName != row[SchemaTableColumn.BaseTableName] as string)
                    continue;

                if (string.IsNullOrEmpty(columnName))
                    continue;

                if (columnName != row[SchemaTableColumn.BaseColumnName] as string)
                    continue;

                return EditTable.Columns[i];
            }

            return null;
        }

        private void DisposeRepositoryItems()
        {
            // Disposes every editor registered by CreateLookUpEditor and empties the list.
            foreach (RepositoryItem item in repositoryItems)
                item.Dispose();

            repositoryItems.Clear();
        }

        private RepositoryItemDataGridLookup CreateLookUpEditor(LookupConstraintInfo lookUpInfo)
        {
            // Each lookup gets its own editor wired to this control's popup and close-up handlers.
            // It is registered in repositoryItems so that it can be disposed later.
            RepositoryItemDataGridLookup editor = new RepositoryItemDataGridLookup();
            editor.NullText = "(null)";
            editor.Initialize(connectionSupport, lookUpInfo);
            editor.QueryPopUp += new CancelEventHandler(LookUpEdit_PopupOpening);
            editor.CloseUp += new CloseUpEventHandler(LookUpEdit_CloseUp);
            repositoryItems.Add(editor);
            return editor;
        }

        private void ApplyColumnsState(IList<int> columnIndexes, bool incompleteData, bool restore)
        {
            // An empty index list returns before the flag check, so both flags may be true in that
            // case.
            if (columnIndexes.Count == 0)
                return;

            if (incompleteData && restore)
                throw new ArgumentException("\"incompleteData\" and \"restore\" cannot be used together");

            IDbDataTable table = EditTable;
            foreach (GridColumn column in ((ColumnView)gridControl.MainView).Columns)
            {
                // The column with this fixed name is never changed.
                if (column.Name == "{17ECA200-FCD7-4e61-8082-C85F16EDCB60}")
                    continue;

                // A column without a field name gets ordinal -1, which matches no schema ordinal.
                int ordinal = string.IsNullOrEmpty(column.FieldName) ? -1 : table.Columns[column.FieldName].Ordinal;
                // There are three modes. incompleteData puts the placeholder caption on the listed
                // columns and turns off sort and filter on every column. restore reapplies the
                // stored edit, sort and filter settings to every column. With neither flag, only
                // the listed columns are renamed.
                if (incompleteData)
                {
                    if (columnIndexes.Contains(ordinal))
                        column.Caption = DataEditorSR.NoColumnName;
                    column.OptionsColumn.AllowSort = DefaultBoolean.False;
                    column.OptionsFilter.AllowFilter = false;
                }
                else if (restore)
                {
                    // The snapshot from FillProperties is indexed by AbsoluteIndex and must cover
                    // every column of the main view.
                    ExtendedGridColumnProperties prop = extendedColumnProperties[column.AbsoluteIndex];
                    column.OptionsColumn.AllowEdit = prop.AllowEdit;
                    column.OptionsColumn.AllowSort = prop.AllowSort;
                    column.OptionsFilter.AllowFilter = prop.AllowFilter;
                }
                else if (columnIndexes.Contains(ordinal))
                {
                    column.Caption = DataEditorSR.NoColumnName;
                }
            }
        }

        #region LookUpEdit

        /// <summary>
        /// Maps each quoted base-table name to the ordinals of the schema rows that belong to it.
        /// Returns null when there is no schema.
        /// </summary>
        private static IDictionary<string, ICollection<int>> CreateUpdatableTablesDictionary(DataTable schemaTable, bool convertCase, IDataConnectionSupport connectionSupport, string defaultDatabase)
        {
            if (schemaTable == null) return null;

            // The catalog is read from BaseCatalogName only when the schema has that column and
            // the server supports schema names. Otherwise BaseSchemaName serves as the catalog.
            bool dbSchemaSupported = schemaTable.Columns.Contains(SchemaTableOptionalColumn.BaseCatalogName) && connectionSupport.ServerInformation.IsPropertySupported("SupportsSchemaName");
            string dbSchemaColumn = dbSchemaSupported ? SchemaTableOptionalColumn.BaseCatalogName : SchemaTableColumn.BaseSchemaName;
            bool singleTable = convertCase;
            // A DBNull catalog is replaced by defaultDatabase, or by the connection's database
            // when defaultDatabase is empty. singleTable becomes true when the first row's
            // database differs from the connection's, or when a later row differs from the first.
            // For example, with connection database "a" and rows "a","b", the second row sets it.
            // If convertCase is true, this scan is skipped and singleTable is already true.
            if (!convertCase)
            {
                string baseDatabase = null;
                for (int i = 0; i < schemaTable.Rows.Count; i++)
                {
                    object columnCatalog = schemaTable.Rows[i][dbSchemaColumn];
                    string database = columnCatalog == DBNull.Value ? (string.IsNullOrEmpty(defaultDatabase) ? connectionSupport.Database : defaultDatabase) : (string)columnCatalog;
                    if (i == 0)
                        baseDatabase = database;

                    if (baseDatabase != connectionSupport.Database || (i > 0 && baseDatabase != database))
                    {
                        singleTable = true;
                        break;
                    }
                }
            }

            string[] fields = null;
            // Names have three parts (catalog, schema, table) when both flags are true. They have
            // two parts (schema, table) when exactly one is true, and only the table part when
            // neither is.
            if (dbSchemaSupported && singleTable)
                fields = new[] { SchemaTableOptionalColumn.BaseCatalogName, SchemaTableColumn.BaseSchemaName, SchemaTableColumn.BaseTableName };
            else if ((dbSchemaSupported && !singleTable) || (!dbSchemaSupported && singleTable))
                fields = new[] { SchemaTableColumn.BaseSchemaName, SchemaTableColumn.BaseTableName };
            else
                fields = new[] { SchemaTableColumn.BaseTableName };

            // Hidden, read-only and expression columns get no ordinal in the result, so no table
            // choice ever makes them editable.
            bool hasHiddenColumn = schemaTable.Columns.Contains(SchemaTableOptionalColumn.IsHidden);
            bool hasReadOnlyColumn = schemaTable.Columns.Contains(SchemaTableOptionalColumn.IsReadOnly);
            IDictionary<string, ICollection<int>> result = new Dictionary<string, ICollection<int>>(schemaTable.Rows.Count);
            string[] dbObjectNameFields = new string[fields.Length];
            var converter = ServiceManager.GetContainer(connectionSupport.Provider).Resolve<ISchemaObjectNameConverter>();

            for (int i = 0; i < schemaTable.Rows.Count; i++)
            {
                DataRow row = schemaTable.Rows[i];

                if (hasHiddenColumn)
                {
                    object isHiddenValue = row[SchemaTableOptionalColumn.IsHidden];
                    if (isHiddenValue is bool && ((bool)isHiddenValue))
                        continue;
                }

                if (hasReadOnlyColumn)
                {
                    object isReadOnlyValue = row[SchemaTableOptionalColumn.IsReadOnly];
                    if (isReadOnlyValue is bool && ((bool)isReadOnlyValue))
                        continue;
                }

                object isExpressionValue = row[SchemaTableColumn.IsExpression];
                if (isExpressionValue is bool && ((bool)isExpressionValue))
                    continue;

                bool restoreQuote = false;
                bool catalogMissing = false;
                bool schemaMissing = false;
                for (int j = 0; j < fields.Length; j++)
                {
                    string columnName = fields[j];
                    string valueAsString = row[columnName] as string;
                    // With three parts an empty catalog counts as missing; with two parts an
                    // empty schema counts as missing. Missing leading parts are dropped from the
                    // key rather than making the row unusable.
                    if ((dbObjectNameFields.Length == 3 && columnName == SchemaTableOptionalColumn.BaseCatalogName && string.IsNullOrEmpty(valueAsString)) || (dbObjectNameFields.Length == 2 && columnName == SchemaTableColumn.BaseSchemaName && string.IsNullOrEmpty(valueAsString)))
                        catalogMissing = true;
                    else if ((dbObjectNameFields.Length == 3 && columnName == SchemaTableColumn.BaseSchemaName && string.IsNullOrEmpty(valueAsString)))
                        schemaMissing = true;
                    else if (string.IsNullOrEmpty(valueAsString))
                    {
                        // Any other empty part, such as a missing table name, drops the row from
                        // the result.
                        restoreQuote = true;
                        break;
                    }
                    dbObjectNameFields[j] = converter.Validate(valueAsString, ValidateOptions.QuoteObjectNameParts);
                }

                if (restoreQuote) continue;

                // When no part is dropped, the shared buffer itself is built into the name. It is
                // reused for every row, so Build must finish before the next row overwrites it.
                string[] dbObjectNameFieldsCopy = dbObjectNameFields;
                // A missing schema drops the first two parts, even if the catalog was present. A
                // missing catalog drops only the first part. For example, three parts with an
                // empty schema leave just the table part, and two parts with an empty schema also
                // leave just the table.
                int extraLevel = schemaMissing ? 2 : (catalogMissing ? 1 : 0);
                if (extraLevel > 0)
                {
                    dbObjectNameFieldsCopy = new string[dbObjectNameFields.Length - extraLevel];
                    Array.Copy(dbObjectNameFields, extraLevel, dbObjectNameFieldsCopy, 0, dbObjectNameFieldsCopy.Length);
                }
                string tableName = converter.Build(dbObjectNameFieldsCopy);

                if (!result.ContainsKey(tableName))
                    result.Add(tableName, new List<int>());
                // Rows that build the same name share one list, and the ordinal cell must hold an
                // int for the cast.
                result[tableName].Add((int)row[SchemaTableColumn.ColumnOrdinal]);
            }

            return result;
        }

        private void ApplyEditTableToColumn(GridColumn column, string tableName)
        {
            // The read-only entry locks the column without looking up the mapping.
            if (tableName == DataEditorSR.ReadOnly)
            {
                column.OptionsColumn.AllowEdit = false;
                return;
            }

            // The table name must be a key of columnIndexesByName; any other value throws here.
            ICollection<int> columns = columnIndexesByName[tableName];
            // Grid column k matches schema ordinal k-1. For example, AbsoluteIndex 3 is editable
            // when the table's list contains ordinal 2.
            column.OptionsColumn.AllowEdit = columns.Contains(column.AbsoluteIndex - 1);
        }

        private void FillChooseEditTableCombo()
        {
            // The read-only entry always goes first, at index 0, which
            // OnChooseEditTableEditValueChanged relies on.
            edChooseEditTableEdit.Items.Clear();
            edChooseEditTableEdit.Items.Add(DataEditorSR.ReadOnly);
            // The last table picked is kept; when there is none, the chooser's current value is
            // used instead.
            chosenEditTable = chosenEditTable ?? edChooseEditTable.EditValue as string;
            bool hasLastCorrectUpdateTable = !string.IsNullOrEmpty(chosenEditTable) && chosenEditTable != DataEditorSR.ReadOnly;
            // Metadata is queried only if a real table was picked earlier or the retrieval mode
            // asks for metadata up front.
            bool tablesFilled = hasLastCorrectUpdateTable || GetMetadataRetrievingMode() == DataEditorInitialMode.RetrieveMetadata;
            if (tablesFilled)
                ProceedMetadataQuery();

            // Table names are offered only when the editor is writable, a mapping exists and the
            // table has query text.
            if (EditTable != null && !ReadOnly && columnIndexesByName != null)
            {
                if (!string.IsNullOrEmpty(EditTable.SelectCommand?.CommandText))
                {
                    foreach (string key in columnIndexesByName.Keys)
                    {
                        edChooseEditTableEdit.Items.Add(key);
                    }
                }
            }

            // When the current value is missing from the rebuilt list, the first table is picked
            // if editing is possible, and read-only otherwise. Setting EditValue fires the change
            // handler. When the value is still present, the handler is called directly, because
            // the value does not change.
            if (!edChooseEditTableEdit.Items.Contains(edChooseEditTable.EditValue))
            {
                bool needEditMode = !IsReadOnlyRequested() && columnIndexesByName != null && columnIndexesByName.Keys.Count > 0;
                // Items[1] exists here because this branch requires at least one key and the same
                // non-empty query text that caused the keys to be added.
                if (!ReadOnly && needEditMode && tablesFilled && !string.IsNullOrEmpty(EditTable.SelectCommand?.CommandText))
                    edChooseEditTable.EditValue = edChooseEditTableEdit.Items[1].ToString();
                else
                    edChooseEditTable.EditValue = DataEditorSR.ReadOnly;
            }
            else
            {
                OnChooseEditTableEditValueChanged();
            }

            CheckReturnBallon();
        }

        private void OnChooseEditTableEditValueChanged()
        {
            IDbDataTable editTable = EditTable;
            if (editTable == null) return;

            // readOnlyTableChosen is true exactly when the read-only entry is selected.
            readOnlyTableChosen = edChooseEditTableEdit.Items.IndexOf(edChooseEditTable.EditValue) == 0;

            // readOnlyTableChosen is recorded first. Everything after it is skipped while the root
            // window of this control is disabled.
            if (!UnsafeNativeMethods.IsWindowEnabled(UnsafeNativeMethods.GetAncestor(Handle, GA_ROOT)))
                return;

            string tableName = edChooseEditTable.EditValue as string;
            // chosenEditTable is cleared and set again only when a real table is chosen.
            chosenEditTable = null;
            if (!string.IsNullOrWhiteSpace(tableName) && tableName != DataEditorSR.ReadOnly)
            {
                // Lookup editors are built on the first real table choice only. The metadata query
                // runs first because InitColumnEditors matches columns through resultSchema.
                if (!columnEditorsInitialized)
                {
                    columnEditorsInitialized = true;
                    ProceedMetadataQuery();
                    InitColumnEditors();
                }
                editTable.UpdatingTable = tableName;
                // The whole table is refreshed when the provider reports that the chosen table
                // cannot be refreshed by keys.
                EditTable.RefreshMode = GetMetaDataProvider().GetIsTableUnrefreshable(editTable, tableName) ? RefreshRowMode.WholeTable : RefreshRowMode.ByKeys;
                chosenEditTable = tableName;
            }

            // Column changes are batched between BeginUpdate and EndUpdate, and EndUpdate runs in
            // finally.
            gridControl.BeginUpdate();
            try
            {
                if (!string.IsNullOrEmpty(tableName) && extendedColumnProperties != null)
                {
                    foreach (ExtendedGridColumnProperties prop in extendedColumnProperties)
                    {
                        // Only columns that allowed editing when FillProperties ran are touched,
                        // so choosing a different table later can enable them again.
                        if (prop.AllowEdit)
                        {
                            ApplyEditTableToColumn(CardViewMode ? CVDataGridView.Columns[prop.ColumnIndex] : LVDataGridView.Columns[prop.ColumnIndex], tableName);
                        }
                    }

                    if (!CardViewMode)
                        LVDataGridView.InvalidateRows();
                }
            }
            finally
            {
                gridControl.EndUpdate();
            }

            UpdateControls();
        }

        private void LookUpEdit_PopupOpening(object sender, CancelEventArgs e)
        {
            // Builds the key values the popup uses to position itself. The focused column's part
            // comes from the editor's current value, and the other parts come from the focused
            // row.
            RepositoryItemDataGridLookup lookUp = (RepositoryItemDataGridLookup)((GridLookUpEdit)sender).Properties;
            ColumnView viewInfo;
            if (!CardViewMode)
                viewInfo = LVDataGridView;
            else
                viewInfo = CVDataGridView;

            // The editor's constraint must be a key of lookupColumns, which holds for editors
            // attached by InitColumnEditors.
            IList<GridColumn> columns = lookupColumns[lookUp.Constraint];
            object[] array = new object[columns.Count];
            int controlColumnIndex = 0;
            DataRow focusedRow = viewInfo.GetFocusedDataRow();
            for (int i = 0; i < columns.Count; i++)
            {
                if (columns[i].FieldName == viewInfo.FocusedColumn.FieldName)
                {
                    try
                    {
                        controlColumnIndex = i;
                        object value = ((GridLookUpEdit)sender).EditValue;

                        // A value of another type is converted in this order: the converter table,
                        // then the column editor as an IProviderValueConverter, then
                        // Convert.ChangeType. A failed ChangeType leaves the value unchanged.
                        if (!MiscUtils.IsNull(value) && columns[i].ColumnType != value.GetType())
                        {
                            TypeConverter converter = TypeConvertersTable.GetConverterToProviderType(columns[i].ColumnType, value.GetType());
                            if (converter != null)
                                value = converter.ConvertFrom(value);
                            else
                            {
                                IProviderValueConverter userConverter = columns[i].RealColumnEdit as IProviderValueConverter;
                                if (userConverter != null)
                                    value = userConverter.ConvertToProviderValue(value);
                                else
                                {
                                    try
                                    {
                                        value = Convert.ChangeType(((GridLookUpEdit)sender).EditValue, columns[i].ColumnType);
                                    }
                                    catch { }
                                }
                            }
                        }
                        array[i] = value;
                        continue;
                    }
                    catch (Exception exc)
                    {
                        // Any other failure is logged, and the part falls back to the focused
                        // row's value below.
                        Tracer.WriteException(exc);
                    }
                }
                array[i] = focusedRow[columns[i].FieldName];
            }
            // The index stays 0 when the focused column is not part of the key. For example, with
            // key columns A and B and B focused, the index is 1 and the array is [row[A], editor
            // value].
            lookUp.ColumnInComplexKey = controlColumnIndex;
            lookUp.SetInitialRow(array);

        }

        private void LookUpEdit_CloseUp(object sender, CloseUpEventArgs e)
        {
            // Only a normal close copies values. A cancelled popup or a close with no picked row
            // changes nothing.
            if (e.CloseMode == PopupCloseMode.Normal)
            {
                RepositoryItemDataGridLookup lookUp = (RepositoryItemDataGridLookup)((GridLookUpEdit)sender).Properties;
                DataRow sourceRow = lookUp.CurrentRow;
                if (sourceRow != null)
                {
                    for (int i = 0; i < lookUp.Constraint.ColumnInfo.Count; i++)
                    {
                        // Every key part except the one edited in this cell is copied from the
                        // picked row. For example, with links A→X and B→Y and index 0, column B
                        // receives row[Y].
                        if (i != lookUp.ColumnInComplexKey)
                        {
                            string fieldName = lookUp.Constraint.ColumnInfo[i].ColumnName;
                            ColumnView view = null;
                            if (CardViewMode)
                                view = CVDataGridView;
                            else
                                view = LVDataGridView;
                            view.SetRowCellValue(view.FocusedRowHandle, fieldName, sourceRow[lookUp.Constraint.ColumnInfo[i].RefColumnName]);
                        }
                    }

                }
            }
        }

        // The edit-table chooser on the toolbar (edChooseEditTable) and its list of tables.
        private BarEditItem edChooseEditTable;
        private RepositoryItemComboBox edChooseEditTableEdit;

        /// <summary>
        /// Builds the edit-table combo, hooks its events and adds it to the toolbar. The cell-style
        /// handler is attached to the list view only, so unusable cells are dimmed only in list
        /// mode.
        /// </summary>
        private void CreateChooseEditTableCommands()
        {
            edChooseEditTable = new BarEditItem();
            edChooseEditTableEdit = new RepositoryItemComboBox();
            edChooseEditTable.Id = 15;
            edChooseEditTable.Name = "edChooseEditTable";
            edChooseEditTable.Edit = edChooseEditTableEdit;
            edChooseEditTable.PaintStyle = BarItemPaintStyle.Caption;
            edChooseEditTable.Width = 250;
            edChooseEditTable.EditValueChanged += new EventHandler(ChooseEditTable_EditValueChanged);
            edChooseEditTable.ShowingEditor += new ItemCancelEventHandler(repositoryEditChooseEditTable_ShowingEditor);
            edChooseEditTableEdit.AutoComplete = false;
            edChooseEditTableEdit.AllowFocused = true;
            edChooseEditTableEdit.AllowNullInput = DefaultBoolean.False;
            // With the text editor disabled, the value can come only from the list items.
            edChooseEditTableEdit.TextEditStyle = TextEditStyles.DisableTextEditor;
            edChooseEditTableEdit.EditValueChanging += new ChangingEventHandler(edChooseEditTableEdit_EditValueChanging);
            barManager.Items.Add(edChooseEditTable);
            toolBar.LinksPersistInfo.Add(new LinkPersistInfo(edChooseEditTable, true));
            edChooseEditTable.Hint = DataEditorSR.ChooseEditTableCmdTooltip;
            edChooseEditTable.Caption = DataEditorSR.ChooseEditTableCmdText;
            LVDataGridView.RowCellStyle += new RowCellStyleEventHandler(gridView_RowCellStyle);

            edChooseEditTableEdit.Tag = DataEditorSR.ReadOnly;
            // Registering the combo in components means it is disposed along with the control.
            components.Add(edChooseEditTableEdit);
        }

        private KeyValuePair<string, string> GetChooseEditTableBaloonMessage()
        {
            // Gives the balloon title and text. The editable text is formatted with the chosen
            // table name.
            if ((string)edChooseEditTable.EditValue == DataEditorSR.ReadOnly)
                return new KeyValuePair<string, string>(DataEditorSR.BaloonReadOnlyTitle, DataEditorSR.BaloonReadOnlyText);

            return new KeyValuePair<string, string>(DataEditorSR.BaloonEditableTitle, string.Format(CultureInfo.CurrentCulture, DataEditorSR.BaloonEditableText, edChooseEditTable.EditValue));
        }

        private KeyValuePair<string, string> GetChooseEditTableBaloonErrorMessage()
        {
            // The error text applies only to a real table choice. Calling this with read-only
            // selected throws.
            if ((string)edChooseEditTable.EditValue == DataEditorSR.ReadOnly)
                throw new InvalidOperationException();

            return new KeyValuePair<string, string>(DataEditorSR.BaloonEditableTitle, DataEditorSR.BaloonTableInJoinText);
        }

        private void ApplyEditTableCommandEnabled()
        {
            // The command is disabled during the fetching operation.
            edChooseEditTable.Enabled = !IsRefreshing;
        }

        private void repositoryEditChooseEditTable_ShowingEditor(object sender, ItemCancelEventArgs e)
        {
            // The list is refilled only when ProceedMetadataQuery actually ran, which happens once
            // per control. Later openings keep the existing items.
            if (!ProceedMetadataQuery())
                return;

            edChooseEditTableEdit.Items.Clear();
            edChooseEditTableEdit.Items.Add(DataEditorSR.ReadOnly);
            if (columnIndexesByName != null && columnIndexesByName.Count > 0)
            {
                foreach (string tableName in columnIndexesByName.Keys)
                {
                    edChooseEditTableEdit.Items.Add(tableName);
                }
            }
        }

        private void edChooseEditTableEdit_EditValueChanging(object sender, ChangingEventArgs e)
        {
            // While the main window is disabled, the change passes through without CheckChanges.
            if (!UnsafeNativeMethods.IsWindowEnabled(ServiceManager.MainWindow.Handle))
                return;

            try
            {
                CheckChanges();
                // The command state update is queued to run after the current event has finished.
                BeginInvoke(new MethodInvoker(UpdateEditTableCommandState));
                edChooseEditTable.EditValue = chosenEditTable = (string)e.NewValue;
            }
            catch (Exception ex)
            {
                // Any exception from CheckChanges or the assignment cancels the change, puts the
                // old value back and reports the error.
                e.Cancel = true;
                edChooseEditTable.EditValue = e.OldValue;
                ServiceManager.HandleException(this, ex);
            }
        }

        private void ChooseEditTable_EditValueChanged(object sender, EventArgs e)
        {
            this.OnChooseEditTableEditValueChanged();
            editTableChosen = true;
            // A refresh is started unless data is being viewed or there is no table.
            if (!inViewData && this.EditTable != null)
                StartRefreshCommand(false);
            EditTableChanged();
            UpdateControls();
        }

        private void gridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            // Cells of a broken edit table keep their normal colour.
            if (editTableIsBroken())
                return;

            ColumnView view = (ColumnView)sender;
            // The focused column's cells in selected rows keep their colour.
            bool automaticLookUpGlyph = Array.IndexOf<Int32>(view.GetSelectedRows(), e.RowHandle) > -1 && e.Column == view.FocusedColumn;

            if (automaticLookUpGlyph)
                return;

            if (!IsValidColumnInCurrentEditTable(e.Column))
                e.Appearance.ForeColor = e.Appearance.ForeColor.ReduceLuminosity();
        }

        private bool IsValidColumnInCurrentEditTable(GridColumn column)
        {
            // Without the extended editor feature, every column counts as editable.
            if (!ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
                return true;

            if (inViewData)
                return false;

            if (column == editorColumn)
                return false;

            if (editTableIsBroken())
                return false;

            string table = edChooseEditTable.EditValue as string;
            if (table == DataEditorSR.ReadOnly)
                return false;
            // When no table has been chosen at all, the column counts as valid.
            if (string.IsNullOrEmpty(table))
                return true;
            if (EditTable != null && EditTable.Columns.Contains(column.FieldName) && EditTable.Columns[column.FieldName].ReadOnly)
                return false;
            if (columnIndexesByName == null || !columnIndexesByName.ContainsKey(table))
                return false;

            ICollection<int> columns = columnIndexesByName[table];
            // Uses the same k-1 mapping between grid index and schema ordinal as
            // ApplyEditTableToColumn.
            return columns.Contains(column.AbsoluteIndex - 1);
        }

        #endregion

        #region static class methods

        /// <summary>
        /// Returns clone when it matches schemaTable in size, column names and key fields.
        /// Otherwise it returns the new schemaTable.
        /// </summary>
        private static DataTable ValidateSchemaTable(DataTable clone, DataTable schemaTable)
        {
            if (schemaTable == null)
                throw new ArgumentNullException("newSchema");

            if (clone == null)
                return schemaTable;

            // Any difference in the number of rows or columns means the new schema is used.
            if ((clone.Rows.Count != schemaTable.Rows.Count) || (clone.Columns.Count != schemaTable.Columns.Count))
                return schemaTable;

            for (int i = 0; i < clone.Rows.Count; i++)
            {
                DataRow sourceRow = clone.Rows[i];
                DataRow rowProvider = schemaTable.Rows[i];
                for (int j = 0; j < clone.Columns.Count; j++)
                {

                    string columnName = clone.Columns[j].ColumnName;
                    if (columnName != schemaTable.Columns[j].ColumnName)
                        return schemaTable;

                    if (columnName == SchemaTableOptionalColumn.BaseCatalogName ||
                        columnName == SchemaTableColumn.BaseSchemaName ||
                        columnName == SchemaTableColumn.BaseTableName)
                    {
                        object value1 = rowProvider[j];
                        object value2 = sourceRow[j];

                        // A mismatch counts only when the new value is non-empty and differs from
                        // clone's. For BaseSchemaName, differing values are accepted when clone's
                        // value is also non-empty. For example, new "dbo" against clone "" takes
                        // schemaTable, while "x" against "y" keeps clone.
                        if (value1 != null && !value1.Equals(DBNull.Value)
                            && !value1.Equals(string.Empty) && !value2.Equals(value1)
                            && !(columnName == SchemaTableColumn.BaseSchemaName
                              && value2 != null && !value2.Equals(DBNull.Value) && !value2.Equals(string.Empty)))
                        {
                            return schemaTable;
                        }
                    }
                    else if (columnName == SchemaTableColumn.ColumnOrdinal ||
                             columnName == SchemaTableColumn.ColumnName ||
                             columnName == SchemaTableColumn.DataType ||
                             columnName == SchemaTableColumn.ProviderType)
                    {
                        // Ordinal, column name, data type and provider type must be equal. Other
                        // schema fields are not compared.
                        if (!rowProvider[j].Equals(sourceRow[j]))
                            return schemaTable;
                    }
                }
            }

            return clone;
        }

        #endregion

        public ISqlExecutor SqlExecutor
        {
            get
            {
                // The executor is created on first read, and only when connectionSupport is set.
                // Until then the property returns null.
                if (sqlExecutor == null && connectionSupport != null)
                {
                    sqlExecutor = ServiceManager.GetContainer(connectionSupport.Provider).Resolve<ISqlExecutor>();
                    sqlExecutor.ConnectionSupport = connectionSupport;
                    sqlExecutor.ErrorProvider = this;
                    sqlExecutor.SetProperty("OutputLevel", OutputLevel.None);
                    sqlExecutor.ShowData += new EventHandler<ShowDataEventArgs>(ResetData);
                    sqlExecutor.Done += new EventHandler<AsyncOperationEventArgs>(SqlExecutorExecuteFinished);
                    sqlExecutor.Failed += new EventHandler<AsyncExceptionEventArgs>(sqlExecuter_Failed);
                    sqlExecutor.StartOperation += new EventHandler<CancelEventArgs>(SqlExecutorExecuteStarted);
                    // The execution's end (its errors, the wait state) and start are handled as well as the cursor.
                    sqlExecutor.Done += new EventHandler<AsyncOperationEventArgs>(sqlExecuter_Done);
                    // Done and StartOperation each get two handlers, and the setter removes all of
                    // them.
                    sqlExecutor.StartOperation += new EventHandler<CancelEventArgs>(sqlExecuter_StartOperation);
                }
                return sqlExecutor;
            }
            internal set
            {
                // The setter only clears the executor. Assigning the same value returns early, and
                // any other non-null value throws.
                if (sqlExecutor == value)
                    return;

                if (value != null)
                    throw new InvalidOperationException();

                // All handlers are detached before the reference is dropped, so the next read
                // creates and wires a fresh executor.
                if (sqlExecutor != null)
                {
                    sqlExecutor.ErrorProvider = null;
                    sqlExecutor.ShowData -= new EventHandler<ShowDataEventArgs>(ResetData);
                    sqlExecutor.Done -= new EventHandler<AsyncOperationEventArgs>(SqlExecutorExecuteFinished);
                    sqlExecutor.Failed -= new EventHandler<AsyncExceptionEventArgs>(sqlExecuter_Failed);
                    sqlExecutor.StartOperation -= new EventHandler<CancelEventArgs>(SqlExecutorExecuteStarted);
                    sqlExecutor.Done -= new EventHandler<AsyncOperationEventArgs>(sqlExecuter_Done);
                    sqlExecutor.StartOperation -= new EventHandler<CancelEventArgs>(sqlExecuter_StartOperation);
                }
                sqlExecutor = value;
            }
        }

        internal IDbConnectionSource ConnectionSource
        {
            get { return connectionSource; }
            set { connectionSource = value; }
        }

        private IDbConnection FetchConnection
        {
            get
            {
                // The fetch connection comes from the data table's info, and is null when there is
                // no table.
                DataTable table = dataTable;
                if (table == null)
                    return null;

                return table.GetInfo().FetchConnection;
            }
        }
    }
}
