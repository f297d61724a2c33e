namespace Devart.SytaTor
{
  /// <summary>The script generation of the data editor from the selected rows (the "Generate Script As" commands).</summary>
  public static class SourceCodeGenerator
  {
    /// <summary>Where a generated script goes: a new SQL document, a file, or the clipboard.</summary>
    public enum CodeDestination
    {
      Query,
      File,
      Clipboard
    }
  }
}
