// Stand-in for DevExpress WinForms (not served): editor and filter members that the data editor's grid
// (DataGridView, DataColumnViewHelper, DataGridControl) calls, written from those callers: the visible buttons of a
// button editor, the editor of a filter column, and an error shown in the grid's open in-place editor.
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
  public partial class EditorButtonCollection
  {
    public int VisibleCount => this.Count(b => b.Visible);
  }
}

namespace DevExpress.XtraEditors.Filtering
{
  public partial class FilterColumn
  {
    /// <summary>The editor the filter builder edits the column's values with.</summary>
    public RepositoryItem ColumnEditor { get; private set; }
    public void SetColumnEditor(RepositoryItem editor) => ColumnEditor = editor;
  }
}

namespace DevExpress.XtraEditors.Container
{
  public partial class EditorContainerHelper
  {
    /// <summary>Shows the error on the in-place editor that is open (shown in a container); false when none is.</summary>
    public bool ShowEditorError(string errorText)
    {
      BaseEdit editor = editors.Values.FirstOrDefault(e => e.Parent != null && e.Visible);
      if (editor == null) return false;
      editor.ErrorText = errorText;
      return true;
    }
  }
}

namespace DevExpress.XtraGrid
{
  public enum ColumnGroupInterval { Default, Value, Date, DateMonth, DateYear, DateRange, Alphabetical, DisplayText }
}

namespace DevExpress.XtraGrid.Columns
{
  using System.Linq;

  public partial class GridColumnCollection
  {
    public GridColumn ColumnByName(string name) => this.FirstOrDefault(c => c.Name == name);
  }

  public partial class GridColumn
  {
    public ColumnGroupInterval GroupInterval { get; set; }

    /// <summary>The column's editor when it names none (kept, so settings made on it stay).</summary>
    internal XtraEditors.Repository.RepositoryItem DefaultColumnEdit { get; set; }
  }

  public partial class OptionsColumnFilter
  {
    public Utils.DefaultBoolean ImmediateUpdatePopupDateFilterOnCheck { get; set; }
    public Utils.DefaultBoolean ImmediateUpdatePopupDateFilterOnDateChange { get; set; }
  }
}

namespace DevExpress.Data.Filtering
{
  public abstract partial class CriteriaOperator
  {
    public UnaryOperator IsNull() => new UnaryOperator(UnaryOperatorType.IsNull, this);
    public UnaryOperator IsNotNull() => new UnaryOperator(UnaryOperatorType.Not, IsNull());
  }
}

namespace DevExpress.Utils
{
  public partial class AppearanceObject
  {
    /// <summary>A named appearance (the name says which element it paints).</summary>
    public AppearanceObject(string name) { Name = name; }
    public string Name { get; }
  }
}

namespace DevExpress.XtraGrid.FilterEditor
{
  using System;
  using DevExpress.XtraEditors.Filtering;
  using DevExpress.XtraGrid.Columns;
  using DevExpress.XtraGrid.Views.Base;

  /// <summary>The kind of operators the filter builder offers for a column.</summary>
  public enum FilterColumnClauseClass { Generic, String, DateTime, Lookup, Blob }

  /// <summary>A column of a view as the filter builder lists it.</summary>
  public class GridFilterColumn : FilterColumn
  {
    public GridFilterColumn(GridColumn column) : base(column.FieldName, column.GetCaption(), column.ColumnType ?? typeof(object))
    {
      Column = column;
      SetColumnEditor(column.RealColumnEdit);
    }

    public GridColumn Column { get; }

    public virtual FilterColumnClauseClass ClauseClass =>
      ColumnType == typeof(string) ? FilterColumnClauseClass.String
      : ColumnType == typeof(DateTime) || ColumnType == typeof(DateTimeOffset) ? FilterColumnClauseClass.DateTime
      : ColumnType == typeof(byte[]) ? FilterColumnClauseClass.Blob
      : FilterColumnClauseClass.Generic;
  }

  /// <summary>The filter builder's columns of a view: one for each column that allows filtering.</summary>
  public class ViewFilterColumnCollection : FilterColumnCollection
  {
    public ViewFilterColumnCollection(ColumnView view)
    {
      View = view;
      foreach (GridColumn column in view.Columns)
        if (column.OptionsFilter.AllowFilter) Add(CreateFilterColumn(column));
    }

    public ColumnView View { get; }

    protected virtual FilterColumn CreateFilterColumn(GridColumn gridColumn) => new GridFilterColumn(gridColumn);
  }
}

namespace DevExpress.XtraEditors.Repository
{
  /// <summary>The repository items of a container: each once; adding no item does nothing.</summary>
  public class RepositoryItemCollection : List<RepositoryItem>
  {
    public new void Add(RepositoryItem item)
    {
      if (item != null && !Contains(item)) base.Add(item);
    }
  }
}

namespace DevExpress.Data.Filtering
{
  public partial class BinaryOperator
  {
    /// <summary>An Equal operator whose operands are set afterwards.</summary>
    public BinaryOperator() : this(null, null, BinaryOperatorType.Equal) { }
  }

  public abstract partial class CriteriaOperator
  {
    /// <summary>A date is a value operand.</summary>
    public static implicit operator CriteriaOperator(System.DateTime value) => new OperandValue(value);
  }
}

namespace DevExpress.XtraGrid.Views.Base
{
  using System.Linq;
  using DevExpress.XtraGrid.Columns;

  /// <summary>A column's filter in the view's filter.</summary>
  public class ViewColumnFilterInfo
  {
    public ViewColumnFilterInfo(GridColumn column) { Column = column; }
    public GridColumn Column { get; }
    public ColumnFilterInfo Filter { get => Column.FilterInfo; set => Column.FilterInfo = value; }
  }

  public partial class ViewFilter
  {
    private System.Collections.Generic.List<GridColumn> FilteredColumns => view.Columns.Where(c => !ReferenceEquals(c.FilterInfo.FilterCriteria, null)).ToList();

    /// <summary>The columns that filter the view.</summary>
    public int Count => FilteredColumns.Count;
    public ViewColumnFilterInfo this[int index] => new ViewColumnFilterInfo(FilteredColumns[index]);
  }
}
