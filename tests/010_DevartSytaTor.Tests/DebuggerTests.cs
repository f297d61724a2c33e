/*
 * Tests the debugger's breakpoint, watch, call stack and Restart services against a fresh shell
 * for each test. Each test fetches a service from ServiceManager, changes it, and checks the
 * DataTable behind the matching tool window's grid. Breakpoint and stack locations all share one
 * procedure and editor and differ only by line. Saved state is checked by writing and reading XML,
 * and by restarting the shell.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Devart.Shell;
using Devart.SytaTor.Tests;
using Devart.Shell.Debugger;
using Devart.SytaTor;
using Devart.SytaTor.Debugger;
using Xunit;

namespace Devart.SytaTor.Debugger.Tests
{
  /// <summary>
  /// The add-in (the host edition, with the Debugger feature) loads DebuggerModule, which registers the debugger's
  /// services and commands; the host's windows come from the SSMS stand-in.
  /// </summary>
  public sealed class DebuggerTests : IDisposable
  {
    /// <summary>
    /// GetBreakpoints looks breakpoints up by this text, and the rows show the procedure's name
    /// from it.
    /// </summary>
    private const string Procedure = "PROCEDURE:dbo.GetOrders(Data Source=127.0.0.1)";
    private static readonly Guid EditorId = new Guid("A3C0F21C-1E3A-4E8B-9C55-3C7E1F2A0B11");
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own shell, and Dispose
    /// releases it.
    /// </summary>
    private readonly AddIn shell = new AddIn();

    public void Dispose()
    {
      shell.Dispose();
    }

    /// <summary>
    /// Searches only the hosted control's children and grandchildren for the first GridControl;
    /// First throws if there is none. The returned table is the grid's live source, so later
    /// service changes show up in it.
    /// </summary>
    private static DataTable ShownIn(Guid toolWindow)
    {
      IToolWindow window = ServiceManager.Windows.FindToolWindow(toolWindow);
      Control grid = window.HostedControl.Controls.Cast<Control>().Concat(window.HostedControl.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()))
        .First(c => c is DevExpress.XtraGrid.GridControl);
      return (DataTable)((DevExpress.XtraGrid.GridControl)grid).DataSource;
    }

    /// <summary>
    /// The span starts at column 0 of a zero-based line and has no size. The window shows the line
    /// plus one, so Line(1) is listed as 2 and Line(3) as 4.
    /// </summary>
    private static BreakpointLocation Line(int line)
    {
      return new BreakpointLocation(EditorId, Procedure, new Rectangle(0, line, 0, 0));
    }

    [Fact]
    public void BreakpointsAreSetToggledRemovedKeptAndShown()
    {
      IBreakpointManager breakpoints = ServiceManager.GetService<IBreakpointManager>();
      Assert.IsType<BreakpointManager>(breakpoints);
      DataTable shown = ShownIn(ToolWindows.Breakpoints);

      IBreakpoint first = breakpoints.AddBreakpoint(Line(1), BreakpointKind.General, BreakpointStatus.Bound);
      IBreakpoint second = breakpoints.AddBreakpoint(Line(3), BreakpointKind.General, BreakpointStatus.Bound);
      Assert.Equal(2, breakpoints.GetBreakpointsCount(BreakpointKind.General));
      // Rows are listed in the order the breakpoints were added.
      Assert.Equal(new[] { "dbo.GetOrders:2", "dbo.GetOrders:4" }, shown.Rows.Cast<DataRow>().Select(r => r["Name"] + ":" + r["Line"]));

      // Disabling a breakpoint changes its row's Enable value in place.
      second.Enabled = false;
      Assert.Equal(new object[] { true, false }, shown.Rows.Cast<DataRow>().Select(r => r["Enable"]));

      breakpoints.RemoveBreakpoint(first);
      Assert.Equal(new object[] { "4" }, shown.Rows.Cast<DataRow>().Select(r => r["Line"]));

      // The session's state is saved with the project and loaded again: the breakpoint comes back disabled, not yet bound.
      StringWriter saved = new StringWriter();
      using (XmlTextWriter writer = new XmlTextWriter(saved))
        Assert.True(((IPersistProjectOptions)breakpoints).SaveProjectOptions(writer));
      // A null predicate removes every breakpoint, and the table empties, so the rows checked
      // after loading must come from the load.
      breakpoints.RemoveBreakpoints((BreakpointPredicate)null);
      Assert.Empty(shown.Rows);
      using (XmlTextReader reader = new XmlTextReader(new StringReader(saved.ToString())))
        Assert.True(((IPersistProjectOptions)breakpoints).LoadProjectOptions(reader));
      IBreakpoint loaded = Assert.Single(breakpoints.GetBreakpoints(Procedure));
      // Row 3 matches Line(3), so the location survives the XML round trip.
      Assert.Equal(new Point(0, 3), loaded.Location.EditorSpan.Location);
      Assert.False(loaded.Enabled);
      Assert.Equal(BreakpointStatus.Inactive, loaded.Status);
      Assert.Equal(new object[] { "4" }, shown.Rows.Cast<DataRow>().Select(r => r["Line"]));
    }
  
    [Fact]
    public void AWatchAndABreakpointAreKeptAndReadBackAfterTheShellStartsAgain()
    {
      ServiceManager.GetService<IBreakpointManager>().AddBreakpoint(Line(3), BreakpointKind.General, BreakpointStatus.Bound);
      // Added outside a debug session, the watch is not parsed.
      ServiceManager.GetService<IWatchManager>().AddWatch("@total");

      // The services are fetched again after the restart rather than reusing the earlier
      // references.
      shell.Restart();

      IBreakpoint loaded = Assert.Single(ServiceManager.GetService<IBreakpointManager>().GetBreakpoints(Procedure));
      Assert.Equal(new Point(0, 3), loaded.Location.EditorSpan.Location);
      var kept = new System.Collections.Generic.List<string>();
      // The delegate collects the text of each watch it is given.
      ServiceManager.GetService<IWatchManager>().ProcessWatches(watch => { kept.Add(watch.WatchText); return true; });
      Assert.Equal(new[] { "@total" }, kept);
    }

    [Fact]
    public void WatchesAreAddedRemovedAndShown_RenamedOnlyInASession()
    {
      IWatchManager watches = ServiceManager.GetService<IWatchManager>();
      DataTable shown = ShownIn(ToolWindows.Watches);

      IWatch total = watches.AddWatch("@total");
      IWatch count = watches.AddWatch("@count");
      // Only rows holding an IWatch are counted, so any other row the window keeps is ignored.
      Assert.Equal(new[] { "@total", "@count" }, shown.Rows.Cast<DataRow>().Where(r => r["Watch"] is IWatch).Select(r => (string)r["Expression"]));

      // A new expression is parsed by the provider of the running session; without one the watch keeps its text.
      Assert.Throws<InvalidOperationException>(() => watches.ChangeExpression(count, "@rows"));
      Assert.Equal("@count", count.WatchText);

      watches.RemoveWatch(total);
      Assert.Equal(new[] { "@count" }, shown.Rows.Cast<DataRow>().Where(r => r["Watch"] is IWatch).Select(r => (string)r["Expression"]));
      watches.ClearAll();
      Assert.DoesNotContain(shown.Rows.Cast<DataRow>(), r => r["Watch"] is IWatch);
    }

    [Fact]
    public void EscapeWhileEditingAWatchNotYetParsedRestoresItsText()
    {
      ServiceManager.GetService<IWatchManager>().AddWatch("@total");
      Control watches = ServiceManager.Windows.FindToolWindow(ToolWindows.Watches).HostedControl;
      var view = (DevExpress.XtraGrid.Views.Grid.GridView)watches.Controls.Cast<Control>().Concat(watches.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()))
        .OfType<DevExpress.XtraGrid.GridControl>().First().MainView;
      // Focusing the first row's Expression cell and opening its editor stands in for the user
      // clicking the cell.
      view.FocusedRowHandle = 0;
      view.FocusedColumn = view.Columns["Expression"];
      view.ShowEditor();

      // The user presses Esc in the cell's editor.
      object[] key = { Message.Create(IntPtr.Zero, 0x100, (IntPtr)Keys.Escape, IntPtr.Zero) };
      // ProcessKeyPreview is protected, so reflection calls it on the hosted control with a
      // key-down message (0x100) for Escape. The true result means the key was handled.
      Assert.True((bool)typeof(Control).GetMethod("ProcessKeyPreview", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(watches, key));
      Assert.False(view.IsEditing);
      Assert.Equal("@total", ShownIn(ToolWindows.Watches).Rows[0]["Expression"]);
    }

    [Fact]
    public void RestartKeepsItsOwnTextWhenTheShellAsksItsState()
    {
      // Asking for the state must leave the command's resource text and tooltip in place. With no
      // session running, the command stays disabled.
      Assert.Equal(CommandStatus.Supported, ServiceManager.Commands.UpdateCommand("Restart", "Debugger", null));
      ICommand restart = ServiceManager.Commands.FindCommand("Restart", "Debugger");
      Assert.Equal((DebuggerSR.DebugRestartCmdText, DebuggerSR.DebugRestartCmdToolTip), (restart.Text, restart.ToolTip));
      Assert.False(restart.Enabled);
    }

    [Fact]
    public void CallStackWindowShowsTheFramesItIsGiven()
    {
      ICallStackManager callStack = ServiceManager.GetService<ICallStackManager>();
      DataTable shown = ShownIn(ToolWindows.CallStack);
      StackFrame Frame(string unit, int line, int depth) => new StackFrame(
        new DocumentContext(Procedure, EditorId) { StatementRange = new Rectangle(0, line, 10, 1) },
        new FrameInfo(unit, unit, new[] { "dbo" }, UnitType.Procedure, NameSpace.Application), depth);

      // Rows follow the array's order, and CurrentFrame is its first element, the deepest frame
      // here.
      callStack.CallStack = new IStackFrame[] { Frame("GetOrderLines", 6, 1), Frame("GetOrders", 2, 0) };
      Assert.Equal(new[] { "GetOrderLines:7", "GetOrders:3" }, shown.Rows.Cast<DataRow>().Select(r => r["Name"] + ":" + r["Line"]));
      Assert.Equal("GetOrderLines", callStack.CurrentFrame.Name);

      // An empty stack clears every row.
      callStack.CallStack = new IStackFrame[0];
      Assert.Empty(shown.Rows);
    }

    [Fact]
    public void ABreakpointMovedInAProcedureThatIsNotOpenIsShownOnItsNewLine()
    {
      IBreakpointManager breakpoints = ServiceManager.GetService<IBreakpointManager>();
      DataTable shown = ShownIn(ToolWindows.Breakpoints);
      IBreakpoint breakpoint = breakpoints.AddBreakpoint(Line(1), BreakpointKind.General, BreakpointStatus.Bound);

      // The editors' breakpoint markers, which the debugger module keeps in Visual Studio (not in this host).
      using (new DebugMarkerManager())
        breakpoint.Location = Line(5);

      Assert.Equal(new Point(0, 5), Assert.Single(breakpoints.GetBreakpoints(Procedure)).Location.EditorSpan.Location);
      Assert.Equal(new object[] { "6" }, shown.Rows.Cast<DataRow>().Select(r => r["Line"]));
    }
  }
}
