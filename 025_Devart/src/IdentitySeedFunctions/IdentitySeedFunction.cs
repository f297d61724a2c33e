/*
 * Implements IDENT_SEED by running a nested SQL query that calls IdentityProperty on object_id of
 * the given name. The name-to-id lookup and the byte decoding therefore happen inside those SQL
 * functions. Subclasses reuse the class by passing their own SQL name and property name, as
 * IdentityIncrementFunction does.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using Devart.Data.SQLite;

namespace IdentitySeedFunctions
{
  internal class IdentitySeedFunction: SQLiteScalarFunction<string, long?>
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IdentitySeedFunction() : this("IDENT_SEED", "SeedValue")
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected IdentitySeedFunction(string name, string propertyName):base(name)
    {
      propName = propertyName;
    }

    protected override long? Execute(string objectName, SQLiteConnection connection)
    {
      SQLiteCommand command = CreateCommand(connection);
      command.Parameters[0].Value = objectName;
      command.Parameters[1].Value = propName;
      object result = command.ExecuteScalar();
      // IdentityProperty returns null for unknown objects or properties, and that null arrives
      // here as DBNull.
      if (result == DBNull.Value)
        return null;
      return (long?)result;
    }

    protected override void Dispose(bool disposing)
    {
      if (command != null) command.Dispose();
      command = null;
      base.Dispose(disposing);
    }

    private readonly string propName;
    private SQLiteCommand command;

    /// <summary>
    /// The command is created once and reused. Parameters are bound by position, objectName first
    /// and then propName, matching the order in which they are added.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private SQLiteCommand CreateCommand(IDbConnection connection)
    {
      if (command == null)
      {
        command = connection.CreateCommand() as SQLiteCommand;
        command.CommandText = "select IdentityProperty(object_id(@objectName), @propName)";
        command.Parameters.Add("objectName", DbType.String);
        command.Parameters.Add("propName", DbType.String);
      }
      return command;
    }
  }
}
