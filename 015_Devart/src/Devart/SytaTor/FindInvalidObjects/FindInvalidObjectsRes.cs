namespace Devart.SytaTor.FindInvalidObjects
{
  /// <summary>
  /// Texts of the search window's controls (missing resource data, written as plain English text), by the names the
  /// controls read them.
  /// </summary>
  internal static class FindInvalidObjectsRes
  {
    public static string DatabasesView_btnShowBeakForm_Text { get { return "<b>Databases</b>"; } }
    public static string FindInvalidObjectsView_bar_Text { get { return "Tools"; } }
    public static string SelectDatabasesPopupControl_filterControl_ToolTip { get { return "Filter databases"; } }
    public static string SelectDatabasesPopupControl_lbRefresh_Properties_Caption { get { return "Refresh"; } }
    public static string SelectDatabasesPopupControl_lbClearAll_Properties_Caption { get { return "Clear All"; } }
    public static string InvalidObjectParametersView_lbConnection_Text { get { return "<b>Connection</b>"; } }
  }

  /// <summary>Numbers of the images the database list shows (missing art: the image service answers a blank).</summary>
  internal enum SearchImage
  {
    Object = 4305
  }

  /// <summary>Numbers of the shell's status images (missing art: the image service answers a blank).</summary>
  internal enum VsImages
  {
    StatusInvalid = 4306
  }
}
