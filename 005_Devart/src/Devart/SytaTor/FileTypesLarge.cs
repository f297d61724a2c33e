namespace Devart.SytaTor
{
  /// <summary>
  /// Large (32x32) XAML icons of the export and import file formats, looked up by name (missing art: blank, so no
  /// image is shown).
  /// </summary>
  internal static class FileTypesLarge
  {
    public static string Folder_32x { get { return string.Empty; } }
    public static string Txt_32 { get { return string.Empty; } }
    public static string Csv_32 { get { return string.Empty; } }
    public static string Xml_32 { get { return string.Empty; } }
    public static string Json_32 { get { return string.Empty; } }
    public static string Xls_32 { get { return string.Empty; } }
    public static string Xlsx_32 { get { return string.Empty; } }
    public static string GoogleSheets_32 { get { return string.Empty; } }
    public static string Dbf_32 { get { return string.Empty; } }
    public static string Access_32 { get { return string.Empty; } }
    public static string Odbc_32 { get { return string.Empty; } }
    public static string Html_32 { get { return string.Empty; } }
    public static string Pdf_32 { get { return string.Empty; } }
    public static string Rtf_32 { get { return string.Empty; } }
    public static string Sql_32 { get { return string.Empty; } }
  }
}
