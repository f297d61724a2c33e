namespace Devart.Shell
{
  /// <summary>
  /// How the syntax edit shows a text marker (TextMarker maps each TextMarkerType to one of these).
  /// </summary>
  internal enum QWhaleMarkerType
  {
    LineStyle,
    WaveLine,
    Bookmark
  }
}
