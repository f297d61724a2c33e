/*
 * Exports database data to one of many file formats (CSV, Excel, HTML, PDF, SQL scripts, ODBC,
 * Google Sheets and others) and saves or loads export templates as XML. Export keeps one
 * IDataExport engine per format, created on first use and wired to its row and lifecycle events,
 * and forwards options, column mappings and a data source to it. The data source can be a single
 * DataTable, IDataReader or IDbTable, a list of IDbTable objects, or a dictionary of object names
 * or queries grouped by type. Mappings builds one column map per exported object, and ExportData
 * runs one SELECT per object over a locked connection. ExportSingleObject writes each result
 * through either a shared TextWriter (single-file mode) or a destination path. Progress, error
 * counts and the list of produced files are collected while events are re-raised to callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DataImportWizards;
using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.DataExport.Access;
using Devart.SytaTor.DataExport.Common;
using Devart.SytaTor.DataExport.Csv;
using Devart.SytaTor.DataExport.Dbf;
using Devart.SytaTor.DataExport.Excel;
using Devart.SytaTor.DataExport.Excel2007;
using Devart.SytaTor.DataExport.Html;
using Devart.SytaTor.DataExport.Odbc;
using Devart.SytaTor.DataExport.Pdf;
using Devart.SytaTor.DataExport.Rtf;
using Devart.SytaTor.DataExport.Sql;
using Devart.SytaTor.DataExport.Text;
using Devart.SytaTor.DataExport.Xml;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.Wizards;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Wintellect.PowerCollections;

namespace Devart.SytaTor.DataExport
{
    using Devart.SytaTor.DataExport.GoogleSheets;
    using Devart.SytaTor.Utils;
    using DbColumn = Devart.SytaTor.DbObjects.DbColumn;

    public sealed class Export : IDisposable
    {
        /// <summary>
        /// Open only while ExportInternal runs: InitializeLog creates it and the final block of
        /// ExportInternal disposes it and sets it back to null, so errors logged outside an export
        /// run are dropped.
        /// </summary>
        private LogFile logFile;
        /// <summary>
        /// Cache of export engines keyed by format; ExportInstance fills it lazily, so switching
        /// ExportFormat back and forth reuses the same engine with its options and event handlers.
        /// </summary>
        private Dictionary<FileFormats, IDataExport> exports = new Dictionary<FileFormats, IDataExport>();

        private FileFormats exportFormat;

        private IDataConnectionSupport connectionSupport;
        /// <summary>
        /// Counts RowExporting events from the engine across all objects of one run; ExportInternal
        /// resets it and writes it to the log at the end.
        /// </summary>
        private long exportedRecordCount;

        private IProviderTypesMap providerTypesMap;

        /// <summary>
        /// Connection locked from ConnectionSupport for ExportData; CancelInternal may kill it and
        /// set it to null, after which ExportData locks a new one for the next object.
        /// </summary>
        private IDbConnectionExtension connection;
        /// <summary>
        /// Command currently running for the object being exported; CancelInternal cancels it when
        /// the connection cannot be killed.
        /// </summary>
        private IDbCommandExtension command;

        /// <summary>
        /// Lazily built by the Mappings getter; entry i holds the column map of data item i, so the
        /// order must match the order of the data source list.
        /// </summary>
        private DataExportMap mappings;
        private object dataSource;
        private List<string> exportedFiles;
        private bool cancelRequested;

        /// <summary>
        /// The current object's name, index and total row count are set just before an object is
        /// exported and cleared afterwards; export_RowExporting copies them into every
        /// DataRowExportingEventArgs it raises.
        /// </summary>
        private string currentExportObjectName;
        private int? currentExportObjectIndex;
        private long? currentExportObjectRowsCount;
        private int errorsCount;
        /// <summary>
        /// Shared writer used in single-file mode so that all objects go into one stream;
        /// GetSubstitutedDestination creates it once and ExportData or ExportInternal closes it
        /// when the run ends.
        /// </summary>
        private TextWriter destinationWriter;

        /// <summary>
        /// Google Sheets client handed to the SheetsExporter engine when that engine is created.
        /// </summary>
        internal GoogleSheetsAdapter GoogleAdapter { get; set; } = new GoogleSheetsAdapter();

        private IIocContainer container;
        private DataExportOptionGroup dataExportOptions;

        /// <summary>
        /// Optional callback that returns the total row count for a data item (the whole data
        /// source or one element of the list); its result is reported in row progress events.
        /// </summary>
        public Func<object, long?> GetTotalRowsCountFunction;

        public Export(IIocContainer container)
        {
            // The container supplies engines, the provider type map, the object describer and the
            // name converter.
            this.container = container;
            this.dataExportOptions = new DataExportOptionGroup();
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Returns format depended collection of columns to export.
        /// </summary>
        public DataExportTableMap Columns
        {
            // Column map currently assigned to the engine of the selected format, not the one
            // stored in Mappings.
            get { return this.ExportInstance.Columns; }
        }

        /// <summary>
        /// Returns the source data for exporting: Array, Dictionary&lt;string, IList&lt;string&gt;&gt;, IDataReader, DataTable, IDbTable, IList&lt;IDbTable&gt;
        /// </summary>
        public object DataSource
        {
            get { return this.dataSource; }
        }

        /// <summary>
        /// Gets or sets culture info for formatting data.
        /// </summary>
        public CultureInfo CultureInfo
        {
            // Culture belongs to the engine, so each format keeps its own value;
            // CreateExportInstance sets the default.
            get { return this.ExportInstance.CultureInfo; }
            set { this.ExportInstance.CultureInfo = value; }
        }

        /// <summary>
        /// Gets or sets the format of data export.
        /// </summary>
        public FileFormats ExportFormat
        {
            get { return this.exportFormat; }
            set { this.exportFormat = value; }
        }

        public TextWriter DestinationWriter
        {
            get { return this.destinationWriter; }
            set { this.destinationWriter = value; }
        }

        public IDataConnectionSupport ConnectionSupport
        {
            get { return this.connectionSupport; }
            // Setting the connection also resolves a new provider type map from the container;
            // engines created afterwards receive it.
            set
            {
                this.connectionSupport = value;
                this.InitializeProviderTypesMap();
            }
        }

        /// <remarks>
        /// Retrieves data schema.
        /// </remarks>
        public DataExportMap Mappings
        {
            get
            {
                // Without a data source no map can be built, so null is returned and the cached
                // map stays untouched.
                if (this.DataSource == null)
                    return null;

                // The map is built once and kept until ResetColumnMappings or SetDataSource with
                // clearMapping clears it.
                if (this.mappings == null)
                {
                    this.mappings = new DataExportMap();
                    var tables = this.dataSource as IList<IDbTable>;
                    if (tables != null)
                    {
                        // Describing first loads column, index and constraint metadata so that key
                        // detection in CreateColumnMapping can see them; it also replaces the list
                        // items with described objects and regroups them by object type.
                        this.DescribeTables(tables, null, true);

                        for (int i = 0; i < tables.Count; i++)
                        {
                            // One map per table, added in list order, keeping the index alignment
                            // that ExportData relies on.
                            this.mappings.Add(this.CreateExportColumnMapping(tables[i]));
                        }
                    }
                    else
                    {
                        // Single source (IDbTable, DataTable or IDataReader) yields exactly one
                        // table map.
                        this.mappings.Add(this.CreateExportColumnMapping(this.dataSource));
                    }
                }

                return this.mappings;
            }
        }

        public bool IsMappingsCreated
        {
            get { return this.mappings != null; }
        }

        public IOptionGroup FormatOptions
        {
            get { return this.ExportInstance.Options; }
        }

        public IList<string> ExportedFiles
        {
            get
            {
                if (this.exportedFiles == null)
                    this.exportedFiles = new List<string>();
                return this.exportedFiles;
            }
        }

        /// <summary>
        /// Number of errors happened during the exporting process. Works only if ErrorAction is not IDle.
        /// </summary>
        public int ErrorsCount
        {
            get { return this.errorsCount; }
        }

        public int SuccessfullyExportedRecordsCount { get; private set; }

        internal DataExportOptionGroup GeneralOptions
        {
            get { return dataExportOptions; }
        }

        /// <summary>
        /// Returns the engine for the current ExportFormat, creating and caching it on first
        /// access; every property that forwards to the engine goes through here.
        /// </summary>
        private IDataExport ExportInstance
        {
            get
            {
                if (!this.exports.ContainsKey(ExportFormat))
                {
                    exports[ExportFormat] = CreateExportInstance(ExportFormat);
                }
                return exports[ExportFormat];
            }
        }

        public void SetDataSource(object dataSource, bool clearMapping)
        {
            // Compared by reference: assigning the same object again keeps the existing mappings
            // even when clearMapping is true.
            if (this.dataSource != dataSource)
            {
                this.dataSource = dataSource;
                if (clearMapping)
                    this.ResetColumnMappings();
            }
        }

        /// <summary>
        /// Execute export operation.
        /// </summary>
        public void Execute(string destination)
        {
            // Counters and the cancel flag are reset before each run, so ErrorsCount and
            // SuccessfullyExportedRecordsCount describe only the latest Execute call.
            this.errorsCount = 0;
            this.SuccessfullyExportedRecordsCount = 0;
            this.cancelRequested = false;
            this.ExportInternal(destination);
        }

        /// <summary>
        /// Cancels the export operation execution.
        /// </summary>
        public void Cancel()
        {
            // The flag is set before the connection is killed, so the code in ExportData that
            // checks it after the reader opens sees it and stops, and ExportInternal does not
            // rethrow the resulting error.
            this.cancelRequested = true;
            this.CancelInternal();
            this.ExportInstance.Cancel();
        }

        /// <summary>
        /// Resets export options to default format options.
        /// </summary>
        public void ResetOptions(bool resetAllGeneral = true)
        {
            // Format options are reset on the engine; resetAllGeneral chooses between resetting
            // all general options and only their format-related defaults.
            this.ExportInstance.ResetOptions();
            if (resetAllGeneral)
            {
                this.GeneralOptions.SetDefaults();
            }
            else
            {
                this.GeneralOptions.SetFormatDefaults();
            }
            if (this.ConnectionSupport != null)
            {
                // When the connection reports an encoding other than the system default,
                // text-producing formats switch to UTF-8 (RTF switches to Unicode) so that
                // characters outside the system code page survive; other formats are left as
                // reset.
                if (this.ConnectionSupport.GetProperty("Encoding") != Encoding.Default)
                {
                    var instance = this.ExportInstance;
                    switch (ExportFormat)
                    {
                        case FileFormats.Csv:
                            ((CsvExport)instance).Options.Encoding = Encoding.UTF8;
                            break;
                        case FileFormats.Html:
                            ((HtmlExport)instance).Options.Encoding = Encoding.UTF8;
                            break;
                        case FileFormats.Rtf:
                            ((RtfExport)instance).Options.UseUnicode = true;
                            break;
                        case FileFormats.Text:
                            ((TextExport)instance).Options.Encoding = Encoding.UTF8;
                            break;
                        case FileFormats.Xml:
                            ((XmlExport)instance).Options.Encoding = Encoding.UTF8;
                            break;
                        case FileFormats.Sql:
                            ((SqlExport)instance).Options.Encoding = Encoding.UTF8;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Clearing and dropping the map makes the next Mappings access rebuild it from the current
        /// data source.
        /// </summary>
        public void ResetColumnMappings()
        {
            if (this.mappings != null)
            {
                this.mappings.Clear();
                this.mappings = null;
            }
        }

        /// <summary>
        /// Renews table columns mapping in accordance with data source. 
        /// Provide null to take new schema from underlying data source.
        /// </summary>
        /// <returns>True - mapping unchanged</returns>
        public bool RefreshColumnMapping(DataTable schemaTable = null)
        {
            // Two sources of truth are used: schema rows (from a given schema table, a DataTable's
            // cached schema or a reader) or, for a list of IDbTable, the tables' column
            // collections.
            List<Pair<string, DataRow>> schemaRows = null;
            IList<IDbTable> list = null;

            if (schemaTable != null)
            {
                // A caller-supplied schema table is used even when the data source is a list of
                // tables, and then every map is compared against these same rows.
                schemaRows = SytaTorUtils.ExtractSchemaRows(schemaTable);
            }
            else
            {
                list = this.DataSource as IList<IDbTable>;
                if (list == null)
                {
                    DataTable table;
                    if ((table = this.DataSource as DataTable) != null)
                        schemaTable = table.GetInfo().Schema;
                    else
                        schemaTable = ((IDataReader)this.DataSource).GetSchemaTable();
                    schemaRows = SytaTorUtils.ExtractSchemaRows(schemaTable);
                }
            }

            bool isModified = false;

            // First pass per table removes mapped columns that no longer exist in the source;
            // second pass inserts source columns missing from the map at their source position.
            for (int tableIndex = 0; tableIndex < this.Mappings.Count; tableIndex++)
            {
                DataExportTableMap mappingTable = this.Mappings[tableIndex];
                // Walking backwards keeps the indices of columns not yet checked stable when
                // RemoveAt shifts later items.
                for (int columnIndex = mappingTable.Count - 1; columnIndex >= 0; columnIndex--)
                {
                    bool columnNotFound;
                    if (list != null)
                    {
                        // Matching is done by source column name; a renamed column counts as
                        // removed and then as added.
                        columnNotFound = ((IDbColumnCollection)list[tableIndex].Columns).IndexOf(mappingTable[columnIndex].SourceColumnName) < 0;
                    }
                    else
                    {
                        columnNotFound = true;
                        // Enumerate columns in data source and check if old mapping column name still exists
                        for (int i = 0; i < schemaRows.Count; i++)
                        {
                            if (schemaRows[i].First == mappingTable[columnIndex].SourceColumnName)
                            {
                                columnNotFound = false;
                                break;
                            }
                        }
                    }

                    if (columnNotFound)
                    {
                        isModified = true;
                        mappingTable.RemoveAt(columnIndex);
                    }
                }

                int columnCount;
                if (list != null)
                {
                    columnCount = list[tableIndex].Columns.Count;
                }
                else
                {
                    columnCount = schemaRows.Count;
                }

                for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                {
                    string columnName;
                    if (list != null)
                    {
                        columnName = list[tableIndex].Columns[columnIndex].Name;
                    }
                    else
                    {
                        columnName = schemaRows[columnIndex].First;
                    }

                    // search new column in mapping collection
                    if (mappingTable[columnName] == null)
                    {
                        isModified = true;
                        DataColumnMapping columnMapping;
                        if (list != null)
                        {
                            // The tables are described again before a new mapping is built so that
                            // type and key information is current; this also replaces the list
                            // items.
                            DescribeTables(list, null, true);
                            columnMapping = this.CreateColumnMapping(list[tableIndex].Columns[columnIndex], list[tableIndex]);
                        }
                        else
                        {
                            columnMapping = this.CreateColumnMapping(schemaRows[columnIndex].First, schemaRows[columnIndex].Second);
                        }

                        // Inserting at the source ordinal keeps new columns in source order
                        // relative to the columns already checked in this pass.
                        mappingTable.Insert(columnIndex, columnMapping);
                    }
                }
            }

            // True means no column was removed or added.
            return !isModified;
        }

        /// <summary>
        /// Replaces any existing map with a single table map built from the given schema table.
        /// </summary>
        internal void CreateMapping(DataTable schemaTable)
        {
            this.mappings = new DataExportMap();
            this.mappings.Add(this.CreateExportColumnMapping(schemaTable));
        }

        /// <summary>
        /// Groups the objects by ObjectType, describes each group with one describer call, and then
        /// rewrites the caller's list in place with the described objects group by group, so the
        /// list's order and instances can change.
        /// </summary>
        internal void DescribeTables(IList<IDbTable> list, IAsyncOperation operation, bool describeConstraintsAndIndexes)
        {
            var tableSubTables = new Dictionary<string, IList<IDbTable>>();
            foreach (IDbTable item in list)
            {
                string type = item.ObjectType;
                // Tables and every other object type are each collected into their own list keyed
                // by type name.
                if (type == "Table")
                {
                    if (!tableSubTables.ContainsKey("Table"))
                        tableSubTables.Add("Table", new List<Devart.SytaTor.IDbTable>());
                    tableSubTables["Table"].Add(item);
                }
                else
                {
                    if (!tableSubTables.ContainsKey(type))
                        tableSubTables.Add(type, new List<Devart.SytaTor.IDbTable>());
                    tableSubTables[type].Add(item);
                }
            }

            var cloneList = new List<IDbTable>();

            foreach (var pair in tableSubTables)
            {
                this.DescribeTablesInternal(pair.Value, operation, pair.Key, describeConstraintsAndIndexes);
                foreach (Devart.SytaTor.IDbTable table in pair.Value)
                {
                    cloneList.Add(table);
                }
            }
            // The list is cleared and refilled instead of replaced so that callers holding the
            // same list instance (for example the data source) see the described objects.
            list.Clear();
            foreach (var table in cloneList)
            {
                list.Add(table);
            }
        }

        private void InitializeProviderTypesMap()
        {
            this.providerTypesMap = this.container.Resolve<IProviderTypesMap>();
        }

        /// <summary>
        /// Describes one group of objects of the same type through the container's describer,
        /// asking only for columns and, when requested, index and constraint metadata.
        /// </summary>
        private void DescribeTablesInternal(IList<IDbTable> tables, IAsyncOperation operation, string objectType, bool describeConstraintsAndIndexes)
        {
            var describableGroups = new List<string> { "Column" };
            if (describeConstraintsAndIndexes)
            {
                describableGroups.Add("Index");
                describableGroups.Add("Constraint");
                describableGroups.Add("IndexConstraint");
                describableGroups.Add("IndexColumn");
                describableGroups.Add("ConstraintColumns");
            }

            var describer = this.container.Resolve<IDbObjectDescriber>();
            // Caching and forced refresh are both switched off for this describer.
            describer.ForceRefresh = false;
            describer.CacheObjects = false;
            describer.GroupName = objectType;
            describer.GroupDescribing += delegate (object sender, GroupDescribingEventArgs e)
            {
                // A cancel requested on the surrounding async operation stops the whole describer
                // at the next group.
                if (operation != null && operation.CancelRequested)
                {
                    ((IDbObjectDescriber)sender).Cancel();
                    return;
                }
                // Any group not in the whitelist is skipped, e.g. with
                // describeConstraintsAndIndexes false only "Column" is described.
                e.Cancel = !describableGroups.Contains(e.GroupName);
            };
            // The database name is taken from the first object, so the list must not be empty and
            // all objects are assumed to share that owner.
            describer.DatabaseName = tables[0].Owner;
            describer.ConnectionSupport = this.ConnectionSupport;
            var criteria = new IDbTable[tables.Count];
            tables.CopyTo(criteria, 0);
            describer.Criteria = criteria;
            describer.Error += delegate(object sender, DbObjectErrorEventArgs e)
            {
                // Describer errors are only logged, and only while an export log is open; they do
                // not stop the export.
                if (this.logFile != null)
                    this.logFile.WriteError(e.Exception.Message);
            };
            describer.Failed += delegate (object sender, AsyncExceptionEventArgs e)
            {
                if (this.logFile != null)
                    this.logFile.WriteError(e.Exception.Message);
            };

            describer.Invoke();
            // On success the group list is replaced by the described table objects; on failure or
            // cancel the original objects stay in place.
            if (describer.HasCompleted)
            {
                tables.Clear();
                foreach (IDbObject dbObject in describer.DescribedObjects)
                {
                    if (dbObject is IDbTable)
                        tables.Add((IDbTable)dbObject);
                }
            }
        }

        /// <summary>
        /// Stops work on the export connection: killing the connection is preferred where the
        /// provider supports it, otherwise the running command is cancelled.
        /// </summary>
        private void CancelInternal()
        {
            if (this.connection != null)
            {
                if (connectionSupport.SupportKillIDbConnection)
                {
                    this.ConnectionSupport.KillIDbConnection(connection);
                    // Nulling the field makes ExportData lock a fresh connection for the next
                    // object and skip unlocking the killed one.
                    this.connection = null;
                    return;
                }
                if (this.command != null)
                    this.command.Cancel();
            }
        }

        /// <summary>
        /// Runs one export: copies paging options to the engine, opens the log, decides whether the
        /// source is a list of objects or a single object, and always writes the success count to
        /// the log and closes it at the end.
        /// </summary>
        private void ExportInternal(string destination)
        {
            this.cancelRequested = false;

            this.exportedRecordCount = 0;
            this.exportedFiles = null;

            // Start index, row limit and record count are copied from the general options onto the
            // engine before every run, so later changes to GeneralOptions take effect on the next
            // Execute.
            ExportInstance.StartRecordIndex = this.GeneralOptions.StartRecordIndex;
            ExportInstance.Rows = this.GeneralOptions.Rows;
            ExportInstance.ExportRecordCount = this.GeneralOptions.ExportRecordCount;

            this.InitializeLog();
            ExportInstance.ProviderTypesMap = this.providerTypesMap;
            if (ExportFormat == FileFormats.Sql)
            {
                ((SqlExport)ExportInstance).ConnectionSupport = ConnectionSupport;
            }
            try
            {
                // The general options prepared for formatting are passed down to
                // ExportSingleObject, which reads null text, boolean format, binary encoding and
                // per-alias format strings from them.
                DataExportOptionGroup options = GeneralOptions.PrepareFormats();
                bool exportData = false;
                List<string> dataList = null;

                var selectedTables = DataSource as IList<IDbTable>;


                if (selectedTables == null)
                {
                    var grouppedObjects = this.DataSource as IDictionary<string, IList<string>>;
                    if (grouppedObjects != null)
                    {
                        dataList = new List<string>();
                        // All grouped names are flattened into one list; exportData reflects only
                        // the key of the last group enumerated, so a dictionary with a "Data"
                        // entry is treated as queries when that key comes last.
                        foreach (var pair in grouppedObjects)
                        {
                            dataList.AddRange(pair.Value);
                            exportData = pair.Key == "Data";
                        }
                    }
                }

                if (selectedTables != null || dataList != null)
                {
                    // DataSourceType: IDbTable lists are exported by table object, name lists by
                    // table name, and a "Data" group by raw query text.
                    ExportData((IList) selectedTables ?? dataList,
                               selectedTables == null ? (exportData ? DataSourceType.Query : DataSourceType.TableName) : DataSourceType.DbTable,
                               destination,
                               options);
                }
                else // single object is selected for export
                {
                    // A single object is reported under the generic "Data" name at index 0.
                    this.currentExportObjectName = GlossaryRes.Data;
                    this.currentExportObjectIndex = 0;
                    if (this.GetTotalRowsCountFunction != null)
                    {
                        this.currentExportObjectRowsCount = GetTotalRowsCountFunction(DataSource);
                    }
                    try
                    {
                        // Mappings[0] is the only map a single source produces;
                        // DestinationSequence.None lets ExportSingleObject decide whether it is a
                        // complete single-file write.
                        ExportSingleObject(this.DataSource, destination, this.Mappings[0], options, DestinationSequence.None);
                    }
                    finally
                    {
                        this.currentExportObjectIndex = null;
                        this.currentExportObjectRowsCount = null;
                        this.currentExportObjectName = null;
                        // In single-object mode the shared writer is closed here, since
                        // ExportData, which normally closes it, is not used.
                        if (this.destinationWriter != null)
                        {
                            this.destinationWriter.Close();
                            this.destinationWriter = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure is counted and logged; it is rethrown unless the run was
                // cancelled, so a cancel ends quietly with the partial result.
                this.CountError(ex.Message);
                if (!this.cancelRequested)
                    throw;
            }
            finally
            {
                if (this.logFile != null)
                {
                    this.logFile.WriteLine(string.Empty);
                    // The count comes from RowExporting events, so it includes rows from objects
                    // that later failed.
                    logFile.WriteLine(string.Format(CultureInfo.CurrentCulture, DataExportImportSR.Log_SuccessCountFormat, this.exportedRecordCount));
                    this.logFile.Dispose();
                    this.logFile = null;
                }
            }
        }

        /// <summary>
        /// Returns the shared writer used in single-file mode, creating it on first call; it
        /// returns null when single-file mode is off or the format offers no output options, in
        /// which case the engine writes to the destination path itself.
        /// </summary>
        private TextWriter GetSubstitutedDestination(string destination)
        {
            if (destinationWriter == null)
            {
                if (ExportFormat == FileFormats.Sql)
                {
                    SqlExportOptionGroup options = (SqlExportOptionGroup)ExportInstance.Options;
                    
                    // For SQL the script file is created fresh when a header is generated and
                    // appended to otherwise, so a run without a header adds to an existing script.
                    if (GeneralOptions.ExportToSingleFile)
                    {
                        destinationWriter = new StreamWriter(
                            new FileStream(destination, options.GenerateScriptHeader ? FileMode.Create : FileMode.Append, FileAccess.Write),
                            options.Encoding ?? Encoding.Default);
                    }
                }
                else if (GeneralOptions.ExportToSingleFile)
                {
                    IExportOutputOptions outputOptions = ExportInstance.Options  as IExportOutputOptions;
                    if (outputOptions != null)
                    {
                        // Non-SQL formats open the stream through the helper, which applies the
                        // compression, archive comment and encryption settings of the output
                        // options.
                        destinationWriter = OutputStreamWriterHelper.CreateOutputStream(destination, Encoding.Default, outputOptions.UseCompression, outputOptions.CompressionLevel,
                                                                                        outputOptions.ArchiveComment, false, outputOptions.EncryptionAlgorithm,
                                                                                        outputOptions.Password);
                    }
                }

            }
            // Because the writer is cached in the field, every later object of the same run writes
            // to the same stream until it is closed.
            return destinationWriter;
        }

        /// <summary>
        /// Exports one data source (a reader for each object, or the export's own source) through
        /// the engine, then records the produced file name in ExportedFiles.
        /// </summary>
        private void ExportSingleObject(object dataSource, string destination, DataExportTableMap columns, DataExportOptionGroup options,
                                        DestinationSequence sequence)
        {
            ExportInstance.DataSource = dataSource;
            IExportOutputOptions commonOptions = FormatOptions as IExportOutputOptions;
            if (commonOptions != null)
            {
                // When all data goes into one file and the caller gave no sequence, the object is
                // both the first and last part of that file.
                if (commonOptions.ExportDataIntoSingleFile && sequence == DestinationSequence.None)
                    sequence = DestinationSequence.First | DestinationSequence.Last;
                if (commonOptions.AllowAppendTimestamp)
                {
                    // The timestamp is added to the destination name before export, and the
                    // stamped name is also the one recorded in ExportedFiles.
                    destination = OutdatedFilesHelper.AddDateToFullFileName(destination, DateTime.Now);
                }
            }

            // This checks the export's overall data source, not the dataSource argument: an
            // IDbDataTable source is always written as a complete single part.
            if (sequence == DestinationSequence.None && (DataSource is IDbDataTable))
            {
                sequence = DestinationSequence.First | DestinationSequence.Last;
            }

            this.ExportInstance.Columns = columns;
            this.ExportInstance.Columns.Options.NullText = options.NullText;
            // Binary values fall back to Encoding.Default when the general options set no binary
            // encoding.
            this.ExportInstance.Columns.Options.BinaryEncoding = options.BinaryEncoding ?? Encoding.Default;
            this.ExportInstance.Columns.Options.BooleanFormat = options.FormatBool;

            // Resolves each column's format string from its alias: boolean and unsupported columns
            // get fixed format names, any other alias is looked up as an option value in the
            // general options and becomes null when that option is missing or not a string.
            foreach (var dcm in ExportInstance.Columns)
            {
                if (dcm.FormatStringAlias == "FormatBool")
                {
                    dcm.FormatString = "FormatBool";
                }
                else if (dcm.FormatStringAlias == "Unsupported")
                {
                    dcm.FormatString = "FormatString";
                }
                else
                {
                    dcm.FormatString = options.GetValue(dcm.FormatStringAlias) as string;
                }
            }

            try
            {
                TextWriter writer = GetSubstitutedDestination(destination);
                // The SQL engine gets its own Execute overload with the shared writer; other
                // formats use the common IDataExport overload, and without a writer the engine
                // writes to the destination path.
                if (ExportFormat == FileFormats.Sql && writer != null)
                {
                    ((SqlExport)ExportInstance).Execute(writer, sequence);
                }
                else if (writer != null)
                {
                    ExportInstance.Execute(writer, sequence);
                }
                else
                {
                    ExportInstance.Execute(destination);
                }
            }
            catch (IOException ex)
            {
                // I/O, security, argument and database errors are wrapped as MessageException so
                // that, in ExportData, the error report service can recognise them as user-level
                // messages.
                throw new MessageException(ex.Message, ex);
            }
            catch (System.Security.SecurityException ex)
            {
                throw new MessageException(ex.Message, ex);
            }
            catch (ArgumentException ex)
            {
                throw new MessageException(ex.Message, ex);
            }
            catch (DbException ex)
            {
                throw new MessageException(
                    String.IsNullOrEmpty(ex.Message) ? DbErrorsRes.UnknownError : ex.Message, ex);
            }
            catch (InvalidOperationException ex)
            {
                // Only invalid-operation errors whose message mentions SelectCommand, "(MDAC)" or
                // "Jet.OLEDB" are wrapped; a SelectCommand error is reported with the text about
                // missing key information, and all others are rethrown unchanged.
                if (ex.Message.IndexOf("SelectCommand", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    throw new MessageException(DbErrorsRes.DeleteCommandFailedNoKeyInfo, ex);
                }

                if (ex.Message.IndexOf("(MDAC)", StringComparison.Ordinal) != -1)
                {
                    throw new MessageException(ex.Message, ex);
                }

                if (ex.Message.IndexOf("Jet.OLEDB", StringComparison.Ordinal) != -1)
                {
                    throw new MessageException(ex.Message, ex);
                }

                throw;
            }

            // ODBC exports write to a data source, not a file, so nothing is recorded for them.
            if (ExportFormat != FileFormats.Odbc)
            {
                if (ExportFormat == FileFormats.Sql && GeneralOptions.ExportToSingleFile)
                {
                    // In SQL single-file mode the script path is recorded only for the part
                    // carrying the First flag, so it appears once no matter how many objects are
                    // written.
                    if ((sequence & DestinationSequence.First) != 0)
                        ExportedFiles.Add(destination);
                }
                else if (ExportFormat != FileFormats.Access || ExportedFiles.Count == 0)
                {
                    if (commonOptions != null && commonOptions.UseCompression)
                    {
                        // With compression the recorded name gets a .zip extension, e.g.
                        // "orders.csv" becomes "orders.zip".
                        destination = Path.ChangeExtension(destination, "zip");
                    }
                    ExportedFiles.Add(destination);
                }
            }
        }

        /// <summary>
        /// When the output options request it, removes old export files from the target path by age
        /// and count before a new run; the filter is "zip" for compressed output, otherwise the
        /// format's own extension.
        /// </summary>
        private void AutoDeleteOldFiles()
        {
            IExportOutputOptions exportOutputOptions = FormatOptions as IExportOutputOptions;
            if (exportOutputOptions != null && exportOutputOptions.AutoDeleteOldFiles)
            {
                IOutputService outputService = ServiceManager.TryGetService<IOutputService>();
                string extFilter = (exportOutputOptions.UseCompression ? "zip" : DataWizard.GetFileExtension(ExportFormat));
                OutdatedFilesHelper.Remove(exportOutputOptions.TargetPath, extFilter, exportOutputOptions.OldFilesMaxDays,
                                           exportOutputOptions.OldFilesMaxCount, outputService);
            }
        }

        /// <summary>
        /// Exports each item of a list (IDbTable objects, table names or query texts) by building a
        /// SELECT, running it on a locked connection and passing the reader to ExportSingleObject
        /// with the matching map and a single-file sequence flag.
        /// </summary>
        private void ExportData(IList data, DataSourceType dataType, 
                                string destination, DataExportOptionGroup options)
        {
            IDataConnectionSupport dataSupport = this.ConnectionSupport;
            // The connection is opened and locked once for the whole list; the final block unlocks
            // it.
            dataSupport.Open();
            this.connection = dataSupport.LockIDbConnection();
            var converter = this.container.Resolve<ISchemaObjectNameConverter>();

            // Old files are removed before any new file is written, so this run's output is never
            // a candidate.
            this.AutoDeleteOldFiles();
            try
            {
                for (int i = 0; i < data.Count; i++)
                {
                    // Relies on Mappings having the same count and order as data; map i describes
                    // item i.
                    DataExportTableMap columns = this.Mappings[i];
                    string dataName = null;
                    string tableName = null;
                    string schemaName = null;
                    IDbTable dbTable = data[i] as IDbTable;
                    if (dbTable == null)
                    {
                        dataName = (string)data[i];
                        if (dataType == DataSourceType.TableName)
                        {
                            // Table names are split by the provider's name converter: the last
                            // part is the table and the part before it, if any, is the schema.
                            // Example: if Split returns ["hr", "employees"], tableName is
                            // "employees" and schemaName "hr".
                            string[] name = converter.Split(dataName);

                            if (name.Length > 0)
                            {
                                tableName = name[name.Length - 1];
                            }

                            if (name.Length > 1)
                            {
                                schemaName = name[name.Length - 2];
                            }
                        }
                    }
                    else
                    {
                        tableName = dbTable.Name;
                        dataName = dbTable.FullName;
                        schemaName = dbTable.SchemaName; 
                    }

                    // From here schemaName holds the qualified name used for file and target
                    // names: the bare table name, or schema and table joined by the converter,
                    // e.g. the Build result of ["hr", "employees"].
                    if (string.IsNullOrEmpty(schemaName))
                    {
                        schemaName = tableName;
                    }

                    else
                    {
                        schemaName = converter.Build(new[] { schemaName, tableName });
                    }

                    // A previous cancel may have killed and nulled the connection, so a new one is
                    // locked before the next command.
                    if (connection == null)
                    {
                        connection = dataSupport.LockIDbConnection();
                    }

                    // For SQL exports that generate statements other than INSERT, key columns are
                    // needed to identify rows even when they are not exported themselves.
                    bool isSubQuery = (this.ExportFormat == FileFormats.Sql) && !( ((SqlExportOptionGroup)this.FormatOptions).ExportType == DmlType.Insert);

                    var commandText = new StringBuilder();
                    if (dataType == DataSourceType.Query)
                    {
                        // Query items are run exactly as given; the column map does not shape the
                        // SELECT.
                        commandText.Append(dataName);
                    }
                    else
                    {
                        for (int j = 0; j < columns.Count; j++)
                        {
                            DataColumnMapping column = columns[j];
                            //compile export request corresponding to exporting columns.
                            //For sql export non exportable columns should be added to sub query for updating their values
                            if (column.ExportColumn || (column.IsKey && isSubQuery))
                            {
                                if (commandText.Length > 0)
                                {
                                    commandText.Append(", ");
                                }

                                // Each column name is passed through the converter's Validate with
                                // all options before it goes into the SQL text.
                                commandText.Append(converter.Validate(column.SourceColumnName, ValidateOptions.All));
                            }
                        }

                        // The column list is completed into "SELECT cols FROM name", where name is
                        // the full object name or the table name as given.
                        commandText.Insert(0, "SELECT ").Append(" FROM ").Append(dataName);
                    }

                    command = this.ConnectionSupport.CreateCommand(commandText.ToString());
                    command.Connection = this.connection;

                    IDataReader dataReader = null;

                    try
                    {
                        if (this.ExportFormat == FileFormats.Html)
                        {
                            ((HtmlOptions)FormatOptions).Caption = tableName;
                        }

                        // With several objects each one needs its own destination: Access and ODBC
                        // use the table name as the target, other formats derive a file name
                        // unless a SQL script goes into a single file or the format's output
                        // options supply the path.
                        if (data.Count != 1)
                        {
                            if (ExportFormat == FileFormats.Access || ExportFormat == FileFormats.Odbc)
                            {
                                destination = tableName;
                            }
                            else
                            {
                                if (this.ExportFormat != FileFormats.Sql || !GeneralOptions.ExportToSingleFile)
                                {
                                    if (!(FormatOptions is IExportOutputOptions))
                                    {
                                        // If the destination looks like a file path, its directory
                                        // is used as the folder for the per-object file name.
                                        destination = DataExportWizard.BuildFileNameFromName(
                                            Path.HasExtension(destination) ? Path.GetDirectoryName(destination) : destination,
                                            schemaName, this.ExportFormat);
                                    }
                                } 
                            }
                        }

                        try
                        {

                            // Checked again after the reader opens because a cancel can arrive
                            // while the query runs; returning still runs the final blocks that
                            // unlock the connection and close the writer.
                            if (this.cancelRequested) //do not export table if export was cancelled 
                                return;

                            dataReader = QueryHelper.ExecuteReader(command, commandText.ToString(), ConnectionSupport.ServerInformation);

                            if (this.cancelRequested) //do not export table if export was cancelled 
                                return;

                            this.currentExportObjectName = dataName;

                            // With several objects in a SQL export, each gets its own target table
                            // name for the generated statements.
                            if ((this.ExportFormat == FileFormats.Sql) && (data.Count > 1))
                            {
                                SqlExportOptionGroup exportOptions = (SqlExportOptionGroup)this.FormatOptions;
                                if (!exportOptions.IncludeDbName)
                                {
                                    // Without the database name, the SQL target is named
                                    // schema.table. Name-based sources use the name built above.
                                    if (dbTable != null)
                                        this.currentExportObjectName = ((DbObject)dbTable).GetNameWithSchema();
                                    else if (schemaName != null)
                                        this.currentExportObjectName = schemaName;
                                }
                                exportOptions.TargetTableName = this.currentExportObjectName;

                            }

                            IExportOutputOptions commonOptions = this.FormatOptions as IExportOutputOptions;
                            if (commonOptions != null)
                            {
                                // Formats with output options receive the qualified name as target
                                // table name and, unless all data goes into one file, a per-object
                                // file name under their target path.
                                commonOptions.TargetTableName = schemaName;
                                if (!commonOptions.ExportDataIntoSingleFile && schemaName != null)
                                {
                                    destination = DataExportWizard.BuildFileNameFromName(commonOptions.TargetPath, schemaName, this.ExportFormat);
                                }
                            }
                            this.currentExportObjectIndex = i;
                            if (this.GetTotalRowsCountFunction != null)
                            {
                                this.currentExportObjectRowsCount = GetTotalRowsCountFunction(data[i]);
                            }
                            DestinationSequence sequence = DestinationSequence.None;
                            // Example in single-file mode with three objects: index 0 gets First,
                            // index 1 Next, index 2 Last; a single object gets First and Last.
                            // Outside single-file mode the sequence stays None.
                            if (data.Count > 0 && this.GeneralOptions.ExportToSingleFile)
                            {
                                if (data.Count == 1)
                                {
                                    sequence = DestinationSequence.First | DestinationSequence.Last;
                                }
                                else if (i == data.Count - 1)
                                {
                                    sequence = DestinationSequence.Last;
                                }
                                else if (i == 0)
                                {
                                    sequence = DestinationSequence.First;
                                }
                                else
                                {
                                    sequence = DestinationSequence.Next;
                                }
                            }
                            // Uses the mappings field directly; it was filled by the Mappings
                            // access at the top of this loop.
                            this.ExportSingleObject(dataReader, destination, this.mappings[i], options, sequence);
                        }
                        catch (Exception ex)
                        {
                            // Only with several objects and a RowError subscriber can a failure of
                            // one object be skipped; otherwise any error aborts the whole list.
                            if (data.Count > 1 && this.RowError != null)
                            {
                                var errorReportService = ServiceManager.TryGetService<IErrorReportService>();
                                // Errors the error report service does not treat as message
                                // exceptions always abort the export.
                                if (!errorReportService.IsMessageException(this, ex))
                                    throw;
                                else
                                {
                                    var e = new ExportErrorEventArgs(ex, false);
                                    this.OnRowError(this, e);
                                    // The subscriber decides: ThrowException aborts, any other
                                    // action counts the error and moves on to the next object.
                                    if (e.Action == RowErrorAction.ThrowException)
                                        throw;
                                    this.CountError(ex.Message);
                                }
                            }
                            else
                                throw;
                        }
                        finally
                        {
                            // The progress context is cleared whether the object succeeded, was
                            // skipped or failed.
                            this.currentExportObjectRowsCount = null;
                            this.currentExportObjectIndex = null;
                            this.currentExportObjectName = null;
                        }
                    }
                    finally
                    {
                        // A reader left open after an error or cancel has its command or
                        // connection stopped first and is then closed, if it is still open.
                        if (dataReader != null && !dataReader.IsClosed)
                        {
                            this.CancelInternal();
                            if (!dataReader.IsClosed)
                                dataReader.Close();
                        }
                    }
                }
            }
            finally
            {
                // The connection may be null when a cancel killed it; only a still-held connection
                // is unlocked.
                if (connection != null)
                {
                    dataSupport.UnlockIDbConnection(connection, true, false);
                }
                // Closing the shared writer here ends the single file after the last object, or
                // after an abort.
                if (this.destinationWriter != null)
                {
                    this.destinationWriter.Close();
                    this.destinationWriter = null;
                }
            }
        }
        /// <summary>
        /// Resolves the engine type from the container when it is registered, otherwise creates it
        /// with its parameterless constructor.
        /// </summary>
        private T CreateInstance<T>() where T : IDataExport, new()
        {
            if (!this.container.IsRegistered<T>())
            {
                return new T();
            }
            return this.container.Resolve<T>();
        }

        /// <summary>
        /// Creates the engine for a format, applies format-specific defaults, chooses its culture
        /// and subscribes its events; ExportInstance calls this once per format.
        /// </summary>
        private IDataExport CreateExportInstance(FileFormats fileFormat)
        {
            bool needFormatSettings = false;
            IDataExport instance = null;
            switch (fileFormat)
            {
                case FileFormats.Access:
                    needFormatSettings = true;
                    instance = this.CreateInstance<AccessExport>();
                    break;
                case FileFormats.Csv:
                    instance = this.CreateInstance<CsvExport>();
                    needFormatSettings = true;
                    break;
                case FileFormats.Dbf:
                    instance = this.CreateInstance<DbfExport>();
                    break;
                case FileFormats.Excel:
                    instance = this.CreateInstance<ExcelExport>();
                    needFormatSettings = true;
                    break;
                case FileFormats.Excel2007:
                    instance = this.CreateInstance<Excel2007Export>();
                    needFormatSettings = true;
                    break;
                case FileFormats.Html:
                    instance = this.CreateInstance<HtmlExport>();
                    needFormatSettings = true;
                    break;
                case FileFormats.Odbc:
                    OdbcExport odbc = this.CreateInstance<OdbcExport>();
                    // ODBC starts out with the first system data source name as its DSN, if any is
                    // found; otherwise its connection string is left at the default.
                    string[] dataSources = OdbcNative.GetDataSourceNames();
                    if (dataSources != null && dataSources.Length != 0 && !string.IsNullOrEmpty(dataSources[0]))
                    {
                        var odbcOptions = new System.Data.Odbc.OdbcConnectionStringBuilder();
                        odbcOptions.Add("Dsn", dataSources[0]);
                        odbc.Options.ConnectionString = odbcOptions.ConnectionString;
                    }
                    instance = odbc;
                    break;
                case FileFormats.Pdf:
                    PdfExport pdf = this.CreateInstance<PdfExport>();
                    instance = pdf;
                    // The PDF creator field is filled from the running application's company,
                    // product name and version.
                    pdf.Options.DocumentInfo.Creator = string.Format(CultureInfo.CurrentCulture, "{0} {1} v.{2}",
                                                                                  Application.CompanyName, 
                                                                                  Application.ProductName, 
                                                                                  Application.ProductVersion);
                    needFormatSettings = true;
                    break;
                case FileFormats.Rtf:
                    instance = this.CreateInstance<RtfExport>();
                    needFormatSettings = true;
                    break;
                case FileFormats.Text:
                    TextExport text = this.CreateInstance<TextExport>();
                    instance = text;
                    // Plain text output shows a grid by default.
                    text.Options.ShowGrid = true;
                    needFormatSettings = true;
                    break;
                case FileFormats.Xml:
                    instance = this.CreateInstance<XmlExport>();
                    break;
                case FileFormats.Json:
                    instance = this.CreateInstance<JsonExport>();
                    break;
                case FileFormats.Sql:
                    instance = this.CreateInstance<SqlExport>();
                    ((SqlExport)instance).ConnectionSupport = this.connectionSupport;
                    break;
                case FileFormats.GoogleSheets:
                    var sheetsExport = this.CreateInstance<SheetsExporter>();
                    sheetsExport.SetClient(GoogleAdapter);
                    instance = sheetsExport;
                    break;
                default:
                    // A format without a branch here cannot be selected; ExportInstance would
                    // throw this on first access.
                    throw new NotImplementedException(string.Format("{0} is not supported", fileFormat));
            }

            // Formats marked above (Access, CSV, Excel, Excel 2007, HTML, PDF, RTF, text) format
            // data with the application's original culture; the others (Dbf, ODBC, XML, JSON, SQL,
            // Google Sheets) use the invariant culture.
            if (needFormatSettings)
                instance.CultureInfo = ServiceManager.OriginalCulture;
            else
                instance.CultureInfo = CultureInfo.InvariantCulture;

            // The type map is handed over only when a connection is set, since it is resolved when
            // ConnectionSupport is assigned; ExportInternal assigns it again before each run.
            if (connectionSupport != null)
                instance.ProviderTypesMap = this.providerTypesMap;

            // Subscribing here means each cached engine gets its handlers exactly once.
            instance.RowExporting += export_RowExporting;
            instance.RowError += currentExport_RowError;

            instance.ExportStarted += (sender, e) => OnExportStarted(sender, e);
            instance.ExportFinished += (sender, e) => OnExportFinished(sender, e);

            return instance;
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.logFile != null)
                    this.logFile.Dispose();
            }
        }

        /// <summary>
        /// Opens the run's log when logging is enabled and a file name is set; otherwise logFile
        /// stays null and all logging is skipped.
        /// </summary>
        private void InitializeLog()
        {
            if (!GeneralOptions.WriteLog || String.IsNullOrEmpty(GeneralOptions.LogFileName))
            {
                this.logFile = null;
                return;
            }
            string logFileName = GeneralOptions.LogFileName;
            if (!Path.IsPathRooted(logFileName))
                logFileName = Path.Combine(RegUtils.GetApplicationDocumentsDirectory(true), logFileName);

            logFile = new LogFile(logFileName, Encoding.UTF8);
            logFile.SafetyWriting = true;
            try
            {
                logFile.Start();
                // The name the log actually opened is written back to the options.
                GeneralOptions.LogFileName = logFile.FileName;
            }
            catch
            {
                // The field is cleared so a failed start leaves no half-open log behind before the
                // error propagates.
                logFile = null;
                throw;
            }
            if (ServiceManager.Shell != null)
                logFile.WriteLine(string.Format(CultureInfo.CurrentCulture, StringsRes.Log_AppNameFormat, ServiceManager.Shell.ApplicationName));
            if (ConnectionSupport != null)
            {
                // The connection string is logged with its security parameters cut out.
                string connectionString = DbConnectionString.CutSecurityParameters(ConnectionSupport.ConnectionString,
                                                                                   ConnectionSupport.GetSecurityInfo());
                logFile.WriteLine(string.Format(CultureInfo.CurrentCulture, DbStringsRes.Log_ConnectionString, connectionString));
            }
        }

        /// <summary>
        /// Builds a table map with one column mapping per row of a schema table.
        /// </summary>
        private DataExportTableMap CreateExportColumnMapping(DataTable schemaTable)
        {
            var mapping = new DataExportTableMap(this.ExportFormat);
            // in schema table there are no row states so get schema rows are not detached from the parent
            foreach (Pair<string, DataRow> schemaRow in Devart.SytaTor.SytaTorUtils.ExtractSchemaRows(schemaTable))
            {
                mapping.Add(this.CreateColumnMapping(schemaRow.First, schemaRow.Second));
            }
            return mapping;
        }

        /// <summary>
        /// Builds a table map for a single source: an IDbTable uses its described columns, a
        /// DataTable uses its cached schema (building and caching one if none exists), and any
        /// other object is treated as an IDataReader and asked for its schema.
        /// </summary>
        private DataExportTableMap CreateExportColumnMapping(object dataSource)
        {
            var mapping = new DataExportTableMap(this.ExportFormat);

            IDbTable table;
            if ((table = dataSource as IDbTable) != null)
            {
                // The caption is the table name for IDbTable and DataTable sources and empty for
                // readers.
                mapping.Options.Caption = table.Name;

                foreach (IDbColumn dbColumn in table.Columns)
                {
                    mapping.Add(this.CreateColumnMapping(dbColumn, table));
                }
            }
            else
            {
                DataTable schemaTable;
                DataTable dataTable = dataSource as DataTable;
                if (dataTable != null)
                {
                    mapping.Options.Caption = dataTable.TableName;

                    schemaTable = dataTable.GetInfo().Schema;
                    if (schemaTable == null)
                    {
                        schemaTable = this.GetSchemaTable(dataTable);
                        // The built schema is stored back on the DataTable so later calls,
                        // including RefreshColumnMapping, find it there.
                        dataTable.GetInfo().Schema = schemaTable;
                    }
                }
                else
                {
                    mapping.Options.Caption = string.Empty;
                    schemaTable = ((IDataReader)dataSource).GetSchemaTable();
                }

                // in schema table there are no row states so get schema rows are not detached from the parent
                foreach (Pair<string, DataRow> schemaRow in Devart.SytaTor.SytaTorUtils.ExtractSchemaRows(schemaTable))
                {
                    DataColumnMapping column = this.CreateColumnMapping(schemaRow.First, schemaRow.Second);
                    if (dataTable != null)
                    {
                        PropertyCollection columnProperties = dataTable.Columns[schemaRow.First].ExtendedProperties;
                        // Columns marked with the "IsTechnical" extended property stay in the map
                        // but are not exported.
                        if (columnProperties.ContainsKey("IsTechnical") &&
                            (bool)columnProperties["IsTechnical"])
                        {
                            column.ExportColumn = false;
                        }
                    }
                    mapping.Add(column);
                }
            }

            return mapping;
        }


        /// <summary>
        /// Creates an empty, read-only schema table with the standard schema column names and
        /// defaults (ordinal 0, size and provider type -1, flags false), matching the layout of a
        /// reader's schema table.
        /// </summary>
        private DataTable BuildSchemaTable()
        {
            DataTable schemaTable = new DataTable("SchemaTable");
            schemaTable.Locale = CultureInfo.InvariantCulture;
            schemaTable.MinimumCapacity = 10;

            schemaTable.Columns.Add(SchemaTableColumn.ColumnName, typeof(string));
            schemaTable.Columns.Add(SchemaTableColumn.ColumnOrdinal, typeof(int)).DefaultValue = 0;
            schemaTable.Columns.Add(SchemaTableColumn.ColumnSize, typeof(int)).DefaultValue = -1;
            schemaTable.Columns.Add(SchemaTableColumn.NumericPrecision, typeof(short));
            schemaTable.Columns.Add(SchemaTableColumn.NumericScale, typeof(short));
            schemaTable.Columns.Add(SchemaTableColumn.DataType, typeof(Type));
            schemaTable.Columns.Add(SchemaTableColumn.ProviderType, typeof(int)).DefaultValue = -1;
            schemaTable.Columns.Add(SchemaTableColumn.IsLong, typeof(bool)).DefaultValue = false;
            schemaTable.Columns.Add(SchemaTableColumn.AllowDBNull, typeof(bool)).DefaultValue = false;
            schemaTable.Columns.Add(SchemaTableColumn.IsUnique, typeof(bool)).DefaultValue = false;
            schemaTable.Columns.Add(SchemaTableColumn.IsKey, typeof(bool)).DefaultValue = false;
            schemaTable.Columns.Add(SchemaTableColumn.BaseSchemaName, typeof(string));
            schemaTable.Columns.Add(SchemaTableColumn.BaseTableName, typeof(string));
            schemaTable.Columns.Add(SchemaTableColumn.BaseColumnName, typeof(string));

            // columns read only because could not be modified
            for (int i = 0; i < schemaTable.Columns.Count; i++)
                schemaTable.Columns[i].ReadOnly = true;

            return schemaTable;
        }

        /// <summary>
        /// Builds a schema table from a DataTable's columns, filling name, ordinal, maximum length,
        /// data type and null permission; the remaining fields keep their defaults.
        /// </summary>
        private DataTable GetSchemaTable(DataTable table)
        {
            DataTable schemaTable = BuildSchemaTable();

            for (int i = 0; i < table.Columns.Count; i++)
            {
                DataColumn column = table.Columns[i];

                DataRow row = schemaTable.NewRow();

                string name = column.ColumnName;
                row[SchemaTableColumn.ColumnName] = name;
                row[SchemaTableColumn.ColumnOrdinal] = i;
                row[SchemaTableColumn.ColumnSize] = column.MaxLength;
                row[SchemaTableColumn.DataType] = column.DataType;
                row[SchemaTableColumn.AllowDBNull] = column.AllowDBNull;

                row[SchemaTableColumn.BaseTableName] = schemaTable.TableName;
                row[SchemaTableColumn.BaseColumnName] = name;

                schemaTable.Rows.Add(row);
            }

            // AcceptChanges commits the added rows so they are in the Unchanged state.
            schemaTable.AcceptChanges();

            return schemaTable;
        }

        /// <summary>
        /// Maps a column described by a schema row: the format alias and SQL updatability come from
        /// the provider type map, and the key flag from the row's IsKey value.
        /// </summary>
        private DataColumnMapping CreateColumnMapping(string columnName, DataRow schemaTableDescription)
        {
            DataColumnMapping newMapping = this.InitNewMapping(columnName);
            newMapping.FormatStringAlias = this.providerTypesMap.MapType(null, schemaTableDescription);
            // Outside SQL every column is exported; in SQL only columns whose type the provider
            // can update are exported.
            newMapping.ExportColumn = (this.ExportFormat != FileFormats.Sql) ||
                                      (this.providerTypesMap.IsTypeUpdatable(null, schemaTableDescription));

            if (schemaTableDescription != null)
            {
                object isKey = schemaTableDescription[SchemaTableColumn.IsKey];
                // IsKey may be DBNull or missing a value in a schema row, so only a real true sets
                // the key flag.
                if (isKey is bool && (bool)isKey)
                {
                    newMapping.IsKey = true;
                }
            }
            return newMapping;
        }

        /// <summary>
        /// Maps a described database column: the format alias comes from the type map when the
        /// engine supports the type, otherwise the column is marked "Unsupported" and excluded;
        /// keys come from the primary key or other key constraints and unique indexes.
        /// </summary>
        private DataColumnMapping CreateColumnMapping(IDbColumn dbColumn, IDbTable dbTable)
        {
            DataColumnMapping newMapping = this.InitNewMapping(dbColumn.Name);

            if (ExportInstance.IsTypeSupported(dbColumn.DataType))
            {
                newMapping.FormatStringAlias = providerTypesMap.MapType(dbColumn.DataType);
                newMapping.ExportColumn = (this.ExportFormat != FileFormats.Sql) || (providerTypesMap.IsTypeUpdatable(dbColumn.DataType));
            }
            else
            {
                newMapping.FormatStringAlias = "Unsupported";
                newMapping.ExportColumn = false;
            }

            // Non-text blobs, and binary columns in CSV, get the hex string alias; this overrides
            // the alias chosen above, including "Unsupported".
            if ((dbColumn.DataType.IsBlob && !dbColumn.DataType.IsText) ||
                (dbColumn.DataType.IsBinary && this.ExportFormat == FileFormats.Csv))
            {
                newMapping.FormatStringAlias = "FormatHexString";
            }

            DbTable dbTableImpl = dbTable as DbTable;
            if (dbTableImpl != null && dbTableImpl.PrimaryKey != null)
            {
                // When the table has a primary key, only primary key columns count as keys.
                newMapping.IsKey = ((DbColumn)dbColumn).IsPrimary;
            }
            else
            {
                newMapping.IsKey = IsKeyColumn(dbColumn, dbTable);
            }

            return newMapping;
        }

        /// <summary>
        /// A column counts as a key if it belongs to any constraint other than a check constraint
        /// or to any unique index. Example: a column in a foreign key constraint returns true; one
        /// only in a check constraint or a non-unique index returns false.
        /// </summary>
        private static bool IsKeyColumn(IDbColumn dbColumn, IDbTable dbTable)
        {
            if (dbTable.Constraints != null)
            {
                foreach (IDbConstraint constraint in dbTable.Constraints)
                {
                    if (constraint.Columns.IndexOf(dbColumn) >= 0 && constraint.Type != "CheckConstraint")
                    {
                        return true;
                    }
                }
            }

            if (dbTable.Indexes != null)
            {
                foreach (IDbIndex index in dbTable.Indexes)
                {
                    if (index.Unique && index.Columns.IndexOf(dbColumn) >= 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private DataColumnMapping InitNewMapping(string columnName)
        {
            // XML exports need their own mapping type; source and export names start out equal.
            DataColumnMapping newMapping = this.ExportFormat == FileFormats.Xml ? new XmlDataColumnMapping() : new DataColumnMapping();
            newMapping.SourceColumnName = columnName;
            newMapping.ExportColumnName = columnName;

            return newMapping;
        }

        /// <summary>
        /// Adds to ErrorsCount and writes the message to the log on a new line when a log is open.
        /// </summary>
        private void CountError(string message)
        {
            this.errorsCount++;
            if (this.logFile != null)
            {
                this.logFile.Write(Environment.NewLine);
                this.logFile.WriteError(message);
            }
        }

        private void export_RowExporting(object sender, RowExportEventArgs e)
        {
            // Counts every row the engine reports and forwards it with the current object's name,
            // index and total row count.
            exportedRecordCount++;
            this.OnRowExporting(this,
                                new DataRowExportingEventArgs(this.currentExportObjectName, this.currentExportObjectIndex,
                                                              this.currentExportObjectRowsCount, e.RowNumber));
        }

        private void currentExport_RowError(object sender, RowErrorEventArgs e)
        {
            // Row errors from the engine are counted and logged before being re-raised to
            // subscribers.
            this.CountError(e.Exception.Message);
            this.OnRowError(sender, e);
        }

        /// <summary>
        /// Loads a template file into this export: files older than version "2.0" hold only
        /// serialised format options, newer ones are read section by section. Format and parse
        /// errors are reported as MessageException with the file name and the reader's line number.
        /// </summary>
        internal void LoadTemplate(string fileName)
        {
            XmlTextReader reader = null;
            try
            {
                // The version is read with a separate pass over the file before the main reader is
                // opened.
                string version = Export.GetVersion(fileName);
                reader = new XmlTextReader(new StreamReader(fileName));
                reader.XmlResolver = null;
                reader.WhitespaceHandling = WhitespaceHandling.Significant;

                // Ordinal comparison: "1.0" is below "2.0" and takes the old path; "2.0" and "2.4"
                // use the sectioned reader.
                if (string.CompareOrdinal("2.0", version) > 0)
                {
                    try
                    {
                        ((IOptionGroup)Devart.Shell.Common.Utils.MiscUtils.Deserialize(reader, this.ExportInstance.Options.GetType())).CopyTo(this.ExportInstance.Options);
                    }
                    catch (Exception ex)
                    {
                        throw new ArgumentException(
                            DataExportImportSR.CannotLoadOptions, ex);
                    }
                }
                else
                {
                    LoadTemplate(reader, version);
                }
            }
            catch (XmlException ex)
            {
                throw new MessageException(string.Format
                    (CultureInfo.CurrentCulture, DbErrorsRes.InvalidXmlFileFormat, fileName,
                    reader == null ? 0 : reader.LineNumber, ex.Message));
            }
            catch (ArgumentNullException ex)
            {
                throw new MessageException(string.Format
                    (CultureInfo.CurrentCulture, DbErrorsRes.InvalidXmlFileFormat, fileName,
                    reader == null ? 0 : reader.LineNumber, ex.Message));
            }
            catch (ArgumentException ex)
            {
                throw new MessageException(string.Format
                    (CultureInfo.CurrentCulture, DbErrorsRes.InvalidXmlFileFormat, fileName,
                    reader == null ? 0 : reader.LineNumber, ex.Message));
            }
            catch (InvalidOperationException ex)
            {
                throw new MessageException(string.Format
                    (CultureInfo.CurrentCulture, DbErrorsRes.InvalidXmlFileFormat, fileName,
                    reader == null ? 0 : reader.LineNumber, ex.Message));
            }
            catch (FormatException ex)
            {
                throw new MessageException(string.Format
                    (CultureInfo.CurrentCulture, DbErrorsRes.InvalidXmlFileFormat, fileName,
                    reader == null ? 0 : reader.LineNumber, ex.Message));
            }
            catch (FileNotFoundException ex)
            {
                // A missing file is reported with the exception's own message.
                throw new MessageException(string.Format(CultureInfo.CurrentCulture, ex.Message));
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }

        /// <summary>
        /// Walks the template and hands each known section to its loader; unknown elements are
        /// skipped.
        /// </summary>
        private void LoadTemplate(XmlTextReader reader, string version)
        {
            reader.MoveToContent();
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "DataExportOptions")
                    {
                        using (XmlReader xmlReader = reader.ReadSubtree())
                        {
                            // ReadSubtree starts before the section element: the first Read moves
                            // onto it and the second onto its first child, where the loaders
                            // expect to start.
                            xmlReader.Read();
                            xmlReader.Read();
                            this.dataExportOptions.Load(xmlReader);
                        }
                    }
                    else if (reader.Name == "FormatOptions")
                    {
                        using (XmlReader xmlReader = reader.ReadSubtree())
                        {
                            xmlReader.Read();
                            xmlReader.Read();
                            ExportInstance.LoadOptions(xmlReader);
                        }
                    }
                    else if (reader.Name == "DatabaseObjects")
                    {
                        using (XmlReader xmlReader = reader.ReadSubtree())
                        {
                            xmlReader.Read();
                            xmlReader.Read();
                            // The loaded source replaces the current one without clearing the
                            // mappings, which are loaded from their own section.
                            this.SetDataSource(Export.ReadDatabaseObjects(xmlReader), false);
                        }
                    }
                    else if (reader.Name == "Mappings")
                    {
                        // Loaded mappings replace any built map; each MappingCollection element
                        // becomes one table map, in file order.
                        this.mappings = new DataExportMap();
                        using (XmlReader xmlReader = reader.ReadSubtree())
                        {
                            xmlReader.Read();
                            while (xmlReader.Read())
                            {
                                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "MappingCollection")
                                {
                                    using (var xmlReader2 = xmlReader.ReadSubtree())
                                    {
                                        DataExportTableMap mapping = DataExportTableMap.LoadFromXml(xmlReader2, ExportFormat, version);
                                        this.mappings.Add(mapping);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether a template's object list matches the current data source; true means the
        /// template's object list does not change what would be exported.
        /// </summary>
        internal static bool AreDataSourcesEqual(object originalDataSource, IDictionary<string, IList<string>> loaded)
        {
            if (originalDataSource == null || loaded == null)
                return false;

            // A "Data" group, or a single group holding exactly one name, counts as data that fits
            // a single object.
            bool loadedDataAvailable = loaded.ContainsKey("Data");

            if (!loadedDataAvailable && loaded.Count == 1)
            {
                foreach (var pair in loaded)
                {
                    if (pair.Value.Count == 1)
                        loadedDataAvailable = true;
                }
            }

            // DataTable and reader sources are single result sets, so only that single-data
            // condition decides.
            if (originalDataSource is DataTable || originalDataSource is IDataReader)
            {
                return loadedDataAvailable;
            }

            bool isSingleExportObject = false;
            IDictionary<string, IList<string>> grouppedObjects = null;
            IList<IDbTable> tables = null;

            if (originalDataSource is IDbTable)
            {
                // A lone IDbTable is compared as a one-item list.
                tables = new List<IDbTable> { (IDbTable)originalDataSource };
                isSingleExportObject = true;
            }
            else
            {
                tables = originalDataSource as IList<IDbTable>;
                if (tables != null)
                    isSingleExportObject = tables.Count == 1;
                else
                {
                    grouppedObjects = originalDataSource as IDictionary<string, IList<string>>;
                    // A dictionary source with a single group of one name also counts as a single
                    // object.
                    if (!isSingleExportObject && grouppedObjects.Count == 1)
                    {
                        foreach (var pair in grouppedObjects)
                        {
                            if (pair.Value.Count == 1)
                                isSingleExportObject = true;
                        }
                    }
                }
            }

            // Any single-object source matches any single-data template without comparing names.
            if (loadedDataAvailable && isSingleExportObject)
                return true;

            if (grouppedObjects == null)
                grouppedObjects = Export.GroupObjectsByType(tables);
            // Otherwise both sides must have the same groups with the same names in the same
            // order. Example: {"Table": [a, b]} against {"Table": [b, a]} returns false.
            if (loaded.Count != grouppedObjects.Count)
                return false;

            foreach (var pair in grouppedObjects)
            {
                if (!loaded.ContainsKey(pair.Key))
                    return false;

                var first = loaded[pair.Key];
                var second = pair.Value;

                if (first.Count != second.Count)
                    return false;

                for (int i = 0; i < first.Count; i++)
                {
                    if (first[i] != second[i])
                        return false;
                }
            }

            return true;
        }

        internal void SaveTemplate(string fileName)
        {
            using (XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.UTF8))
            {
                this.SaveTemplate(writer);
            }
        }

        /// <summary>
        /// Groups objects by ObjectType into full names, keeping the order in which they appear
        /// within each type.
        /// </summary>
        internal static IDictionary<string, IList<string>> GroupObjectsByType(IList<IDbTable> dbObjects)
        {
            var result = new Dictionary<string, IList<string>>();
            foreach (IDbTable dbObject in dbObjects)
            {
                IList<string> lst;
                if (result.ContainsKey(dbObject.ObjectType))
                {
                    lst = result[dbObject.ObjectType];
                }
                else
                {
                    lst = new List<string>();
                    result.Add(dbObject.ObjectType, lst);
                }
                lst.Add(dbObject.FullName);
            }
            return result;
        }

        /// <summary>
        /// Converts the current data source into the grouped-name form saved in templates:
        /// dictionaries are returned as they are and a null source yields null.
        /// </summary>
        private IDictionary<string, IList<string>> GetGrouppedDbObjects()
        {
            var grouppedObjects = this.DataSource as IDictionary<string, IList<string>>;

            if (grouppedObjects != null || this.DataSource == null)
                return grouppedObjects;

            var grouppedObjectsList = this.DataSource as IList<IDbTable>;
            if (grouppedObjectsList != null)
                return GroupObjectsByType(grouppedObjectsList);

            IDbDataTable dt = this.DataSource as IDbDataTable;
            if (dt != null)
            {
                grouppedObjects = new Dictionary<string, IList<string>>();
                // A query-backed data table is saved as a "Data" group holding its SELECT text, or
                // as an empty group if it has no select command.
                grouppedObjects.Add("Data", new List<string>());
                if (dt.SelectCommand != null)
                {
                    grouppedObjects["Data"].Add(dt.SelectCommand.CommandText);
                }
                return grouppedObjects;
            }

            // Any other source is taken to be a single IDbTable; other types make this cast throw.
            IDbTable dataSource = (IDbTable)this.DataSource;
            grouppedObjectsList = new List<IDbTable> { dataSource };
            grouppedObjects = GroupObjectsByType(grouppedObjectsList);

            return grouppedObjects;
        }

        /// <summary>
        /// Writes the template: version and format attributes, then the format options, general
        /// options, database objects and, if built, the mappings, in that order.
        /// </summary>
        private void SaveTemplate(XmlTextWriter writer)
        {
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteComment(" Devart (www.devart.com), data export template file ");
            writer.WriteComment(" Modifying this generated file will probably render it invalid ");
            writer.WriteStartElement("DataExportTemplate");
            // Version "2.4" makes LoadTemplate use the sectioned reader for files written here.
            writer.WriteAttributeString("Version", "2.4");
            writer.WriteAttributeString("Format", this.ExportFormat.ToString());
            writer.WriteStartElement("FormatOptions");
            this.ExportInstance.SaveOptions(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("DataExportOptions");
            this.dataExportOptions.Save(writer);
            writer.WriteEndElement();

            var grouppedObjects = this.GetGrouppedDbObjects();

            Export.WriteDatabaseObjects(writer, grouppedObjects);


            // Mappings are saved only when they have been built; a template without them makes
            // LoadTemplate keep the existing map.
            if (this.mappings != null)
            {
                writer.WriteStartElement("Mappings");
                foreach (DataExportTableMap dataExportTableMap in this.mappings)
                    dataExportTableMap.SaveToXml(writer);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Writes one DatabaseObjectType element per group with its names as DatabaseObject
        /// children; a null dictionary gives an empty DatabaseObjects element, which
        /// ReadDatabaseObjects reads back as null.
        /// </summary>
        private static void WriteDatabaseObjects(XmlTextWriter writer, IDictionary<string, IList<string>> databaseObjects)
        {
            writer.WriteStartElement("DatabaseObjects");
            if (databaseObjects != null)
            {
                foreach (var pair in databaseObjects)
                {
                    var objects = pair.Value;
                    writer.WriteStartElement("DatabaseObjectType");
                    writer.WriteAttributeString("ObjectType", pair.Key);
                    foreach (string objectName in objects)
                    {
                        writer.WriteStartElement("DatabaseObject");
                        writer.WriteString(objectName);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Opens the file only for reading and closes it before the main load begins.
        /// </summary>
        private static string GetVersion(string fileName)
        {
            Stream stream = null;
            try
            {
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                return GetVersion(stream);
            }
            finally
            {
                
                if (stream != null)
                    stream.Close();
            }
        }

        /// <summary>
        /// Scans to the first element that decides the version: a DataExportTemplate root gives its
        /// Version attribute or "2.0" when it is missing, and an element whose name ends in
        /// "Options" gives "1.0".
        /// </summary>
        private static string GetVersion(Stream stream)
        {
            XmlTextReader reader = new XmlTextReader(stream);
            reader.XmlResolver = null;
            reader.WhitespaceHandling = WhitespaceHandling.Significant;
            reader.MoveToContent();
            do
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "DataExportTemplate")
                    {
                        string version = reader.GetAttribute("Version");
                        if (String.IsNullOrEmpty(version))
                            return "2.0";
                        return version;
                    }
                    else if (reader.Name.EndsWith("Options", StringComparison.Ordinal))
                        return "1.0";
                }
            } while (reader.Read());

            // A document with neither kind of element is rejected, and LoadTemplate reports it as
            // an invalid template file.
            throw new ArgumentException("Cannot detect version");
        }

        /// <summary>
        /// Reads one type group into the dictionary until the group's end tag; a second group with
        /// the same ObjectType makes Add throw ArgumentException.
        /// </summary>
        private static void ReadDatabaseObjectType(XmlReader reader,
                                                   IDictionary<string, IList<string>> objects)
        {
            string objectType = reader.GetAttribute("ObjectType");
            var databaseObjects = new List<string>();
            objects.Add(objectType, databaseObjects);
            do
            {
                if (reader.Name == "DatabaseObjectType" &&
                    (reader.NodeType == XmlNodeType.EndElement || reader.IsEmptyElement))
                {
                    return;
                }
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "DatabaseObject")
                {
                    // The name is read from the node after the DatabaseObject start tag; empty
                    // names are skipped.
                    reader.Read();
                    string dbObject = reader.Value;
                    if (!String.IsNullOrEmpty(dbObject))
                        databaseObjects.Add(dbObject);
                }
            } while (reader.Read());
        }

        private static IDictionary<string, IList<string>> ReadDatabaseObjects(XmlReader reader)
        {
            var objects = new Dictionary<string, IList<string>>();
            do
            {
                // Stops at the end of DatabaseObjects or when that element is empty.
                if (reader.Name == "DatabaseObjects" &&
                    (reader.NodeType == XmlNodeType.EndElement || reader.IsEmptyElement))
                    break;
                if (reader.Name == "DatabaseObjectType")
                {
                    Export.ReadDatabaseObjectType(reader, objects);
                }
            } while (reader.Read());

            // No groups read yields null, the same value a null source writes.
            if (objects.Count == 0)
                return null;
            return objects;
        }

        public event EventHandler ExportStarted;
        private void OnExportStarted(object sender, EventArgs e)
        {
            if (this.ExportStarted != null)
            { this.ExportStarted(sender, e); }
        }

        public event EventHandler<ExportFinishedEventArgs> ExportFinished;

        private void OnExportFinished(object sender, ExportFinishedEventArgs e)
        {
            // Record counts reported by the engine at the end of each object are added up for the
            // whole run.
            this.SuccessfullyExportedRecordsCount += e.ExportedRecordsCount;
            if (this.ExportFinished != null)
            {
                this.ExportFinished(sender, e);
            }
        }

        public event EventHandler<DataRowExportingEventArgs> RowExporting;
        private void OnRowExporting(object sender, DataRowExportingEventArgs e)
        {
            if (this.RowExporting != null)
            { this.RowExporting(sender, e); }
        }

        public event EventHandler<RowErrorEventArgs> RowError;
        private void OnRowError(object sender, RowErrorEventArgs e)
        {
            if (this.RowError != null)
            { this.RowError(sender, e); }
        }
    }
}
