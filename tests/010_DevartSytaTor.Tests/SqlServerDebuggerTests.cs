using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Debugger;
using Devart.SytaTor.Tests;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.Wizards;
using Xunit;
using Provider = Devart.Data.SqlServer;

namespace Devart.SytaTor.Debugger.Tests
{
  /// <summary>The SQL Server debugger (011), which the debugger service finds among the shell's MEF exports.</summary>
  public sealed class SqlServerDebuggerTests : IDisposable
  {
    private const string NoServer = "Data Source=127.0.0.1,1;Connect Timeout=1;User ID=sa;Password=none";
    private readonly AddIn shell = new AddIn();

    public void Dispose()
    {
      shell.Dispose();
    }

    [Fact]
    public void StartingOnAServerThatDoesNotAnswerEndsInItsErrorAndLeavesTheDebuggerStopped()
    {
      // The shell loaded SqlServerDebuggerModule: its Debug command (which opens the debug wizard) stands in place of the
      // generic compile commands.
      Assert.NotNull(ServiceManager.Commands.FindCommand("CodeDebugger", "DebuggerSql"));
      Assert.Null(ServiceManager.Commands.FindCommand("CompileObject", "Debugger"));

      string refused = Assert.Throws<Provider.SqlException>(() => new Provider.SqlConnection(NoServer).Open()).Message;
      SqlDataConnection connection = new SqlDataConnection(NoServer);
      IDebuggerService debugger = ServiceManager.Debugger;
      ManualResetEventSlim ended = new ManualResetEventSlim();
      debugger.AfterTerminate += (sender, e) => ended.Set();

      // As the debug wizard starts the procedure that its page gives; the user answers the error's message box.
      shell.Answer("OK");
      debugger.StartDebugObject(new SqlProcedure(connection, null, "dbo", "GetOrders"));

      // The debugger's events come to the host's UI thread (this one), which runs them while it waits.
      DateTime limit = DateTime.Now.AddSeconds(30);
      while (!ended.IsSet && DateTime.Now < limit)
        Application.DoEvents();
      Assert.True(ended.IsSet);
      Assert.Contains(refused, shell.Message);
      Assert.Equal(DebugStatus.None, debugger.Status);
      Assert.False(connection.IsOpen);
    }

    [Fact]
    public void TheDebugWizardsObjectPageShowsTheWizardsProcedureAndGivesBackTheChosenOne()
    {
      SqlDataConnection connection = new SqlDataConnection(NoServer);
      SqlProcedure procedure = new SqlProcedure(connection, "Sales", "dbo", "GetOrders");
      var wizard = new Devart.SytaTor.Debugger.SqlServer.SqlServerDebugWizard(ServiceManager.GetContainer(Constants.SqlProviderId)) { Procedure = procedure };
      var page = new DebugObjectPage(wizard);
      TableDestinationControl picker = page.Controls.OfType<TableDestinationControl>().Single();

      // The picker asks the server for the procedure's database, which doesn't answer: the user answers its error.
      shell.Answer("OK");
      page.LoadState();
      Assert.NotNull(shell.Message);
      Assert.Same(procedure, picker.GetProperty(DestinationProperty.SelectedItem));
      Assert.Equal("Sales", picker.GetProperty(DestinationProperty.Owner));
      Assert.True(picker.IsReady);
      SqlProcedure other = new SqlProcedure(connection, "Sales", "dbo", "GetCustomers");
      picker.SetProperty(DestinationProperty.SelectedItem, other);
      Assert.Same(other, wizard.Procedure);

      // The picker reads the databases and procedures through the SQL Server provider's presenter, from the server.
      string refused = Assert.Throws<Provider.SqlException>(() => new Provider.SqlConnection(NoServer).Open()).Message;
      Assert.Equal(refused, Assert.Throws<Provider.SqlException>(() => picker.DestinationPresenter.GetOwners(connection)).Message);
    }
  }
}
