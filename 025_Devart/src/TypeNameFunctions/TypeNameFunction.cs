/*
 * Implements Type_Name from a map of user_type_id to name, which Init loads from sys.types. Init
 * must run before Execute, and Execute does not query the database.
 */
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using Devart.Data.SQLite;
using DataAccess;

namespace TypeNameFunctions
{
  internal class TypeNameFunction: SQLiteScalarFunction<object, string>, IDbInitializer
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TypeNameFunction() : base ("Type_Name")
    {
    }

    protected override string Execute(object value, SQLiteConnection connection)
    {
      // Any value that is not a long or an int, null included, is looked up as id 0.
      int id = 0;
      if (value != null)
      {
        if (value.GetType() == typeof(long))
        {
          id = (int)(long)value;
        }
        else if (value.GetType() == typeof(int))
        {
          id = (int)value;
        }
      }
      string result;
      // An unknown id leaves result null, which is returned.
      typeNames.TryGetValue(id, out result);
      return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init(IDbConnection connection)
    {
      using (IDbCommand command = connection.CreateCommand())
      {
        command.CommandText = @"
          select
            user_type_id,
            name
          from
            sys.types";
        using (IDataReader reader = command.ExecuteReader())
        {
          typeNames = new Dictionary<int, string>();
          while (reader.Read())
          {
            // A duplicate user_type_id keeps the row read last, and a name that is not a string is
            // stored as null.
            typeNames[(int)reader[0]] = reader[1] as string;
          }
        }
      }
    }

    private Dictionary<int, string> typeNames;
  }
}
