namespace Devart.SytaTor
{
  /// <summary>
  /// Texts of part 003 that its attributes name (shortcut contexts, tool window, option pages, user settings)
  /// rather than its code; missing resource data, written as plain English text.
  /// </summary>
  public static partial class DataEditorSR
  {
    public static string ContextDataEditor { get { return "Data Editor"; } }
    public static string ContextLobEditor { get { return "LOB Editor"; } }
    public static string DataViewerCaption { get { return "Data Viewer"; } }
    public static string OptionsForm_Colors { get { return "Colors"; } }
    public static string OptionsForm_DataEditor { get { return "Data Editor"; } }
    public static string OptionsForm_Formatting { get { return "Formatting"; } }
    public static string OptionsForm_Print { get { return "Print"; } }
    public static string UserSettings_DataEditorCaption { get { return "Data Editor"; } }
    public static string UserSettings_DataEditorDescription { get { return "Settings of the data editor: editing, colours, formatting and printing."; } }
  }
}
