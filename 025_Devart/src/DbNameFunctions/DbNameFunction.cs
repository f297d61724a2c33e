/*
 * Implements the Db_Name scalar function, which ignores its arguments and returns a database name
 * read once from sys.Databases. Init must run before any call, because Execute only returns that
 * stored name and gives null until Init has set it.
 */
namespace DbNameFunctions
{
  using System.Data;
  using Devart.Data.SQLite;
  using DataAccess;

  internal class DbNameFunction : SQLiteScalarFunction, IDbInitializer
  {

    public DbNameFunction(int argCount) : base("Db_Name", argCount) { }
    private string nameOfCurrentDb;
    /// <summary>
    /// Takes the name column of the first row, or null when there is no row or the value is not a
    /// string.
    /// </summary>
    public static string GetDatabaseName(IDbConnection sqliteConnection)
    {
      using (var command = sqliteConnection.CreateCommand())
      {
        command.CommandText = @"
          SELECT
            name
          FROM
            sys.Databases";
        return command.ExecuteScalar() as string;
      }
    }
    #region Execute
    protected override object Execute(object[] args, SQLiteConnection sqliteConnection)
    {
      return this.nameOfCurrentDb;
    }
    #endregion

    public void Init(IDbConnection connection)
    {
      nameOfCurrentDb = GetDatabaseName(connection);
    }
  }
}
