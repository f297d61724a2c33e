/*
 * Implements the ServerProperty scalar function, registered with a variable argument count, of
 * which only the first argument is read. "collation" returns the server collation from
 * sys.Databases, kept on the instance after the first read. "engineedition" returns the boxed int
 * 3, and any other name returns DBNull.
 */
namespace ServerPropertyFunctions
{
  using System;
  using System.Data;
  using Devart.Data.SQLite;

  internal class ServerPropertyFunction : SQLiteScalarFunction
  {
    string collationName;
    public ServerPropertyFunction() : base("ServerProperty", -1)
    { }

    #region Execute
    protected override object Execute(object[] args, SQLiteConnection sqliteConnection)
    {
      // A null or non-string first argument gives NULL. Property names are matched
      // case-insensitively.
      switch ((args[0] as string)?.ToLowerInvariant())
      {
        case "collation":
          return GetCollationName(sqliteConnection);
        case "engineedition":
          return 3;
        default:
          return DBNull.Value;
      }
    }
    #endregion

    #region GetCollationName
    private string GetCollationName(IDbConnection sqliteConnection)
    {
      // A query that finds no row or no string leaves the cache null, so the next call queries
      // again.
      if (collationName == null)
        using (var command = sqliteConnection.CreateCommand())
        {
          command.CommandText = @"
          SELECT
            server_collation_name
          FROM
            sys.Databases";
          collationName = command.ExecuteScalar() as string;
        }
      return this.collationName;
    }
    #endregion
  }
}
