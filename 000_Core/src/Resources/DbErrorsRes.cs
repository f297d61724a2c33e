/*
 * Supplies error and prompt message texts as read-only static string properties, and each getter
 * returns the same literal on every call, so no member holds state or depends on call order. Texts
 * with numbered placeholders are composite format strings, and the rest are complete messages. A
 * text passed to string.Format needs at least as many arguments as its highest placeholder index
 * plus one, or the call throws FormatException.
 */
namespace Devart.SytaTor
{
  /// <summary>
  /// Texts of parts 003, 005, 006, 010, 020, 021 (missing resource data, written as plain English text; the placeholders are
  /// the arguments their callers format in).
  /// </summary>
  public static class DbErrorsRes
  {
    /// <summary>
    /// A one-argument text: string.Format(AliasIsNotSpecified, "t1") gives "Alias is not specified:
    /// t1".
    /// </summary>
    public static string AliasIsNotSpecified { get { return "Alias is not specified: {0}"; } }
    public static string AskIgnoreError { get { return "Ask ignore error: {0}"; } }
    public static string AskIgnoreErrorLine { get { return "Ask ignore error line: {0}"; } }
    /// <summary>
    /// Needs three format arguments. For example, string.Format(AskIgnoreErrorWithPosition, a, b)
    /// throws FormatException because nothing fills {2}, while a, b, c yields "Ask ignore error
    /// with position: a b c".
    /// </summary>
    public static string AskIgnoreErrorWithPosition { get { return "Ask ignore error with position: {0} {1} {2}"; } }
    public static string ColumnSeparatorNotSpecified { get { return "Column separator not specified"; } }
    public static string ColumnsHaveSameAlias { get { return "Columns have same alias: {0}"; } }
    public static string DbObject_DefaultCompileError { get { return "Default compile error: {0}"; } }
    public static string DebugSessionExists { get { return "Debug session exists"; } }
    public static string DeleteCommandFailed { get { return "Delete command failed"; } }
    public static string DeleteCommandFailedNoKeyInfo { get { return "Delete command failed no key info"; } }
    public static string DestinationColumnIsNotSpecified { get { return "Destination column is not specified: {0}"; } }
    public static string EmptyTableName { get { return "Empty table name"; } }
    public static string ErrorCorruptTemplate { get { return "Error corrupt template"; } }
    public static string ErrorDDLDescribe { get { return "Error DDL describe: {0}"; } }
    public static string ErrorGeneral { get { return "Error general: {0}"; } }
    public static string ErrorNoSqlInArchive { get { return "Error no sql in archive"; } }
    /// <summary>
    /// Takes two arguments, separated by a single space in the result. The backup, DDL group,
    /// command line option and connection string texts below have the same two-argument shape.
    /// </summary>
    public static string ErrorObjectDDLDescribe { get { return "Error object DDL describe: {0} {1}"; } }
    public static string ErrorSeveralSqlInArchive { get { return "Error several sql in archive"; } }
    public static string GenerateDataBackupError { get { return "Generate data backup error: {0} {1}"; } }
    public static string GenerateDdlError { get { return "Generate ddl error: {0}"; } }
    public static string GenerateDdlGroupError { get { return "Generate ddl group error: {0} {1}"; } }
    public static string IncompatibleCommandLineOption { get { return "Incompatible command line option: {0} {1}"; } }
    public static string IncorrectBooleanFormat { get { return "Incorrect boolean format: {0}"; } }
    public static string InsertCommandFailed { get { return "Insert command failed"; } }
    public static string InvalidBreakpoint { get { return "Invalid breakpoint"; } }
    public static string InvalidConnectionString { get { return "Invalid connection string: {0} {1}"; } }
    public static string InvalidDebugTarget { get { return "Invalid debug target"; } }
    public static string InvalidValue { get { return "Invalid value"; } }
    /// <summary>
    /// Like the position prompt above, it takes three arguments, joined by single spaces after the
    /// colon.
    /// </summary>
    public static string InvalidXmlFileFormat { get { return "Invalid xml file format: {0} {1} {2}"; } }
    public static string LongWatchException { get { return "Long watch exception"; } }
    public static string NoColumnsSelectedIn { get { return "No columns selected in: {0}"; } }
    public static string OutOfMemoryMessage { get { return "Out of memory message"; } }
    public static string RequiredCmdLineOptionDatabase { get { return "Required cmd line option database"; } }
    public static string TooManyColumns { get { return "Too many columns"; } }
    public static string UnknownError { get { return "Unknown error"; } }
    public static string UpdateCommandFailed { get { return "Update command failed"; } }
  }
}
