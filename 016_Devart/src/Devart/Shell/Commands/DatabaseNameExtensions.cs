using System;

namespace Devart.Shell.Commands
{
  /// <summary>
  /// Whether a database name is one of SQL Server's system databases (master, tempdb, model, msdb, without regard to
  /// case), as the database list of the search asks (the same rule as the database reader's IsSystemDatabaseName).
  /// </summary>
  public static class DatabaseNameExtensions
  {
    public static bool IsSystemDatabaseName(this string name)
    {
      return string.Equals(name, "master", StringComparison.OrdinalIgnoreCase)
        || string.Equals(name, "tempdb", StringComparison.OrdinalIgnoreCase)
        || string.Equals(name, "model", StringComparison.OrdinalIgnoreCase)
        || string.Equals(name, "msdb", StringComparison.OrdinalIgnoreCase);
    }
  }
}
