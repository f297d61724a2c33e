/*
 * Holds the shell controls' messages, tooltips and captions as static properties that return
 * constant literals. Several are composite format strings whose {0} the caller fills, and several
 * hold CR LF pairs so that a message box shows them on separate lines.
 */
namespace Devart.Shell.Controls
{
  /// <summary>
  /// Messages of the shell controls (missing resource data, written as plain English text).
  /// </summary>
  public static class ControlsSR
  {
    /// <summary>
    /// Returns the exact name of the ControlsRes trial-days property rather than display text, so
    /// renaming either one breaks the match.
    /// </summary>
    public static string AboutFormTrialDays { get { return "AboutFormTrialDays"; } }
    /// <summary>
    /// The parentheses set this entry apart from ordinary item names.
    /// </summary>
    public static string AllItems { get { return "(All)"; } }
    public static string BrowseFiles_Text { get { return "Browse Files"; } }
    public static string CantSelectNodeMessage { get { return "The node cannot be selected."; } }
    public static string CollapseToolbarToolTip { get { return "Collapse Toolbar Tool Tip"; } }
    /// <summary>
    /// The path given as {0} takes the first line: for a path p the result is p, then "File not
    /// found.", then the hint, each on its own line.
    /// </summary>
    public static string CustomFileDialogFileNotFound { get { return "{0}\r\nFile not found.\r\nCheck the file name and try again."; } }
    public static string CustomFileDialogInvalidPath { get { return "{0}\r\nThe path is not valid."; } }
    public static string CustomFileDialogPathNotFound { get { return "{0}\r\nPath does not exist.\r\nCheck the path and try again."; } }
    public static string CustomFileDialogPathTooLong { get { return "{0}\r\nThe path is too long."; } }
    /// <summary>
    /// {0} takes the error number, so 5 gives "The file dialog could not be shown (error 5).".
    /// </summary>
    public static string CustomFileDialog_ShowDialogError { get { return "The file dialog could not be shown (error {0})."; } }
    public static string CustomFileDialog_lbEncodingText { get { return "Encoding:"; } }
    public static string EnteredValueNotSupported { get { return "The entered value is not supported."; } }
    public static string ExpandToolbarToolTip { get { return "Expand Toolbar Tool Tip"; } }
    /// <summary>
    /// This plural form sits here while its singular sits in ControlsRes.
    /// </summary>
    public static string FolderBrowserForm_lbSelectedFiles_Text { get { return "Selected files:"; } }
    public static string HideColumn { get { return "Hide Column"; } }
    public static string NodeFiltered { get { return "The node is hidden by the filter."; } }
    public static string Offset { get { return "Offset"; } }
    public static string OpenFileDialog_Text { get { return "Open File Dialog"; } }
    public static string SaveFileDialog_Text { get { return "Save File Dialog"; } }
    public static string Search { get { return "Search"; } }
    public static string SelectFile_Text { get { return "Select File"; } }
    public static string TooMuchDataForSearch { get { return "There is too much data to search."; } }
    public static string UnrepresentableValue { get { return "The value cannot be shown."; } }
    public static string VisitOnlineForum { get { return "Visit the online forum"; } }
    public static string VisitProductPage { get { return "Visit the product page"; } }
    public static string VisitSupportPage { get { return "Visit the support page"; } }
  }
}
