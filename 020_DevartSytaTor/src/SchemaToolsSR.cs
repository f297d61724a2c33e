/*
 * Fixed English texts of the schema tools' commands and of copydatabase's command-line help, each
 * a get-only property returning a literal; texts with {n} placeholders are templates that callers
 * fill with string.Format.
 */
namespace Devart.SytaTor
{
  /// <summary>Texts of the schema tools' module: a property per key the code uses.</summary>
  internal static class SchemaToolsSR
  {
    public static string CopyDatabasesCmdText => "Copy Databases...";

    public static string CopyDatabasesCmdToolTip => "Copy databases from one server to another";

    public static string PleaseWaitForOperation => "Please wait while the operation completes.";

    public static string CmdLineCopyDatabaseArgument => "Copies a database from one server to another.";

    /// <summary>
    /// {0} is the existing database's name and {1} the name, without its slash, of the option that
    /// drops the target first.
    /// </summary>
    public static string CmdLineCopyDatabaseNoRecreateSpecified => "The database '{0}' already exists on the target server. Use /{1} to drop and create it again.";

    /// <summary>
    /// {0} and {1} are the source and the target, {2} a whole percentage from 0 to 100, giving for
    /// example "Copying A to B: 50%".
    /// </summary>
    public static string CmdLineCopyDatabaseProgress => "Copying {0} to {1}: {2}%";

    public static string CmdLineOptionSource => "The connection to the source server.";

    public static string CmdLineOptionSourceDatabase => "The database to copy (the source connection's database when not given).";

    public static string CmdLineOptionTarget => "The connection to the target server.";

    public static string CmdLineOptionTargetDatabase => "The name of the copy (the source database's name, with _copy when it is taken).";

    public static string CmdLineOptionData => "Copies the tables' data too.";

    public static string CmdLineOptionRecreate => "Drops the target database first when it exists.";

    public static string CmdLineOptionOptions => "The Copy Database options to use, as name:value pairs.";

    public static string CmdLineConnectionParameters => "A connection string, or its parts as name:value pairs (Data Source, Initial Catalog, User ID, Password ...).";

    public static string CmdLineOptionsFormat => " For example: /options ScriptCreateDatabase:true";

    /// <summary>
    /// CommandLineOptionsReader fills {0} with the attribute's name, or with its value when the
    /// name is null.
    /// </summary>
    public static string CmdLineUnknownOption => "Unknown option: {0}.";
  }
}
