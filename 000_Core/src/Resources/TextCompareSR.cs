namespace Devart.SytaTor
{
  /// <summary>
  /// Texts of the text viewer commands (part 015; missing resource data, written as plain English text).
  /// </summary>
  public static class TextCompareSR
  {
    public static string WordWrapCmdText { get { return "Word Wrap"; } }
    public static string WordWrapCmdTooltip { get { return "Wrap long lines"; } }
    public static string ShowLineNumbersCmdText { get { return "Line Numbers"; } }
    public static string ShowLineNumbersCmdTooltip { get { return "Show line numbers"; } }
  }
}
