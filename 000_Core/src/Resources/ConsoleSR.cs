namespace Devart.SytaTor
{
  /// <summary>
  /// Texts of parts 005, 020 (missing resource data, written as plain English text; the placeholders are
  /// the arguments their callers format in).
  /// </summary>
  public static class ConsoleSR
  {
    public static string CommandLineProvider_Connection { get { return "Connection: {0}"; } }
    public static string CommandLineProvider_CopyDatabaseOperationDescription { get { return "Copy database operation description"; } }
    public static string CommandLineProvider_DataExportOperationDescription { get { return "Data export operation description"; } }
    public static string CommandLineProvider_DataImportOperationDescription { get { return "Data import operation description"; } }
    public static string CommandLineProvider_DatabaseBackupOperationDescription { get { return "Database backup operation description"; } }
    public static string CommandLineProvider_ExecutionOperationDescription { get { return "Execution operation description"; } }
    public static string ErrorCodesExecutionError { get { return "Error codes execution error"; } }
  }
}
