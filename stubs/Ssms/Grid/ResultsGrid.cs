// Plain stand-in of the host's (SSMS's) query results: its results control, whose grid results page holds a query's
// grids, and its grid control with its column list, storage, selection and scroll managers, under the names by which
// the add-in (017's SSMS19/Contexts/Grid and Integration/Ssms grid classes) reads the host's grid. A grid shows a DataTable's rows;
// the add-in sets its current cell (StartNewBlock), the user drags over blocks of cells.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Ssms
{
  public class DisplaySQLResultsControl : UserControl
  {
    private readonly Panel m_gridResultsPage = new Panel { Dock = DockStyle.Fill };

    public DisplaySQLResultsControl()
    {
      Controls.Add(m_gridResultsPage);
    }

    /// <summary>Shows a result set in a new grid, in the page's grid container (made with the first grid).</summary>
    public GridControl AddGrid(DataTable table, params GridColumn[] columns)
    {
      if (m_gridResultsPage.Controls.Count == 0)
        m_gridResultsPage.Controls.Add(new Panel { Dock = DockStyle.Fill });
      GridControl grid = new GridControl(table, columns);
      m_gridResultsPage.Controls[0].Controls.Add(grid);
      return grid;
    }
  }

  /// <summary>A column of the grid: its type (1 text, 2 button, 5 hyperlink) and the table's column it shows.</summary>
  public class GridColumn
  {
    private readonly int m_myColType;
    private readonly int m_myColumnIndex;

    public GridColumn(int type, int columnIndex)
    {
      m_myColType = type;
      m_myColumnIndex = columnIndex;
    }
  }

  /// <summary>The grid: its columns in display order, each showing a table's column.</summary>
  public class GridControl : Control
  {
    private readonly ArrayList m_Columns;
    private readonly GridStorage m_gridStorage;
    private readonly SelectionManager m_selMgr = new SelectionManager();
    private readonly CaptureTracker m_captureTracker = new CaptureTracker();
    private readonly ScrollManager m_scrollMgr = new ScrollManager();
    private Rectangle m_scrollableArea;

    public GridControl(DataTable table, GridColumn[] columns)
    {
      m_Columns = new ArrayList(columns);
      m_gridStorage = new GridStorage(table);
    }

    public event EventHandler SelectionChanged;

    public event EventHandler ColumnsReordered;

    public event EventHandler StandardKeyProcessing;

    /// <summary>The user's drag over the cells from one row and column's display position to another.</summary>
    public void SelectBlock(long row, int position, long bottom, int right)
    {
      m_selMgr.SelectedBlocks.Add(new BlockOfCells(row, position, bottom, right));
      OnSelectionChanged(m_selMgr.SelectedBlocks);
    }

    protected void OnSelectionChanged(object blocks) => SelectionChanged?.Invoke(this, EventArgs.Empty);

    protected void UpdateScrollableAreaRect() => m_scrollableArea = ClientRectangle;
  }

  internal class GridStorage
  {
    private readonly DataTable table;

    public GridStorage(DataTable table)
    {
      this.table = table;
    }

    public object GetCellData(long row, int column) => table.Rows[(int)row][column];

    public string GetCellDataAsString(long row, int column) => Convert.ToString(GetCellData(row, column));
  }

  internal class BlockOfCells
  {
    public BlockOfCells(long row, int column, long bottom, int right)
    {
      X = column;
      Y = row;
      Right = right;
      Bottom = bottom;
    }

    public int X { get; }

    public long Y { get; }

    public int Right { get; }

    public long Bottom { get; }

    public int Width => Right - X + 1;

    public long Height => Bottom - Y + 1;
  }

  internal class SelectionManager
  {
    public List<BlockOfCells> SelectedBlocks { get; } = new List<BlockOfCells>();

    public long CurrentRow { get; private set; } = -1;

    public int CurrentColumn { get; private set; } = -1;

    public void Clear()
    {
      SelectedBlocks.Clear();
      CurrentRow = CurrentColumn = -1;
    }

    public void StartNewBlock(long row, int column)
    {
      SelectedBlocks.Add(new BlockOfCells(row, column, row, column));
      CurrentRow = row;
      CurrentColumn = column;
    }
  }

  internal class CaptureTracker
  {
    public int DragState { get; set; }
  }

  internal class ScrollManager
  {
    public const int GRID_LINE_WIDTH = 1;
  }
}
