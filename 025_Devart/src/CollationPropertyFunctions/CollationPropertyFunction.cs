/*
 * Scalar SQL function CollationPropertyFromId that reports a property of a collation given its
 * numeric id. Only the "name" property is looked up, through CodePageTable; null input, other
 * property names and empty results all return null.
 */
using System;
using System.Runtime.CompilerServices;
using Devart.Data.SQLite;
using App.CodePages;

namespace CollationPropertyFunctions
{
  internal class CollationPropertyFunction : SQLiteScalarFunction<object, object, string>
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public CollationPropertyFunction() : base ("CollationPropertyFromId")
    {
    }

    protected override string Execute(object value, object property, SQLiteConnection connection)
    {
      if (value == null || value == DBNull.Value)
        return null;
      // The engine is expected to pass the id as a long; it is narrowed to int for the table
      // lookup.
      long id = (long)value;
      string propName = (string) property;

      string result = null;
      if (propName == "name")
        result = CodePageTable.GetCollationName((int)id);

      // An empty name is turned into null, so callers get one "not found" value.
      if (String.IsNullOrEmpty(result))
        return null;
      return result;
    }
  }
}
