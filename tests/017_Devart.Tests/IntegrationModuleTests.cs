using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Devart.Shell;
using Devart.Shell.DocumentHistory;
using Devart.SytaTor.Integration;
using Devart.SytaTor.SqlServer;
using ExecutionHistory;
using Xunit;

namespace Devart.SytaTor.Tests
{
  public class IntegrationModuleTests
  {
    [Fact]
    public void ModuleStartsTheAddInWithTheHostsFeaturesAndAModulesWindowOpensForItsPane()
    {
      using (new AddIn())
      {
        IModuleManager modules = ServiceManager.GetService<IModuleManager>();
        // The modules of the host edition's features: execution history, warnings, find invalid objects, debugger,
        // document history.
        foreach (string id in new[] { "946036D4-9C89-404D-86B7-16C01486BF97", "D3C7A6E4-74BC-43DA-AC72-C946E0E95EF6",
          "A13056B7-681E-43AA-9329-258BEC791510", "33AF1542-2A3D-4687-BD6E-3BD5DAE9066D", "6128779D-E084-49CA-B6F6-9C185BE041F3" })
          Assert.True(modules.IsModuleRegistered(new Guid(id)), id);
        // The product's trial commands are in the host's menus.
        Assert.NotNull(ServiceManager.Commands.FindCommand("ActivateProduct", "Standard"));

        // The user opens the execution history: the host's window is the one the package's pane shows.
        Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand("ExecutionHistory", "ExecutionHistory", null));
        IToolWindow window = ServiceManager.Windows.FindToolWindow(typeof(ExecutionHistoryPane).GUID);
        Assert.NotNull(window.HostedControl);
      }
    }

    /// <summary>A part's handler of errors: those of a cancelled operation are not for the user.</summary>
    private sealed class CancelledErrors : Devart.Shell.IErrorHandler
    {
      public bool ShouldSuppressException(object sender, Exception ex) => ex is OperationCanceledException;

      public string GetCustomMessage(Exception e) => null;

      public bool IsFatalException(object sender, Exception ex) => false;

      public bool IsMessageException(object sender, Exception ex) => false;

      public bool ShouldShowMessageException(object sender, Exception ex) => false;

      public void AddErrorReportText(ErrorReportInfoType contentType, StringBuilder text, object sender, IProductInfo productInfo, ErrorReportData errorReportData)
      {
      }
    }

    [Fact]
    public void ErrorHandedToTheShellIsShownInAMessageBoxUnlessAHandlerSuppressesIt()
    {
      using (var addIn = new AddIn())
      {
        addIn.Answer("OK");
        ServiceManager.HandleException(this, new InvalidOperationException("The connection is closed."));
        Assert.Equal("The connection is closed.", addIn.Message);

        ServiceManager.GetService<IErrorReportService>().AddErrorHandler(new CancelledErrors());
        addIn.Answer("OK");
        ServiceManager.HandleException(this, new OperationCanceledException());
        Assert.Null(addIn.Message);
      }
    }

    [Fact]
    public void HostsExecuteOfAQueryDocumentIsWarnedOfAndRecordedInTheHistory()
    {
      using (var addIn = new AddIn())
      {
        var connection = new SqlDataConnection("Data Source=localhost,1;Initial Catalog=Sales;Connect Timeout=1");
        var recorded = new List<string>();
        var token = ServiceManager.Events.GetEvent<ExecutedQueryTextsEvent>().Subscribe(
          queries => { lock (recorded) recorded.AddRange(queries.Select(q => q.Value)); }, true);

        // The user is warned and answers "Don't Execute" on the message box: the script doesn't run.
        var delete = new Ssms.QueryDocument("Query1.sql") { Sql = "SELECT * FROM dbo.Orders;\r\nDELETE FROM dbo.Orders;", ConnectionSupport = connection };
        string warning = string.Format(ExecutionWarningsSR.DeleteWithoutWhere, "dbo.Orders", 2);
        addIn.Answer(ExecutionWarningsSR.DontExecute);
        Assert.Equal(CommandStatus.Handled, delete.Execute());
        Assert.Equal(warning, addIn.Message);

        // Answered "Execute Anyway", it runs on the document's connection (no server listens): the add-in tells the
        // program it ran, with its text and connection, and the history keeps it.
        addIn.Answer(ExecutionWarningsSR.ExecuteAnyway);
        Assert.ThrowsAny<Exception>(() => delete.Execute());
        Assert.Equal(warning, addIn.Message);
        for (int i = 0; i < 100 && recorded.Count == 0; i++)
          Thread.Sleep(100);
        ServiceManager.Events.GetEvent<ExecutedQueryTextsEvent>().Unsubscribe(token);
        Assert.Equal(new[] { delete.Sql }, recorded);
      }
    }

    /// <summary>Runs the test on a script file that the add-in opened through the shell (IUIShell.OpenFile); removes the file after.</summary>
    private static void WithOpenedScript(string name, string text, Action<IDocument> test)
    {
      string script = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N") + ".sql");
      File.WriteAllText(script, text);
      try
      {
        using (new AddIn(Ssms.QueryDocumentHost.Register))
        {
          Assert.True(ServiceManager.UIShell.OpenFile(script, null));
          test(ServiceManager.Documents.FindDocument(script));
        }
      }
      finally
      {
        File.Delete(script);
      }
    }

    /// <summary>
    /// Execute in a script opened through the shell that has no connection is the host's (it asks for a connection
    /// itself): the add-in leaves the command unhandled and records nothing in the execution history.
    /// </summary>
    [Fact]
    public void HostsExecuteOfAScriptWithNoConnectionIsLeftToTheHost()
    {
      WithOpenedScript("long-report", "SELECT * FROM dbo.Orders;", document =>
      {
        Assert.Equal(CommandStatus.Unhandled, ((Ssms.QueryDocument)document).Execute());

        var history = (ExecutionHistoryRecorder)ServiceManager.Container.Resolve<IExecutionHistoryService>();
        history.FlushPendingQueries(null);
        Assert.Empty(history.GetExecutedQueries(DateTime.Today, DateTime.Today.AddDays(1)));
      });
    }

    [Fact]
    public void ScriptOpenedThroughTheShellIsShownAndOnceClosedIsAmongTheHistorysClosedDocuments()
    {
      WithOpenedScript("stock-report", "SELECT * FROM dbo.Stock;", document =>
      {
        Assert.NotNull(document.Window);

        Assert.True(ServiceManager.Documents.CloseDocument(document, SaveOptions.NoSave));
        Assert.Contains(ServiceManager.GetService<IDocumentHistoryService>().ClosedDocuments, d => d.FileName == document.FileName);
      });
    }
  }
}
