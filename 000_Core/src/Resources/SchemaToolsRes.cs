/*
 * Supplies fixed English labels, captions and tooltips for the connection, error-option,
 * script-execution, database-copy, multi-target run and schema-export screens. Each is a static
 * property that returns one literal and keeps no state. Every name holds view, control and member
 * segments separated by underscores, and the text is built from the last segment only. As a
 * result, dozens of properties return the same word. Only one text carries placeholders.
 */
namespace Devart.SytaTor
{
  /// <summary>
  /// Texts of parts 005, 020 (missing resource data, written as plain English text; the placeholders are
  /// the arguments their callers format in).
  /// </summary>
  public static class SchemaToolsRes
  {
    /// <summary>
    /// Only Text is kept from names such as ConnectionPage_lbConnection_Text, so these four
    /// connection labels return the same word and cannot be told apart by their text.
    /// </summary>
    public static string ConnectionPage_lbConnection_Text { get { return "Text"; } }
    public static string ConnectionPage_lbDatabase_Text { get { return "Text"; } }
    public static string ConnectionPage_lbFileEncoding_Text { get { return "Text"; } }
    public static string ConnectionPage_lbFileName_Text { get { return "Text"; } }
    public static string CopyDatabaseOptionsControl_lbCaption_Text { get { return "Text"; } }
    /// <summary>
    /// ToolTip is split at its inner capital, giving "Tool tip" for all three buttons.
    /// </summary>
    public static string CopyDatabasesView_btnRefresh_ToolTip { get { return "Tool tip"; } }
    public static string CopyDatabasesView_btnSettings_ToolTip { get { return "Tool tip"; } }
    public static string CopyDatabasesView_btnStartStop_ToolTip { get { return "Tool tip"; } }
    /// <summary>
    /// All six grid column captions, and the three check-edit captions below, come back as
    /// "Caption".
    /// </summary>
    public static string CopyDatabasesView_gridColumnDropIfExists_Caption { get { return "Caption"; } }
    public static string CopyDatabasesView_gridColumnIncludeData_Caption { get { return "Caption"; } }
    public static string CopyDatabasesView_gridColumnProgress_Caption { get { return "Caption"; } }
    public static string CopyDatabasesView_gridColumnSource_Caption { get { return "Caption"; } }
    public static string CopyDatabasesView_gridColumnTarget_Caption { get { return "Caption"; } }
    public static string CopyDatabasesView_gridColumnTime_Caption { get { return "Caption"; } }
    /// <summary>
    /// The only text here with slots: string.Format(text, 3, 10) gives "Text: 3 10"; fewer than two
    /// arguments make string.Format throw FormatException.
    /// </summary>
    public static string CopyDatabasesView_lbSelectedDatabases_Text { get { return "Text: {0} {1}"; } }
    public static string CopyDatabasesView_lcMain_Text { get { return "Text"; } }
    public static string CopyDatabasesView_lciDatabaseMapping_Text { get { return "Text"; } }
    public static string CopyDatabasesView_riCheckEditDropIfExists_Caption { get { return "Caption"; } }
    public static string CopyDatabasesView_riCheckEditIncludeData_Caption { get { return "Caption"; } }
    public static string CopyDatabasesView_riCheckEditInclude_Caption { get { return "Caption"; } }
    /// <summary>
    /// A Properties segment between control and member does not change the rule: the text is still
    /// the last segment, "Caption".
    /// </summary>
    public static string ErrorOptionsPage_chkWriteLog_Properties_Caption { get { return "Caption"; } }
    public static string ErrorOptionsPage_lbErrorsHandling_Text { get { return "Text"; } }
    public static string ErrorOptionsPage_lbLogFile_Text { get { return "Text"; } }
    public static string ErrorOptionsPage_lbLogSettings_Text { get { return "Text"; } }
    /// <summary>
    /// The three error-handling radio captions are identical, so they cannot be told apart by this
    /// text alone.
    /// </summary>
    public static string ErrorOptionsPage_rbErrorAbort_Properties_Caption { get { return "Caption"; } }
    public static string ErrorOptionsPage_rbErrorIgnore_Properties_Caption { get { return "Caption"; } }
    public static string ErrorOptionsPage_rbErrorPromt_Properties_Caption { get { return "Caption"; } }
    /// <summary>
    /// ExecuteScriptConnectionPage repeats lbFileEncoding from ConnectionPage above; both return
    /// "Text" as independent literals.
    /// </summary>
    public static string ExecuteScriptConnectionPage_chkCreateIfExists_Text { get { return "Text"; } }
    public static string ExecuteScriptConnectionPage_gbArchiveInfo_Text { get { return "Text"; } }
    public static string ExecuteScriptConnectionPage_lbArchiveComment_Text { get { return "Text"; } }
    public static string ExecuteScriptConnectionPage_lbFileEncoding_Text { get { return "Text"; } }
    public static string ExecuteScriptConnectionPage_lbSqlFilename_Text { get { return "Text"; } }
    public static string ObjectSelectPage_chkShowAll_Text { get { return "Text"; } }
    public static string RunScriptOnMultipleTargetView_btnClose_Text { get { return "Text"; } }
    public static string RunScriptOnMultipleTargetView_btnExecute_Text { get { return "Text"; } }
    public static string RunScriptOnMultipleTargetView_btnRefresh_Text { get { return "Text"; } }
    /// <summary>
    /// Like the ErrorOptionsPage check box, this one has a Properties segment and returns
    /// "Caption".
    /// </summary>
    public static string RunScriptOnMultipleTargetView_cheHideSystemDatabases_Properties_Caption { get { return "Caption"; } }
    public static string RunScriptOnMultipleTargetView_lblConnection_Text { get { return "Text"; } }
    public static string RunScriptOnMultipleTargetView_lblFileName_Text { get { return "Text"; } }
    public static string RunScriptOnMultipleTargetView_lblScriptExecutionMode_Text { get { return "Text"; } }
    /// <summary>
    /// The middle segment here is this rather than a control name, yet the text is still "Text".
    /// </summary>
    public static string RunScriptOnMultipleTargetsForm_this_Text { get { return "Text"; } }
    /// <summary>
    /// This and the eleven SchemaExportConnectionPage texts after it, check boxes and labels alike,
    /// all return "Text" with no slot.
    /// </summary>
    public static string SchemaExportConnectionPage_chkAppendTimestamp_Text { get { return "Text"; } }
    public static string SchemaExportConnectionPage_chkAutodelete_Text { get { return "Text"; } }
    public static string SchemaExportConnectionPage_chkCompression_Text { get { return "Text"; } }
    public static string SchemaExportConnectionPage_lbCompressionComment_Text { get { return "Text"; } }
    public static string SchemaExportConnectionPage_lbCompressionLevel_Text { get { return "Text"; } }
    public static string SchemaExportConnectionPage_lbDays_Text { get { return "Text"; } }
    public static string SchemaExportConnectionPage_lbEncryptType_Text { get { return "Text"; } }
    public static string SchemaExportConnectionPage_lbFileName_Text { get { return "Text"; } }
    public static string SchemaExportConnectionPage_lbFilesOlder_Text { get { return "Text"; } }
    public static string SchemaExportConnectionPage_lbPassword_Text { get { return "Text"; } }
    public static string SchemaExportConnectionPage_lbPath_Text { get { return "Text"; } }
    public static string SchemaExportConnectionPage_lbQuantityMore_Text { get { return "Text"; } }
    public static string SchemaExportObjectsPage_chkAllObjects_Text { get { return "Text"; } }
    public static string SchemaExportObjectsPage_chkData_Text { get { return "Text"; } }
    /// <summary>
    /// Like the two object-page check boxes before it, this text has no slot, so it is shown
    /// exactly as returned.
    /// </summary>
    public static string SchemaExportObjectsPage_chkStructure_Text { get { return "Text"; } }
  }
}
