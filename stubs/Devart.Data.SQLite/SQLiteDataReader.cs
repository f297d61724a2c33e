// Stand-in for Devart.Data.SQLite (the maker's SQLite provider, not served): a data reader, handing every call
// on to Microsoft.Data.Sqlite's reader.
using System.Data;
using Devart.Common;
using Microsoft.Data.Sqlite;

namespace Devart.Data.SQLite
{
  public class SQLiteDataReader : DbDataReaderWrapper
  {
    private DataTable schema;

    internal SQLiteDataReader(SqliteDataReader inner, CommandBehavior behavior)
      : base(inner, behavior)
    {
    }

    // A table's column declared INT or INTEGER gives its values as Int32, as 025 reads its ids ((int)reader[0]);
    // Microsoft.Data.Sqlite gives every integer as Int64. An expression (no table column behind it) stays Int64; a table
    // column declared with no type is named INTEGER by Microsoft.Data.Sqlite when it holds one, so it gives Int32 too.
    public override object this[int ordinal] => GetValue(ordinal);
    public override object this[string name] => GetValue(GetOrdinal(name));

    public override object GetValue(int ordinal)
    {
      object value = base.GetValue(ordinal);
      if (!(value is long number) || number < int.MinValue || number > int.MaxValue)
        return value;
      DataRow column = (schema ?? (schema = Inner.GetSchemaTable())).Rows[ordinal];
      string type = column["DataTypeName"] as string;
      bool declaredInt = type != null && (type.ToUpperInvariant() == "INT" || type.ToUpperInvariant() == "INTEGER");
      return declaredInt && !string.IsNullOrEmpty(column["BaseColumnName"] as string) ? (int)number : value;
    }

    public override int GetValues(object[] values)
    {
      int count = System.Math.Min(values.Length, FieldCount);
      for (int i = 0; i < count; i++)
        values[i] = GetValue(i);
      return count;
    }
  }
}
