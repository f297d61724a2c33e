/*
 * Implements the DatabasePropertyEx scalar function, which takes a database name and a property
 * name and answers only the "collation" property. The collation is read from sys.Databases on the
 * calling connection and kept on the instance for later calls.
 */
namespace DatabasePropertyFunctions
{
  using System;
  using System.Data;
  using Devart.Data.SQLite;

  internal class DatabasePropertyExFunction : SQLiteScalarFunction<string, string, string>
  {
    string collationName;
    public DatabasePropertyExFunction() : base("DatabasePropertyEx")
    { }

    #region Execute
    /// <summary>
    /// databaseName is ignored, so every call reports the collation of the database in the backup.
    /// A null property gives NULL.
    /// </summary>
    protected override string Execute(string databaseName, string property, SQLiteConnection sqliteConnection)
    {
      // Lowercasing makes the match case-insensitive, so "Collation" and "COLLATION" both reach
      // the collation branch.
      string lowerProperty = property?.ToLowerInvariant();
      switch (lowerProperty)
      {
        case "collation": return GetCollationName(sqliteConnection);
        default: return null;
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
            collation_name
          FROM
            sys.Databases";
          collationName = command.ExecuteScalar() as string;
        }
      return this.collationName;
    }
    #endregion
  }
}
