using System;
using System.Collections.Generic;
using System.Data;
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
