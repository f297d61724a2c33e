/*
 * Keeps a list of GridColumn wrappers in step with a native grid's column collection. The
 * constructor reads the grid's m_Columns collection, subscribes to its ColumnsReordered event and
 * builds one wrapper per native column. Each reorder rebuilds the list in native order and then
 * raises this class's own ColumnsReordered. Dispose disposes the wrappers and unsubscribes.
 */
using Devart.SytaTor.Integration.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace Devart.SytaTor.Integration
{
  internal class GridColumns : IGridColumns, IDisposable
  {
    private object target;
    private ICollection m_Columns;

    public GridColumns(object target)
    {
      this.target = target;

      this.m_Columns = ReflectionUtils.Get<ICollection>(target, "m_Columns");
      ReflectionUtils.AddEventHandler(target, "ColumnsReordered", new EventHandler(OnColumnsReordered));
      
      Columns = new List<IGridColumn>(this.m_Columns.Count);
      FillColumns();
    }

    public void Dispose()
    {
      if (Columns != null)
      {
        foreach (var item in Columns)
        {
          ((IDisposable)item).Dispose();
        }
        Columns.Clear();
        Columns = null;
      }

      if (this.target != null)
      {
        // A new delegate still removes the earlier handler, because delegates compare equal by
        // target instance and method.
        ReflectionUtils.RemoveEventHandler(target, "ColumnsReordered", new EventHandler(OnColumnsReordered));

        target = null;
        this.m_Columns = null;
      }
    }

    public event EventHandler ColumnsReordered;

    public IList<IGridColumn> Columns { get; private set; }

    #region Implementation

    private void FillColumns()
    {
      // Rebuilding enumerates the same collection reference that was captured at construction.
      Columns.Clear();
      foreach (var item in this.m_Columns)
      {
        Columns.Add(new GridColumn(item));
      }
    }

    public bool HasNonScrollableColumns
    {
      get { return ReflectionUtils.Get<bool>(this.target, "HasNonScrollableColumns"); }
    }

    /// <summary>
    /// Maps a native column index to its position in Columns by linear search; with ColumnIndex
    /// values 0, 2, 1, ConvertIndex(2) returns 1, and an index not present returns -1.
    /// </summary>
    public int ConvertIndex(int columnIndex)
    {
      for (int i = 0; i < Columns.Count; i++)
      {
        if (Columns[i].ColumnIndex == columnIndex)
          return i;
      }
      return -1;
    }

    private void OnColumnsReordered(object sender, EventArgs e)
    {
      FillColumns();

      if (ColumnsReordered != null)
        ColumnsReordered(this, EventArgs.Empty);
    }

    #endregion
  }
}
