/*
 * Mirrors a native grid's column collection as a list of Dev10AddInEditorGridColumn wrappers. It
 * keeps the list in step through the grid's ColumnsReordered event. On each reorder the list is
 * rebuilt from the native collection in its current order. The wrapper's own ColumnsReordered is
 * then raised, so subscribers see the updated list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Devart.SytaTor;
using Devart.SytaTor.Integration.Interfaces;

namespace Devart.SytaTor.Integration.Ssms
{
  internal class Dev10AddInEditorGridColumns : IGridColumns, IDisposable
  {
    private object nativeControl;
    private ICollection nativeColumns;

    public Dev10AddInEditorGridColumns(object nativeControl)
    {
      this.nativeControl = nativeControl;
      this.nativeColumns = ReflectionUtils.Get<ICollection>(nativeControl, "m_Columns");
      ReflectionUtils.AddEventHandler(nativeControl, "ColumnsReordered", new EventHandler(Dev10AddInEditorGridColumns_ColumnsReordered));
      // The count only sets the initial capacity. UpdateColumns fills the list.
      Columns = new List<IGridColumn>(nativeColumns.Count);
      UpdateColumns();
    }

    public void Dispose()
    {
      if (Columns != null)
      {
        foreach (var item in Columns)
          ((IDisposable)item).Dispose();
        Columns.Clear();
        Columns = null;
      }
      if (nativeControl != null)
      {
        // A fresh delegate matches the one added earlier, because delegate equality compares
        // target and method.
        ReflectionUtils.RemoveEventHandler(nativeControl, "ColumnsReordered", new EventHandler(Dev10AddInEditorGridColumns_ColumnsReordered));
        nativeControl = null;
        nativeColumns = null;
      }
    }

    public event EventHandler ColumnsReordered;

    public IList<IGridColumn> Columns { get; private set; }

    public bool HasNonScrollableColumns => ReflectionUtils.Get<bool>(nativeControl, "HasNonScrollableColumns");

    /// <summary>
    /// Maps a native column index to its position in Columns. Example: if Columns hold native
    /// indices [2, 0, 1], asking for 0 returns 1. Returns -1 when no column matches.
    /// </summary>
    public int GetColumnIndexSnapShot(int columnIndex)
    {
      for (var i = 0; i < Columns.Count; i++)
      {
        if (Columns[i].ColumnIndex == columnIndex)
          return i;
      }
      return -1;
    }

    private void UpdateColumns()
    {
      Columns.Clear();
      foreach (var item in nativeColumns)
        Columns.Add(new Dev10AddInEditorGridColumn(item));
    }

    private void Dev10AddInEditorGridColumns_ColumnsReordered(object sender, EventArgs e)
    {
      // The list is rebuilt before subscribers are notified, so they read the new order.
      UpdateColumns();
      ColumnsReordered?.Invoke(this, EventArgs.Empty);
    }
  }
}
