using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Devart.Shell;
using Devart.SytaTor.Tests;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.SytaTor.FindInvalidObjects.Models;
using Devart.SytaTor.FindInvalidObjects.SqlServer;
using Devart.SytaTor.FindInvalidObjects.SqlServer.Actions;
using Devart.SytaTor.FindInvalidObjects.SqlServer.Invalidators;
using Devart.SytaTor.FindInvalidObjects.Srategies.FastStrategy;
using Devart.SytaTor.SqlServer;
using Xunit;

namespace Devart.SytaTor.FindInvalidObjects.Tests
{
  public class FindInvalidObjectsTests
  {
    // A port nothing listens on, and a short timeout.
    private const string DeadServer = "Data Source=127.0.0.1,1;Connect Timeout=2;User ID=sa;Password=none";

    [Fact]
    public void FoundObjectsTurnIntoAlterAndDropScriptsPerDatabase()
    {
      using (new AddIn())
      {
        var connection = new SqlDataConnection(DeadServer);
        List<InvalidObjectModel> results = BuildResults();

        // The action asks the connection's provider for its fix script generator.
        Actions.FixScriptGenerator.AlterScriptToClipboard(connection, results);
        string alter = Clipboard.GetText();

        Assert.Equal(Lines(
          "USE Sales;", "GO", "",
          "--", "-- Alter View: dbo.vOrders", "--",
          "-- Critical Error: Invalid object name 'dbo.Orders2'", "",
          "-- Created by CREATE VIEW", "ALTER VIEW dbo.vOrders AS SELECT * FROM dbo.Orders2", "GO", "", "",
          "USE Stock;", "GO", "",
          "--", "-- Alter Procedure: [order].pMove", "--",
          "-- Critical Error: Invalid object name 'dbo.Items'",
          "-- Non Critical Error: Could not find stored procedure 'dbo.pLog'", "",
          "ALTER PROCEDURE [order].pMove AS", "BEGIN", "  SELECT * FROM dbo.Items", "  EXEC dbo.pLog", "END", "GO"), alter);
        // Each error is marked on the script's line that holds its broken name.
        string[] lines = alter.Split('\n');
        foreach (InvalidObjectError error in results.SelectMany(r => r.Errors))
          Assert.Contains(error.BrokenObjectName, lines[error.ScriptPosition.Top]);

        Actions.FixScriptGenerator.DropScriptToClipboard(connection, results);

        Assert.Equal(Lines(
          "USE Sales;", "GO", "",
          "--", "-- Drop View: dbo.vOrders", "--",
          "-- Critical Error: Invalid object name 'dbo.Orders2'", "",
          "DROP VIEW dbo.vOrders;", "GO", "", "",
          "USE Stock;", "GO", "",
          "--", "-- Drop Procedure: [order].pMove", "--",
          "-- Critical Error: Invalid object name 'dbo.Items'",
          "-- Non Critical Error: Could not find stored procedure 'dbo.pLog'", "",
          "DROP PROCEDURE [order].pMove;", "GO"), Clipboard.GetText());

        // The shell registers the feature's navigator; with no connection chosen it does nothing.
        ServiceManager.Container.Resolve<IObjectsExplorerNavigator>().Navigate(null, results[0]);
      }
    }

    [Fact]
    public void FoundObjectsShowOneRowAnErrorAndExportToCsv()
    {
      using (new AddIn())
      {
        var viewModel = ServiceManager.GetContainer(Constants.SqlProviderId).Resolve<IInvalidObjectResultViewModel>();
        BuildResults().ForEach(viewModel.AddResult);

        Assert.Equal(new[] { "Sales|dbo|vOrders|View|Invalid object name 'dbo.Orders2'",
            "Stock|order|pMove|Procedure|Invalid object name 'dbo.Items'",
            "Stock|order|pMove|Procedure|Could not find stored procedure 'dbo.pLog'" },
          viewModel.Items.Cast<SqlServer.ViewModel.SqlServerInvalidObjectResultViewModelItem>()
            .Select(i => string.Join("|", i.Database, i.Schema, i.Name, i.Type, i.InvalidReason)));

        string file = System.IO.Path.GetTempFileName();
        try
        {
          Assert.True(Wait(viewModel.ExportDataToCsv(file).ContinueWith(t => t.IsCompleted && !t.IsFaulted)));
          // The header, then a row an error: its object's type, full name and error, parted by commas.
          Assert.Equal(new[] { "Type,ObjectName,InvalidReason",
              "View,[Sales].[dbo].[vOrders],Invalid object name 'dbo.Orders2'",
              "Procedure,[Stock].[order].[pMove],Invalid object name 'dbo.Items'",
              "Procedure,[Stock].[order].[pMove],Could not find stored procedure 'dbo.pLog'" },
            System.IO.File.ReadAllLines(file));
        }
        finally
        {
          System.IO.File.Delete(file);
        }
      }
    }

    [Fact]
    public void SearchOfAServerThatDoesNotAnswerEndsInTheProvidersError()
    {
      using (var addIn = new AddIn())
      {
        var connection = new SqlDataConnection(DeadServer);
        var parameters = new FindInvalidObjectParameters(new[] { "Sales" }, ObjectTypeConverter.ObjectTypes().ToList(), connection);
        IInvalidObjectsInvalidator searcher = new PrimarySearcher(ServiceManager.GetContainer(Constants.SqlProviderId));
        var results = new List<InvalidObjectModel>();

        var error = Assert.Throws<Devart.Data.SqlServer.SqlException>(() =>
          searcher.Search(CancellationToken.None, "Sales", parameters, results, new InvalidObjectProgressReporter()));

        Assert.NotEmpty(error.Message);
        Assert.Empty(results);
        Assert.Equal(FindInvalidObjectsSR.SearcherNamePrimary, searcher.GetFriendlyName());

        // The search the window runs, as the provider's container gives it (strategy, searcher, object model creator and
        // its describer on the server source): the error ends the database's search, goes to the progress, and nothing
        // is found.
        IIocContainer container = ServiceManager.GetContainer(Constants.SqlProviderId);
        using (var progress = ServiceManager.Container.Resolve<IFindInvalidObjectProgress>())
        {
          progress.InvalidObjectFound += (sender, e) => results.Add(e.Value);
          container.Resolve<IFindInvalidObjectStrategy>().Find(container, progress, parameters);
        }
        Assert.Empty(results);

        // Asked for the server's databases, the search hands the error to the shell, which shows it, and offers none.
        addIn.Answer("OK");
        Assert.Empty(new SqlFindInvalidObjectTypesProvider().GetDatabases(connection));
        Assert.Contains(error.Message, addIn.Message);
        Assert.False(connection.IsOpen);
      }
    }

    [Fact]
    public void ConnectionToAServerThatDoesNotAnswerIsRefusedAndTheParametersStayReady()
    {
      using (new AddIn())
      using (var form = new Form())
      {
        var parameters = new ViewModel.FindInvalidObjectsSearchParametersViewModel(ServiceManager.GetContainer(Constants.SqlProviderId));
        var view = new Devart.SytaTor.FindInvalidObjects.View.InvalidObjectParametersView { Dock = DockStyle.Fill };
        form.Controls.Add(view);
        form.Show();
        view.SetViewModel(parameters);
        var changes = new List<string>();
        parameters.PropertyChanged += (sender, e) => changes.Add(e.PropertyName);

        // The page shows the connection opening, the open fails, the choice is refused and nothing was chosen.
        Assert.False(Wait(parameters.SetupDatabasesAsync(new SqlDataConnection(DeadServer))));
        Assert.Null(parameters.SelectedConnection);
        Assert.False(parameters.AllowAnalyze);
        Assert.Empty(parameters.ConnectionsViewModel.ConnectionDatabases);
        Assert.Equal(new[] { "AllowAnalyze" }, changes);

        // Without a connection no database is offered and none is chosen: the list keeps its plain caption and the
        // search can't start.
        Assert.True(Wait(parameters.SetupDatabasesAsync(null)));
        Assert.False(parameters.ConnectionsViewModel.IsSomeDatabaseChecked);
        Assert.Equal(FindInvalidObjectsRes.DatabasesView_btnShowBeakForm_Text, parameters.ConnectionsViewModel.DatabasesText);
        Assert.False(parameters.AllowAnalyze);
      }
    }

    [Fact]
    public void AnErrorIsPlacedOnTheNameItBreaksAndTheTextsCallsAreFound()
    {
      using (new AddIn())
      {
        IIocContainer container = ServiceManager.GetContainer(Constants.SqlProviderId);
        string source = "CREATE PROCEDURE [order].pMove AS\nBEGIN\n  SELECT * FROM dbo.Items WITH (INDEX(IX_Gone)) WHERE Id = Sales.dbo.fTotal(1)\n"
          + "  EXEC pLog\nEND";

        // The searchers place an error on the broken name in the object's text, its line and columns from 0.
        TextSpan span = SqlStatementBlockHelper.GetFragment(container, "Stock", "order", source, "dbo.Items");
        Assert.Equal(new TextSpan(16, 2, 25, 2), span);
        Assert.Equal(TextSpan.Empty, SqlStatementBlockHelper.GetFragment(container, "Stock", "order", source, "dbo.Gone"));

        // The parameters and index-hint searchers check the procedures, functions and indexes the text names; an
        // unqualified name is in the database and schema given.
        Assert.Equal(new[] { "Table Stock.dbo.Items", "Index Stock.dbo.IX_Gone", "Function Sales.dbo.fTotal", "Procedure Stock.order.pLog" },
          SqlStatementBlockHelper.GetExecSqlReferences(container, "Stock", "order", source)
            .Select(r => r.Type + " " + r.Parent.Parent.Name + "." + r.Parent.Name + "." + r.Name));
        // A text that doesn't parse names nothing.
        Assert.Empty(SqlStatementBlockHelper.GetExecSqlReferences(container, "Stock", "dbo", "CREATE PROCEDURE AS"));
      }
    }

    /// <summary>Runs the window's messages until the task ends (its continuations come back on the window's thread).</summary>
    private static T Wait<T>(System.Threading.Tasks.Task<T> task)
    {
      DateTime end = DateTime.Now.AddSeconds(30);
      while (!task.IsCompleted && DateTime.Now < end)
        Application.DoEvents();
      return task.Result;
    }

    /// <summary>
    /// Two invalid objects in two databases, the second (in a schema whose name is a keyword) with two errors, as the
    /// searchers build them.
    /// </summary>
    private static List<InvalidObjectModel> BuildResults()
    {
      // Its header comment names the statement that created it.
      string viewSource = "-- Created by CREATE VIEW\nCREATE VIEW dbo.vOrders AS SELECT * FROM dbo.Orders2";
      var view = new InvalidObjectModel { Id = 1, FullName = "[Sales].[dbo].[vOrders]", Type = "View", SourceText = viewSource };
      AddParts(view, "Sales", "dbo", "vOrders");
      view.Errors.Add(Error("Invalid object name 'dbo.Orders2'", "dbo.Orders2", viewSource, ErrorType.Critical));

      string procedureSource = "\r\nCREATE OR ALTER PROCEDURE [order].pMove AS\nBEGIN\n  SELECT * FROM dbo.Items\n  EXEC dbo.pLog\nEND\r\n";
      var procedure = new InvalidObjectModel { Id = 2, FullName = "[Stock].[order].[pMove]", Type = "Procedure", SourceText = procedureSource };
      AddParts(procedure, "Stock", "order", "pMove");
      string trimmed = procedureSource.Trim('\r', '\n');
      procedure.Errors.Add(Error("Invalid object name 'dbo.Items'", "dbo.Items", trimmed, ErrorType.Critical));
      procedure.Errors.Add(Error("Could not find stored procedure 'dbo.pLog'", "dbo.pLog", trimmed, ErrorType.NonCritical));
      return new List<InvalidObjectModel> { view, procedure };
    }

    private static void AddParts(InvalidObjectModel model, string database, string schema, string name)
    {
      model.FullNameParts.Add("database", database);
      model.FullNameParts.Add("schema", schema);
      model.FullNameParts.Add("object", name);
    }

    /// <summary>
    /// An error whose position is the broken name's place in the (trimmed) source: line and column from 0.
    /// </summary>
    private static InvalidObjectError Error(string message, string brokenName, string source, ErrorType type)
    {
      string[] lines = source.Split('\n');
      int line = Array.FindIndex(lines, l => l.Contains(brokenName));
      int column = lines[line].IndexOf(brokenName, StringComparison.Ordinal);
      return new InvalidObjectError
      {
        Message = message,
        BrokenObjectName = brokenName,
        Type = type,
        Position = new TextSpan(column, line, column + brokenName.Length, line)
      };
    }

    private static string Lines(params string[] lines)
    {
      return string.Join(Environment.NewLine, lines);
    }
  }
}
