namespace Devart.SytaTor
{
  /// <summary>
  /// Texts of the "dataexport" command's settings editor (missing resource data, written as plain English text).
  /// </summary>
  public static partial class DataExportImportSR
  {
    public static string DataExportCmdSettingsEditor_TemplateFile { get { return "Template file"; } }
    public static string DataExportCmdSettingsEditor_Connection { get { return "Connection"; } }
    public static string DataExportCmdSettingsEditor_Password { get { return "Password"; } }
    public static string DataExportCmdSettingsEditor_SourceTable { get { return "Source table"; } }
    public static string DataExportCmdSettingsEditor_Range { get { return "Range"; } }
    public static string DataExportCmdSettingsEditor_RangeStartIndex { get { return "Start index"; } }
    public static string DataExportCmdSettingsEditor_RangeLenght { get { return "Length"; } }
    public static string DataExportCmdSettingsEditor_OutputFile { get { return "Output file"; } }
    public static string DataExportCmdSettingsEditor_SingleFile { get { return "Single file"; } }
    public static string DataExportCmdSettingsEditor_TargetTable { get { return "Target table"; } }
    public static string DataExportCmdSettingsEditor_ErrorHandlingMode { get { return "Error handling mode"; } }
  }
}
