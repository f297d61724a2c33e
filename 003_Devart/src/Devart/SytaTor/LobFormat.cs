namespace Devart.SytaTor
{
  /// <summary>
  /// Formats a large value is read, shown and saved in; LobFormatDetector tells them from the data.
  /// </summary>
  public enum LobFormat
  {
    Unknown,
    Null,
    Binary,
    Text,
    RichText,
    Xml,
    XmlFragment,
    Json,
    Bmp,
    Ico,
    Gif,
    Jpeg,
    Png,
    Tif,
    Pdf,
    Geometry
  }
}
