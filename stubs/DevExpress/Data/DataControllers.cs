// Stand-in for DevExpress WinForms (not served): the data controllers of the grid as the data editor's grid
// (DataGridView, DataCardView, their controllers and helpers) derives from and calls them, written from those callers.
// Every controller is the stand-in's DataController (a list source with filter and sort); the classes below add the
// current-row edit, the row adding, the incremental search and the hooks that the project's controllers override.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data.Helpers;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.Data
{
  public enum NotifyChangeType { ItemAdded, ItemDeleted, ItemChanged, ItemMoved }

  public delegate void OperationCompleted(object arguments);

  /// <summary>Tells whether a row's value matches the text typed for an incremental search.</summary>
  public delegate bool CompareIncrementalValue(string text, object value);

  /// <summary>A row change that the controller reports to its view.</summary>
  public class DataControllerChangedItem
  {
    public DataControllerChangedItem(int listSourceRow, NotifyChangeType changedType, object row) { ListSourceRow = listSourceRow; ChangedType = changedType; Row = row; }
    public int ListSourceRow { get; }
    public NotifyChangeType ChangedType { get; }
    public object Row { get; }
  }

  public class DataControllerChangedItemCollection : List<DataControllerChangedItem>
  {
    public void AddItem(int listSourceRow, NotifyChangeType changedType, object row) => Add(new DataControllerChangedItem(listSourceRow, changedType, row));
  }

  /// <summary>The rows (by list object) that stay selected and focused across a refresh.</summary>
  public class DataControllerRowsKeeper
  {
    private readonly List<object> rows = new List<object>();
    public int Count => rows.Count;
    public void Save(IEnumerable items) { rows.Clear(); rows.AddRange(items.Cast<object>()); }
    public void Clear() => rows.Clear();
  }

  public class CurrentRowEventArgs : EventArgs
  {
    public CurrentRowEventArgs(int previousControllerRow, int newControllerRow) { PreviousControllerRow = previousControllerRow; NewControllerRow = newControllerRow; }
    public int PreviousControllerRow { get; }
    public int NewControllerRow { get; }
  }

  public partial class SelectionController
  {
    /// <summary>The selected row handles in ascending order.</summary>
    public int[] GetNormalizedSelectedRowsEx() => GetSelectedRows();
  }

  public partial class DataControllerFilterHelper
  {
    private readonly DataController controller;

    public DataControllerFilterHelper() { }
    public DataControllerFilterHelper(DataController controller) { this.controller = controller; }

    /// <summary>The distinct values of the column in the list (or only in the shown rows), nulls first, then sorted; at most MaxCount.</summary>
    public object[] GetUniqueColumnValues(DataColumnInfo column, ColumnValuesArguments args, OperationCompleted completed)
    {
      IEnumerable<int> rows = args.IgnoreAppliedFilter
        ? Enumerable.Range(0, controller.ListSourceRowCount)
        : Enumerable.Range(0, controller.VisibleListSourceRowCount).Select(controller.GetListSourceRowIndex);
      IEnumerable<object> values = rows.Select(r => controller.GetListSourceRowValue(r, column.Name));
      if (!ReferenceEquals(args.Filter, null))
        values = rows.Where(r => args.Filter.Fit(name => controller.GetListSourceRowValue(r, name))).Select(r => controller.GetListSourceRowValue(r, column.Name));
      if (args.RoundDateTime) values = values.Select(v => v is DateTime d ? d.Date : v);
      if (args.ImplyNullLikeEmptyStringWhenFiltering) values = values.Select(v => v is string s && s.Length == 0 ? null : v);
      object[] result = values.Select(v => v is DBNull ? null : v).Distinct().OrderBy(v => v, Comparer<object>.Create(controller.ValueComparer.Compare)).ToArray();
      if (args.MaxCount > 0 && result.Length > args.MaxCount) result = result.Take(args.MaxCount).ToArray();
      completed?.Invoke(result);
      return result;
    }
  }

  public class ColumnValuesArguments
  {
    public bool IgnoreAppliedFilter { get; set; }
    public Filtering.CriteriaOperator Filter { get; set; }
    public int MaxCount { get; set; } = -1;
    public bool RoundDateTime { get; set; }
    public bool ImplyNullLikeEmptyStringWhenFiltering { get; set; }
  }

  public partial class DataController
  {
    private SelectionController selection;
    private object editingRow;

    /// <summary>The view whose rows this controller gives.</summary>
    public ColumnView VisualClient { get; set; }
    public object ListSource => list;
    public string DataMember { get; private set; }
    public DataControllerRowsKeeper RowsKeeper { get; } = new DataControllerRowsKeeper();
    public virtual bool IsServerMode => false;
    public virtual bool AllowNew => list is IBindingList b ? b.AllowNew : list != null && !list.IsFixedSize && !list.IsReadOnly;
    public bool AllowRemove => list is IBindingList b ? b.AllowRemove : list != null && !list.IsFixedSize && !list.IsReadOnly;
    public int CurrentControllerRow => VisualClient?.FocusedRowHandle ?? InvalidRow;
    public bool IsCurrentRowEditing => editingRow != null;

    protected virtual SelectionController CreateSelectionController() => new SelectionController();

    public virtual void SetDataSource(BindingContext context, object dataSource, string dataMember)
    {
      DataMember = dataMember;
      DataSource = string.IsNullOrEmpty(dataMember) ? dataSource : ListBindingHelper.GetList(dataSource, dataMember);
      OnDataSourceChanged();
    }

    protected virtual void OnDataSourceChanged() { }
    protected virtual void OnListSourceChanged() => RefreshData();

    /// <summary>A refresh: the rows kept before it are dropped unless asked to keep them, then the shown rows are rebuilt.</summary>
    protected virtual void OnPreRefresh(bool useRowsKeeper) { if (!useRowsKeeper) RowsKeeper.Clear(); }
    protected virtual void DoRefresh(bool useRowsKeeper) { OnPreRefresh(useRowsKeeper); RefreshData(); }
    public void Refresh(bool useRowsKeeper) => DoRefresh(useRowsKeeper);

    /// <summary>Starts editing the current row's object (IEditableObject.BeginEdit).</summary>
    public void BeginCurrentRowEdit()
    {
      object row = GetRow(CurrentControllerRow);
      if (row == null || ReferenceEquals(row, editingRow)) return;
      (row as IEditableObject)?.BeginEdit();
      editingRow = row;
    }

    public bool EndCurrentRowEdit() => EndCurrentRowEdit(false);

    /// <summary>Ends the edit of the current row's object (IEditableObject.EndEdit): the one begun, else the focused row's.</summary>
    public virtual bool EndCurrentRowEdit(bool force)
    {
      object row = editingRow ?? GetRow(CurrentControllerRow);
      editingRow = null;
      (row as IEditableObject)?.EndEdit();
      return true;
    }

    public void CancelCurrentRowEdit()
    {
      object row = editingRow;
      editingRow = null;
      (row as IEditableObject)?.CancelEdit();
    }

    protected virtual void OnItemAddedCore(int listSourceRow, DataControllerChangedItemCollection changedItems, bool renumberSourceIndexes) =>
      changedItems.AddItem(listSourceRow, NotifyChangeType.ItemAdded, null);

    /// <summary>The first shown row from startRowHandle on (up or down, wrapping when allowed) whose column value matches the text.</summary>
    public virtual int FindIncremental(string text, int columnHandle, int startRowHandle, bool down, bool ignoreStartRow, bool allowLoop, CompareIncrementalValue compareValue, params OperationCompleted[] completed)
    {
      int count = VisibleRowCount;
      if (count == 0 || !IsColumnValid(columnHandle)) return InvalidRow;
      string field = Columns[columnHandle].Name;
      int row = Math.Max(0, Math.Min(count - 1, startRowHandle));
      for (int step = 0; step < count; step++)
      {
        if (step > 0 || ignoreStartRow)
        {
          row += down ? 1 : -1;
          if (row < 0 || row >= count)
          {
            if (!allowLoop) return InvalidRow;
            row = down ? 0 : count - 1;
          }
        }
        object value = GetRowValue(row, field);
        bool match = compareValue != null ? compareValue(text, value)
          : Convert.ToString(value)?.StartsWith(text ?? string.Empty, StringComparison.CurrentCultureIgnoreCase) == true;
        if (match) return row;
      }
      return InvalidRow;
    }
  }

  /// <summary>The controllers of the grid's views, one level each as the project derives from them.</summary>
  public class DataControllerBase : DataController
  {
    private BaseDataControllerHelper helper;

    /// <summary>The helper over the controller's list (made again when the data source changes).</summary>
    public BaseDataControllerHelper DataHelper => helper ?? (helper = CreateHelper());
    protected virtual BaseDataControllerHelper CreateHelper() => new BaseDataControllerHelper(this);
    protected override void OnDataSourceChanged() { helper = null; base.OnDataSourceChanged(); }
  }

  public class BaseListSourceDataController : DataControllerBase
  {
    public bool IsNewItemRowEditing => IsCurrentRowEditing && VisualClient != null && VisualClient.IsNewItemRow(CurrentControllerRow);
  }

  public class BaseGridController : BaseListSourceDataController { }

  public class CurrencyDataController : BaseGridController { }

  /// <summary>The controller of a list whose source does the filtering and sorting (IListServer).</summary>
  public class ServerModeDataController : CurrencyDataController { }

  public class CardViewDataController : CurrencyDataController { }
}

namespace DevExpress.Data.Selection
{
  /// <summary>The selection of a card view: whole cards (rows).</summary>
  public class CardSelectionController : SelectionController
  {
    public CardSelectionController(DataController controller) { Controller = controller; }
    public DataController Controller { get; }
  }
}

namespace DevExpress.Data.Helpers
{
  /// <summary>The controller's view of its list: the list and the row being added.</summary>
  public class BaseDataControllerHelper
  {
    public BaseDataControllerHelper(DataControllerBase controller) { Controller = controller; }
    public DataControllerBase Controller { get; }
    public IList List => Controller.ListSource as IList;
    public int DetachedListSourceRow { get; protected set; } = int.MinValue;
    protected virtual bool IsDetailDescriptor(PropertyDescriptor descriptor) => typeof(IList).IsAssignableFrom(descriptor.PropertyType) && descriptor.PropertyType != typeof(byte[]);
    protected virtual void UpdateDetachedIndex(object addedRow) => DetachedListSourceRow = List?.IndexOf(addedRow) ?? int.MinValue;
  }

  public class ListDataControllerHelper : BaseDataControllerHelper
  {
    public ListDataControllerHelper(DataControllerBase controller) : base(controller) { }
  }
}
