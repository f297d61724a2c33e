/*
 * Supplies fixed English texts for script execution, document states, schema export and zip
 * password prompts. Each is a static property that returns one literal, with no stored state and
 * no required call order. Most texts are the words of the name's last underscore segment, so
 * several different names return the same word. Four texts carry composite format placeholders.
 * Each of these must go to string.Format with at least as many arguments as its highest slot
 * number plus one.
 */
namespace Devart.SytaTor
{
  /// <summary>
  /// Texts of parts 012, 013, 020, 021 (missing resource data, written as plain English text; the placeholders are
  /// the arguments their callers format in).
  /// </summary>
  public static class ProviderSR
  {
    public static string AsInScript { get { return "As in script"; } }
    public static string CommandLineExecuteArgument { get { return "Command line execute argument"; } }
    public static string CommandLineOptionDatabaseKey { get { return "Command line option database key"; } }
    public static string CommandLineOptionInputFileExecute { get { return "Command line option input file execute"; } }
    /// <summary>
    /// Both DdlWizard_StartText here and ExportWizard_StartText below return "Start text", so the
    /// two cannot be told apart by their text.
    /// </summary>
    public static string DdlWizard_StartText { get { return "Start text"; } }
    public static string DocumentStateCanceled { get { return "Document state canceled"; } }
    public static string DocumentStateConnected { get { return "Document state connected"; } }
    public static string DocumentStateDisconnected { get { return "Document state disconnected"; } }
    public static string DocumentStateExecutedSuccessfully { get { return "Document state executed successfully"; } }
    public static string DocumentStateExecutedWithErrors { get { return "Document state executed with errors"; } }
    public static string DocumentStateExecutedWithWarnings { get { return "Document state executed with warnings"; } }
    public static string ErrorWizardNoConnection { get { return "Error wizard no connection"; } }
    /// <summary>
    /// These six editor labels overlap with the five SchemaExportCmdEditorBuilder ones below:
    /// Connection, Database and Password come back identical from either set.
    /// </summary>
    public static string ExecuteCommandLineSettingsEditor_Connection { get { return "Connection"; } }
    public static string ExecuteCommandLineSettingsEditor_Database { get { return "Database"; } }
    public static string ExecuteCommandLineSettingsEditor_Encoding { get { return "Encoding"; } }
    public static string ExecuteCommandLineSettingsEditor_File { get { return "File"; } }
    public static string ExecuteCommandLineSettingsEditor_Password { get { return "Password"; } }
    public static string ExecuteCommandLineSettingsEditor_ZipPassword { get { return "Zip password"; } }
    public static string ExecutionFinished { get { return "Execution finished"; } }
    public static string ExportWizard_StartText { get { return "Start text"; } }
    public static string GenerateScriptFinishedOutputMessage { get { return "Generate script finished output message"; } }
    /// <summary>
    /// Same name and text as in SR; each class returns its own literal.
    /// </summary>
    public static string GenerateScriptProjectDialogFilter { get { return "Generate script project dialog filter"; } }
    public static string GenerateScriptSelectDatabase { get { return "Generate script select database"; } }
    public static string GenerateScriptStartedOutputMessage { get { return "Generate script started output message"; } }
    public static string GenerateScriptWizardDdlExportingDatabase { get { return "Generate script wizard ddl exporting database"; } }
    /// <summary>
    /// One slot: string.Format(text, "timeout") gives "Hierarchy async error: timeout"; with no
    /// argument, string.Format throws FormatException.
    /// </summary>
    public static string HierarchyAsyncError { get { return "Hierarchy async error: {0}"; } }
    /// <summary>
    /// Four slots, filled in order by four arguments: values a, b, c, d give "Invalid backup
    /// project: a b c d". Fewer than four arguments make string.Format throw FormatException.
    /// </summary>
    public static string InvalidBackupProject { get { return "Invalid backup project: {0} {1} {2} {3}"; } }
    public static string ObjectSelectControl_AddAllButtonToolTip { get { return "Add all button tool tip"; } }
    public static string ObjectSelectControl_AddButtonToolTip { get { return "Add button tool tip"; } }
    public static string ObjectSelectControl_RemoveAllButtonToolTip { get { return "Remove all button tool tip"; } }
    public static string ObjectSelectControl_RemoveButtonToolTip { get { return "Remove button tool tip"; } }
    public static string RequiredCmdLineOptionBackupOrConnection { get { return "Required cmd line option backup or connection"; } }
    public static string SchemaExportCmdEditorBuilder_Connection { get { return "Connection"; } }
    public static string SchemaExportCmdEditorBuilder_Database { get { return "Database"; } }
    public static string SchemaExportCmdEditorBuilder_Output { get { return "Output"; } }
    public static string SchemaExportCmdEditorBuilder_Password { get { return "Password"; } }
    public static string SchemaExportCmdEditorBuilder_ProjectFile { get { return "Project file"; } }
    /// <summary>
    /// This name and SchemaExportObjectsPage_lbChoose_Text below also exist in MsSqlSR with the
    /// value "Text".
    /// </summary>
    public static string SchemaExportConnectionPage_gbTemplate_Text { get { return "Text"; } }
    public static string SchemaExportConnectionPage_lbSchema_Text { get { return "Text"; } }
    public static string SchemaExportErrorNoTablesForData { get { return "Schema export error no tables for data"; } }
    public static string SchemaExportFolderBrowseDescription { get { return "Schema export folder browse description"; } }
    public static string SchemaExportObjectsPage_lbChoose_Text { get { return "Text"; } }
    public static string SchemaImportAbortPart { get { return "Schema import abort part"; } }
    public static string SchemaImportFinished { get { return "Schema import finished"; } }
    /// <summary>
    /// Declared with the same text in MsSqlSR; a caller picks one by naming the class.
    /// </summary>
    public static string SelectSchemaToExport { get { return "Select schema to export"; } }
    /// <summary>
    /// Non-string arguments are converted when formatted: string.Format(text, 42) gives "Total
    /// objects count: 42".
    /// </summary>
    public static string TotalObjectsCount { get { return "Total objects count: {0}"; } }
    public static string WarningExecuteToDatabase { get { return "Warning execute to database"; } }
    public static string WarningSchemaPrefixes { get { return "Warning schema prefixes"; } }
    public static string WarningZip64Used { get { return "Warning zip64 used"; } }
    public static string WizardForm_SaveProject { get { return "Save project"; } }
    public static string ZipPasswordIsEmpty { get { return "Zip password is empty"; } }
    public static string ZipPassword_Caption { get { return "Caption"; } }
    /// <summary>
    /// Unlike the other ZipPassword_ texts, this one has a slot: string.Format(text, "backup.zip")
    /// gives "Text: backup.zip".
    /// </summary>
    public static string ZipPassword_Text { get { return "Text: {0}"; } }
    /// <summary>
    /// Caption, Text and Warning are the last segments of the three ZipPassword_ names, and that
    /// segment is all each text keeps.
    /// </summary>
    public static string ZipPassword_Warning { get { return "Warning"; } }
  }
}
