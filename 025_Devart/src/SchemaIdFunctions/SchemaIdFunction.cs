/*
 * Implements Schema_Id from an in-memory map of lowercase schema names to ids, which Init fills
 * from sys.schemas. Init must run before Execute, and Execute never queries the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using Devart.Data.SQLite;
using DataAccess;

namespace SchemaIdFunctions
{
  internal class SchemaIdFunction: SQLiteScalarFunction<string, long?>, IDbInitializer
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SchemaIdFunction() : base ("Schema_Id")
    {
    }

    protected override long? Execute(string s, SQLiteConnection connection)
    {
      string v = s;
      int result;
      // The input is lowercased with the same invariant rule Init uses, so "DBO" and "dbo" find
      // the same id. A null name or an unknown name returns null.
      if (v != null && schemas.TryGetValue(v.ToLowerInvariant(), out result))
        return result;

      return null;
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
          schemas = new Dictionary<string, int>();
          while (reader.Read())
          {
            // Names that differ only in case share one key, and the row read last wins.
            schemas[((string)reader[1]).ToLowerInvariant()] = (int)reader[0];
          }
        }
      }
    }

    private Dictionary<string, int> schemas;
  }
}
