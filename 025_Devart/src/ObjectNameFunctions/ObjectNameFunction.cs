/*
 * Implements Object_Name by reading the name column of sys.objects for an object id. It uses one
 * command that is built on the first call and reused afterwards with a new parameter value.
 */
using System.Data;
using System.Runtime.CompilerServices;
using Devart.Data.SQLite;

namespace ObjectNameFunctions
{
  internal class ObjectNameFunction: SQLiteScalarFunction<long?, string>
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ObjectNameFunction() : base("Object_Name")
    {
    }

    protected override string Execute(long? s, SQLiteConnection connection)
    {
      // A null id returns null without running the query.
      if (s == null)
        return null;
      int objectId = (int)s.Value;
      if (command == null)
      {
        command = ((IDbConnection)connection).CreateCommand() as SQLiteCommand;
        command.CommandText = @"
          select
            name
          from
            sys.objects
          where
            object_id = @objectId";
        command.Parameters.AddWithValue("objectId", objectId);
      }
      else
      {
        command.Parameters[0].Value = objectId;
      }
      // The "as string" cast turns a missing row, or a name that is null or not text, into null.
      return command.ExecuteScalar() as string;
    }

    protected override void Dispose(bool disposing)
    {
      if (command != null) command.Dispose();
      command = null;
      base.Dispose(disposing);
    }

    private SQLiteCommand command;
  }
}
