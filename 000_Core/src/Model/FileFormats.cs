namespace Devart.SytaTor
{
  /// <summary>
  /// The file formats (and the Access, ODBC and Google Sheets destinations) that data is exported to and imported from.
  /// Saved templates and the command line name a format by its member name, read without regard to case.
  /// </summary>
  public enum FileFormats
  {
    Text,
    Csv,
    Xml,
    Json,
    Html,
    Rtf,
    Pdf,
    Excel,
    Excel2007,
    Dbf,
    Access,
    Odbc,
    Sql,
    GoogleSheets
  }
}
