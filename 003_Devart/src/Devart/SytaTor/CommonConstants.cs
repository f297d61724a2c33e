namespace Devart.SytaTor
{
  /// <summary>
  /// Constants the data editor shares between the grid, the data viewer and the clipboard.
  /// </summary>
  internal static class CommonConstants
  {
    /// <summary>
    /// Clipboard format of copied cells (a list of CellData), so that a paste in the grid keeps the values' types.
    /// </summary>
    public const string DataEditorClipboardFormat = "Devart.DataEditor.Cells";
  }
}
