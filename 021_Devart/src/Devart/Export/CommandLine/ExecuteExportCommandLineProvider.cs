/*
 * Adds a create-database switch to the execute command-line provider. ReadOption records it while
 * the arguments are parsed, and SetSpecificRestoreProperties later applies it to the Restore
 * scriptor.
 */
using Devart;
using Devart.SytaTor.SchemaTools;

namespace Devart.Export.CommandLine
{
  using System;
  using Devart.SytaTor;
  using Devart.SytaTor.SqlServer;
  using Devart.Shell;

  [CommandLineProvider("execute", Feature = "SchemaExportCmd")]
  internal class ExecuteExportCommandLineProvider : Devart.SytaTor.SchemaTools.ExecuteCommandLineProvider
  {
    public ExecuteExportCommandLineProvider()
      : base(Devart.Shell.Constants.SqlProviderId)
    {
    }

    private bool _createDatabase;

    public override void ReadOption(string s, ICommandLineOption option)
    {
      string lower = option.Name.ToLowerInvariant();
      // The option name is lowercased, so CreateDatabase and CB also match here. The flag is set
      // only when the command being read is execute, and this option is not passed on to the base
      // parser.
      if ((lower == "createdatabase") || (lower == "cb"))
      {
        if (s == "execute")
        {
          _createDatabase = true;
          return;
        }
      }
      else
      {
        base.ReadOption(s, option);
      }
    }

    protected override bool SetSpecificRestoreProperties(Restore scriptor)
    {
      if (_createDatabase)
      {
        // Creating a database needs a target name, so a missing or empty Database raises a usage
        // error before the scriptor is changed.
        if (string.IsNullOrEmpty(this.Database))
          throw new CommandLineUsageException(DbErrorsRes.RequiredCmdLineOptionDatabase);

        scriptor.CreateDbIfNotExists = _createDatabase;
      }
      return true;
    }
  }
}
