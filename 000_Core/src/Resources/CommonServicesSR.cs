namespace Devart.SytaTor
{
  /// <summary>
  /// Texts of the common services shared by several parts (missing resource data, written as plain
  /// English text).
  /// </summary>
  public static class CommonServicesSR
  {
    public static string VisualStudio { get { return "Visual Studio"; } }
    public static string SSMS { get { return "SQL Server Management Studio"; } }
    // Keys the parts (005, 012, 015) use.
    public static string BrowseForCacheToolTip { get { return "Browse for cache tool tip"; } }
    public static string PleaseWait { get { return "Please wait"; } }
    public static string ScriptChangesToClipboardCmdText { get { return "Script changes to clipboard cmd text"; } }
    public static string ScriptChangesToClipboardCmdTooltip { get { return "Script changes to clipboard cmd tooltip"; } }
    public static string ScriptChangesToQueryCmdText { get { return "Script changes to query cmd text"; } }
    public static string ScriptChangesToQueryCmdTooltip { get { return "Script changes to query cmd tooltip"; } }
    public static string SqlSearchObjectTypesString { get { return "Sql search object types string"; } }
  }
}
