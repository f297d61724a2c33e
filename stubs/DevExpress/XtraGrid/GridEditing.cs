// Stand-in for DevExpress WinForms (not served): the grid's row operations that the data editor's table control
// (DataTableEditorControl) and its row navigators call: rows added, deleted and copied, the focus moved to the
// last row, an edit cancelled, the sort bracketed, the active filter; on a view, and on a view seen as a BaseView
// (the grid's FocusedView). Written from those callers.
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.Data
{
  public partial class DataController
  {
    /// <summary>The handle of the row that AddNewRow added last, or InvalidRow.</summary>
    public int NewRowHandle { get; private set; } = InvalidRow;

    /// <summary>Adds a new row to the list (a list that allows it); NewRowHandle is its handle, or InvalidRow.</summary>
    public virtual void AddNewRow()
    {
      NewRowHandle = InvalidRow;
      if (!(list is IBindingList bindingList) || !bindingList.AllowNew) return;
      object row = bindingList.AddNew();
      int index = list.IndexOf(row);
      (list as ICancelAddNew)?.EndNew(index);
      if (lockUpdate == 0) RefreshData();
      NewRowHandle = GetControllerRow(list.IndexOf(row));
    }

    /// <summary>Removes the rows of the handles from the list (a list that allows it).</summary>
    public void DeleteRows(int[] rowHandles)
    {
      if (list == null || (list is IBindingList bindingList && !bindingList.AllowRemove)) return;
      int[] indexes = rowHandles.Select(GetListSourceRowIndex).Where(i => i != InvalidRow).Distinct().OrderByDescending(i => i).ToArray();
      BeginUpdate();
      try
      {
        foreach (int index in indexes) list.RemoveAt(index);
      }
      finally
      {
        EndUpdate();
      }
    }
  }
}

namespace DevExpress.XtraGrid.Views.Base
{
  /// <summary>The filter of a view: its criteria, if any.</summary>
  public partial class ViewFilter
  {
    private readonly ColumnView view;

    internal ViewFilter(ColumnView view) { this.view = view; }

    public bool IsEmpty => ReferenceEquals(view.ActiveFilterCriteria, null);

    public void Clear() => view.ActiveFilterCriteria = null;

    public override string ToString() => view.ActiveFilterString;
  }

  public partial class ColumnView
  {
    private int sortLock;

    public object DataSource => DataControllerCore.DataSource;

    public ViewFilter ActiveFilter => new ViewFilter(this);

    /// <summary>Adds a row to the data source and focuses it.</summary>
    public void AddNewRow()
    {
      DataControllerCore.AddNewRow();
      int rowHandle = DataControllerCore.NewRowHandle;
      if (rowHandle != Data.DataController.InvalidRow) FocusedRowHandle = rowHandle;
    }

    public void DeleteRow(int rowHandle)
    {
      if (!IsValidRowHandle(rowHandle)) return;
      DataControllerCore.DeleteRows(new[] { rowHandle });
      ClearSelection();
      LayoutChanged();
    }

    /// <summary>Deletes the selected rows, or the focused one when none is selected.</summary>
    public void DeleteSelectedRows()
    {
      int[] rows = SelectedRowsCount > 0 ? GetSelectedRows() : new[] { FocusedRowHandle };
      DataControllerCore.DeleteRows(rows.Where(IsValidRowHandle).ToArray());
      ClearSelection();
      LayoutChanged();
    }

    public void MoveFirst() { if (RowCount > 0) FocusedRowHandle = 0; }

    public void MoveLast() { if (RowCount > 0) FocusedRowHandle = RowCount - 1; }

    public virtual void MoveLastVisible() => MoveLast();

    /// <summary>Drops the edits of the focused row that are not yet ended.</summary>
    public virtual void CancelUpdateCurrentRow()
    {
      HideEditor();
      (GetFocusedRow() as IEditableObject)?.CancelEdit();
      LayoutChanged();
    }

    /// <summary>Sorting changes between BeginSort and EndSort are applied once, at EndSort.</summary>
    public void BeginSort() => sortLock++;

    public void EndSort()
    {
      if (sortLock > 0 && --sortLock == 0) OnColumnSortChanged(null);
    }

    public GridColumn GetVisibleColumn(int visibleIndex)
    {
      var columns = VisibleColumns;
      return visibleIndex >= 0 && visibleIndex < columns.Count ? columns[visibleIndex] : null;
    }

    public System.Data.DataRow GetFocusedDataRow() => GetDataRow(FocusedRowHandle);

    /// <summary>Copies the selected rows (or the focused one) to the clipboard: the visible columns' texts, tab-separated, a row a line.</summary>
    public virtual void CopyToClipboard()
    {
      string text = GetText();
      if (text.Length > 0) Clipboard.SetText(text);
    }
  }

  public abstract partial class BaseView
  {
    // The grid's FocusedView is a BaseView; these hand on to the column view it is.
    public int RowCount => (this as ColumnView)?.RowCount ?? 0;

    public bool PostEditor() => (this as ColumnView)?.PostEditor() ?? true;

    public bool UpdateCurrentRow() => (this as ColumnView)?.UpdateCurrentRow() ?? true;

    public void HideEditor() => (this as ColumnView)?.HideEditor();

    public bool IsValidRowHandle(int rowHandle) => (this as ColumnView)?.IsValidRowHandle(rowHandle) ?? false;

    public event InvalidValueExceptionEventHandler InvalidValueException
    {
      add { if (this is ColumnView view) view.InvalidValueException += value; }
      remove { if (this is ColumnView view) view.InvalidValueException -= value; }
    }
  }
}
