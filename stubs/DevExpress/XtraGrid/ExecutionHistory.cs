// Stand-in for DevExpress WinForms (not served): the members of DevExpress.XtraGrid that the execution history view
// calls beyond the rest of the stand-in (leaving a row, moving to the first, grouped columns and their rows' values; the
// grid of the stand-in shows no group rows), written from the project's callers.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
  public class RowAllowEventArgs : RowObjectEventArgs
  {
    public RowAllowEventArgs(int rowHandle, bool allow)
      : base(rowHandle, null)
    {
      Allow = allow;
    }

    public bool Allow { get; set; }
  }

  public delegate void RowAllowEventHandler(object sender, RowAllowEventArgs e);

  public partial class ColumnView
  {
    /// <summary>
    /// Raised before the focus leaves a row; a handler that refuses keeps the focus where it is.
    /// </summary>
    public event RowAllowEventHandler BeforeLeaveRow;

    protected bool AllowLeaveRow()
    {
      if (BeforeLeaveRow == null || !IsValidRowHandle(FocusedRowHandle))
        return true;
      var e = new RowAllowEventArgs(FocusedRowHandle, true);
      BeforeLeaveRow(this, e);
      return e.Allow;
    }
  }
}

namespace DevExpress.XtraGrid.Views.Grid
{
  public partial class GridView
  {
    /// <summary>The columns the rows are grouped by, in their order.</summary>
    public List<GridColumn> GroupedColumns => Columns.Where(c => c.GroupIndex >= 0).OrderBy(c => c.GroupIndex).ToList();

    /// <summary>The form of the columns that the user may show, while it is open.</summary>
    public Form CustomizationForm { get; protected set; }

    public void MoveFirst()
    {
      if (RowCount > 0)
        FocusedRowHandle = 0;
    }

    public object GetGroupRowValue(int rowHandle, GridColumn column) => GetRowCellValue(rowHandle, column);

    /// <summary>The text of a group row's summaries: none are defined in the stand-in.</summary>
    public string GetGroupSummaryText(int rowHandle) => string.Empty;

    protected override void DoChangeFocusedRowInternal(int newRowHandle, bool updateCurrentRow)
    {
      if (AllowLeaveRow())
        base.DoChangeFocusedRowInternal(newRowHandle, updateCurrentRow);
    }
  }
}
