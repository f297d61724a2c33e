using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace Devart.SytaTor
{
  /// <summary>The messages of an exception and of its inner exceptions, one a line.</summary>
  internal static class ExceptionUtils
  {
    public static string GetJoinedMessage(Exception exception)
    {
      List<string> messages = new List<string>();
      for (Exception e = exception; e != null; e = e.InnerException)
        if (!messages.Contains(e.Message))
          messages.Add(e.Message);
      return string.Join(Environment.NewLine, messages);
    }
  }

  /// <summary>Names read from a query's schema table (one row a result column).</summary>
  internal static class SchemaTableUtils
  {
    /// <summary>The base table of the first column: its name, schema and, when given, database.</summary>
    public static string[] GetTableNameParts(DataTable schema)
    {
      DataRow row = schema.Rows.Count > 0 ? schema.Rows[0] : null;
      string Get(string column) => row != null && schema.Columns.Contains(column) ? row[column] as string : null;
      string database = Get(SchemaTableOptionalColumn.BaseCatalogName);
      string[] parts = { Get(SchemaTableColumn.BaseTableName), Get(SchemaTableColumn.BaseSchemaName) };
      return string.IsNullOrEmpty(database) ? parts : parts.Concat(new[] { database }).ToArray();
    }
  }

  /// <summary>Facts about the columns of a query.</summary>
  internal static class CommandUtils
  {
    /// <summary>The one base table (its name, schema and database) that every column of the query comes from; empty names when they come from several.</summary>
    public static string[] GetSourceTableProperties(DataTable queryColumns)
    {
      string[][] tables = queryColumns.Rows.Cast<DataRow>()
        .Select(row => new[] { row[SchemaTableColumn.BaseTableName] as string, row[SchemaTableColumn.BaseSchemaName] as string, row[SchemaTableOptionalColumn.BaseCatalogName] as string })
        .GroupBy(parts => string.Join(".", parts)).Select(g => g.First()).ToArray();
      return tables.Length == 1 ? tables[0] : new string[3];
    }
  }

  /// <summary>Texts of the pivot grid documents.</summary>
  internal static class PivotGridSR
  {
    public static string PivotGridMoniker => "PivotGrid";
  }
}

namespace Devart.SytaTor
{
  internal static class ConnectionExtensions
  {
    /// <summary>The connection when it is open, so that a query runs on it; null otherwise.</summary>
    public static IDbConnection GetConnection(this Data.IDbConnectionExtension connection) =>
      connection.State == ConnectionState.Open ? connection : null;
  }
}

namespace Devart.SytaTor
{
  internal static class ColorExtensions
  {
    /// <summary>The colour with half its luminosity (a dimmed text colour).</summary>
    public static System.Drawing.Color ReduceLuminosity(this System.Drawing.Color color)
    {
      Devart.Shell.Utils.HslColor hsl = new Devart.Shell.Utils.HslColor(color);
      hsl.Luminosity /= 2;
      return hsl.ToColor();
    }
  }
}

namespace Devart.SytaTor
{
  internal static class DataGridViewExtensions
  {
    /// <summary>Pastes the clipboard's rows into a new row of the grid (the cells from the first column on).</summary>
    public static void PasteAsNew(this DataGridView view)
    {
      view.AddNewRow();
      view.FocusedColumn = view.VisibleColumns.FirstOrDefault(c => c.OptionsColumn.AllowEdit) ?? view.FocusedColumn;
      view.Paste();
    }
  }
}
