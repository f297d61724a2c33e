using System.Data;
using Devart.SytaTor.Data;

namespace Devart.SytaTor
{
  public static partial class SytaTorUtils
  {
    /// <summary>The value of a schema table's column in the given row, or the default where the column is missing or null.</summary>
    public static T SafeGetSchemaValue<T>(DataTable schema, int row, string column, T defaultValue)
    {
      if (schema == null || row < 0 || row >= schema.Rows.Count || !schema.Columns.Contains(column))
        return defaultValue;
      object value = schema.Rows[row][column];
      return value is T ? (T)value : defaultValue;
    }
  }
}
