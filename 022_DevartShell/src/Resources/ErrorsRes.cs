/*
 * Each property returns a fixed English literal from a get-only static accessor, so every read
 * yields the same text whatever the current culture or thread. Entries holding {0} or {1} are
 * composite format strings: callers pass them to string.Format with as many arguments as there are
 * placeholders. The other entries are shown as they stand.
 */
namespace Devart.Shell
{
  /// <summary>
  /// Error and warning texts (missing resource data, written as plain English text).
  /// </summary>
  public static class ErrorsRes
  {
    /// <summary>
    /// ErrorGeneral and WarningText each wrap one argument; formatting WarningText with "disk full"
    /// yields "Warning: disk full".
    /// </summary>
    public static string ErrorGeneral { get { return "Error: {0}"; } }
    public static string WarningText { get { return "Warning: {0}"; } }
    public static string InvalidRegex { get { return "The regular expression is not valid."; } }
    public static string DocumentLoadNotSupported { get { return "This document cannot be loaded."; } }
    /// <summary>
    /// The slash before {0} is literal, so the argument is the bare switch name: formatting with
    /// "server" gives "The /server switch is missing or invalid."
    /// </summary>
    public static string CmdLineInvalidSwitch { get { return "The /{0} switch is missing or invalid."; } }
    // Keys the shell controls (024) use.
    public static string EditorInvalidValue { get { return "Invalid value: {0}"; } }
    public static string EmptyDirectory { get { return "Enter a folder name."; } }
    public static string EmptyFileName { get { return "Enter a file name."; } }
    public static string FileNameHasInvalidCharacters { get { return "The file name contains invalid characters: {0}"; } }
    public static string FileNotExists { get { return "The file \"{0}\" does not exist."; } }
    public static string FolderNotExists { get { return "The folder \"{0}\" does not exist."; } }
    /// <summary>
    /// InsufficientMemory and OutOfMemoryMessage return identical text but are separate properties,
    /// so changing one leaves the other as it is.
    /// </summary>
    public static string InsufficientMemory { get { return "There is not enough memory to complete the operation."; } }
    public static string InvalidFileName { get { return "The file name is not valid."; } }
    public static string InvalidFolderName { get { return "The folder name contains invalid characters: {0}"; } }
    public static string InvalidValue { get { return "Invalid value."; } }
    public static string OutOfMemoryMessage { get { return "There is not enough memory to complete the operation."; } }
    // Keys the parts (003, 005, 012) use.
    public static string CmdLineUnknownSwitch { get { return "Cmd line unknown switch: {0}"; } }
    public static string EmptyConnectionString { get { return "Empty connection string"; } }
    /// <summary>
    /// ErrorWhileWorkingWithFile needs two arguments joined by a single space; string.Format given
    /// only one argument throws a FormatException for the missing {1}.
    /// </summary>
    public static string ErrorWhileWorkingWithFile { get { return "Error while working with file: {0} {1}"; } }
    public static string FeatureNotSupported { get { return "Feature not supported"; } }
    public static string FileNameIsEmpty { get { return "File name is empty"; } }
    public static string FileSizeTooLarge { get { return "File size too large: {0}"; } }
    public static string NoProgramAssociated { get { return "No program associated: {0}"; } }
  }
}
