/*
 * Runs a multi-page data export wizard. The source can be a list of tables, a single table, a
 * DataTable taken from a grid, or a dictionary that maps an object type (or the key "Data") to
 * lists of names. The DataSource setter and the FormatItem setter feed one lazily created Export
 * object and work out the default target table and file name. LoadFormat applies embedded or
 * custom templates and may switch the connection. CanShowPage picks the pages that fit the chosen
 * format, and IsPageValid and IsWizardValid check options, column mappings and write access.
 * DoExecuteInternal then starts WorkerExecute as an async operation; it describes objects, picks
 * the output path and calls RunExport. Row events drive progress and error handling, and
 * completion or failure ends in OnExportExecutionDone, after which OpenExportResult opens the
 * result or its folder.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Linq;

using Devart.Common;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.Shell.Wizards;
using DevExpress.XtraGrid.Views.Base;

using Devart.SytaTor.DataExport;
using Devart.SytaTor.DataExport.Access;
using Devart.SytaTor.DataExport.Common;
using Devart.SytaTor.DataExport.CommadLineSettingsEditor;
using Devart.SytaTor.DataExport.Csv;
using Devart.SytaTor.DataExport.Odbc;
using Devart.SytaTor.DataExport.Sql;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.Data;
using Devart.SytaTor;
using Devart.SytaTor.Interfaces;
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Ionic.Zip;

using DataExport.ConsoleMode;
using DataImportWizards;

namespace Devart.SytaTor.Wizards {
    using Devart.SytaTor.DataExport.GoogleSheets;
    using Devart.SytaTor.DataExportImport;
    using Devart.SytaTor.Utils;
    using DbColumn = Devart.SytaTor.DbObjects.DbColumn;
    using DataColumnMapping = Devart.SytaTor.DataExport.DataColumnMapping;

    /// <summary>
    /// Keeps the state that the pages read and write through the internal accessors: the Export
    /// instance, target table names, pending mapping work, row counters and error flags. Everything
    /// else is delegated to the DataWizard base.
    /// </summary>
    public class DataExportWizard: DataWizard {

        /// <summary>
        /// Fallback base name for the target table and the single output file when the source is
        /// not exactly one table. ResetDefaultSingeFileName stores it as
        /// WizardPropertyDefaultTableName, and GetDefaultSingeFileName joins it with the format
        /// extension.
        /// </summary>
        public const string DefaultTableName = "expdata";

        /// <summary>
        /// Flags used with the name converter's Validate and Compare for every target table and
        /// destination column name. Comparison and validation therefore follow the same rules about
        /// spaces and reserved words.
        /// </summary>
        private const ValidateOptions NameValidateOptions = ValidateOptions.Spaces | ValidateOptions.Reservation;

        protected IIocContainer container;

        /// <summary>
        /// Expected row total used to compute progress percentages. PrepareDataTableSource sets it
        /// and FilterRowsCount may cap it. A value of zero means unknown, and OnRowExport then
        /// falls back to the total carried by the row event.
        /// </summary>
        private long exportCount;
        /// <summary>
        /// Rows reported through RowExporting in the current run. DoExecuteInternal resets it.
        /// OnRowExport compares it with 50 when the limited-rows feature is on, and uses it as the
        /// numerator of the row percentage.
        /// </summary>
        private int counter;

        /// <summary>
        /// Non-null only while the source is a DataTable. WorkerExecute then prepares it as a
        /// single result, GetProgressType counts rows instead of objects, and ExecuteAgain assigns
        /// it to DataSource again.
        /// </summary>
        private DataTable dataTableSource;

        /// <summary>
        /// Target table for Access and Odbc exports and the name derived in
        /// DetermineDefaultExportFile. It stays separate from targetTableByUser, which holds the
        /// SQL target name set through SetTargetTable.
        /// </summary>
        private string targetTable;
        private string targetTableByUser;
        /// <summary>
        /// First row error message of the run. GetFinalResultText shows it only when exactly one
        /// row error was counted and no execution exception was recorded.
        /// </summary>
        private string errMesage;
        /// <summary>
        /// First execution failure message. While it is set, GetSummary reports failure,
        /// IsExecutionSuccessful returns false, the result state is marked Failed and
        /// OpenExportResult does nothing.
        /// </summary>
        private string lastException;
        private string displayConnectionString;
        /// <summary>
        /// Outcome chosen in OnRowError. Cancel makes RunExport throw OperationCanceledException
        /// once Export.Execute returns, and WriteExportFinishLog closes the log group as canceled.
        /// </summary>
        private RowErrorAction action;
        /// <summary>
        /// Set once the user chooses ignore-all or the mode is Log. After that, later row errors
        /// are ignored without showing any dialog.
        /// </summary>
        private bool ignoreAllErrors;

        private Export export;
        private string defaultTargetTableName;
        private ISchemaObjectNameConverter nameConverter;
        /// <summary>
        /// Created lazily by GetProviderAdapter for the format that is current at that moment.
        /// ChangeSequenceInternal and Dispose destroy it, so after a format change the next call
        /// creates the matching adapter.
        /// </summary>
        private DbProviderAdapter odbcAdapter;

        /// <summary>
        /// timeGetTime value, in milliseconds, at the last progress report. OnRowExport measures
        /// the time since then and reports only after at least 100 milliseconds have passed.
        /// </summary>
        private ulong exportStartTimestamp;
        private ulong _lastTimestamp;

        /// <summary>
        /// Set by ExportExecuteException so that OnExecutionComplete does not raise the done
        /// notification a second time for the same run.
        /// </summary>
        private bool executionFailed;
        /// <summary>
        /// Set when WizardPropertySqlExportFileName configures the wizard. The run is then not
        /// asynchronous, NeedShowWizard is false, the connection encoding is copied into the SQL
        /// options and no start or finish log is written.
        /// </summary>
        private bool isConfigOnly;

        /// <summary>
        /// Single described table for the current source, or the SQL target described in
        /// OptionsPageValidate. GetDefaultTargetTableName and ApplyCustomColumnMapping read it, and
        /// the DataSource setter and SetTargetTable clear it.
        /// </summary>
        private IDbTable targetTableEntry;
        /// <summary>
        /// True while the SQL target table is being described. It stays true if describing threw,
        /// so the next OptionsPageValidate passes without trying again. SetTargetTable and the
        /// DataSource setter clear it.
        /// </summary>
        private bool isDescribingProcess;
        /// <summary>
        /// Set when SetTargetTable changes the SQL target name. OptionsPageValidate consumes it
        /// after a describe, and LoadFormat restores it when the user declines to override the data
        /// source.
        /// </summary>
        private bool modifiedByUser;

        private Icon icon;
        /// <summary>
        /// Whether the target table page has been completed for Access or Odbc. CanExecuteNow
        /// blocks early execution of a single-result export until it is true, and
        /// ChangeSequenceInternal and ExecuteAgain clear it.
        /// </summary>
        private bool tableSelectionDone;

        /// <summary>
        /// Pending work expressed as ColumnLoadMode flags, either DescribeTable or
        /// RefreshColumnMapping. WorkerExecute or IsWizardValid does this work and then sets the
        /// state back to None.
        /// </summary>
        private ColumnLoadMode readType;
        /// <summary>
        /// Single output file name chosen on a page. SaveAsCommandLine passes it only when export
        /// to a single file is on.
        /// </summary>
        private string fileNameByUser;

        private bool includeDbName = true;

        /// <summary>
        /// Holds only the WizardPropertyGridView value. Having this key means the export was
        /// started from a grid, which hides the source page for some formats and enables grid-based
        /// row counting.
        /// </summary>
        private Dictionary<string, object> properties = new Dictionary<string, object>();

        /// <summary>
        /// When false, OptionsPageValidate skips the Access path check. A successful ValidateFile
        /// clears it, and pages can set it again through SetNeedsPathValidation.
        /// </summary>
        private bool needsPathValidation = true;
        /// <summary>
        /// Message set by the print options page. A non-empty value makes PrintPageGridValidate
        /// show it and reject the page.
        /// </summary>
        private string validationMessage = string.Empty;
        /// <summary>
        /// Cleared after the user picks a file in BrowseFile, whose dialog already asked about
        /// overwriting. ValidatePathOptions then only requires the path to exist. ExecuteAgain sets
        /// it back to true.
        /// </summary>
        private bool defaultOverwritePrompt = true;
        /// <summary>
        /// Result count forced through SetForcedResultCount. While it is zero or more it overrides
        /// the data source in MultipleResults, and every DataSource assignment resets it to -1.
        /// </summary>
        private int defaultSelectedTablesCount = -1;

        /// <summary>
        /// One adapter shared with the Export instance through GetGoogleAdapter.
        /// ValidateFileWriteAccess sets its document id from the parsed spreadsheet URL.
        /// </summary>
        private readonly GoogleSheetsAdapter googleAdapter = new GoogleSheetsAdapter();

        #region ctor

        /// <summary>
        /// ResetDefaultSingeFileName must run before InitOdbcTemplate. It fills
        /// defaultTargetTableName with DefaultTableName, because no table list has been assigned
        /// yet, and InitOdbcTemplate builds the first FileName from that value.
        /// </summary>
        public DataExportWizard(IIocContainer container): base("DataExportWizard") {
            this.container = container;

            Caption = DataExportImportSR.ExportWizard_NameText;
            this.actionText = DataEditorSR.ExportWizard_StartText;
            HeaderImageId = 2201;
            ResetDefaultSingeFileName();
            InitOdbcTemplate();

            // The minimum size correction depends on large system fonts: 150 by 26 with large
            // fonts, 182 by 26 otherwise.
            if (WinUtils.SystemHasLargeFonts)
                MinimalSizeCorrection = new Point(150, 26);
            else
                MinimalSizeCorrection = new Point(182, 26);
        }

        #endregion

        #region dispose
        /// <summary>
        /// The base is disposed first. On explicit disposal the selected table is dropped and the
        /// adapter is destroyed, which also detaches the OLE DB password handler.
        /// </summary>
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
            if (disposing)
            {
                this.targetTableEntry = null;
                DestroyOdbcAdapter();
            }
        }
        #endregion

        #region props

        /// <summary>
        /// The cached name converter is cleared because it is resolved from the provider's
        /// container, and Export receives the same connection. Provider is taken from the
        /// connection only while it is still Guid.Empty, so an explicitly set provider is kept.
        /// </summary>
        public override IDataConnectionSupport ConnectionSupport {
            set {
                base.ConnectionSupport = value;
                nameConverter= null;
                Export.ConnectionSupport = value;
                if(ConnectionSupport != null)
                    if(this.Provider == Guid.Empty)
                        this.Provider = ConnectionSupport.Provider;
            }
        } 

        /// <summary>
        /// A forced count wins: 2 gives true and 1 gives false. A dictionary counts as single only
        /// with exactly one key whose list has exactly one name, for example {"Table": ["a"]}. A
        /// collection is multiple when it holds more than one item. Anything else, such as a
        /// DataTable, gives false.
        /// </summary>
        public override bool MultipleResults {
            get {
                if (defaultSelectedTablesCount >= 0)
                    return defaultSelectedTablesCount > 1;
                var dataSourceDictionary = DataSource as IDictionary<string, IList<string>>;
                if (dataSourceDictionary != null)
                {
                    if (dataSourceDictionary.Count != 1)
                        return true;
                    foreach (var obj in dataSourceDictionary)
                        if (obj.Value.Count != 1)
                            return true;
                    return false;
                }
                if (DataSource is ICollection)
                    return (DataSource as ICollection).Count > 1;
                return false;
            }
        }

        /// <summary>
        /// Can user to open the ExportedFile in exist applicaion
        /// </summary>
        public bool CanOpenFile {
            // False only when compression is on and a password is set. Formats whose options are
            // not ExportOutputOptions can always be opened.
            get {
                ExportOutputOptions outputOptions = Export.FormatOptions as ExportOutputOptions;
                return outputOptions == null || !outputOptions.UseCompression || String.IsNullOrEmpty(outputOptions.Password);
            }
        }

        protected internal override bool LimitedRows {
            // Feature switch for limited rows. When it is on, non-CSV exports are cut at 50 rows
            // in OnRowExport, and WorkerExecute skips the dictionary describe step.
            get { return ServiceManager.Features.IsAvailable("DataExportLimitedRows"); }
        }

        protected override bool AllowSaveToCommandLine
        {
            // Saving as a command line needs the feature, and the shell's IDE type must not be
            // ForceIDE.
            get { return ServiceManager.Features.IsAvailable("DataExportCommandLine") && ServiceManager.Shell.IdeType != IdeType.ForceIDE; }
        }

        protected override bool AllowSaveTemplate {
            get { return ServiceManager.Features.IsAvailable("DataExportTemplates"); }
        }

        protected override bool IsAsynchronous {
            // Config-only runs execute synchronously.
            get { return !this.isConfigOnly;}
        }

        protected internal override bool IsExportWizard {
            get { return true; }
        }

        internal string GetValidationMessage() {
            return validationMessage;
        }

        internal void SetValidationMessage(string value) {
            validationMessage = value;
        }

        internal void SetNeedsPathValidation(bool value) {
            needsPathValidation = value;
        }

        internal bool HasDataTableSource() {
            return dataTableSource != null;
        }
        #endregion

        #region complex props

        /// <summary>
        /// Reading returns whatever Export currently holds, which after a run may be a prepared
        /// copy of a DataTable or described tables.
        /// </summary>
        internal object DataSource {
            get {
                return Export.DataSource;
            }
            // Resetting the forced count comes before the equality check, so assigning the same
            // object still clears a forced count and changes nothing else. A collection is read as
            // IDbTable items, a single IDbTable is handled next, and any other value, null
            // included, goes through the DataTable cast.
            set {
                defaultSelectedTablesCount = -1;
                if(Export.DataSource == value)
                    return;
                // A pending SQL target describe and the selected table belonged to the previous
                // source, so both are cleared before the new source is applied.
                isDescribingProcess = false;
                targetTableEntry = null;
                dataTableSource = null;
                List<IDbTable> dbObjects = new List<IDbTable>();
                ICollection collection = value as ICollection;

                if(collection != null) {
                    List<IDbTable> dbTables = new List<IDbTable>();
                    foreach(IDbTable table in collection)
                        dbTables.Add(table);

                    // The tables pass through CloneDbObjects, and only results that are still
                    // IDbTable are kept for Export.
                    if(dbTables.Count > 0) {
                        IList<IDbObject> dbTableArray = CloneDbObjects(dbTables.ToArray());
                        for(int i = 0; i < dbTableArray.Count; i++) {

                            var dbObject = dbTableArray[i] as IDbTable;
                            if (dbObject != null) {
                                dbObjects.Add(dbObject);
                            }
                        }
                    }

                    // Table lists are marked for describing. WorkerExecute or IsWizardValid
                    // describes them through DescribeAndRefreshMappings before the export uses
                    // their columns.
                    SetMappingState(ColumnLoadMode.DescribeTable);
                    Export.SetDataSource(dbObjects, true);

                    // With exactly one table it becomes the selected table, so
                    // GetDefaultTargetTableName and ApplyCustomColumnMapping can use it.
                    if (dbObjects.Count == 1)
                        targetTableEntry = dbObjects[0];
                } else {
                    IDbTable table1 = value as IDbTable;

                    if (table1 != null) {
                        IList<IDbObject> iDbObject = CloneDbObjects(new IDbObject[] {table1});
                        for (int i = 0; i < iDbObject.Count; i++) {
                            IDbTable tdbObject = iDbObject[i] as IDbTable;
                            if (tdbObject != null) {
                                dbObjects.Add(tdbObject);
                            }
                        }

                        if (dbObjects.Count > 0) {
                            // A single table is handed to Export as a one-element list. Later `as
                            // IList<IDbTable>` checks therefore see a list, and
                            // DetermineDefaultExportFile treats it like a one-table selection.
                            Export.SetDataSource(new List<IDbTable>(dbObjects), true);
                            if (dbObjects.Count == 1) targetTableEntry = dbObjects[0];
                        }
                    } else {
                        // Remembering the DataTable selects the row-based progress and the
                        // single-result path in WorkerExecute. A null value clears the source.
                        dataTableSource = (DataTable) value;
                        Export.SetDataSource(value, true);
                    }
                }
                // Target table, default table name and FileName are derived again from the new
                // source.
                DetermineDefaultExportFile();
            }
        }

        /// <summary>
        /// Export is built on first access. It gets the shared Google adapter, and both handlers
        /// are subscribed once. Most members reach it through this property, and some use the field
        /// once it exists.
        /// </summary>
        public Export Export
        {
            get
            {
                if (export == null)
                {
                    export = new Export(container);
                    export.GoogleAdapter = GetGoogleAdapter();

                    export.RowExporting += OnRowExport;
                    export.RowError += OnRowError;
                }
                return export;
            }
        }

        internal override InfoHelper InfoHelper
        {
            get
            {
                // The template info reader is created on first use and kept by the base.
                if (base.InfoHelper == null)
                    SetInfoHelper(new TemplateInfoReader2());

                return base.InfoHelper;
            }
        }

        internal override FileFormatItem FormatItem
        {
            // A change is detected against the previous format item or forced by ForceLoadFormat,
            // and only then are the default export file and file name rebuilt. A null value keeps
            // Export's current format. For Access, the options path follows FileName with the
            // Access extension.
            set {
                bool changed = (GetFormatItem() != value) || ForceLoadFormat;
                FileFormats oldFormat = FileFormats.Text;
                if(value == null)
                    oldFormat = Export.ExportFormat;
                else
                    oldFormat = Export.ExportFormat = value.Format;
                base.FormatItem = value;
                if(changed) {
                    DetermineDefaultExportFile();
                    ResetDefaultSingeFileName();
                }

                if(oldFormat == FileFormats.Access)
                    ((AccessOptions) Export.FormatOptions).Path = Path.ChangeExtension(FileName, GetFileExtension(oldFormat));
            }
        }

        internal override string CategoryEmbeddedDescription {
            get { return DataEditorSR.CategoryEmbeddedDescription; }
        }

        internal override bool AutoChangeFileExtension {
            get { return true; }
        }

        /// <summary>
        /// The adapter is chosen once, when it is first needed: OLE DB with a password prompt for
        /// Access, ODBC otherwise. Callers rely on ChangeSequenceInternal destroying it when the
        /// format changes.
        /// </summary>
        internal DbProviderAdapter GetProviderAdapter() {
            if(odbcAdapter == null) {
                if(Export.ExportFormat == FileFormats.Access)
                    odbcAdapter = CreateOleDbProviderAdapter();
                else
                    odbcAdapter = new OdbcProviderAdapter(null);
            }

            return odbcAdapter;
        }

        internal GoogleSheetsAdapter GetGoogleAdapter()
        {
            return googleAdapter;
        }

        /// <summary>
        /// Switching the check on for Access or Odbc while it was off rebuilds the sequence, which
        /// also drops the adapter and the table selection. The base then stores the flag.
        /// </summary>
        internal override bool CheckFileName {
            set {
                if (!ShouldCheckFileName() && value && (GetFormatItem() != null)) {
                    if(GetFormatItem().Format == FileFormats.Access || GetFormatItem().Format == FileFormats.Odbc)
                        ChangeSequence();
                }
                base.CheckFileName = value;
            }
        }

        internal bool IsTableSelectionDone() {
            return tableSelectionDone;
        }

        internal void SetTableSelectionDone(bool value) {
            tableSelectionDone = value;
        }

        internal ColumnLoadMode GetMappingState() {
            return readType;
        }

        internal void SetMappingState(ColumnLoadMode value) {
            readType = value;
        }

        internal IDbTable GetSelectedTable() {
            return targetTableEntry;
        }

        /// <summary>
        /// Valid only while FormatOptions is a SqlExportOptionGroup, because the cast throws
        /// otherwise. Changing the statement type reloads the SQL columns page, which depends on
        /// it.
        /// </summary>
        internal DmlType DmlType {
            get { return ((SqlExportOptionGroup)Export.FormatOptions).ExportType; }
            set {
                SqlExportOptionGroup options = ((SqlExportOptionGroup)Export.FormatOptions);
                if (options.ExportType != value) {
                    options.ExportType = value;
                    ForcePagesReload(DataExportPageIds.SqlExportColumnsPageId);
                }
            }
        }

        internal string GetSingleFileName() {
            return fileNameByUser;
        }

        internal void SetSingleFileName(string value) {
            fileNameByUser = value;
        }

        protected override Icon Icon
        {
            get
            {
                if (icon == null)
                    icon = Resources.Resources.ExportDataIcon;
                return icon;
            }
        }

        /// <summary>
        /// Access exports and files already confirmed in the save dialog only need the folder to
        /// exist. Multiple results add a device check, plus an overwrite prompt when everything
        /// goes into one file. All other cases use the base rules.
        /// </summary>
        protected override ValidatePathOptions ValidatePathOptions {
            get {
                if(Export.ExportFormat == FileFormats.Access || !defaultOverwritePrompt) {
                    return ValidatePathOptions.PathMustExist;
                } else if(MultipleResults) {
                    ValidatePathOptions options = ValidatePathOptions.PathMustExist | ValidatePathOptions.CheckDevice;
                    if(export.GeneralOptions.ExportToSingleFile)
                        options |= ValidatePathOptions.OverwritePrompt;
                    return options;
                }
                return base.ValidatePathOptions;
            }
        }
        #endregion complex props

        #region helper methods
        protected override bool NeedShowWizard
        {
            // Config-only runs never show the wizard, whatever the base decides.
            get { return base.NeedShowWizard && !isConfigOnly; }
        }

        /// <summary>
        /// Page type registered for the SQL options step. It is virtual, so a derived wizard can
        /// register another page.
        /// </summary>
        protected virtual Type SqlOptionsPageType
        {
            get { return typeof(SqlOptionsPage); }
        }

        /// <summary>
        /// Resolved once from the container of the current provider. It requires ConnectionSupport
        /// to be set, and the ConnectionSupport setter clears it so a new provider gets its own
        /// converter.
        /// </summary>
        private ISchemaObjectNameConverter GetNameConverter()
        {
            if (this.nameConverter == null)
                nameConverter = ServiceManager.GetContainer(ConnectionSupport.Provider).Resolve<ISchemaObjectNameConverter>();

            return this.nameConverter;
        }

        /// <summary>
        /// Uses the selected table when there is one: the schema-qualified name for owner schemas,
        /// otherwise FullName. Without it, an empty user name is filled from the validated
        /// targetTable, for example targetTable "orders" gives the converter's validated form of
        /// "orders". A null name becomes an empty string, so callers never get null.
        /// </summary>
        private string GetDefaultTargetTableName() {
            if (targetTableEntry != null) {
                if (ConnectionSupport.SchemaType == SchemaType.OwnerSchema) {
                    return ((DbObject) targetTableEntry).GetNameWithSchema(Export.GeneralOptions);
                } else {
                    return targetTableEntry.FullName;
                }
            } else if (string.IsNullOrEmpty(targetTableByUser) && !string.IsNullOrEmpty(targetTable)) {
                targetTableByUser = GetNameConverter().Validate(targetTable, NameValidateOptions);
            } else if (targetTableByUser == null) {
                targetTableByUser = string.Empty;
            }
            return targetTableByUser;
        }

        /// <summary>
        /// Fixes MultipleResults to count &gt; 1 and rebuilds the sequence so that page visibility
        /// follows the forced count.
        /// </summary>
        internal void SetForcedResultCount(int count)
        {
            defaultSelectedTablesCount = count;
            ChangeSequence();
        }

        /// <summary>
        /// While a modified export is running, the user must confirm. On confirmation Export is
        /// cancelled and the base aborts; if the user declines, nothing happens. In all other
        /// states the base aborts directly.
        /// </summary>
        public override void Abort()
        {
            if (Modified && ExecutionStarted)
            {
                if (ServiceManager.Messages.AskQuestion(Window, DbStringsRes.AbortExportWizard)) {
                    Export.Cancel();
                    base.Abort();
                }
            }
            else {
                base.Abort();
            }
        }

        /// <summary>
        /// Builds command-line parameters from the current settings and shows the settings editor
        /// dialog. Google Sheets is refused with a message, whether it is Export's format or the
        /// selected format item.
        /// </summary>
        public override void SaveAsCommandLine()
        {
            if (Export.ExportFormat == FileFormats.GoogleSheets || GetFormatItem().Format == FileFormats.GoogleSheets) {
                ServiceManager.Messages.ShowInformation(this.Window, DataExportImportSR.GoogleCmdNotSupported);
                return;
            }

            // Only Log mode maps to ErrorAction.Log. Every other mode, Confirm and Stop included,
            // is written as ThrowException.
            ErrorAction commonAction = ErrorAction.ThrowException;

            if (Export.GeneralOptions.ErrorHandlingMode == ErrorHandlingMode.Log)
                commonAction = ErrorAction.Log;

            // Source tables are joined into one comma-separated string of full names. A list of a,
            // b and c gives "a, b, c", and a single IDbTable gives its name alone.
            StringBuilder sourceTables = new StringBuilder();
            string sourceTable = (Export.DataSource as IDbTable)?.FullName;
            if (!string.IsNullOrEmpty(sourceTable))
                sourceTables.Append(sourceTable);

            IList<IDbTable> sourceTablesList = Export.DataSource as IList<IDbTable>;
            if (sourceTablesList != null)
               for (int i = 0; i < sourceTablesList.Count; i++) {
                    if (i > 0)
                        sourceTables.Append(", ");
                    sourceTables.Append(sourceTablesList[i].FullName);
                }

            var dataExportWindow = new CmdSettingsEditorForm(Container, 2201, DataExportImportSR.ExportWizard_NameText);
            string path = null;
            // The output folder is included only when the format options support TargetPath.
            if (Export.FormatOptions.IsOptionSupported("TargetPath"))
                path = Export.FormatOptions.GetValue("TargetPath")?.ToString();

            // Start is converted to a one-based index, so StartRecordIndex 0 becomes 1.
            var data = new DataExportCommandLineParameters()
            {
                ProviderId = Provider,
                Connection = ConnectionSupport,
                DatabaseName = displayConnectionString,
                OutputFolder = path,
                IsSingleFile = Export.GeneralOptions.ExportToSingleFile,
                SingleFile = (Export.GeneralOptions.ExportToSingleFile ? GetSingleFileName() : null),
                Range = Export.GeneralOptions.RangeType,
                Start = Export.GeneralOptions.StartRecordIndex + 1,
                Length = Export.GeneralOptions.ExportRecordCount,
                ErrorAction = commonAction,
                SourceTables = sourceTables.ToString()
            };

            // A target table is written only for a single result: the user's name for SQL, and
            // targetTable for Odbc and Access.
            if (!MultipleResults) {
                if (Export.ExportFormat == FileFormats.Sql)
                    data.TargetTable = targetTableByUser;
                else if (Export.ExportFormat == FileFormats.Odbc || Export.ExportFormat == FileFormats.Access)
                    data.TargetTable = targetTable;
            }

            // Only the first custom template is passed.
            if (CustomTemplates != null && CustomTemplates.ItemList.Count > 0)
                data.TemplateFile = CustomTemplates.ItemList[0];

            var commandLineEditorBuilder = new DataExportCmdEditorBuilder(Container, data);
            dataExportWindow.Initialize(commandLineEditorBuilder);
            dataExportWindow.SetHelpKeyword(DbHelpKeywords.DataExportCommandLine);
            dataExportWindow.ShowDialog();
        }
        #endregion

        /// <summary>
        /// Gets the wizard ready for another run. The overwrite prompt is restored, the Access and
        /// Odbc target pages are reloaded and must be completed again, a DataTable source is
        /// reassigned, the row action and result state are cleared, and the file name check is
        /// turned on before the base runs.
        /// </summary>
        public override void ExecuteAgain()
        {
            defaultOverwritePrompt = true;

            if (Export.ExportFormat == FileFormats.Access || Export.ExportFormat == FileFormats.Odbc)
            {
                if (Export.ExportFormat == FileFormats.Access)
                    ForcePagesReload(DataExportPageIds.AccessOptionsPageId, DataExportPageIds.ExportTargetTablePageId);
                else
                    ForcePagesReload(DataExportPageIds.ExportTargetTablePageId);
                SetTableSelectionDone(false);
            }

            // After a selected-rows run, Export may hold the prepared copy. Reassigning the
            // original table restores it and rebuilds the defaults; if Export still holds the same
            // table, the setter returns early.
            if (dataTableSource != null)
                DataSource = dataTableSource;

            // Clears a Cancel left from the previous run; otherwise RunExport would throw right
            // after the next Execute.
            action = RowErrorAction.ThrowException;

            Result.State = WizardResultState.None;
            this.CheckFileName = true;

            base.ExecuteAgain();
        }

        /// <summary>
        /// Column mappings belong to the target table, so they are dropped and the columns page is
        /// rebuilt.
        /// </summary>
        public void OnTargetTableChanged() {
            Export.ResetColumnMappings();
            ForcePagesReload(DataExportPageIds.ExportColumnsPageId);
        }

        /// <summary>
        /// The dialog is seeded from fileName: an existing directory becomes the initial folder,
        /// and otherwise the path is split into folder and name. Access targets get no overwrite
        /// prompt. If ShowDialog throws InvalidOperationException, it is retried once from the
        /// Personal folder with an empty name. On OK the chosen name is returned and
        /// defaultOverwritePrompt is cleared.
        /// </summary>
        internal override bool BrowseFile(ref string fileName, string initialDirectory) {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.CheckFileExists = false;
            dialog.CheckPathExists = true;
            dialog.OverwritePrompt = Export.ExportFormat != FileFormats.Access;
            dialog.RestoreDirectory = true;
            var res = DialogResult.Cancel;
            if (!string.IsNullOrEmpty(fileName))
            {
                if (Directory.Exists(fileName))
                    initialDirectory = fileName;
                else {
                    string name;
                    FileUtils.DecomposePath(fileName, out initialDirectory, out name);
                }
                dialog.FileName = fileName;
            }
            dialog.InitialDirectory = initialDirectory;
            // The format's own filter comes first and becomes the dialog's default, followed by
            // the any-file filter.
            dialog.Filter = GetFilterForType(Export.ExportFormat) + "|" + GlossaryRes.AnyFileFilter;
            try
            {
                res = dialog.ShowDialog();
            } catch(InvalidOperationException e) {
                Tracer.WriteException(e);
                dialog.InitialDirectory = initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                dialog.FileName = string.Empty;
                res = dialog.ShowDialog();
            }
            if (res == DialogResult.OK) {
                defaultOverwritePrompt = false;
                fileName = dialog.FileName;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The folder picker updates the ref path only when the user confirms.
        /// </summary>
        internal override bool BrowseFolder(ref string initialDirectory) {
            FolderBrowserDialogExtended dialog = new FolderBrowserDialogExtended();
            dialog.DirectoryPath = initialDirectory;
            if(dialog.ShowDialog(Window) == DialogResult.OK) {
                initialDirectory = dialog.DirectoryPath;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resource names of the built-in format templates, returned in the order the format page
        /// receives them.
        /// </summary>
        internal override IList<String> LoadEmbeddedFormats() {
            var templates = new List<string>() {
                                "Devart.SytaTor.DataExportImport.DataExport.Templates.Html.xml",
                                "Devart.SytaTor.DataExportImport.DataExport.Templates.Text.xml",
                                "Devart.SytaTor.DataExportImport.DataExport.Templates.Excel.xml",
                                "Devart.SytaTor.DataExportImport.DataExport.Templates.Excel2007.xml",
                                "Devart.SytaTor.DataExportImport.DataExport.Templates.GoogleSheets.xml",
                                "Devart.SytaTor.DataExportImport.DataExport.Templates.Access.xml",
                                "Devart.SytaTor.DataExportImport.DataExport.Templates.Rtf.xml",
                                "Devart.SytaTor.DataExportImport.DataExport.Templates.Pdf.xml",
                                "Devart.SytaTor.DataExportImport.DataExport.Templates.Json.xml",
                                "Devart.SytaTor.DataExportImport.DataExport.Templates.Xml.xml",
                                "Devart.SytaTor.DataExportImport.DataExport.Templates.Csv.xml",
                                "Devart.SytaTor.DataExportImport.DataExport.Templates.Odbc.xml",
                                "Devart.SytaTor.DataExportImport.DataExport.Templates.Dbf.xml",
                                "Devart.SytaTor.DataExportImport.DataExport.Templates.Sql.xml"
                            };
            return templates;
        }

        /// <summary>
        /// Works only for a dictionary with a non-empty "Data" list, and returns null otherwise.
        /// The first entry runs as a command with SchemaOnly and KeyInfo to read column metadata.
        /// The metadata refreshes existing mappings or creates them. The locked connection is
        /// released in finally even if the reader fails.
        /// </summary>
        internal DataTable ReadSchemaTable()
        {
            IDictionary<string, IList<string>> dataSource = Export.DataSource as IDictionary<string, IList<string>>;
            if (dataSource == null || !dataSource.ContainsKey("Data") || dataSource["Data"].Count == 0)
                return null;

            ConnectionSupport.Open();
            IDbCommandExtension command = ConnectionSupport.CreateCommand(dataSource["Data"][0]);
            IDbConnectionExtension connection = ConnectionSupport.LockIDbConnection(null);
            try {
                command.Connection = connection;
                using(var reader = command.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo)) {
                    DataTable table = reader.GetSchemaTable();
                    if(Export.IsMappingsCreated)
                        Export.RefreshColumnMapping(table);
                    else
                        Export.CreateMapping(table);
                    return table;
                }
            } finally {
                ConnectionSupport.UnlockIDbConnection(connection, true, false);
            }
        }

        /// <summary>
        /// Accepts only dictionaries without a "Data" key, and throws InvalidOperationException for
        /// anything else. Each key is passed as the object type for its names. The tables are
        /// described one key group at a time and returned in dictionary order.
        /// </summary>
        internal List<IDbTable> DescribeDatabaseTables() {
            IDictionary<string, IList<string>> dataSource = Export.DataSource as IDictionary<string, IList<string>>;
            if(dataSource == null || dataSource.ContainsKey("Data"))
                throw new InvalidOperationException();

            List<IDbTable> tables = new List<IDbTable>();
            foreach(KeyValuePair<string, IList<string>> keyValueArr in dataSource) {
                List<IDbTable> tDbTables = new List<IDbTable>();
                for(int i = 0; i < keyValueArr.Value.Count; i++) {
                    IDbTable table = ConnectionSupport.CreateObjectByType(keyValueArr.Value[i], true, false, true, null, new string[] {keyValueArr.Key}) as IDbTable;
                    tDbTables.Add(table);
                }
                Export.DescribeTables(tDbTables, null, false);
                tables.AddRange(tDbTables);
            }

            return tables;
        }

        /// <summary>
        /// Validates the license, then stores the connection name and a connection string with
        /// security parameters cut out. Each format keeps its target in different fields: Access
        /// keeps FileName and the table, Odbc puts the table in both FileName and TargetTableName,
        /// Google keeps the spreadsheet URL, and the rest keep FileName, with SQL target options
        /// saved first. LoadFormat reads the same fields back.
        /// </summary>
        protected override void SaveTemplate(string fileName) {

            var licInfo = ServiceManager.Shell.ProductInfo as ILicenseInfo;
            if (licInfo != null) licInfo.ValidateLicense(true);
            
            Export.GeneralOptions.ConnectionName = ConnectionSupport.DataConnection.Name;
            export.GeneralOptions.DisplayConnectionString = DbConnectionString.CutSecurityParameters(ConnectionSupport.ConnectionString, ConnectionSupport.GetSecurityInfo());

            if(export.ExportFormat == FileFormats.Access) {
                export.GeneralOptions.FileName = FileName;
                ((DbExportOptionGroup) export.FormatOptions).TargetTableName = targetTable;
            } else if(export.ExportFormat == FileFormats.Odbc) {
                export.GeneralOptions.FileName = targetTable;
                ((DbExportOptionGroup) export.FormatOptions).TargetTableName = targetTable;
            } else if(export.ExportFormat == FileFormats.GoogleSheets) {
                export.GeneralOptions.SpreadsheetIdUrl = GetSourceFileName();
            } else {
                if(Export.ExportFormat == FileFormats.Sql) {
                   SaveSqlExportOptions();
                }
                export.GeneralOptions.FileName = FileName;
            }

            export.SaveTemplate(fileName);
        }

        #region wizard methods
        /// <summary>
        /// Immediate execution makes every page count as execution. The error options page is the
        /// last step before execution, and the progress page is execution.
        /// </summary>
        protected override UISequenceSteps GetUISequenceStep(string pageId) {
            if(ImmediateExecution)
                return UISequenceSteps.Execution;
            if(pageId == DataExportPageIds.ErrorsOptionsPageId)
                return UISequenceSteps.ReadyToExecute;
            if(pageId == DataExportPageIds.ProgressPageId)
                return UISequenceSteps.Execution;
            return base.GetUISequenceStep(pageId);
        }

        /// <summary>
        /// Execute stays unavailable on the source page while no format is chosen. It also stays
        /// unavailable for a single-result Access or Odbc export until the target table page has
        /// been completed.
        /// </summary>
        protected override bool CanExecuteNow() {
            if((CurrentPageId == DataExportPageIds.TableSelectPageId && GetFormatItem() == null) ||
               GetFormatItem() != null &&
               (GetFormatItem().Format == FileFormats.Access || GetFormatItem().Format == FileFormats.Odbc) &&
               !MultipleResults && !IsTableSelectionDone())
                return false;
            return base.CanExecuteNow();
        }

        /// <summary>
        /// Registers every page in sequence order. CanShowPage later filters them by format, and
        /// IsPageValid validates them by the same ids.
        /// </summary>
        protected override void RegisterPages() {
            this.RegisterPage(typeof(FileFormatPage), DataExportPageIds.FileFormatPageId, DataEditorSR.FileFormatPage_Caption, DataEditorSR.FileFormatPage_Description, DbHelpKeywords.ExportFileFormatPage);
            this.RegisterPage(typeof(TableSelectPage), DataExportPageIds.TableSelectPageId, GlossaryRes.Source, DataEditorSR.ExportSelectTablePage_Description, DbHelpKeywords.ExportTableSelectPage);

            this.RegisterPage(typeof(AccessOptionsPage), DataExportPageIds.AccessOptionsPageId, DataEditorSR.ExportWizard_OptionsPageCaption, DataEditorSR.AccessOptionsPage_Description, DbHelpKeywords.ExportAccessOptionsPage);
            this.RegisterPage(typeof(CsvOptionsPage), DataExportPageIds.CSVOptionsPageId, DataEditorSR.ExportWizard_OptionsPageCaption, DataEditorSR.CsvOptionsPage_Description, DbHelpKeywords.ExportCsvOptionsPage);
            this.RegisterPage(typeof(DbfOptionsPage), DataExportPageIds.DBFOptionsPageId, DataEditorSR.ExportWizard_OptionsPageCaption, DataEditorSR.DbfOptionsPage_Description, DbHelpKeywords.ExportDbfOptionsPage);

            this.RegisterPage(typeof(ExcelOptionsPage), DataExportPageIds.ExcelOptionsPageId, DataEditorSR.ExportWizard_OptionsPageCaption, DataEditorSR.ExportGraphicsPage_Description, DbHelpKeywords.ExportXlsOptionsPage);
            this.RegisterPage(typeof(GoogleSheetsOptionsPage), DataExportPageIds.GoogleSheetsOptionsPageId, DataEditorSR.ExportWizard_OptionsPageCaption, "Google Sheets", CommonHelpKeywords.TopicNotFound);
            this.RegisterPage(typeof(HtmlOptionsPage), DataExportPageIds.HtmlOptionsPageId, DataEditorSR.ExportWizard_OptionsPageCaption, DataEditorSR.ExportGraphicsPage_Description, DbHelpKeywords.ExportHtmlOptionsPage);
            this.RegisterPage(typeof(OdbcOptionsPage), DataExportPageIds.OdbcOptionsPageId, DataEditorSR.OdbcOptionsPage_Caption, DataEditorSR.OdbcOptionsPage_Description, DbHelpKeywords.ExportOdbcOptionsPage);
            this.RegisterPage(typeof(PdfOptionsPage), DataExportPageIds.PDFOptionsPageId, DataEditorSR.ExportWizard_OptionsPageCaption, DataEditorSR.ExportGraphicsPage_Description, DbHelpKeywords.ExportPdfOptionsPage);
            this.RegisterPage(typeof(RtfOptionsPage), DataExportPageIds.RtfOptionsPageId, DataEditorSR.ExportWizard_OptionsPageCaption, DataEditorSR.ExportGraphicsPage_Description, DbHelpKeywords.ExportRtfOptionsPage);
            this.RegisterPage(typeof(TextOptionsPage), DataExportPageIds.TextOptionsPageId, DataEditorSR.ExportWizard_OptionsPageCaption, DataEditorSR.TextOptionsPage_Description, DbHelpKeywords.ExportTxtOptionsPage);
            this.RegisterPage(typeof(XmlOptionsPage), DataExportPageIds.XmlOptionsPageId, DataEditorSR.ExportWizard_OptionsPageCaption, DataEditorSR.XmlOptionsPage_Description, DbHelpKeywords.ExportXmlOptionsPage);

            this.RegisterPage(SqlOptionsPageType, DataExportPageIds.SQLOptionsPageId, DataEditorSR.ExportWizard_OptionsPageCaption, DataEditorSR.SqlOptionsPage_Description, DbHelpKeywords.ExportSqlOptionsPage);

            this.RegisterPage(typeof(TargetTablePage), DataExportPageIds.ExportTargetTablePageId, DataEditorSR.ExportTargetPage_Caption, DataEditorSR.ExportTargetPage_Description, DbHelpKeywords.ExportTargetPage);
            this.RegisterPage(typeof(ExportColumnsPage), DataExportPageIds.ExportColumnsPageId, DataEditorSR.ExportColumnsPage_Caption, DataEditorSR.ExportColumnsPage_Description, DbHelpKeywords.ExportColumnsPage);
            this.RegisterPage(typeof(SqlExportColumnsPage), DataExportPageIds.SqlExportColumnsPageId, DataEditorSR.ExportSqlColumnsPage_Caption, DataEditorSR.ExportColumnsPage_Description, DbHelpKeywords.ExportSqlColumnsPage);
            this.RegisterPage(typeof(OutputOptionsPage), DataExportPageIds.OutputOptionsPageId, DataEditorSR.OutputOptionsPage_Caption, DataEditorSR.OutputOptionsPage_Description, DbHelpKeywords.ExportOutputOptionsPage);
            this.RegisterPage(typeof(PrintOptionsPage), DataExportPageIds.GridPageId, DataEditorSR.PrintOptionsPage_Caption, DataEditorSR.PrintOptionsPage_Description, DbHelpKeywords.ExportPrintOptionsPage);

            this.RegisterPage(typeof(ExportRangePage), DataExportPageIds.ExportRangePageId, DataEditorSR.ExportRangePage_Caption, DataEditorSR.ExportRangePage_Description, DbHelpKeywords.ExportRangePage);

            this.RegisterPage(typeof(ErrorOptionsPage), DataExportPageIds.ErrorsOptionsPageId, DataEditorSR.ErrorOptionsPage_Caption, DataEditorSR.ErrorOptionsPage_Description, DbHelpKeywords.ExportErrorHandlingPage);
            this.RegisterPage(typeof(ProgressPage), DataExportPageIds.ProgressPageId, DataEditorSR.ExportWizard_ProgressPageCaption, DataEditorSR.ExportWizard_ProgressPageDescription, DbHelpKeywords.ExportProgressPage);
            this.RegisterPage(typeof(DataExportFinishPage), DataExportPageIds.FinishPageId, DataEditorSR.ExportFinishPage_Caption, DbStringsRes.FinishPage_Description, DbHelpKeywords.ExportFinishPage);
        }

        /// <summary>
        /// Forward navigation filters pages by format, and backward navigation uses the base rules.
        /// Immediate execution jumps to the progress page. Output options appear only for Json,
        /// Text, Csv and Xml, and print options only for Excel, Excel2007, Pdf and Rtf. The target
        /// page appears for a single Access or Odbc result. SQL uses its own columns page instead
        /// of the generic one.
        /// </summary>
        protected override bool CanShowPage(bool forward, string currentPageId, string candidateId) {
            if(forward) {
                if(ImmediateExecution)
                    return candidateId == DataExportPageIds.ProgressPageId;
                FileFormats currentFormats = Export.ExportFormat;
                if(candidateId == DataExportPageIds.AccessOptionsPageId)
                    return currentFormats == FileFormats.Access;
                if(candidateId == DataExportPageIds.CSVOptionsPageId)
                    return currentFormats == FileFormats.Csv;
                if(candidateId == DataExportPageIds.DBFOptionsPageId)
                    return currentFormats == FileFormats.Dbf;
                if(candidateId == DataExportPageIds.ExcelOptionsPageId)
                    return currentFormats == FileFormats.Excel || currentFormats == FileFormats.Excel2007;
                if(candidateId == DataExportPageIds.GoogleSheetsOptionsPageId)
                    return currentFormats == FileFormats.GoogleSheets;
                if(candidateId == DataExportPageIds.HtmlOptionsPageId)
                    return currentFormats == FileFormats.Html;
                if(candidateId == DataExportPageIds.OdbcOptionsPageId)
                    return currentFormats == FileFormats.Odbc;
                if(candidateId == DataExportPageIds.PDFOptionsPageId)
                    return currentFormats == FileFormats.Pdf;
                if(candidateId == DataExportPageIds.RtfOptionsPageId)
                    return currentFormats == FileFormats.Rtf;
                if(candidateId == DataExportPageIds.TextOptionsPageId)
                    return currentFormats == FileFormats.Text;
                if(candidateId == DataExportPageIds.XmlOptionsPageId)
                    return currentFormats == FileFormats.Xml;
                if(candidateId == DataExportPageIds.OutputOptionsPageId)
                    return currentFormats == FileFormats.Json || currentFormats == FileFormats.Text
                           || currentFormats == FileFormats.Csv || currentFormats == FileFormats.Xml;
                if(candidateId == DataExportPageIds.SQLOptionsPageId)
                    return currentFormats == FileFormats.Sql;
                if(candidateId == DataExportPageIds.GridPageId) {
                    switch(currentFormats) {
                        case FileFormats.Excel:
                        case FileFormats.Excel2007:
                        case FileFormats.Pdf:
                        case FileFormats.Rtf:
                            return true;
                    }
                    return false;
                }
                if (candidateId == DataExportPageIds.ExportTargetTablePageId)
                    return !MultipleResults && (currentFormats == FileFormats.Access || currentFormats == FileFormats.Odbc);
                if(candidateId == DataExportPageIds.ExportColumnsPageId)
                    return !(currentFormats == FileFormats.Sql);
                if (candidateId == DataExportPageIds.SqlExportColumnsPageId)
                    return currentFormats == FileFormats.Sql;
                // When started from a grid, the source page is skipped for Odbc, Json, Text, Csv
                // and Xml and shown for the other formats. Without a grid it is always shown.
                if(candidateId == DataExportPageIds.TableSelectPageId)
                    return !properties.ContainsKey("WizardPropertyGridView") || (currentFormats != FileFormats.Odbc &&
                        currentFormats != FileFormats.Json &&
                        currentFormats != FileFormats.Text &&
                        currentFormats != FileFormats.Csv &&
                        currentFormats != FileFormats.Xml);
                return true;
            }
            return base.CanShowPage(forward, currentPageId, candidateId);
        }

        /// <summary>
        /// After the license check, all per-run state is reset and progress is cleared.
        /// WorkerExecute then runs in an InvokerAsyncOperation whose Done and Failed handlers
        /// finish the wizard, with isConfigOnly passed to Start.
        /// </summary>
        protected override void DoExecuteInternal() {
            var licInfo = ServiceManager.Shell.ProductInfo as ILicenseInfo;
            if (licInfo != null) licInfo.ValidateLicense(true);
            
            lastException = errMesage = null;
            counter = 0;
            exportCount = 0;
            executionFailed = false;
            ignoreAllErrors = false;

            OnProgress(new WizardProgressEventArgs(0, string.Empty));

            InvokerAsyncOperation asyncOperation = new InvokerAsyncOperation(new MethodInvoker(WorkerExecute));
            asyncOperation.Done += this.OnExecutionComplete;
            asyncOperation.Failed += this.ExportExecuteException;
            asyncOperation.Start(isConfigOnly);
        }

        /// <summary>
        /// Body of the async operation. It prepares mappings, resets the adapter, prepares the
        /// source and row count, chooses the output path, saves SQL options, logs the start, starts
        /// the progress clock and runs the export.
        /// </summary>
        private void WorkerExecute() {
            string outputPath = null;
            string errorText = null;

            var dataSourceDictionary = DataSource as IDictionary<string, IList<string>>;
            // For dictionary sources without a row limit, mappings are created once: a "Data"
            // entry reads the schema of its query, and object names are described as tables that
            // then become the data source.
            if (dataSourceDictionary != null && !LimitedRows) {
                if (!export.IsMappingsCreated) {
                    ReportProgress(0, DataEditorSR.DataExportDescribing);
                    if (dataSourceDictionary.ContainsKey("Data")) {
                        ReadSchemaTable();
                    } else {
                        // The DataSource setter derives a new FileName and targetTable. Both are
                        // saved first and restored in finally, even if describing throws, so the
                        // user's choices survive.
                        string fileName = FileName;
                        string tableName = targetTable;
                        try {
                            DataSource = DescribeDatabaseTables();
                        } finally {
                            FileName = fileName;
                            targetTable = tableName;
                        }
                    }
                    ReportProgress(0, string.Empty);
                }
                SetMappingState(ColumnLoadMode.None);
            } else if (GetMappingState() != ColumnLoadMode.None) {
                errorText = DescribeAndRefreshMappings(null);
                SetMappingState(ColumnLoadMode.None);
            }

            // Clears any state the cached adapter keeps between runs before the export starts.
            if (odbcAdapter != null)
                odbcAdapter.Reset();

            bool multipleResults;
            // A DataTable source always counts as one result. A prepared copy, such as the
            // selected rows, replaces Export's source for this run.
            if (dataTableSource != null) {
                DataTable table = PrepareDataTableSource();
                if (table != null)
                    Export.SetDataSource(table, false);
                multipleResults = false;
            } else {
                FilterRowsCount();
                multipleResults = MultipleResults;
            }

            // Access and Odbc log the table name for one result, or the format name, such as
            // "Odbc", for several. Google Sheets logs the spreadsheet URL, and every other format
            // logs FileName.
            if (Export.ExportFormat == FileFormats.Access || Export.ExportFormat == FileFormats.Odbc)
                outputPath = multipleResults ? Export.ExportFormat.ToString() : targetTable;
            else if (Export.ExportFormat == FileFormats.GoogleSheets)
                outputPath = GetSourceFileName();
            else
                outputPath = FileName;

            if (Export.ExportFormat == FileFormats.Sql)
                SaveSqlExportOptions();

            // In config-only mode the connection's encoding is copied into the SQL options when it
            // differs from Encoding.Default. Otherwise the start log is posted with BeginInvoke so
            // that this thread does not wait for it.
            if (isConfigOnly) {
                if (ConnectionSupport.GetProperty("Encoding") != Encoding.Default)
                    ((SqlExportOptionGroup) Export.FormatOptions).Encoding = (Encoding) ConnectionSupport.GetProperty("Encoding");
            } else {
                ServiceManager.AsyncOperations.Target.BeginInvoke(new MethodInvoker(() => WriteStartLog(outputPath, errorText)), null);
            }

            // Starts the clock that OnRowExport uses to throttle progress reports.
            exportStartTimestamp = UnsafeNativeMethods.timeGetTime();
            _lastTimestamp = 0;

            RunExport(outputPath);
        }

        /// <summary>
        /// Does nothing if the wizard was aborted. A Cancel chosen in OnRowError becomes
        /// OperationCanceledException after Execute returns; ExportExecuteException receives it and
        /// records no message. A MessageException is kept as lastException, where the first one
        /// wins, and is swallowed, so the run completes normally. The finish log is posted in
        /// finally unless the run is config-only.
        /// </summary>
        private void RunExport(string outputPath) {
            if (Aborted)
                return;

            try {
                Export.Execute(outputPath);
                if (action == RowErrorAction.Cancel)
                    throw new OperationCanceledException();
            } catch (MessageException ex) {
                if (string.IsNullOrEmpty(lastException))
                    lastException = ex.Message;
            } finally {
                if (!isConfigOnly)
                    ServiceManager.AsyncOperations.Target.BeginInvoke(new MethodInvoker(WriteExportFinishLog), null);
            }
        }

        /// <summary>
        /// Immediate execution skips every check. Otherwise the base check must pass first, any
        /// step after the first marks the wizard modified, and each page id gets its own check.
        /// </summary>
        protected override bool IsPageValid(string pageId) {
            if(ImmediateExecution)
                return true;
            if(!base.IsPageValid(pageId))
                return false;
            if(CurrentStep > 0)
                SetModified();
            switch(pageId) {
                case DataExportPageIds.CSVOptionsPageId:
                case DataExportPageIds.TextOptionsPageId:
                case DataExportPageIds.XmlOptionsPageId:
                case DataExportPageIds.HtmlOptionsPageId:
                case DataExportPageIds.RtfOptionsPageId:
                case DataExportPageIds.DBFOptionsPageId:
                case DataExportPageIds.PDFOptionsPageId:
                case DataExportPageIds.ExcelOptionsPageId:
                case DataExportPageIds.OdbcOptionsPageId:
                case DataExportPageIds.SQLOptionsPageId:
                case DataExportPageIds.GoogleSheetsOptionsPageId:
                    return OptionsPageValidate();
                case DataExportPageIds.FileFormatPageId:
                    return ValidateTemplate();
                case DataExportPageIds.ExportTargetTablePageId:
                    return CheckTargetTable();
                case DataExportPageIds.TableSelectPageId:
                    // The source page checks the data source and file format. Formats without
                    // output options have no output page, so file write access is checked here as
                    // well.
                    if (!(ValidateDataSource() && ValidateFileFormat()))
                        return false;
                    if (!(Export.FormatOptions is IExportOutputOptions))
                        return ValidateFileWriteAccess();
                    return true;
                case DataExportPageIds.OutputOptionsPageId:
                    // Because || short-circuits, write access is checked only after the
                    // compression password passes. Either failure leaves CheckFileName on and the
                    // page invalid.
                    CheckFileName = !ValidateCompressionPassword() || !ValidateFileWriteAccess();
                    return !ShouldCheckFileName();
                case DataExportPageIds.ExportColumnsPageId:
                case DataExportPageIds.SqlExportColumnsPageId:
                    return CheckExportMapping();
                case DataExportPageIds.GridPageId:
                    return PrintPageGridValidate();
                case DataExportPageIds.ErrorsOptionsPageId:
                    return CheckLogOptions(export.GeneralOptions, DataEditorSR.ErrorOptionsPage_Caption);
                default:
                    return true;
            }
        }

        /// <summary>
        /// Final check before running. Odbc and Google Sheets always pass, and Access passes at
        /// once when its database file exists. SQL first does pending describe work, warns if
        /// mappings changed, applies custom mapping and validates mappings. Then the first file
        /// that will be written is worked out and checked for write access.
        /// </summary>
        protected override bool IsWizardValid() {
            if(base.IsWizardValid()) {
                if(Export.ExportFormat == FileFormats.Odbc || Export.ExportFormat == FileFormats.GoogleSheets)
                    return true;
                if(Export.ExportFormat == FileFormats.Access) {
                    AccessOptions options = (AccessOptions) Export.FormatOptions;
                    if(!String.IsNullOrEmpty(options.Path) && File.Exists(options.Path))
                        return true;
                }
                if(Export.ExportFormat == FileFormats.Sql) {
                    if (GetMappingState() != ColumnLoadMode.None) {
                        string message = DescribeAndRefreshMappings(null);
                        if (!string.IsNullOrEmpty(message))
                            ServiceManager.Messages.ShowWarning(Window, message);
                        SetMappingState(ColumnLoadMode.None);
                        ApplyCustomColumnMapping();
                    }

                    if (!CheckExportMapping())
                        return false;
                }
                string fileName = FileName;
                // A single file is written for Access, and for SQL with several results going into
                // one file. In those cases FileName is the file to check.
                bool exportToOneFile = Export.ExportFormat == FileFormats.Access ||
                                       (Export.ExportFormat == FileFormats.Sql
                                        && Export.GeneralOptions.ExportToSingleFile && MultipleResults);
                var tables = DataSource as IList<IDbTable>;

                // Formats with output options check either FileName when writing one file, or the
                // first table's file under TargetPath. DataTable and dictionary sources without a
                // table list pass without a check, and an empty table list fails.
                if (Export.FormatOptions is IExportOutputOptions) {
                    var exportOutputOptions = Export.FormatOptions as IExportOutputOptions;
                    if (exportOutputOptions.ExportDataIntoSingleFile) {
                        fileName = FileName;
                    } else {
                        if (tables == null || tables.Count == 0) {
                            if (DataSource is DataTable || DataSource is IDictionary)
                                return true;
                            return false;
                        }
                        
                        fileName = BuildTableFileName(
                            exportOutputOptions.TargetPath, tables[0], 
                            GetNameConverter(), Export.ExportFormat);
                    }
                    try {
                        SytaTorUtils.CheckFileWriteAccess(fileName);
                        return true;
                    } catch (MessageException e) {
                        ServiceManager.Messages.ShowError(Window, e);
                        return false;
                    }
                } else
                    if (!exportToOneFile) {
                        if (tables != null) {
                            if (tables.Count > 1) {
                                fileName = BuildTableFileName(FileName, tables[0], GetNameConverter(), Export.ExportFormat);
                            }
                        } else {
                            var dataSource = DataSource as IDictionary<string, IList<string>>;
                            if (dataSource != null) {
                                foreach (KeyValuePair<string, IList<string>> item in dataSource) {
                                    if(item.Key == "Data")
                                        fileName = this.FileName;
                                    else
                                        fileName = BuildFileNameFromName(Path.GetDirectoryName(FileName), item.Value[0], Export.ExportFormat);
                                    break;
                                }
                            }
                        }
                    }

                // A MessageException from the write check is shown to the user and makes the
                // wizard invalid.
                try {
                    SytaTorUtils.CheckFileWriteAccess(fileName);
                    return true;
                } catch (MessageException e) {
                    ServiceManager.Messages.ShowError(Window, e);
                }
            }
            return false;
        }

        /// <summary>
        /// Get flag indicating whether export file(s) can be opened after the end of export.
        /// </summary>
        internal bool SupportsOpenResult() {
            // Odbc and Google Sheets exports produce no local file to open.
            return Export.ExportFormat != FileFormats.Odbc && Export.ExportFormat != FileFormats.GoogleSheets;
        }

        /// <summary>
        /// Row errors alone do not make the run unsuccessful. Only a recorded exception or an abort
        /// does.
        /// </summary>
        internal bool IsExecutionSuccessful() {
            return string.IsNullOrEmpty(lastException) && !Aborted;
        }

        /// <summary>
        /// The properties this wizard answers itself. OpenResultDescription counts only for formats
        /// whose results can be opened, and any other name goes to the base.
        /// </summary>
        public override bool IsPropertySupported(string propertyName) {
            switch(propertyName) {
                case "WizardPropertyDataSource":
                case "WizardPropertyDatabase":
                case "WizardPropertyGridView":
                case "Caption":
                case "WizardPropertyDefaultFileName":
                case "WizardPropertySqlExportFileName":
                case "WizardPropertyTableName":
                case "WizardPropertyDefaultTableName":
                case "WizardPropertyOdbcConnectionString":
                case "WizardPropertyIncludeDbName":
                case "ProgressType":
                case "DefaultDirectory":
                case "ShowLogFileVisible":
                case "WizardPropertyForceExportToOneFile":
                case "GetTotalRowsCountFunction":
                case "WizardPropertyExpressLimitationText":
                case "WizardPropertyExportFileOpenEnabled":
                    return true;
                case "OpenResultDescription":
                    return SupportsOpenResult();
            }
            return base.IsPropertySupported(propertyName);
        }

        /// <summary>
        /// Enabled only after a clean, non-aborted file export that produced one openable result,
        /// meaning a single result or everything in one file. Password-protected compressed output
        /// is excluded through CanOpenFile.
        /// </summary>
        public bool IsOpenExportedFileEnabled {
            get {
                if(string.IsNullOrEmpty(lastException) && GetFormatItem() != null && GetFormatItem().Format != FileFormats.Odbc
                   && GetFormatItem().Format != FileFormats.GoogleSheets && !Aborted
                    && (!MultipleResults || Export.GeneralOptions.ExportToSingleFile))
                    return CanOpenFile;
                return false;
            }
        }

        /// <summary>
        /// Read access to wizard properties, and unknown names go to the base.
        /// WizardPropertyOdbcConnectionString works only for Odbc. WizardPropertySqlTableName can
        /// fill targetTableByUser as a side effect.
        /// </summary>
        public override object GetProperty(string propertyName) {
            switch(propertyName) {
                case "WizardPropertyDataSource":
                    return DataSource;
                case "WizardPropertyDatabase":
                    return displayConnectionString;
                case "WizardPropertyGridView":
                    // The dictionary indexer throws KeyNotFoundException if no grid view was ever
                    // set.
                    return properties["WizardPropertyGridView"];
                case "OpenResultDescription":
                    return DataEditorSR.ExportFinishPageOpenFolderDescription;
                case "WizardPropertyExportFileOpenEnabled":
                    return IsOpenExportedFileEnabled;
                case "ProgressType":
                    return GetProgressType();
                case "WizardPropertyDefaultFileName":
                case "WizardPropertySqlExportFileName":
                    return FileName;
                case "WizardPropertyDefaultTableName":
                    return defaultTargetTableName;
                case "WizardPropertyTableName":
                    return targetTable;
                case "WizardPropertyIncludeDbName":
                    return includeDbName;
                case "WizardPropertySqlTableName":
                    return GetDefaultTargetTableName();
                case "WizardPropertyOdbcConnectionString":
                    if(Export.ExportFormat != FileFormats.Odbc)
                        throw new InvalidOperationException();
                    return ((OdbcOptions) Export.FormatOptions).ConnectionString;
                case "WizardPropertyForceExportToOneFile":
                    return Export.GeneralOptions.ExportToSingleFile;
                case "DefaultDirectory":
                    return GetDirFromRegistry();
                case "ShowLogFileVisible":
                    return true;
                case "WizardPropertyTemplateFilter":
                    return DbStringsRes.DataExportFileFilter;
                case "GetTotalRowsCountFunction":
                    return Export.GetTotalRowsCountFunction;
                case "WizardPropertyExpressLimitationText":
                    return DataEditorSR.DataExportExpressLimitation;
                case "OptionGroup":
                    return Export.GeneralOptions;
            }
            return base.GetProperty(propertyName);
        }

        /// <summary>
        /// Export folder stored in the registry under DbExportFolder, with the Personal folder as
        /// the default.
        /// </summary>
        public string GetDirFromRegistry() {
            return RegUtils.GetDirectoryFromRegistry(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DbExportFolder", true);
        }

        /// <summary>
        /// Joins the default table name and the current format's extension onto path. With
        /// "expdata" and an extension of csv, the result is path\expdata.csv.
        /// </summary>
        public string GetDefaultSingeFileName(string path) {
            string file = (string) GetProperty("WizardPropertyDefaultTableName") + "." + GetFileExtension(Export.ExportFormat);
            return Path.Combine(path, file);
        }

        /// <summary>
        /// A one-table list gives that table's name, and anything else gives DefaultTableName.
        /// </summary>
        public void ResetDefaultSingeFileName() {
            IList<IDbTable> tables = DataSource as IList<IDbTable>;
            SetProperty("WizardPropertyDefaultTableName", (tables != null && tables.Count == 1) ? tables[0].Name : DefaultTableName);
        }

        /// <summary>
        /// Write access to wizard properties, and unknown names go to the base. Several cases have
        /// side effects beyond storing the value: they can change the range, switch to config-only
        /// SQL mode, reset mappings or rebuild the sequence.
        /// </summary>
        public override void SetProperty(string propertyName, object value) {
            switch(propertyName) {
                case "WizardPropertyDataSource":
                    DataSource = value;
                    break;
                case "WizardPropertyDatabase":
                    displayConnectionString = (string) value;
                    break;
                case "Caption":
                    Caption = (string) value;
                    break;
                case "WizardPropertyGridView":
                    properties["WizardPropertyGridView"] = value;
                    DataExportOptionGroup options = Export.GeneralOptions;
                    // Selecting two or more grid rows exports only the selection. With zero or one
                    // selected row, all rows are exported.
                    options.RangeType = ((ColumnView) value).SelectedRowsCount > 1 ? RangeType.Selected : RangeType.All;
                    IsModal = value != null;                  
                    break;
                case "WizardPropertyDefaultFileName":                    
                    FileName = (string)value;
                    break;
                case "WizardPropertySqlExportFileName":
                    FileName = (string)value;
                    // Switches the wizard to config-only SQL mode. The embedded SQL format item is
                    // built directly, so no format page is needed.
                    isConfigOnly = true;
                    FormatItem = new FileFormatItem(new TemplateInfo(FileFormats.Sql, false, false, string.Empty), 0);
                    break;
                case "WizardPropertySqlTableName":
                    // Passing false lets SetTargetTable reset mappings and rebuild the sequence
                    // when a page is already shown.
                    SetTargetTable((string) value, false);
                    break;
                case "WizardPropertyDefaultTableName":
                    defaultTargetTableName = (string) value;
                    break;
                case "WizardPropertyTableName":
                    targetTable = (string) value;
                    break;
                case "WizardPropertyIncludeDbName":
                    includeDbName = (bool) value;
                    break;
                case "WizardPropertyOdbcConnectionString":
                    if(Export.ExportFormat != FileFormats.Odbc)
                        throw new InvalidOperationException();
                    OdbcOptions odbcOptions = (OdbcOptions) Export.FormatOptions;
                    string str = (string) value;

                    // Only an actual change rebuilds the sequence, which also drops the adapter
                    // connected with the old string.
                    if(odbcOptions.ConnectionString != str) {
                        odbcOptions.ConnectionString = str;
                        ChangeSequence();
                    }
                    break;
                case "WizardPropertyForceExportToOneFile":
                    Export.GeneralOptions.ExportToSingleFile = (bool) value;
                    break;
                case "GetTotalRowsCountFunction":
                    Export.GetTotalRowsCountFunction = (Func<object, long?>) value;
                    break;
                default:
                    base.SetProperty(propertyName, value);
                    return;
            }
        }
        #endregion

        /// <summary>
        /// Fills the finish page from the completed run: the summary by priority and the
        /// description with counts.
        /// </summary>
        protected override void SetResultMessages() {
            Result.Summary = GetSummary();
            this.Result.Description = GetFinalResultText();
        }

        /// <summary>
        /// The schema-qualified name is built by the converter when the table has a schema, and the
        /// bare name is used otherwise. The name is made file-safe by ValidateDocumentName and gets
        /// the format extension. For table t without a schema and a csv extension, the result is
        /// path\t.csv.
        /// </summary>
        internal static string BuildTableFileName(string path, IDbTable obj, ISchemaObjectNameConverter nameConverter, FileFormats format) {
            string name = string.IsNullOrEmpty(obj.SchemaName) ? obj.Name : nameConverter.Build(new string[] { obj.SchemaName, obj.Name });
            string fileExt = GetFileExtension(format);
            return Path.Combine(path, FileUtils.ValidateDocumentName(name)) + "." + fileExt;
        }

        /// <summary>
        /// Same as BuildTableFileName, but takes an already formed object name, such as
        /// "schema.table" from DetermineDefaultExportFile.
        /// </summary>
        internal static string BuildFileNameFromName(string path, string objName, FileFormats format) {
            string fileExt = GetFileExtension(format);
            return Path.Combine(path, FileUtils.ValidateDocumentName(objName)) + "." + fileExt;
        }

        /// <summary>
        /// Same as BuildFileNameFromName, but with an explicit extension instead of one derived
        /// from a format.
        /// </summary>
        internal static string BuildFileNameWithExtension(string path, string objName, string fileExt) {
            return Path.Combine(path, FileUtils.ValidateDocumentName(objName)) + "." + fileExt;
        }

        /// <summary>
        /// Runs only for a single-table SQL export with one mapping, and only once per map because
        /// of CustomMapped. It finds the target table's required columns that no source column maps
        /// to and records them as unmapped not-null columns, so CheckExportMapping can require
        /// defaults for them.
        /// </summary>
        internal void ApplyCustomColumnMapping() {
            if (Export.ExportFormat != FileFormats.Sql || MultipleResults || GetSelectedTable() == null || Export.Mappings.Count != 1)
                return;

            DataExportTableMap map = Export.Mappings[0];
            if (map.Options.CustomMapped)
                return;
            map.Options.CustomMapped = true;

            List<DbColumn> columns = new List<DbColumn>();
            foreach (DbColumn column in ((IDbColumnsContainer) GetSelectedTable()).Columns)
                columns.Add(column);

            // For each source column, the first target column with an equal name, compared by the
            // converter, is removed. What remains are the target columns with no source.
            foreach (DataColumnMapping columnMap in map) {
                string sourceName = columnMap.SourceColumnName;
                for (int i = 0; i < columns.Count; i++) {
                    if (GetNameConverter().Compare(columns[i].Name, sourceName, NameValidateOptions) == 0) {
                        columns.RemoveAt(i);
                        break;
                    }
                }
            }

            // Walks the remaining columns backwards, skips those that allow nulls, and adds each
            // required one unless an entry with the exact same name already exists.
            for (int i = columns.Count - 1; i >= 0; i--) {
                DbColumn column = columns[i];
                if (!column.DataRequired)
                    continue;

                bool exists = false;
                foreach (DataExportColumnInfo info in map.UnmappedNotNullColumns) {
                    if (info.ColumnName == column.Name) {
                        exists = true;
                        break;
                    }
                }

                if (!exists) {
                    DataExportColumnInfo info = new DataExportColumnInfo();
                    info.ColumnName = column.Name;
                    // DataType is cast to string. Precision and scale become 0 when they are null.
                    info.ColumnTypeName = (string) column.DataType;
                    info.NumericPrecision = column.Precision.GetValueOrDefault();
                    info.NumericScale = column.Scale.GetValueOrDefault();
                    info.ColumnSize = column.Length;
                    map.UnmappedNotNullColumns.Add(info);
                }
            }
        }

        /// <summary>
        /// Starts the program associated with .txt, passing the file name as its argument. It
        /// returns false when no program is associated or the start fails, and the failure is
        /// written to the tracer.
        /// </summary>
        private bool OpenInTextEditor(string filename) {
            string program = FileUtils.GetAssociatedProgram(".txt");

            if (!string.IsNullOrEmpty(program)) {
                using (Process process = new Process()) {
                    process.StartInfo.FileName = program;
                    process.StartInfo.Arguments = filename;
                    try {
                        process.Start();
                        return true;
                    } catch (Exception ex) {
                        Tracer.WriteException(ex);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// SQL results open in a text editor from modal wizards, or in the shell with the SQL
        /// encoding otherwise. If that fails, or for other formats, the file is started through its
        /// shell association. A start failure shows a warning: one native error code gets the
        /// no-program-associated message with the extension, and other codes show the exception
        /// text.
        /// </summary>
        private void OpenExternalApp(string filename) {
            if (Export.ExportFormat == FileFormats.Sql) {
                if (IsModal) {
                    if (OpenInTextEditor(filename))
                        return;
                } else if (ServiceManager.UIShell.OpenFile(filename, export.FormatOptions.GetValue<Encoding>("Encoding"))) {
                    return;
                }
            }

            using (Process process = new Process()) {
                process.StartInfo.FileName = filename;

                try {
                    process.Start();
                } catch(Win32Exception ex) {
                    if(ex.NativeErrorCode == -2147221003) {
                        ServiceManager.Messages.ShowWarning(Window, string.Format(CultureInfo.CurrentCulture, ErrorsRes.NoProgramAssociated, GetFileExtension(Export.ExportFormat)));
                    } else {
                        ServiceManager.Messages.ShowWarning(Window, ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Options checks for each format. CSV rejects a separator of 0. Odbc needs a connection
        /// string and connects, and connection errors propagate to the caller. Google Sheets
        /// rejects a negative SheetId, meaning no sheet is selected. Every other format passes.
        /// </summary>
        private bool OptionsPageValidate() {
            if (Export.ExportFormat == FileFormats.Csv) {
                if (((CsvOptions) Export.FormatOptions).ColumnSeparator == 0) {
                    ServiceManager.Messages.ShowWarning(null, DbErrorsRes.ColumnSeparatorNotSpecified);
                    return false;
                }
            } else if (Export.ExportFormat == FileFormats.Access) {
                AccessOptions options = (AccessOptions) Export.FormatOptions;
                // The Access path must be non-empty and is validated once. A path adjusted by
                // ValidateFile is written back, and later validations skip the check until
                // SetNeedsPathValidation turns it on again.
                if (needsPathValidation) {
                    if (string.IsNullOrEmpty(options.Path)) {
                        ServiceManager.Messages.ShowWarning(Window, ErrorsRes.EmptyFileName);
                        return false;
                    }
                    string path = options.Path;
                    needsPathValidation = !ValidateFile(ref path, false);
                    if (!needsPathValidation)
                        options.Path = path;
                    return !needsPathValidation;
                }
            } else if (Export.ExportFormat == FileFormats.Odbc) {
                OdbcOptions options = (OdbcOptions) Export.FormatOptions;
                if (string.IsNullOrEmpty(options.ConnectionString)) {
                    ServiceManager.Messages.ShowWarning(Window, ErrorsRes.EmptyConnectionString);
                    return false;
                }
                GetProviderAdapter().ConnectionString = options.ConnectionString;
                GetProviderAdapter().Connect();
            } else if (Export.ExportFormat == FileFormats.Sql) {
                // A single-result SQL export without a selected table needs a target name, and an
                // empty name throws MessageException. The table is described once. If describing
                // fails, isDescribingProcess stays true, so the next validation passes without
                // describing again.
                if (!MultipleResults && GetSelectedTable() == null) {
                    if (string.IsNullOrEmpty(GetDefaultTargetTableName()))
                        throw new MessageException(DbErrorsRes.EmptyTableName);
                    if (isDescribingProcess)
                        return true;

                    // The wait cursor is shown and every wizard button is disabled while
                    // describing. Both are restored in finally whether describing succeeds or
                    // throws.
                    ServiceManager.Wait.Start();
                    SetButtonsState(WizardButtons.All, false);
                    isDescribingProcess = true;
                    try {
                        targetTableEntry = null;
                        IDbTable table = (IDbTable) ConnectionSupport.CreateObjectByType(GetDefaultTargetTableName(), true, false, true, null, "Table", "View");
                        table.PartialDescribe(false, new string[] { "Columns", "Constraints", "Indexes" });
                        targetTableEntry = table;
                        isDescribingProcess = false;
                    } catch (DbException ex) {
                        Tracer.WriteException(ex);
                    } catch (MessageException ex) {
                        Tracer.WriteException(ex);
                    } finally {
                        ServiceManager.Wait.Stop();
                        SetButtonsState(WizardButtons.All, true);
                    }

                    // After a user-changed name is described successfully, mappings are reset and
                    // the sequence is rebuilt. If describing failed, the flag is only cleared.
                    if (modifiedByUser) {
                        modifiedByUser = false;
                        if (!isDescribingProcess) {
                            Export.ResetColumnMappings();
                            ChangeSequence();
                        }
                    }
                }
            } else if (Export.ExportFormat == FileFormats.GoogleSheets && ((SheetsExportOptions) Export.FormatOptions).SheetId < 0) {
                ServiceManager.Messages.ShowWarning(Window, DataExportImportSR.ErrorNoGoogleSheetToExport);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Options are reset first. An embedded format resets mappings, except for dictionary
        /// sources, and swaps FileName's extension when both the file name and the format have one.
        /// A custom template is loaded and its file, table or sheet fields and its connection are
        /// applied, after which grid column visibility is synced.
        /// </summary>
        protected override void LoadFormat() {
            Export.ResetOptions(false);
            switch(GetFormatItem().GetKind()) {               
                case FormatItemType.Embedded: {
                    if(!(Export.DataSource is IDictionary<string, IList<string>>))
                        Export.ResetColumnMappings();

                    string fileExtension = GetFileExtension(GetFormatItem().Format);
                    try {
                        if (!string.IsNullOrEmpty(fileExtension) && !string.IsNullOrEmpty(Path.GetExtension(FileName)))
                            FileName = Path.ChangeExtension(FileName, fileExtension);
                    } catch (Exception exception) {
                        Tracer.WriteException(exception);
                    }
                    break;
                }

                case FormatItemType.Custom: {
                    Export.ResetColumnMappings();
                    dataTableSource = null;
                    object oldDataSource = Export.DataSource;
                    ColumnLoadMode oldReadType = GetMappingState();
                    bool oldModifiedByUser = modifiedByUser;

                    // Source, mapping state and user flag are saved first, so that declining an
                    // override can restore them before cancelling.
                    Export.LoadTemplate(GetFormatItem().GetResourceName());

                    string temp = Export.GeneralOptions.DisplayConnectionString;
                    // A template without a stored connection clears the data source and shows the
                    // current connection instead.
                    if (string.IsNullOrEmpty(temp)) {
                        export.SetDataSource(null, true);
                        if(ConnectionSupport != null)
                            Export.GeneralOptions.DisplayConnectionString = ConnectionSupport.DataConnection.DisplayConnectionString;
                    } else {
                        IDataConnection connection = null;
                        try {
                            // An invalid stored connection string becomes a MessageException that
                            // names the string and the parse error.
                            connection = ServiceManager.GetService<IDataConnectionService>().FindConnection(Provider, temp, null);
                        } catch(InvalidConnectionStringException ex) {
                            throw new MessageException(string.Format(DbErrorsRes.InvalidConnectionString, temp, ex.Message), ex);
                        }

                        if (export.ExportFormat == FileFormats.Access)
                        {
                            FileName = export.GeneralOptions.FileName;
                            targetTable = ((DbExportOptionGroup) export.FormatOptions).TargetTableName;
                        }
                        else if (export.ExportFormat == FileFormats.Odbc)
                        {
                            targetTable = export.GeneralOptions.FileName;
                            targetTable = ((DbExportOptionGroup) export.FormatOptions).TargetTableName;
                        }
                        else if (export.ExportFormat == FileFormats.GoogleSheets)
                        {
                            SetSourceFileName(export.GeneralOptions.SpreadsheetIdUrl);
                        }
                        else
                        {
                            if (Export.ExportFormat == FileFormats.Sql)
                            {
                                SetTargetTable(((SqlExportOptionGroup)Export.FormatOptions).TargetTableName, true);
                                modifiedByUser = false;
                            }

                            FileName = export.GeneralOptions.FileName;
                        }

                        // autoCreate means no connection is active yet. connectionChanged means
                        // the template's connection is neither the current one nor
                        // login-equivalent to it. A change must be confirmed, and declining
                        // restores the source and throws OperationCanceledException. When no
                        // matching connection exists, one is created. If creation returns null,
                        // the source is cleared and loading stops.
                        if (ConnectionSupport != null || (connection != null)) {
                            bool autoCreate = ConnectionSupport == null;
                            bool connectionChanged = !autoCreate && ConnectionSupport != connection && 
                                !ConnectionSupport.LoginEquivalentTo(temp);
                            if(autoCreate || connectionChanged) {
                                if(connectionChanged && !ServiceManager.Messages.AskQuestion(Window, DataEditorSR.OverrideDataSource)) {
                                    export.SetDataSource(oldDataSource, false);
                                    dataTableSource = oldDataSource as DataTable;
                                    throw new OperationCanceledException();
                                }

                                if (connection == null) {
                                    connection = ServiceManager.GetService<IDataConnectionService>().CreateConnection(Provider, temp, null, true, true);
                                    if (connection == null) {
                                        export.SetDataSource(null, true);
                                        if(ConnectionSupport != null)
                                            Export.GeneralOptions.DisplayConnectionString = ConnectionSupport.DataConnection.DisplayConnectionString;
                                        break;
                                    }
                                }
                                ConnectionSupport = connection.ConnectionSupport;
                            }
                            // A template that brings its own data source on the same connection
                            // also needs confirmation. Declining restores source, mapping state
                            // and user flag before cancelling.
                            if(oldDataSource != export.DataSource && oldDataSource != null && !connectionChanged) {
                                if(!ServiceManager.Messages.AskQuestion(Window, DataEditorSR.OverrideDataSource)) {
                                    export.SetDataSource(oldDataSource, false);
                                    dataTableSource = oldDataSource as DataTable;
                                    SetMappingState(oldReadType);
                                    modifiedByUser = oldModifiedByUser;
                                    throw new OperationCanceledException();
                                }
                            }
                        }
                    }
                    break;
                }
            }
            // Runs after both kinds of format, so grid column visibility is applied to the
            // mappings created or loaded above.
            ProcessUIChange();
        }

        /// <summary>
        /// A new sequence invalidates the target table selection and the adapter before the base
        /// rebuilds the pages.
        /// </summary>
        protected override void ChangeSequenceInternal() {
            SetTableSelectionDone(false);
            DestroyOdbcAdapter();
            base.ChangeSequenceInternal();
        }

        /// <summary>
        /// Only for a grid DataTable whose column count differs from the grid's visible column
        /// count. Each column's ExportColumn flag in the first mapping then follows its visibility;
        /// when the counts match, nothing changes.
        /// </summary>
        private void ProcessUIChange() {
            DataTable table = (DataSource as DataTable);
            if(table != null && properties.ContainsKey("WizardPropertyGridView")) {
                ColumnView view = (ColumnView) properties["WizardPropertyGridView"];
                if(table.Columns.Count != view.VisibleColumns.Count) {
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        DataColumn col = table.Columns[i];
                        Export.Mappings[0][col.ColumnName].ExportColumn = view.VisibleColumns.Contains(view.Columns[col.ColumnName]);
                    }
                }
            }
        }

        /// <summary>
        /// Checks run only while CheckFileName is set. Odbc passes. Google Sheets parses the URL,
        /// updates spreadsheet and sheet ids only when the spreadsheet changed, and reports parse
        /// errors as MessageException. Other formats validate FileName, or its timestamped form,
        /// and may ask before replacing existing per-table files. An ArgumentException is shown and
        /// keeps the check on.
        /// </summary>
        private bool ValidateFileWriteAccess() {
            if(ShouldCheckFileName()) {
                try {
                    if(Export.ExportFormat == FileFormats.Odbc) {
                        return true;
                    }

                    if(GetFormatItem().Format == FileFormats.GoogleSheets) {
                        SheetsExportOptions sheetsOptions = (SheetsExportOptions) Export.FormatOptions;
                        try {
                            string id;
                            int selectedSheetId;
                            GoogleSheetsUtils.ParseSpreadsheetsUrl(GetSourceFileName(), out id, out selectedSheetId);
                            if(!String.Equals(sheetsOptions.SpreadsheetId, id)) {
                                sheetsOptions.SpreadsheetId = id;
                                sheetsOptions.SheetId = selectedSheetId;
                            }
                            GetGoogleAdapter().DocumentId = sheetsOptions.SpreadsheetId;
                        }
                        catch (Exception e) 
                        {
                            throw new MessageException(e.Message);
                        }
                        return true;
                    }

                    if (!MultipleResults) {
                        bool? hasExtension = SytaTorUtils.HasExtension(FileName);
                        // Only an explicit false from HasExtension appends the extension. For
                        // example "C:\out\data" becomes "C:\out\data.<extension>", while a null
                        // answer leaves the name unchanged.
                        if (hasExtension == false)
                            FileName = FileName + "." + GetFileExtension(Export.ExportFormat);
                    }

                    string fileName = FileName;
                    IExportOutputOptions outputOptions = Export.FormatOptions as IExportOutputOptions;
                    // With timestamps enabled, the timestamped name is validated but not kept;
                    // FileName gets back the plain name at the end.
                    if (outputOptions != null && outputOptions.AllowAppendTimestamp) {
                        string timestampedName = OutdatedFilesHelper.AddDateToFullFileName(fileName, DateTime.Now);
                        CheckFileName = !ValidateFile(ref timestampedName, false);
                    } else {
                        CheckFileName = !ValidateFile(ref fileName, false);
                    }

                    IList<IDbTable> tables = DataSource as IList<IDbTable>;
                    if (!ShouldCheckFileName() && MultipleResults && tables != null) {
                        var list = tables.Select(GetDefaultNameForTable).Where(f => File.Exists(f));

                        // Lists at most five existing per-table files, then "..." when there are
                        // more, and the user confirms replacing them.
                        if (list.Count() > 0) {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendLine();
                            foreach (var existingFile in list.Take(5)) {
                                var formatString = string.Format("    {0}", Path.GetFileName(existingFile));
                                sb.AppendLine(Path.GetFileName(formatString));
                            }
                            if (list.Count() > 5) {
                                sb.AppendLine(string.Format("    {0}", "..."));
                            }

                            CheckFileName = !ServiceManager.Messages.AskQuestion(Window, UtilsSR.ConfirmReplaceFilesInFolder,
                                FileName, sb.ToString());
                        }
                    }
                    FileName = fileName;
                } catch(ArgumentException ex) {
                    ServiceManager.HandleException(this, new MessageException(ex.Message, ex));
                    CheckFileName = true;
                }
            }

            // Access options always follow FileName. When that file exists, the adapter connects
            // read-only with the stored password, so later pages can read the database.
            if(Export.ExportFormat == FileFormats.Access) {
                AccessOptions options = (AccessOptions) Export.FormatOptions;
                options.Path = FileName;
                if(!string.IsNullOrEmpty(options.Path)
                   && File.Exists(options.Path)) {
                    GetProviderAdapter().ConnectionString = OleDbProviderAdapterUtils.GenerateConnectionString(
                        options.Path, options.Password, "Read");
                    GetProviderAdapter().Connect();
                }
            }

            return !ShouldCheckFileName();
        }

        /// <summary>
        /// Only single-result exports need a target name: targetTableByUser for SQL and targetTable
        /// for the other formats. An empty name shows a warning.
        /// </summary>
        private bool CheckTargetTable() {
            bool flag = false;
            if(!MultipleResults) {
                if(Export.ExportFormat == FileFormats.Sql) {
                    flag = string.IsNullOrEmpty(targetTableByUser);
                } else {
                    flag = string.IsNullOrEmpty(targetTable);
                }
            }
            if(flag) {
                ServiceManager.Messages.ShowWarning(Window, DbErrorsRes.EmptyTableName);
                return false;
            }
            return true;
        }

        /// <summary>
        /// True only if every map has at least one key column. With no maps at all it returns
        /// false.
        /// </summary>
        private bool TablesHasKey() {
            bool hasKeys = false;
            foreach(DataExportTableMap map in Export.Mappings)
            {
                hasKeys = false;
                foreach(DataColumnMapping columnMap in map)
                {
                    if (columnMap.IsKey)
                    {
                        hasKeys = true;
                        break;
                    }
                }
                if (!hasKeys)
                    return false;
            }
            
            return hasKeys;
        }

        /// <summary>
        /// Without a total-rows function, DataTable sources report rows and table sources report
        /// objects. With the function, DataTable sources still report rows, while other sources
        /// report records within the current object.
        /// </summary>
        private ProgressType GetProgressType() {
            if(Export.GetTotalRowsCountFunction == null) {
                if(!HasDataTableSource())
                    return ProgressType.Objects;

                return ProgressType.Rows;
            } else {
                if(HasDataTableSource())
                    return ProgressType.Rows;
                return ProgressType.RecordsOfCurrentObject;
            }
        }

        /// <summary>
        /// Skipped while a describe is pending, because the mappings are not final yet. Also
        /// skipped for dictionary sources before any mappings exist. Otherwise every map must pass
        /// CheckMapping, and SQL adds checks for key columns, defaults and unique destination
        /// names.
        /// </summary>
        private bool CheckExportMapping() {
            if ((GetMappingState() & ColumnLoadMode.DescribeTable) == ColumnLoadMode.DescribeTable)
                return true;

            if (!export.IsMappingsCreated && export.DataSource is IDictionary<string, IList<string>>)
                return true;

            foreach (DataExportTableMap map in Export.Mappings)
            {
                string message = CheckMapping(map, export.GeneralOptions);
                if (!string.IsNullOrEmpty(message))
                {
                    ServiceManager.Messages.ShowWarning(Window, message);
                    return false;
                }
            }

            if (Export.ExportFormat == FileFormats.Sql)
            {
                SqlExportOptionGroup exportOptions = (SqlExportOptionGroup) Export.FormatOptions;
                if (exportOptions.ExportType == DmlType.Update || exportOptions.ExportType == DmlType.Merge || exportOptions.ExportType == DmlType.Delete)
                {
                    // Update, Merge and Delete need at least one key column in every map. The
                    // warning names the statement kind.
                    if (!TablesHasKey())
                    {
                        string statement = exportOptions.ExportType == DmlType.Update ? "UPDATE" : exportOptions.ExportType == DmlType.Delete ? "DELETE" : "MERGE";
                        ServiceManager.Messages.ShowWarning(Window, DataEditorSR.KeysRequired, statement);
                        return executionFailed;
                    }
                }

                // Insert and Merge need a default value for every exported required column that
                // has no source.
                if (exportOptions.ExportType == DmlType.Insert || exportOptions.ExportType == DmlType.Merge)
                {
                    foreach (DataExportTableMap map in Export.Mappings)
                    {
                        foreach (DataExportColumnInfo column in map.UnmappedNotNullColumns)
                        {
                            if (column.Export && string.IsNullOrEmpty(column.DefaultValue))
                            {
                                ServiceManager.Messages.ShowWarning(Window, string.Format(CultureInfo.CurrentCulture, DataEditorSR.ColumnRequiresDefault, GetDefaultTargetTableName(), column.ColumnName));
                                return false;
                            }
                        }
                    }
                }

                // Update and Delete check only key columns for empty or duplicate destination
                // names. All exported columns are still added to the name list that later entries
                // are compared against.
                bool keysOnly = exportOptions.ExportType == DmlType.Update || exportOptions.ExportType == DmlType.Delete;
                foreach (DataExportTableMap map in Export.Mappings)
                {
                    List<string> columnNames = new List<string>();
                    foreach (DataColumnMapping columnMap in map)
                    {
                        if (!columnMap.ExportColumn)
                            continue;

                        bool checkColumn = columnMap.IsKey || !keysOnly;
                        if (checkColumn && string.IsNullOrEmpty(columnMap.ExportColumnName))
                        {
                            ServiceManager.Messages.ShowWarning(Window, DataEditorSR.DestinationNameRequired);
                            return false;
                        }
                        if (checkColumn && columnNames.Exists(name => GetNameConverter().Compare(name, columnMap.ExportColumnName, NameValidateOptions) == 0))
                        {
                            ServiceManager.Messages.ShowWarning(Window, DataEditorSR.DuplicateColumnsError);
                            return false;
                        }
                        columnNames.Add(columnMap.ExportColumnName);
                    }

                    // Unmapped required columns also take destination names, so they must be named
                    // and must not collide with the mapped columns.
                    if (!keysOnly)
                    {
                        foreach (DataExportColumnInfo column in map.UnmappedNotNullColumns)
                        {
                            if (!column.Export)
                                continue;

                            if (string.IsNullOrEmpty(column.ColumnName))
                            {
                                ServiceManager.Messages.ShowWarning(Window, DataEditorSR.DestinationNameRequired);
                                return false;
                            }
                            if (columnNames.Exists(name => GetNameConverter().Compare(name, column.ColumnName, NameValidateOptions) == 0))
                            {
                                ServiceManager.Messages.ShowWarning(Window, DataEditorSR.DuplicateColumnsError);
                                return false;
                            }
                            columnNames.Add(column.ColumnName);
                        }
                    }
                }
            }

            return true;
        }

        private void ReportProgress(int percent, string message) {
            OnProgress(new WizardProgressEventArgs(percent, message));
        }

        /// <summary>
        /// Describes the table list when DescribeTable is set, which requires DataSource to be an
        /// IList&lt;IDbTable&gt;, then refreshes mappings when RefreshColumnMapping is set. A
        /// failed refresh returns the MappingChanged text before the progress message is cleared.
        /// Null means the mappings are unchanged.
        /// </summary>
        internal string DescribeAndRefreshMappings(IAsyncOperation operation)
        {
            ReportProgress(0, DataEditorSR.DataExportDescribing);
            if ((GetMappingState() & ColumnLoadMode.DescribeTable) == ColumnLoadMode.DescribeTable)
            {
                IList<IDbTable> tables = (IList<IDbTable>) DataSource;
                Export.DescribeTables(tables, operation, false);
            }
            if ((GetMappingState() & ColumnLoadMode.RefreshColumnMapping) == ColumnLoadMode.RefreshColumnMapping
                && !Export.RefreshColumnMapping(null))
            {
                return DataExportImportSR.MappingChanged;
            }

            ReportProgress(0, string.Empty);
            return null;
        }

        /// <summary>
        /// FormatBool must split on ';' or ',' into at least two parts: "true;false" passes and
        /// "yes" fails. Exported aliases must be non-empty and unique, compared in upper case, so
        /// "Id" and "ID" collide. Excel throws above 256 columns and Excel2007 above 16384. A map
        /// with no exported columns gets a message naming its caption.
        /// </summary>
        private string CheckMapping(DataExportTableMap map, IOptionGroup options) {
            string value = (string) options.GetValue("FormatBool");
            if(string.IsNullOrEmpty(value) || value.Split(new char[] {';', ','}).Length < 2) {
                return string.Format(CultureInfo.CurrentCulture, DbErrorsRes.IncorrectBooleanFormat, value);
            }

            List<string> aliases = new List<string>();
            string alias;
            int columnCount = 0;
            foreach(DataColumnMapping columnMap in map) {
                if(columnMap.ExportColumn) {
                    columnCount++;
                    alias = columnMap.ExportColumnName;
                    if(string.IsNullOrEmpty(alias)) {
                        if(Export.ExportFormat == FileFormats.Sql)
                            return string.Format(CultureInfo.InvariantCulture, DbErrorsRes.DestinationColumnIsNotSpecified, columnMap.SourceColumnName);
                        return string.Format(CultureInfo.InvariantCulture, DbErrorsRes.AliasIsNotSpecified, columnMap.SourceColumnName);
                    }
                    if(aliases.Contains(alias.ToUpperInvariant()))
                        return string.Format(CultureInfo.InvariantCulture, DbErrorsRes.ColumnsHaveSameAlias, alias);
                    aliases.Add(alias.ToUpperInvariant());
                }
            }

            if(GetFormatItem() != null) {
                if(GetFormatItem().Format == FileFormats.Excel && columnCount > 256 ||
                   GetFormatItem().Format == FileFormats.Excel2007 && columnCount > 16384) {
                    throw new MessageException(DbErrorsRes.TooManyColumns);
                }
            }

            if(columnCount <= 0) {
                return string.Format(CultureInfo.CurrentCulture, DbErrorsRes.NoColumnsSelectedIn, map.Options.Caption);
            }

            return null;
        }

        /// <summary>
        /// Only print-capable formats depend on the message set by the print page, and an empty
        /// message means valid.
        /// </summary>
        private bool PrintPageGridValidate() {
            FileFormats format = Export.ExportFormat;
            if(format == FileFormats.Excel ||
               format == FileFormats.Excel2007 ||
               format == FileFormats.Pdf ||
               format == FileFormats.Rtf) {
                if(GetValidationMessage().Length > 0) {
                    ServiceManager.Messages.ShowWarning(Window, GetValidationMessage());
                }
                return GetValidationMessage().Length == 0;
            }
            return true;
        }

        /// <summary>
        /// Starts from the current connection and returns null when there is none. A connection for
        /// another provider, or an empty provider id, is replaced by the provider's default
        /// connection.
        /// </summary>
        internal static IDataConnection GetConnectionForProvider(Guid provider) {
            IDataConnection connection = SytaTorUtils.GetCurrentConnection(true);
            if (connection != null) {
                if (provider == Guid.Empty || connection.Provider != provider)
                    connection = ServiceManager.GetService<IDataConnectionService>().GetDefaultConnection(provider);
            }
            return connection;
        }

        /// <summary>
        /// Counts selected sources: 1 for a DataTable, the item count for a collection, and the sum
        /// of all name lists for a dictionary. Zero is rejected, and Google Sheets accepts exactly
        /// one. A missing connection is filled from the provider's connection.
        /// </summary>
        private bool ValidateDataSource() {
            int selectedCount = 0;
            if(DataSource is DataTable) {
                selectedCount = 1;
            } else {
                ICollection collection = DataSource as ICollection;
                if(collection != null) {
                    selectedCount = collection.Count;
                } else {
                    IDictionary<string, IList<string>> dictionary = DataSource as IDictionary<string, IList<string>>;
                    if(dictionary != null) {
                        selectedCount = dictionary.Sum(typedObjects => typedObjects.Value.Count);
                    }
                }
            }

            if(selectedCount == 0) {
                ServiceManager.Messages.ShowWarning(Window, DataEditorSR.ErrorNoTableToExport);
                return false;
            }

            if(selectedCount > 1 && GetFormatItem().Format == FileFormats.GoogleSheets) {
                ServiceManager.Messages.ShowWarning(Window, DataExportImportSR.GoogleSpreadsheetsExportTooManySources);
                return false;
            }

            if (ConnectionSupport == null) {
                IDataConnection connection = GetConnectionForProvider(Provider);
                if (connection != null)
                    ConnectionSupport = connection.ConnectionSupport;
            }

            return true;
        }

        /// <summary>
        /// For grid-based tables, the expected row count follows the range. All uses the grid row
        /// count. Selected builds a copy with the same schema, loads the selected rows and returns
        /// it so the export sees only them. The count is then capped by FilterRowsCount.
        /// </summary>
        private DataTable PrepareDataTableSource() {
            DataTable resultTable = null;
            DataTable sourceTable = (DataTable) DataSource;
            IDbTable sourceTableEntry = this.DataSource as IDbTable;

            if(sourceTableEntry != null) {
                exportCount = Convert.ToInt64(QueryHelper.ExecuteScalar(sourceTableEntry.ConnectionSupport,
                    string.Format(CultureInfo.InvariantCulture, "SELECT COUNT(*) FROM {0}", sourceTableEntry.FullName), null), CultureInfo.InvariantCulture);
            } else {
                if(sourceTable != null && properties.ContainsKey("WizardPropertyGridView")) {
                    ColumnView gridView = (ColumnView) GetProperty("WizardPropertyGridView");
                    switch(Export.GeneralOptions.RangeType) {
                        case RangeType.All:
                            exportCount = gridView.DataRowCount;
                            break;
                        case RangeType.Range:
                            exportCount = gridView.DataRowCount - Export.GeneralOptions.StartRecordIndex -
                                          Export.GeneralOptions.ExportRecordCount;
                            if(exportCount < 1 || exportCount > gridView.DataRowCount)
                                exportCount = gridView.DataRowCount;
                            break;
                        case RangeType.Selected:
                            resultTable = sourceTable.Clone();
                            foreach(int index in gridView.GetSelectedRows())
                                resultTable.LoadDataRow(gridView.GetDataRow(index).ItemArray, true);
                            exportCount = resultTable.Rows.Count;
                            break;
                    }
                }
            }

            FilterRowsCount();

            return resultTable;
        }

        /// <summary>
        /// With the limited-rows feature on, non-CSV exports expect at most 50 rows, which matches
        /// the cut made in OnRowExport.
        /// </summary>
        private void FilterRowsCount()
        {
            if (GetFormatItem().Format != FileFormats.Csv && LimitedRows && exportCount > 50) 
                exportCount = 50;
        }

        /// <summary>
        /// One table gives its name as the target and "schema.name" as the default object name.
        /// Several tables leave the target empty unless the format is Access. Any other source uses
        /// the default table name. A single-file export, meaning Access or forced one-file, or a
        /// DataTable source gets dir\default.ext; a table list with an object name gets that
        /// object's file, and otherwise FileName is just the directory.
        /// </summary>
        private void DetermineDefaultExportFile() {
            string defaultObjectName = string.Empty;
            var tables = DataSource as IList<IDbTable>;
            if (tables != null) {
                if (tables.Count == 1) {
                    targetTable = tables[0].Name;
                    targetTableEntry = tables[0];
                    defaultObjectName = string.IsNullOrEmpty(tables[0].SchemaName)?
                          targetTable : string.Format("{0}.{1}", tables[0].SchemaName, targetTable);
                }
                else if (tables.Count > 1 
                    && (GetFormatItem() == null || GetFormatItem().Format != FileFormats.Access)) {
                    targetTable = string.Empty;
                }
                else {
                    targetTable = defaultTargetTableName;
                    defaultObjectName = defaultTargetTableName;
                }
            } else {
                targetTable = defaultTargetTableName;
                defaultObjectName = defaultTargetTableName;
            }
            ResetDefaultSingeFileName();
            bool exportToOneFile = true;
            if (Export.ExportFormat != FileFormats.Access) {
                exportToOneFile = this.IsPropertySupported("WizardPropertyForceExportToOneFile")
                                  && (bool)this.GetProperty("WizardPropertyForceExportToOneFile");
            }

            string dir = ExportUtils.GetDirectory();
            // A trailing backslash is added so that FileName still reads as a folder when it is
            // set to the directory alone.
            if (!dir.EndsWith("\\")) {
                dir += "\\";
            }
            if (exportToOneFile || export.DataSource is DataTable) {
                FileName = GetDefaultSingeFileName(dir);
            } else if ((DataSource is IList<IDbTable>) && !string.IsNullOrEmpty(defaultObjectName)) {
                FileName = BuildFileNameFromName(dir, defaultObjectName, Export.ExportFormat);
            } else {
                FileName = dir;
            }
            generatedFileName = FileName;
        }

        /// <summary>
        /// Priority order: aborted, then a recorded exception, then row errors, then success.
        /// </summary>
        private string GetSummary() {
            if(Aborted)
                return DataEditorSR.ExportWizard_ExportAbortedMsg;
            if(!string.IsNullOrEmpty(lastException))
                return DataEditorSR.ExportFinishPage_ExportFailMsg;
            if(Export.ErrorsCount > 0)
                return DataEditorSR.ExportFinishPage_ExportSucceededWithErrors;
            return DataEditorSR.ExportFinishPage_ExportSuccessMsg;
        }

        /// <summary>
        /// Starts with the exception text, or with the single row error message when exactly one
        /// error occurred, then adds lines with the error count and the exported record count.
        /// </summary>
        protected string GetFinalResultText()
        {
            StringBuilder builder = new StringBuilder();

            if (!string.IsNullOrEmpty(lastException))
                builder.Append(lastException);
            else if (Export.ErrorsCount == 1 && !string.IsNullOrEmpty(errMesage))
                builder.Append(errMesage);

            builder.AppendLine().AppendFormat(CultureInfo.CurrentCulture, DbStringsRes.FinishPage_MessageErrorsOccured, Export.ErrorsCount);
            builder.AppendLine().AppendFormat(CultureInfo.CurrentCulture, DataEditorSR.ProgressPage_MessageSimple, Export.SuccessfullyExportedRecordsCount);

            return builder.ToString();
        }

        /// <summary>
        /// Format names used in the start log. Excel and Excel2007 share one name, and unknown
        /// formats give an empty string.
        /// </summary>
        private static string GetFormatDescription(FileFormats format) {
            switch(format) {
                case FileFormats.Access:
                    return "Access";
                case FileFormats.Csv:
                    return "CSV";
                case FileFormats.Dbf:
                    return "DBF";
                case FileFormats.Excel:
                case FileFormats.Excel2007:
                    return "Excel";
                case FileFormats.Html:
                    return "HTML";
                case FileFormats.Odbc:
                    return "ODBC";
                case FileFormats.Pdf:
                    return "PDF";
                case FileFormats.Rtf:
                    return "RTF";
                case FileFormats.Text:
                    return "Text";
                case FileFormats.Json:
                    return "JSON";
                case FileFormats.Xml:
                    return "XML";
                case FileFormats.Sql:
                    return "SQL";
                case FileFormats.GoogleSheets:
                    return "Google Spreadsheets";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Runs only after an export without a recorded exception, and never for Odbc.
        /// Output-option formats open the first exported file for one file or a DataTable source.
        /// Several results always show TargetPath as a folder. A single result opens the file or
        /// its folder, depending on openFile. Access uses its database path, and other formats use
        /// FileName.
        /// </summary>
        internal void OpenExportResult(bool openFile)
        {
            if (this.lastException == null && Export.ExportFormat != FileFormats.Odbc)
            {
                IExportOutputOptions exportOutputOptions = Export.FormatOptions as IExportOutputOptions;
                string parent;
                if (exportOutputOptions != null)
                {
                    if (exportOutputOptions.ExportDataIntoSingleFile || export.DataSource is DataTable)
                        parent = Export.ExportedFiles[0];
                    else if (MultipleResults)
                    {
                        parent = exportOutputOptions.TargetPath;
                        openFile = false;
                    }
                    else if (openFile) {
                        parent = Export.ExportedFiles[0];
                    }
                    else
                        parent = Path.GetDirectoryName(Export.ExportedFiles[0]);
                }
                else
                {
                    if (Export.ExportFormat == FileFormats.Access)
                        parent = ((AccessOptions)Export.FormatOptions).Path;
                    else
                        parent = FileName;
                }
                if (openFile)
                {
                    OpenExternalApp(parent);
                    return;
                }

                // When opening a folder, a single-file or single-result export selects only its
                // file. If parent is still a file path, its directory is opened instead.
                IList<string> selectFiles = new List<string>(Export.ExportedFiles);
                bool exportToSingleFile = Export.ExportFormat == FileFormats.Access ||
                    Export.GeneralOptions.ExportToSingleFile;
                if ((exportToSingleFile || !MultipleResults))
                {
                    if (exportToSingleFile)
                    {
                        selectFiles.Clear();
                        selectFiles.Add(parent);
                    }
                    if (!File.GetAttributes(parent).HasFlag(FileAttributes.Directory))
                        parent = Path.GetDirectoryName(parent);
                }
                SytaTorUtils.ShellOpenDirectory(parent, selectFiles);
            }
        }

        /// <summary>
        /// Copies the SQL target name and the include-database-name flag into the SQL options.
        /// FormatOptions must be SQL options here.
        /// </summary>
        private void SaveSqlExportOptions() {
            ((DbExportOptionGroup) export.FormatOptions).TargetTableName = GetDefaultTargetTableName();
            ((SqlExportOptionGroup) export.FormatOptions).IncludeDbName = includeDbName;
        }

        /// <summary>
        /// Does nothing for an unchanged name. Otherwise the change is marked as made by the user
        /// and the described table is dropped. Outside the modal case, with a page shown, mappings
        /// are reset and the sequence is rebuilt. Clearing isDescribingProcess makes the next
        /// options validation describe the new table.
        /// </summary>
        private void SetTargetTable(string tableName, bool isModalMode) {
            if(targetTableByUser == tableName)
                return;

            modifiedByUser = true;
            targetTableByUser = tableName;
            targetTableEntry = null;

            if(CurrentPage != null && !isModalMode) {
                Export.ResetColumnMappings();
                ChangeSequence();
            }

            isDescribingProcess = false;
        }

        /// <summary>
        /// Detaches the password handler from an OLE DB adapter before disposing, then clears the
        /// field so GetProviderAdapter creates a new adapter.
        /// </summary>
        private void DestroyOdbcAdapter() {
            if(odbcAdapter != null) {
                if (odbcAdapter is OleDbProviderAdapter adapter) {
                    adapter.AuthRequired -= OnAuthEvent;
                }

                odbcAdapter.Dispose();
                odbcAdapter = null;
            }
        }

        /// <summary>
        /// A compressed export with any encryption algorithm needs a password.
        /// </summary>
        private bool ValidateCompressionPassword() {
            IExportOutputOptions options = Export.FormatOptions as IExportOutputOptions;
            if (options != null && options.UseCompression && options.EncryptionAlgorithm != EncryptionAlgorithm.None && string.IsNullOrEmpty(options.Password)) {
                ServiceManager.Messages.ShowError(Window, SR.ErrorPassword);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The OLE DB adapter asks for a password through OnAuthEvent when the Access file needs
        /// one.
        /// </summary>
        private OleDbProviderAdapter CreateOleDbProviderAdapter() {
            OleDbProviderAdapter adapter = new OleDbProviderAdapter(null);
            adapter.AuthRequired += OnAuthEvent;
            return adapter;
        }

        /// <summary>
        /// Marks the result Failed on an exception, an abort or any row error, then notifies
        /// listeners. When the wizard is not shown, all options are reset afterwards.
        /// </summary>
        void OnExportExecutionDone(WizardExecutionDoneEventArgs args) {
            if(!string.IsNullOrEmpty(lastException) || Aborted || Export.ErrorsCount > 0) {
                Result.State |= WizardResultState.Failed;
            }
            OnExecutionDone(args);
            if(!NeedShowWizard) {
                Export.ResetOptions(true);
            }
        }

        /// <summary>
        /// The first FileName is the default table name inside the feature's default export folder.
        /// FormatException and ArgumentException are written to the tracer, and the bare name is
        /// kept.
        /// </summary>
        private void InitOdbcTemplate() {
            FileName = defaultTargetTableName;
            try
            {
                FileName = Path.Combine(SytaTorUtils.GetFeatureDefaultPath("DbExportFolder"), defaultTargetTableName);
            }
            catch (FormatException e) 
            {
                Tracer.WriteException(e);
            } 
            catch (ArgumentException e)
            {
                Tracer.WriteException(e);
            }
        }

        /// <summary>
        /// Shortens object names for progress text. A name longer than 100 characters keeps its
        /// first 100 plus "...", and a name with a line break at index 5 keeps its first 5
        /// characters plus "...".
        /// </summary>
        private static string GetValidatedFileName(string name) {
            int i = name.IndexOfAny(new char[] { '\r', '\n' });
            if(name.Length > 100 || i >= 0)
                return name.Substring(0, i < 0 ? 100 : Math.Min(i, 100)) + "...";
            return name;
        }

        /// <summary>
        /// Every row is counted. With the limited-rows feature on, a non-CSV export is cancelled
        /// once 50 rows have been counted. Progress is reported only after at least 100
        /// milliseconds since the last report, after which the clock restarts.
        /// </summary>
        private void OnRowExport(object sender, DataRowExportingEventArgs e) {
            counter++;
            if (GetFormatItem().Format != FileFormats.Csv && LimitedRows && counter >= 50)
                Export.Cancel();

            _lastTimestamp = UnsafeNativeMethods.timeGetTime() - exportStartTimestamp;
            if (_lastTimestamp < 100)
                return;

            string msg = null;
            switch(GetProgressType()) {
                case ProgressType.Rows: {
                    // A local copy shadows the field. An unknown total (0) falls back to the row
                    // event's total, and a positive Range record count caps it.
                    var exportCount = this.exportCount;
                    if (exportCount == 0 && e.TotalRowsCount.HasValue)
                        exportCount = e.TotalRowsCount.Value;

                    if (Export.GeneralOptions.RangeType == RangeType.Range &&
                        Export.GeneralOptions.ExportRecordCount > 0 &&
                        exportCount > Export.GeneralOptions.ExportRecordCount)
                        exportCount = Export.GeneralOptions.ExportRecordCount;

                    int percent = 0;
                    if (exportCount > 0) {
                        // The percentage uses integer arithmetic: 250 rows out of 1000 give 25.
                        // Without a total, only the counter is shown.
                        percent = Convert.ToInt32((100 * counter / exportCount));
                        msg = string.Format(CultureInfo.CurrentCulture, DataEditorSR.ProgressPage_Message, counter.ToString("N0", CultureInfo.CurrentCulture),
                                            exportCount.ToString("N0", CultureInfo.CurrentCulture));
                    } else {
                        msg = string.Format(CultureInfo.CurrentCulture, DataEditorSR.ProgressPage_MessageSimple, counter.ToString("N0", CultureInfo.CurrentCulture));
                    }

                    // The object name is prefixed. For a DataTable source it is joined without a
                    // line break, and for table sources it goes on its own line.
                    if (!string.IsNullOrEmpty(e.ObjectName)) {
                        string count = string.Format(CultureInfo.CurrentCulture, DataExportImportSR.ExportingTableDataProgress, (GetValidatedFileName(e.ObjectName)));
                        if (HasDataTableSource())
                            msg = count + msg;
                        else
                            msg = count + Environment.NewLine + msg;
                    }
                    ReportProgress(percent, msg);
                    break;
                }
                // With more than one object, the main percentage tracks objects: object number 1
                // of 3 gives 100*1/2, which is 50. The Count > 1 test keeps the divisor above
                // zero, and with a single object the main bar shows the row percentage.
                case ProgressType.RecordsOfCurrentObject: {
                    int percent = 0;
                    bool showProgressPercent = true;
                    if (e.ObjectNumber.HasValue) {
                        ICollection list = DataSource as ICollection;
                        if (list != null && list.Count > 1) {
                            showProgressPercent = false;
                            percent = Convert.ToInt32((100 * e.ObjectNumber.Value / (list.Count - 1)));
                        }
                    }

                    msg = string.Empty;
                    if (!string.IsNullOrEmpty(e.ObjectName)) {
                        msg = string.Format(CultureInfo.CurrentCulture, DataExportImportSR.ExportingTableDataProgress, (GetValidatedFileName(e.ObjectName)));
                    }

                    // The per-object total is capped by a positive Range count. A missing total
                    // prints "N/A" and leaves the row percentage at 0.
                    var objTotalRows = e.TotalRowsCount;
                    if (Export.GeneralOptions.RangeType == RangeType.Range &&
                        Export.GeneralOptions.ExportRecordCount > 0) {
                        if (objTotalRows > Export.GeneralOptions.ExportRecordCount)
                            objTotalRows = Export.GeneralOptions.ExportRecordCount;
                    }

                    int rowsPercent = 0;
                    string rowsMessage;
                    if (objTotalRows > 0) {
                        rowsPercent = Convert.ToInt32((100 * e.RowNumber / objTotalRows));
                        rowsMessage = string.Format(CultureInfo.CurrentCulture, DataEditorSR.ProgressPage_Message, e.RowNumber.ToString("N0", CultureInfo.CurrentCulture),
                                             objTotalRows.Value.ToString("N0", CultureInfo.CurrentCulture));
                    }
                    else
                        rowsMessage = string.Format(CultureInfo.CurrentCulture, DataEditorSR.ProgressPage_Message, 
                            e.RowNumber.ToString("N0", CultureInfo.CurrentCulture), "N/A");
                   
                    if (showProgressPercent)
                        percent = rowsPercent;
                    
                    OnProgress(new WizardProgressEventArgs(percent, msg, rowsPercent, rowsMessage));
                    break;
                }
                case ProgressType.Objects:
                    msg = string.Format(CultureInfo.CurrentCulture, DataEditorSR.ProgressPage_MessageSimple, counter.ToString("N0", CultureInfo.CurrentCulture));
                    if(!string.IsNullOrEmpty(e.ObjectName)) {
                        msg = string.Format(CultureInfo.CurrentCulture, DataExportImportSR.ExportingTableDataProgress, (GetValidatedFileName(e.ObjectName))) + Environment.NewLine + msg;
                    }
                    ReportProgress(0, msg);
                    break;
                default:
                    throw new InvalidOperationException("The progress type is unknown.");
            }
            // Restarts the throttle window from the moment of this report.
            _lastTimestamp = 0;
            exportStartTimestamp = UnsafeNativeMethods.timeGetTime();
        }

        /// <summary>
        /// Keeps the first error message, signals a pending error and logs the row. Exceptions that
        /// are not message exceptions always abort. Stop mode aborts and marks the run cancelled.
        /// Log mode ignores all errors from then on. Confirm mode asks the user on the UI thread.
        /// </summary>
        private void OnRowError(object sender, RowErrorEventArgs e) {
            if (string.IsNullOrEmpty(errMesage))
                errMesage = e.Exception.Message;

            OnPendingError();
            ServiceManager.Output.OutputString("General", string.Format(CultureInfo.CurrentCulture, DataEditorSR.DataExportCannotExportRow, e.Exception.Message), false);
            if (!ServiceManager.GetService<IErrorReportService>().IsMessageException(sender, e.Exception)) {
                e.Action = RowErrorAction.ThrowException;
                return;
            }

            if(export.GeneralOptions.ErrorHandlingMode == ErrorHandlingMode.Stop) {
                e.Action = RowErrorAction.ThrowException;
                action = RowErrorAction.Cancel;
                return;
            }

            if(!ignoreAllErrors && export.GeneralOptions.ErrorHandlingMode == ErrorHandlingMode.Log) {
                ignoreAllErrors = true;
            }

            if(ignoreAllErrors) {
                action = RowErrorAction.Ignore;
                e.Action = RowErrorAction.Ignore;
            } else {
                // Button order is Yes, No, then Retry only when allowed, then Ignore All. The
                // position of Ignore All therefore moves between 2 and 3.
                List<string> buttons = new List<string>();
                buttons.Add(GlossaryRes.YesButton);
                buttons.Add(GlossaryRes.NoButton);

                if(e.AllowRetry)
                    buttons.Add(GlossaryRes.RetryButton);
                buttons.Add(GlossaryRes.IgnoreAllErrors);

                if(export.GeneralOptions.ErrorHandlingMode == ErrorHandlingMode.Confirm) {
                    // Starts at the No index. Invoke waits for the dialog, and the lambda
                    // overwrites the value with the chosen button index.
                    int messageResult = 1;
                    ServiceManager.AsyncOperations.Target.Invoke(new MethodInvoker(() =>
                        messageResult = ServiceManager.Messages.ShowMessage(null, string.Format(CultureInfo.CurrentCulture, DataEditorSR.ErrorDataExport, e.Exception.Message), DataExportImportSR.ExportWizard_NameText,
                            buttons.ToArray(), 0, 1, MessageIcon.Warning)), null);

                    // 0 (Yes) ignores this row. 2 means Retry when retry was offered, and
                    // otherwise 2 or 3 means ignore all from now on. Any other index, including
                    // No, aborts and marks the run cancelled.
                    switch(messageResult) {
                        case 0:
                            e.Action = RowErrorAction.Ignore;
                            break;
                        case 2 when e.AllowRetry:
                            e.Action = RowErrorAction.Retry;
                            break;
                        case 2:
                        case 3:
                            e.Action = RowErrorAction.Ignore;
                            action = RowErrorAction.Ignore;
                            ignoreAllErrors = true;
                            break;
                        default:
                            e.Action = RowErrorAction.ThrowException;
                            action = RowErrorAction.Cancel;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Failure handler of the async operation. It marks the run failed so OnExecutionComplete
        /// does not repeat the notification. Cancellation is recorded without a message. Otherwise
        /// the first message is kept, and exceptions that are not message exceptions are also
        /// passed to the general handler.
        /// </summary>
        private void ExportExecuteException(object async, AsyncExceptionEventArgs args) {
            executionFailed = true;
            if(args.Exception != null && !(args.Exception is OperationCanceledException))
            {
                if (string.IsNullOrEmpty(lastException))
                    lastException = args.Exception.Message;
                if (!ServiceManager.GetService<IErrorReportService>().IsMessageException(async, args.Exception))
                    ServiceManager.HandleException(async, args.Exception);
            }
            OnExportExecutionDone(new WizardExecutionDoneEventArgs(args.Exception, false));
        }

        /// <summary>
        /// Unsubscribes itself so the handler runs once per operation, then completes the run
        /// unless the failure handler already did.
        /// </summary>
        private void OnExecutionComplete(object async, AsyncOperationEventArgs e) {
            ((Devart.Shell.Common.AsyncOperation.AsyncOperation) async).Done -= OnExecutionComplete;
            if (!executionFailed)
                OnExportExecutionDone(new WizardExecutionDoneEventArgs());
        }

        /// <summary>
        /// Asks for the Access database password in a masked editor, widened by 20 when the UI
        /// language is ru. On OK the value goes both to the Access options and to the event.
        /// </summary>
        private void OnAuthEvent(object sender, AuthEventArgs e) {

            CustomValueEditor editor = new CustomValueEditor(string.Empty, DataExportImportRes.OdbcOptionsPage_lbPassword_Text,
                 DataExportImportSR.PasswordFormCaption, GlossaryRes.OpenButton);
            if (ServiceManager.Shell.Culture.TwoLetterISOLanguageName.Equals("ru", StringComparison.InvariantCultureIgnoreCase))
                editor.Width += 20;
            editor.UsePasswordChar = true;
            editor.HelpKeyword = DbHelpKeywords.OpenMSAccessDatabase;

            if (editor.ShowDialog(Window) == DialogResult.OK) {
                ((AccessOptions)Export.FormatOptions).Password =
                    e.Password = editor.Result.ToString();
            }
        }

        /// <summary>
        /// Opens the output group for this export with the format name and output path. Text from a
        /// failed describe goes to the output and to the error list.
        /// </summary>
        private void WriteStartLog(string outputPath, string errorText) {
            ServiceManager.Output.StartGroup("General", DataEditorSR.DataExportStarted, false);
            ServiceManager.Output.OutputString("General", string.Format(CultureInfo.CurrentCulture, DataEditorSR.DataExportExportingTo, GetFormatDescription(Export.ExportFormat), outputPath), false);
            if (!string.IsNullOrEmpty(errorText)) {
                ServiceManager.Output.OutputString("General", errorText, true);
                ServiceManager.ErrorList.Add(new Error(null, ErrorCategory.Error, errorText, null, new TextSpan()));
            }
        }

        /// <summary>
        /// Logs the recorded exception, if any, then closes the group as canceled when a row error
        /// cancelled the run, or as finished otherwise.
        /// </summary>
        private void WriteExportFinishLog() {
            if (!string.IsNullOrEmpty(lastException))
                ServiceManager.Output.OutputString("General", string.Format(CultureInfo.CurrentCulture, DataEditorSR.DataExportError, lastException), false);

            ServiceManager.Output.EndGroup("General", action == RowErrorAction.Cancel ? DataEditorSR.DataExportCanceled : DataEditorSR.DataExportFinished, true);
        }

        /// <summary>
        /// File a table would get inside FileName's folder. ValidateFileWriteAccess uses it to find
        /// existing files before asking to replace them.
        /// </summary>
        private string GetDefaultNameForTable(IDbTable table)
        {
            return BuildTableFileName(FileName, table, GetNameConverter(), Export.ExportFormat);
        }
    }

    /// <summary>
    /// Page id strings shared by registration, visibility, sequence steps and validation. Each
    /// value must stay unique, because pages are looked up by these ids.
    /// </summary>
    static class DataExportPageIds {
        // initial
        public const string FileFormatPageId = "PageFileFormat";
        public const string TableSelectPageId = "PageTableSelect";

        // export format depended
        public const string AccessOptionsPageId = "PageAccessOptions";
        public const string CSVOptionsPageId = "PageCsvOptions";
        public const string DBFOptionsPageId = "PageDbfOptions";
        public const string ExcelOptionsPageId = "PageExcelOptions";
        public const string GoogleSheetsOptionsPageId = "PageGoogleSheetsOptions";
        public const string HtmlOptionsPageId = "PageHtmlOptions";
        public const string OdbcOptionsPageId = "PageOdbcOptions";
        public const string PDFOptionsPageId = "PagePdfOptions";
        public const string RtfOptionsPageId = "PageRtfOptions";
        public const string TextOptionsPageId = "PageTextOptions";
        public const string XmlOptionsPageId = "PageXmlOptions";
        public const string SQLOptionsPageId = "PageSqlOptions";

        public const string ExportTargetTablePageId = "PageExportTargetTable";
        public const string ExportColumnsPageId = "PageExportColumns";
        public const string SqlExportColumnsPageId = "PageSqlExportColumns";
        public const string OutputOptionsPageId = "PageOutputOptions";
        public const string GridPageId = "PagePrintOptions";

        public const string ExportRangePageId = "PageExportRange";

        // auxiliary
        public const string ErrorsOptionsPageId = "PageErrorsOptions";
        public const string ProgressPageId = "PageProgress";
        public const string FinishPageId = "PageFinish";
    }
}
