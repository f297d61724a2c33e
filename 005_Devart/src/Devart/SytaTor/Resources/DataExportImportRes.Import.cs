namespace Devart.SytaTor
{
  /// <summary>Captions of the import's CSV options control (missing resource data: plain text).</summary>
  public static partial class DataExportImportRes
  {
    public static string CsvOptionsControl_lbHeaderPosition_Text { get { return "&Header line:"; } }
    public static string CsvOptionsControl_lbSkipLines_Text { get { return "S&kip lines:"; } }
  }
}
