/*
 * Implements Schema_Name from a map of schema id to name, which Init loads from sys.schemas.
 * Execute reads only from that map, so Init must run first, and schemas created after Init are not
 * found.
 */
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using Devart.Data.SQLite;
using DataAccess;

namespace SchemaNameFunctions
{
  internal class SchemaNameFunction: SQLiteScalarFunction<long?, string>, IDbInitializer
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SchemaNameFunction() : base("Schema_Name")
    {
    }

    protected override string Execute(long? id, SQLiteConnection connection)
    {
      if (id == null)
        return null;
      string result;
      // TryGetValue leaves result null for an unknown id, and that null becomes the SQL result.
      schemas.TryGetValue((int)id.Value, out result);
      return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init(IDbConnection connection)
    {
      using (IDbCommand command = connection.CreateCommand())
      {
        command.CommandText = @"
          select
            schema_id,
            name
          from
            sys.schemas";
        using (IDataReader reader = command.ExecuteReader())
        {
          schemas = new Dictionary<int, string>();
          while (reader.Read())
          {
            // A duplicate id keeps the row read last, and a name that is not a string is stored as
            // null.
            schemas[(int)reader[0]] = reader[1] as string;
          }
        }
      }
    }

    private Dictionary<int, string> schemas;
  }
}
