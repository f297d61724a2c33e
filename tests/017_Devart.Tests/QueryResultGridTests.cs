using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Devart.SytaTor.Integration.Interfaces;
using Devart.SytaTor.Integration.Interop.UI.VSIntegration.Editors;
using Devart.SytaTor.Integration.SSMS19.Contexts.Grid;
using Xunit;

namespace Devart.SytaTor.Tests
{
  /// <summary>
  /// The add-in's reading of the host's query result grid: the grid container over the host's results control
  /// (stubs/Ssms; PackageIntegration registers the container in the host only, with the host editor's WPF services,
  /// which don't load here), with a grid whose user has moved the Name column before Id and whose third column is a
  /// button.
  /// </summary>
  public class QueryResultGridTests
  {
    [Fact]
    public void TheAddInSetsAGridsCurrentCellByTheTablesColumnAndReadsItsValue()
    {
      ShowGrid((grid, gridControl) =>
      {
        Assert.Same(gridControl, grid.GridControl);
        bool changed = false;
        grid.Selection.SelectionChanged += (sender, e) => changed = true;

        // Id is the table's column 0, shown at position 1.
        grid.Selection.SetCurrentCell(2, 0);
        Pump(() => changed);
        Assert.Equal("3", grid.GetFocusedCellText());
        Assert.Equal(3, ((GridCell)grid.Selection.Cells.Single()).GetValue());
      });
    }

    [Fact]
    public void SelectedBlocksGiveTheirDataCellsOnceEachAndCountEachBlocksCells()
    {
      ShowGrid((grid, gridControl) =>
      {
        long count = -1;
        bool changed = false;
        grid.Selection.SelectionChanging += (sender, e) => count = e.Count;
        grid.Selection.SelectionChanged += (sender, e) => changed = true;

        // Rows 0 and 1 over all three columns, then Id of rows 1 and 2: the button column has no cells, row 1's Id is
        // in both blocks.
        gridControl.SelectBlock(0, 0, 1, 2);
        gridControl.SelectBlock(1, 1, 2, 1);
        Pump(() => changed);
        Assert.Equal(6, count);
        Assert.Equal(new object[] { "a", 1, "b", 2, 3 }, grid.Selection.Cells.Select(cell => ((GridCell)cell).GetValue()));
        Assert.Equal(2, grid.Selection.Blocks.Length);
      });
    }

    private static void ShowGrid(Action<QueryResultGrid, Ssms.GridControl> test)
    {
      using (new AddIn())
      {
        using (var form = new Form { ShowInTaskbar = false })
        {
          var results = new Ssms.DisplaySQLResultsControl { Dock = DockStyle.Fill };
          form.Controls.Add(results);
          form.Show();
          var container = new QueryResultGridContainer(new DisplaySqlResultsControlAdapter(results));
          var added = new List<IQueryResultGrid>();
          container.GridsAdded += (sender, e) => added.AddRange(e.Grids);

          var table = new DataTable();
          table.Columns.Add("Id", typeof(int));
          table.Columns.Add("Name");
          table.Columns.Add("Edit");
          table.Rows.Add(1, "a", "...");
          table.Rows.Add(2, "b", "...");
          table.Rows.Add(3, "c", "...");
          Ssms.GridControl gridControl = results.AddGrid(table, new Ssms.GridColumn(1, 1), new Ssms.GridColumn(1, 0), new Ssms.GridColumn(2, 2));
          Pump(() => added.Count == 1);
          test((QueryResultGrid)added[0], gridControl);
          container.Dispose();
        }
      }
    }

    /// <summary>Runs the thread's messages and timers until done.</summary>
    private static void Pump(Func<bool> done)
    {
      for (int i = 0; i < 500 && !done(); i++)
      {
        Application.DoEvents();
        Thread.Sleep(10);
      }
      Assert.True(done());
    }
  }
}
