using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using Wintellect.PowerCollections;

namespace Devart.SytaTor
{
  /// <summary>Helpers that the data export calls.</summary>
  public static partial class SytaTorUtils
  {
    /// <summary>The columns of a schema table (one row per column), each with its name, in order; deleted rows are skipped.</summary>
    public static List<Pair<string, DataRow>> ExtractSchemaRows(DataTable schemaTable)
    {
      var rows = new List<Pair<string, DataRow>>();
      foreach (DataRow row in schemaTable.Rows)
      {
        if (row.RowState == DataRowState.Deleted)
          continue;
        rows.Add(new Pair<string, DataRow>(row[SchemaTableColumn.ColumnName] as string, row));
      }
      return rows;
    }

    /// <summary>The converter that a [TypeConverter] attribute names, or null when its type can't be loaded.</summary>
    public static TypeConverter CreateTypeConverter(TypeConverterAttribute attribute)
    {
      Type type = Type.GetType(attribute.ConverterTypeName, false);
      return type == null ? null : (TypeConverter)Activator.CreateInstance(type);
    }
  }
}
