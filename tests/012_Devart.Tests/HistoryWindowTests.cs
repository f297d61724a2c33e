using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using Devart.Shell;
using Devart.Shell.Controls;
using ExecutionHistory;
using Xunit;

namespace Devart.SytaTor.Tests
{
  public partial class HistoryTests
  {
    [Fact]
    public void WindowListsRecordedExecutionsAndAWordNarrowsThem()
    {
      using (new AddIn())
      {
        IToolWindow window = OpenWindow(out GridView rows);
        Assert.Equal("Execution History", window.FullCaption);

        // The user types a word in the search box.
        All(window.HostedControl).OfType<FilterControl>().Single().SetTextAndActivate("orders");
        Assert.Equal(new[] { "SELECT * FROM dbo.Orders" }, Shown(rows, 1));
        // The focused row's query is shown below the list.
        ITextEditor preview = All(window.HostedControl).OfType<ITextEditor>().Single();
        for (var watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < 10000 && preview.Text != "SELECT * FROM dbo.Orders";)
          Pump();
        Assert.Equal("SELECT * FROM dbo.Orders", preview.Text);
      }
    }

    /// <summary>
    /// Tells the program two queries ran and opens the window, as the user does with the module's ExecutionHistory
    /// command, once it lists them.
    /// </summary>
    private static IToolWindow OpenWindow(out GridView rows)
    {
      int recorded = 0;
      var token = ServiceManager.Events.GetEvent<ExecutedQueryTextsEvent>().Subscribe(queries => Interlocked.Add(ref recorded, queries.Length), true);
      Executed("SELECT * FROM dbo.Orders", DateTime.Now.AddHours(-1));
      Executed("SELECT * FROM dbo.Customers", DateTime.Now.AddHours(-2));
      for (int i = 0; i < 100 && recorded < 2; i++)
        Thread.Sleep(100);
      ServiceManager.Events.GetEvent<ExecutedQueryTextsEvent>().Unsubscribe(token);

      Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("ExecutionHistory", "ExecutionHistory", null));
      IToolWindow window = ServiceManager.Windows.FindToolWindow(ToolWindows.ExecutionHistory);
      rows = All(window.HostedControl).OfType<DevExpress.XtraGrid.GridControl>().Single().MainView as GridView;
      Assert.Equal(new[] { "SELECT * FROM dbo.Customers", "SELECT * FROM dbo.Orders" }, Shown(rows, 2));
      return window;
    }

    private static void Pump()
    {
      Application.DoEvents();
      Thread.Sleep(20);
    }

    private static IEnumerable<Control> All(Control control)
    {
      return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(All(child)));
    }

    /// <summary>
    /// The texts the grid shows once it has the given number of rows (the window loads them in the background).
    /// </summary>
    private static string[] Shown(GridView rows, int count)
    {
      for (var watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < 10000 && rows.DataRowCount != count;)
        Pump();
      return Enumerable.Range(0, rows.DataRowCount).Select(row => (string)rows.GetRowCellValue(row, "PreviewText")).OrderBy(text => text).ToArray();
    }
  }
}
