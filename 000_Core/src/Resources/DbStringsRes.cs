/*
 * Provides user interface and log texts as static read-only string properties, each returning one
 * fixed literal with no state and no dependency on call order. Most are plain texts; seven are
 * one-argument composite format strings meant for string.Format. Formatting a text without a
 * placeholder returns it unchanged, while formatting a one-placeholder text with no arguments
 * throws FormatException.
 */
namespace Devart.SytaTor
{
  /// <summary>
  /// Texts of parts 003, 005, 006, 007, 010, 012, 015, 020, 021 (missing resource data, written as plain English text; the placeholders are
  /// the arguments their callers format in).
  /// </summary>
  public static class DbStringsRes
  {
    /// <summary>
    /// The abort texts carry no trailing punctuation or placeholders, so a caller that needs a
    /// question mark or further detail must add it itself.
    /// </summary>
    public static string AbortExportWizard { get { return "Abort export wizard"; } }
    public static string AbortWizard { get { return "Abort wizard"; } }
    public static string Bytes { get { return "Bytes"; } }
    public static string Cache { get { return "Cache"; } }
    public static string CacheSize { get { return "Cache size"; } }
    public static string Collation { get { return "Collation"; } }
    public static string CommandLineOptionErrorHandlingMode { get { return "Command line option error handling mode"; } }
    public static string CommandLineOptionTemplateFile { get { return "Command line option template file"; } }
    public static string CompileDebugCmdText { get { return "Compile debug cmd text"; } }
    public static string CompileDebugCmdToolTip { get { return "Compile debug cmd tool tip"; } }
    public static string CompileObjectCmdText { get { return "Compile object cmd text"; } }
    public static string CompileObjectCmdToolTip { get { return "Compile object cmd tool tip"; } }
    public static string Cycle { get { return "Cycle"; } }
    public static string DataExportFileFilter { get { return "Data export file filter"; } }
    /// <summary>
    /// One placeholder: string.Format(DataOption_InsertCommit, 500) yields "Insert commit: 500";
    /// the DataOption_ prefix of the property name is not part of the text.
    /// </summary>
    public static string DataOption_InsertCommit { get { return "Insert commit: {0}"; } }
    public static string DataOption_InsertCommitAfter { get { return "Insert commit after"; } }
    /// <summary>
    /// The DbTable_ prefix, like DataOption_ and FinishPage_, appears only in the property name,
    /// and the returned texts start directly with the label, so "Chart designer" carries no prefix.
    /// </summary>
    public static string DbTable_ChartDesigner { get { return "Chart designer"; } }
    public static string DbTable_DataReportCmdText { get { return "Data report cmd text"; } }
    public static string DbTable_NewPivotTable { get { return "New pivot table"; } }
    public static string DbTable_NewQuery { get { return "New query"; } }
    public static string DeleteAllBreakpointsQuestion { get { return "Delete all breakpoints question"; } }
    public static string DisableAllBreakpoints { get { return "Disable all breakpoints"; } }
    public static string EnableAllBreakpoints { get { return "Enable all breakpoints"; } }
    public static string FindInDbExplorerCmdText { get { return "Find in db explorer cmd text"; } }
    public static string FindInDbExplorerCmdTooltip { get { return "Find in db explorer cmd tooltip"; } }
    public static string FindInObjectExplorerCmdText { get { return "Find in object explorer cmd text"; } }
    public static string FindInObjectExplorerCmdTooltip { get { return "Find in object explorer cmd tooltip"; } }
    public static string FinishPage_Description { get { return "Description"; } }
    /// <summary>
    /// Takes one argument, so string.Format(FinishPage_MessageErrorsOccured, 3) gives "Message
    /// errors occured: 3"; the warnings text below has the same shape.
    /// </summary>
    public static string FinishPage_MessageErrorsOccured { get { return "Message errors occured: {0}"; } }
    public static string FinishPage_MessageWarningsOccured { get { return "Message warnings occured: {0}"; } }
    public static string GenerateScriptAsBulkInsertCmdText { get { return "Generate script as bulk insert cmd text"; } }
    public static string GenerateScriptAsCmdText { get { return "Generate script as cmd text"; } }
    public static string GenerateScriptAsInsertCmdText { get { return "Generate script as insert cmd text"; } }
    public static string GenerateScriptAsInsertTmpTable { get { return "Generate script as insert tmp table"; } }
    public static string GenerateScriptAsUpdateCmdText { get { return "Generate script as update cmd text"; } }
    public static string GenerateScriptAsWhereAndOrCmdText { get { return "Generate script as where and or cmd text"; } }
    public static string GenerateScriptAsWhereInCmdText { get { return "Generate script as where in cmd text"; } }
    public static string Increment { get { return "Increment"; } }
    public static string InitialValue { get { return "Initial value"; } }
    /// <summary>
    /// The Lob texts form a group of eleven labels, from binary to xml, and none of them takes a
    /// format argument.
    /// </summary>
    public static string LobBinary { get { return "Lob binary"; } }
    public static string LobImageBmp { get { return "Lob image bmp"; } }
    public static string LobImageGif { get { return "Lob image gif"; } }
    public static string LobImageIco { get { return "Lob image ico"; } }
    public static string LobImageJpeg { get { return "Lob image jpeg"; } }
    public static string LobImagePng { get { return "Lob image png"; } }
    public static string LobImageTif { get { return "Lob image tif"; } }
    public static string LobRichText { get { return "Lob rich text"; } }
    public static string LobText { get { return "Lob text"; } }
    public static string LobUnknown { get { return "Lob unknown"; } }
    public static string LobXml { get { return "Lob xml"; } }
    /// <summary>
    /// Formats a single value after the colon; string.Format(Log_ConnectionString, s) places the
    /// string form of s into the result, with no masking or shortening by this class.
    /// </summary>
    public static string Log_ConnectionString { get { return "Connection string: {0}"; } }
    public static string LongObject { get { return "Long object"; } }
    public static string ManageConnectionsItem { get { return "Manage connections item"; } }
    public static string MaxValue { get { return "Max value"; } }
    public static string MinValue { get { return "Min value"; } }
    public static string NoObjectsToExport { get { return "No objects to export"; } }
    public static string Object { get { return "Object"; } }
    public static string ObjectsNumber { get { return "Objects number"; } }
    public static string OpeningConnection { get { return "Opening connection"; } }
    public static string PrimaryKeyAbbr { get { return "Primary key abbr"; } }
    public static string PrintWarning { get { return "Print warning"; } }
    /// <summary>
    /// This is the only text here that contains an ampersand. It is returned exactly as written, so
    /// any access-key handling of the &amp; is left to whatever displays it.
    /// </summary>
    public static string ReportThisProblemButton { get { return "&Report this problem"; } }
    /// <summary>
    /// The scale, size and type formats each take one argument; for example,
    /// string.Format(SizeFormat, 20) gives "Size format: 20".
    /// </summary>
    public static string ScaleFormat { get { return "Scale format: {0}"; } }
    public static string SchemaImportFileFilter { get { return "Schema import file filter"; } }
    public static string SearchCondition { get { return "Search condition"; } }
    public static string SendToCmdText { get { return "Send to cmd text"; } }
    public static string SizeBytes { get { return "Size bytes"; } }
    public static string SizeChars { get { return "Size chars"; } }
    public static string SizeFormat { get { return "Size format: {0}"; } }
    public static string SqlFileFilter { get { return "Sql file filter"; } }
    public static string TypeFormat { get { return "Type format: {0}"; } }
    public static string UniqueKeyAbbr { get { return "Unique key abbr"; } }
    /// <summary>
    /// Returns "Try again" with no placeholder; extra arguments passed to string.Format with it are
    /// ignored, leaving the text unchanged.
    /// </summary>
    public static string Wizard_TryAgain { get { return "Try again"; } }
  }
}
