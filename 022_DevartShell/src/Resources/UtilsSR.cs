/*
 * Holds the fixed English texts of the shell's common utilities as static read-only properties;
 * some are composite format strings whose placeholders the caller fills.
 */
namespace Devart.Shell
{
  /// <summary>
  /// Texts of the shell's common utilities (missing resource data, written as plain English text).
  /// </summary>
  public static class UtilsSR
  {
    public static string AskFolderDelete { get { return "Delete the folder '{0}' and all its contents?"; } }
    public static string ConfirmDeleteObjects { get { return "Delete the selected objects?"; } }
    public static string DocumentationNotAvailable { get { return "The documentation is not available."; } }
    /// <summary>
    /// Takes two arguments: {0} is the folder and {1} is where it already exists;
    /// FolderAlreadyExistsInRoot is the one-argument form without the place.
    /// </summary>
    public static string FolderAlreadyExists { get { return "The folder '{0}' already exists in '{1}'."; } }
    public static string FolderAlreadyExistsInRoot { get { return "The folder '{0}' already exists."; } }
    public static string FolderNameTooLong { get { return "The folder name is too long."; } }
    public static string InvalidFolderName { get { return "The folder name is not valid."; } }
    /// <summary>
    /// {0} takes the error text, so "Error: " prefixes whatever is passed.
    /// </summary>
    public static string LogFileError { get { return "Error: {0}"; } }
    public static string PropertiesCaption { get { return "Properties"; } }
    // Keys the parts (005) use.
    public static string ConfirmReplaceFilesInFolder { get { return "Confirm replace files in folder"; } }
    public static string EmptyFileName { get { return "Empty file name"; } }
  }
}
