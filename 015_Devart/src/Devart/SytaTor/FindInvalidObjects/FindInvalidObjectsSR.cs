/*
 * Holds the fixed English texts of the find invalid objects feature as static getters that return
 * literals. The tool window, shortcut context and commands read their names here, the searchers
 * their progress names, and the result grid its column captions.
 */
namespace Devart.SytaTor.FindInvalidObjects
{
  /// <summary>
  /// Texts of the find invalid objects feature (missing resource data, written as plain English text). The tool
  /// window and shortcut context read their names, and the result columns their captions, by property name.
  /// </summary>
  public static class FindInvalidObjectsSR
  {
    /// <summary>
    /// The window and shortcut context have the same text but stay separate properties, because
    /// each is read by its own property name.
    /// </summary>
    public static string FindInvalidObjectsToolWindow { get { return "Find Invalid Objects"; } }
    public static string FindInvalidObjectsShortcutContext { get { return "Find Invalid Objects"; } }
    public static string FindInvalidObjectsCommandText { get { return "Find Invalid Objects"; } }
    public static string FindInvalidObjectsCommandToolTip { get { return "Find objects that reference objects that no longer exist"; } }
    public static string FindInvalidObjectsViewAnalizeCommandText { get { return "Analyze"; } }
    public static string FindInvalidObjectsViewScriptAsAlterCommandText { get { return "Script as ALTER"; } }
    public static string FindInvalidObjectsViewScriptAsDropCommandText { get { return "Script as DROP"; } }
    /// <summary>
    /// The &lt;href&gt; tags make "Analyze" a link in a control that reads this markup.
    /// FeatureManual has the same sentence without the tags, for places that show plain text.
    /// </summary>
    public static string FindInvalidObjectsViewInformationText { get { return "Select a connection and databases, then click <href>Analyze</href> to find invalid objects."; } }
    public static string FindInvalidObjectsProgressTitle { get { return "Searching for invalid objects"; } }
    public static string FeatureManual { get { return "Select a connection and databases, then click Analyze to find invalid objects."; } }
    public static string NoneInvalidObjectsFound { get { return "No invalid objects found."; } }
    public static string InvalidObjectSqlViewerExportCaption { get { return "Export to CSV"; } }
    public static string DatabasesView_btnShowBeakFormToolTip { get { return "Select databases"; } }
    /// <summary>
    /// One progress name for each of the four searchers, shown as the step each one is at.
    /// </summary>
    public static string SearcherNamePrimary { get { return "Checking references of modules"; } }
    public static string SearcherNameSynonym { get { return "Checking synonyms"; } }
    public static string SearcherNameParameters { get { return "Checking arguments of procedures and functions"; } }
    public static string SearcherNameIndexes { get { return "Checking index hints"; } }
    /// <summary>
    /// Captions of the result grid's columns, in the order the columns show.
    /// </summary>
    public static string InvalidObjectsColumnType { get { return "Type"; } }
    public static string InvalidObjectsColumnDatabase { get { return "Database"; } }
    public static string InvalidObjectsColumnSchema { get { return "Schema"; } }
    public static string InvalidObjectsColumnName { get { return "Name"; } }
    public static string InvalidObjectsColumnInvalidReason { get { return "Invalid Reason"; } }
  }
}
