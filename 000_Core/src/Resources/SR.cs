/*
 * Supplies English texts shared by the backup, restore, script generation, script execution,
 * schema import and export, and logging screens. Each is a static property that returns one
 * literal, with no stored state and no call order. The first four are written out by hand, one of
 * them a file-dialog filter. The rest are built from the name: the words of the segment after the
 * last underscore, with later words lowercased and acronyms such as DDL kept. Many of these carry
 * {0} or {1} slots for string.Format, which throws FormatException if given fewer arguments than
 * the highest slot needs.
 */
namespace Devart.SytaTor
{
  /// <summary>
  /// General texts shared by several parts (missing resource data, written as plain English text).
  /// </summary>
  public static class SR
  {
    /// <summary>
    /// Unlike most entries, these four texts are not built from their names: CommandText is absent
    /// from the result and "Product" keeps its capital.
    /// </summary>
    public static string ActivateProductCommandText { get { return "Activate Product..."; } }
    public static string DeactivateProductCommandText { get { return "Deactivate Product..."; } }
    /// <summary>
    /// FileDialog.Filter syntax: fields separated by '|' alternate between a shown description and
    /// a pattern. The three bars therefore make four fields and two choices, *.lic files first and
    /// all files second.
    /// </summary>
    public static string LicenseFilesFilter { get { return "License files (*.lic)|*.lic|All files (*.*)|*.*"; } }
    /// <summary>
    /// One slot for the edition: string.Format(text, "Basic") gives "The command line is not
    /// supported in the Basic edition."
    /// </summary>
    public static string NotSupportedEditionCommandLine { get { return "The command line is not supported in the {0} edition."; } }
    // Keys the parts (003, 005, 006, 007, 010, 020, 021) use.
    public static string AbortMessage { get { return "Abort message: {0}"; } }
    /// <summary>
    /// Both abort texts take one argument in {0}; formatting either with none throws
    /// FormatException.
    /// </summary>
    public static string AbortQuestion { get { return "Abort question: {0}"; } }
    /// <summary>
    /// BackupFailMsg and BackupSuccessMsg are declared the same way in MsSqlSR, as separate
    /// literals that must be edited in both places to stay alike.
    /// </summary>
    public static string BackupFinishPage_BackupFailMsg { get { return "Backup fail msg"; } }
    public static string BackupFinishPage_BackupSuccessMsg { get { return "Backup success msg"; } }
    public static string BackupFinishPage_OpenFolder { get { return "Open folder"; } }
    public static string BackupFinishPage_OpenScript { get { return "Open script"; } }
    public static string BackupProgress { get { return "Backup progress"; } }
    /// <summary>
    /// The control prefix lb stays lowercase because it starts the last segment:
    /// string.Format(text, "Copying") gives "lb current operation: Copying".
    /// </summary>
    public static string BackupProgressPage_lbCurrentOperation { get { return "lb current operation: {0}"; } }
    public static string BackupWarningObjectsCannotContaintData { get { return "Backup warning objects cannot containt data"; } }
    public static string BackupWizard_SaveAndProceed { get { return "Save and proceed: {0}"; } }
    public static string Collation { get { return "Collation"; } }
    public static string CommandLineExecuteMoniker { get { return "Command line execute moniker"; } }
    public static string CommandLineOptionEncoding { get { return "Command line option encoding"; } }
    public static string CommentDefinition { get { return "Comment definition: {0}"; } }
    /// <summary>
    /// Two slots in order: string.Format(text, "T1", "x") gives "Comment definition pattern: T1 x".
    /// </summary>
    public static string CommentDefinitionPattern { get { return "Comment definition pattern: {0} {1}"; } }
    public static string CommentDropping { get { return "Comment dropping"; } }
    public static string CommentTableData { get { return "Comment table data: {0}"; } }
    /// <summary>
    /// The six compression texts are labels only; no level number comes with them, so the text
    /// alone does not say which compression setting a label stands for.
    /// </summary>
    public static string CompressionLevelBestSpeed { get { return "Compression level best speed"; } }
    public static string CompressionLevelDefault { get { return "Compression level default"; } }
    public static string CompressionLevelFast { get { return "Compression level fast"; } }
    public static string CompressionLevelGood { get { return "Compression level good"; } }
    public static string CompressionLevelMaximum { get { return "Compression level maximum"; } }
    public static string CompressionLevelNone { get { return "Compression level none"; } }
    public static string CreateNonExistDirectoryQuestion { get { return "Create non exist directory question"; } }
    /// <summary>
    /// Two slots, for example string.Format(text, 12, "00:01:05") gives "Database backup results:
    /// 12 00:01:05".
    /// </summary>
    public static string DatabaseBackupResults { get { return "Database backup results: {0} {1}"; } }
    public static string DoneText { get { return "Done text"; } }
    /// <summary>
    /// One slot: string.Format(text, "Orders") gives "Dumping table data: Orders".
    /// </summary>
    public static string DumpingTableData { get { return "Dumping table data: {0}"; } }
    public static string ErrorGeneratingDDL { get { return "Error generating DDL: {0}"; } }
    /// <summary>
    /// Many page names from here on return only "Caption" or "Description", the last segment of the
    /// name, so different pages get the same word.
    /// </summary>
    public static string ErrorOptionsPage_Caption { get { return "Caption"; } }
    public static string ErrorOptionsPage_Description { get { return "Description"; } }
    public static string ErrorPassword { get { return "Error password"; } }
    /// <summary>
    /// Three slots: values m, 4, 7 give "Error with position: m 4 7"; string.Format needs all three
    /// or throws FormatException.
    /// </summary>
    public static string ErrorWithPosition { get { return "Error with position: {0} {1} {2}"; } }
    public static string ExecuteDatabaseProgressText { get { return "Execute database progress text"; } }
    public static string ExecuteScriptFilePage_Caption { get { return "Caption"; } }
    public static string ExecuteScriptFilePage_Description { get { return "Description"; } }
    public static string ExecuteScriptFinishPage_Failed { get { return "Failed"; } }
    /// <summary>
    /// Succeeded has a slot while Failed and Successfully do not, so only this one of the three
    /// finish texts needs an argument.
    /// </summary>
    public static string ExecuteScriptFinishPage_Succeeded { get { return "Succeeded: {0}"; } }
    public static string ExecuteScriptFinishPage_Successfully { get { return "Successfully"; } }
    public static string ExecuteScriptMenuText { get { return "Execute script menu text"; } }
    public static string ExecuteScriptOnMultipleTargetsMenuText { get { return "Execute script on multiple targets menu text"; } }
    public static string ExecuteScriptProgressPage_Caption { get { return "Caption"; } }
    public static string ExecuteScriptWizard_ActionText { get { return "Action text"; } }
    public static string ExecuteScriptWizard_Caption { get { return "Caption"; } }
    public static string ExecutingScript { get { return "Executing script"; } }
    public static string ExecutingScriptPassword { get { return "Executing script password"; } }
    /// <summary>
    /// Two slots; string.Format(text, 500, "Orders") gives "Exported data: 500 Orders".
    /// </summary>
    public static string ExportedData { get { return "Exported data: {0} {1}"; } }
    public static string Exporting { get { return "Exporting"; } }
    public static string ExportingConsole { get { return "Exporting console"; } }
    public static string ExportingGetMetadata { get { return "Exporting get metadata"; } }
    public static string FetchResult { get { return "Fetch result: {0}"; } }
    public static string FileExecuteScriptCmdTooltip { get { return "File execute script cmd tooltip"; } }
    public static string FileExecution { get { return "File execution"; } }
    public static string FinishPage_Caption { get { return "Caption"; } }
    /// <summary>
    /// Seventeen For texts, one per object kind, all plain with no slot; ForMaterializedViewLog
    /// splits into four words, "For materialized view log".
    /// </summary>
    public static string ForCluster { get { return "For cluster"; } }
    public static string ForDatabase { get { return "For database"; } }
    public static string ForDbLink { get { return "For db link"; } }
    public static string ForEvent { get { return "For event"; } }
    public static string ForFunction { get { return "For function"; } }
    public static string ForMaterializedView { get { return "For materialized view"; } }
    public static string ForMaterializedViewLog { get { return "For materialized view log"; } }
    public static string ForPackage { get { return "For package"; } }
    public static string ForProcedure { get { return "For procedure"; } }
    public static string ForProfile { get { return "For profile"; } }
    public static string ForRole { get { return "For role"; } }
    public static string ForSequence { get { return "For sequence"; } }
    public static string ForSynonym { get { return "For synonym"; } }
    public static string ForTable { get { return "For table"; } }
    public static string ForTrigger { get { return "For trigger"; } }
    public static string ForUser { get { return "For user"; } }
    public static string ForView { get { return "For view"; } }
    public static string GenerateScriptConnectionPage_Caption { get { return "Caption"; } }
    public static string GenerateScriptConnectionPage_Description { get { return "Description"; } }
    public static string GenerateScriptContentPage_Caption { get { return "Caption"; } }
    public static string GenerateScriptContentPage_Description { get { return "Description"; } }
    public static string GenerateScriptErrorNothingToGenerate { get { return "Generate script error nothing to generate"; } }
    public static string GenerateScriptFinishPage_Caption { get { return "Caption"; } }
    public static string GenerateScriptFinished { get { return "Generate script finished"; } }
    public static string GenerateScriptOptionsPage_Caption { get { return "Caption"; } }
    public static string GenerateScriptOptionsPage_Description { get { return "Description"; } }
    public static string GenerateScriptProgressPage_Caption { get { return "Caption"; } }
    /// <summary>
    /// Same name and text as in ProviderSR; the two literals are independent, so a change here does
    /// not reach the other class.
    /// </summary>
    public static string GenerateScriptProjectDialogFilter { get { return "Generate script project dialog filter"; } }
    public static string GenerateScriptStarted { get { return "Generate script started: {0}"; } }
    public static string GenerateScriptWizard_Caption { get { return "Caption"; } }
    public static string GeneratingScript { get { return "Generating script"; } }
    /// <summary>
    /// Both import error texts take two arguments, filled into {0} and {1} in the order given.
    /// </summary>
    public static string ImportObjectError { get { return "Import object error: {0} {1}"; } }
    public static string ImportObjectErrorLine { get { return "Import object error line: {0} {1}"; } }
    public static string IsDefault { get { return "Is default"; } }
    public static string LoadingListOfDatabases { get { return "Loading list of databases"; } }
    /// <summary>
    /// The Log_ prefix is dropped from the text, leaving "Auto delete file: {0}". The two count
    /// formats below also take one argument each: string.Format(text, 3) gives "Error count format:
    /// 3".
    /// </summary>
    public static string Log_AutoDeleteFile { get { return "Auto delete file: {0}"; } }
    public static string Log_ErrorCountFormat { get { return "Error count format: {0}"; } }
    public static string Log_WarningCountFormat { get { return "Warning count format: {0}"; } }
    public static string NoData { get { return "No data: {0}"; } }
    public static string OpenFolderAfterExport { get { return "Open folder after export"; } }
    public static string OpenFolderAfterImport { get { return "Open folder after import"; } }
    public static string OpenSourceFile { get { return "Open source file"; } }
    public static string ProcessDependenciesMessage { get { return "Process dependencies message"; } }
    public static string ProgressPage_Description { get { return "Description"; } }
    public static string Query { get { return "Query"; } }
    public static string ReportMessage { get { return "Report message: {0}"; } }
    public static string RestoreCheck_Caption { get { return "Caption"; } }
    public static string RestoreFinishPage_CheckOpenFolder { get { return "Check open folder"; } }
    public static string RestoreFinishPage_CheckOpenScript { get { return "Check open script"; } }
    public static string RestoreFinishPage_RestoreFailMsg { get { return "Restore fail msg"; } }
    public static string RestoreFinishPage_RestoreFailSeeOutputMsg { get { return "Restore fail see output msg"; } }
    public static string RestoreFinishPage_RestoreSuccessMsg { get { return "Restore success msg"; } }
    public static string RestoreWizard_StartText { get { return "Start text"; } }
    /// <summary>
    /// Takes one argument, such as a file path, which appears after the colon.
    /// </summary>
    public static string RestoringFile { get { return "Restoring file: {0}"; } }
    public static string SchemaExportIncludedDataTables { get { return "Schema export included data tables"; } }
    /// <summary>
    /// Two slots, unlike the neighbouring SchemaExport texts, which take one or none.
    /// </summary>
    public static string SchemaExportIncludedDataTablesRows { get { return "Schema export included data tables rows: {0} {1}"; } }
    public static string SchemaExportIncludedObjects { get { return "Schema export included objects: {0}"; } }
    public static string SchemaExportNotIncludedObjects { get { return "Schema export not included objects: {0}"; } }
    public static string SchemaExportWizardCaption { get { return "Schema export wizard caption"; } }
    public static string SchemaImportBegin { get { return "Schema import begin: {0}"; } }
    public static string SchemaImportCaption { get { return "Schema import caption"; } }
    public static string SchemaImportOutput { get { return "Schema import output: {0}"; } }
    /// <summary>
    /// Two slots: string.Format(text, 5, 20) gives "Schema import progress message: 5 20".
    /// </summary>
    public static string SchemaImportProgressMessage { get { return "Schema import progress message: {0} {1}"; } }
    public static string SchemaImportWizardCaption { get { return "Schema import wizard caption"; } }
    public static string SelectedFileInvalidFormat { get { return "Selected file invalid format"; } }
    /// <summary>
    /// Declared with the same name and text in MsSqlSR.
    /// </summary>
    public static string ShemaExportWizardDdlExportingSchema { get { return "Shema export wizard ddl exporting schema"; } }
    public static string SqlDocument_ExecutionStarted { get { return "Execution started: {0}"; } }
    /// <summary>
    /// One slot: string.Format(text, "Orders") gives "Table already exists: Orders".
    /// </summary>
    public static string TableAlreadyExists { get { return "Table already exists: {0}"; } }
    /// <summary>
    /// Plain text with no slot, unlike AbortMessage and AbortQuestion, which each need one
    /// argument.
    /// </summary>
    public static string UserAbort { get { return "User abort"; } }
    // Keys the parts (005) use.
    public static string Import { get { return "Import"; } }
  }
}
