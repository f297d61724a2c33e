/*
 * Drives the execution history end to end through the shell. Executed publishes a
 * QueryExecutedEvent, a background recorder writes it to the store and then raises
 * ExecutedQueryTextsEvent, and the tests count that event to know when writing is done. Results
 * are then read back through IExecutionHistoryService by date range and word, or straight from the
 * file through HistoryStore. The tests also check purging after an options change, the fault
 * raised for a store file that isn't a database, and that queries are still answered while a
 * corrupted store is being reported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Devart.Shell;
using Devart.SytaTor.ExecutionHistory;
using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.SytaTor.SqlServer;
using ExecutionHistory;
using Xunit;

namespace Devart.SytaTor.Tests
{
  public partial class HistoryTests
  {
    [Fact]
    public void ExecutionsAreRecordedFoundByWordAndDateAndPurgedByAge()
    {
      using (var shell = new AddIn())
      {
        var history = ServiceManager.Container.Resolve<IExecutionHistoryService>();
        int recorded = 0;
        // The handler adds the number of texts in each batch; Interlocked keeps the count right if
        // it runs on another thread.
        var token = ServiceManager.Events.GetEvent<ExecutedQueryTextsEvent>().Subscribe(queries => Interlocked.Add(ref recorded, queries.Length), true);
        // "SELECT * FROM dbo.Customers" is 27 characters, so with the 250 spaces "Bakery" starts
        // at index 291, far from the start of the text.
        string longQuery = "SELECT * FROM dbo.Customers" + new string(' ', 250) + "WHERE Name = 'Bakery'";
        Executed("SELECT * FROM dbo.Orders", DateTime.Now.AddHours(-1));
        Executed(longQuery, DateTime.Now.AddHours(-2));
        // At 100 days old, this one is outside every search below and older than the 30-day
        // StoreInterval set later.
        Executed("DELETE FROM dbo.Orders WHERE Id = 7", DateTime.Now.AddDays(-100));
        // The recorder writes what it was told every two seconds.
        for (int i = 0; i < 100 && recorded < 3; i++)
          Thread.Sleep(100);
        ServiceManager.Events.GetEvent<ExecutedQueryTextsEvent>().Unsubscribe(token);
        // Exactly three means all were written within the 10 s wait, and none twice.
        Assert.Equal(3, recorded);

        // A word of the text, in the preview or past it; the history window asks from the start of a day.
        IExecutedQueryInfo[] found = history.GetExecutedQueries(DateTime.Today.AddDays(-1), DateTime.Now, "orders");
        // The DELETE also contains "Orders" but falls before the start of yesterday, so the match
        // is case-insensitive and bounded by date.
        Assert.Equal(new[] { "SELECT * FROM dbo.Orders" }, found.Select(q => q.PreviewText));
        IExecutedQueryInfo orders = found[0];
        Assert.Equal(("shop", "Warehouse", "clerk", TimeSpan.FromSeconds(1), ExecutionStatus.Success), (orders.Server, orders.Database, orders.User, orders.Duration, orders.ExecutionStatus));
        // The connection string is kept without its secrets.
        Assert.DoesNotContain("secret", orders.ConnectionString);
        Assert.Contains("initial catalog=Warehouse", orders.ConnectionString, StringComparison.OrdinalIgnoreCase);
        found = history.GetExecutedQueries(DateTime.Today.AddDays(-1), DateTime.Now, "bakery");
        // The full text comes back, not its preview.
        Assert.Equal(longQuery, history.GetScriptText(found.Single()));
        // The bounds are passed later-first here and still give both recent queries, so their
        // order doesn't matter.
        Assert.Equal(2, history.GetExecutedQueries(DateTime.Now, DateTime.Today.AddDays(-1)).Length);
        // A range ending 3 hours ago holds neither the 1 h nor the 2 h query.
        Assert.Empty(history.GetExecutedQueries(DateTime.Today.AddDays(-1), DateTime.Now.AddHours(-3)));

        // The store keeps queries for StoreInterval days: a change of the options purges the older ones.
        ServiceManager.Options.SetValue("ExecutionHistoryOptions", "StoreInterval", 30);
        // The option may hold environment variables; expanded, it is the folder Stored opens.
        string folder = Environment.ExpandEnvironmentVariables((string)ServiceManager.Options.GetValue("ExecutionHistoryOptions", "FolderToStore"));
        // The purge runs in the background, so this waits while the file still holds all three.
        for (int i = 0; i < 100 && Stored(folder).Length == 3; i++)
          Thread.Sleep(100);
        // Hours from now, rounded: the -1 and -2 queries stay, and the one at about -2400 is gone.
        Assert.Equal(new[] { -2, -1 }, Stored(folder).Select(q => (int)Math.Round((q.ExecutedOn - DateTime.Now).TotalHours)).OrderBy(h => h));
      }
    }

    [Fact]
    public void StoreFileThatIsNotLiteDbGivesHistoryFault()
    {
      string folder = Path.Combine(Path.GetTempPath(), "history-tests-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      try
      {
        // 15,000 characters of plain text stand where the database file belongs.
        File.WriteAllText(Path.Combine(folder, "ExecutedQueries.db"), string.Concat(Enumerable.Repeat("not a database ", 1000)));
        using (var store = new HistoryStore(folder, "ExecutedQueries.db"))
          Assert.Throws<ExecutionHistoryFaultException>(() => store.SearchQueries(DateTime.MinValue, DateTime.MaxValue, null));
      }
      finally
      {
        // Recursive delete, run even when the assertion fails.
        Directory.Delete(folder, true);
      }
    }

    [Fact]
    public void HistoryIsAnsweredWhileTheUserIsToldThatACorruptedStoreWasSetAside()
    {
      using (var shell = new AddIn())
      {
        var history = ServiceManager.Container.Resolve<IExecutionHistoryService>();
        string folder = Environment.ExpandEnvironmentVariables((string)ServiceManager.Options.GetValue("ExecutionHistoryOptions", "FolderToStore"));
        Directory.CreateDirectory(folder);
        // The junk is written before anything is recorded, so the recorder's next write meets it.
        File.WriteAllText(Path.Combine(folder, "ExecutedQueries.db"), string.Concat(Enumerable.Repeat("not a database ", 1000)));
        Executed("SELECT * FROM dbo.Orders", DateTime.Now);
        // The recorder sets the store aside and tells the user on the UI thread (this one, busy until it pumps).
        for (int i = 0; i < 100 && !File.Exists(Path.Combine(folder, "ExecutedQueries.db corrupted")); i++)
          Thread.Sleep(100);
        // The test thread is the UI thread and isn't pumping, so the query runs on the pool;
        // answering within 5 s shows the service doesn't wait on the pending message.
        var asked = System.Threading.Tasks.Task.Run(() => history.GetExecutedQueries(DateTime.Today, DateTime.Now));
        bool answered = asked.Wait(5000);

        // The user reads the message, then closes the options that follow it (or the error of their dialog).
        shell.Answer("OK");
        bool closed = false;
        // A Forms timer ticks only while messages are pumped, which the loop below does.
        var closer = new System.Windows.Forms.Timer { Interval = 100 };
        closer.Tick += (s, e) => System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>()
          .Where(f => f.GetType().Name == "OptionsDialog").ToList().ForEach(f => { closed = true; f.Close(); });
        closer.Start();
        // Pumps up to 500 times until an options dialog has been closed or the shell shows
        // something other than the restored-file message.
        for (int i = 0; i < 500 && !closed && (shell.Message == null || shell.Message.StartsWith(ExecutionHistorySR.StorageFileRestoredSuccessfully)); i++)
          Pump();
        closer.Dispose();
        Assert.True(answered);
      }
    }

    /// <summary>
    /// Opens and disposes its own store on each call; the full date range and a null filter return
    /// every record.
    /// </summary>
    private static ExecutedQueryInfo[] Stored(string folder)
    {
      using (var store = new HistoryStore(folder, "ExecutedQueries.db"))
        return store.SearchQueries(DateTime.MinValue, DateTime.MaxValue, null);
    }

    /// <summary>
    /// Tells the program a query ran, as the editor does, on the program's SQL Server connection.
    /// </summary>
    private static void Executed(string text, DateTime executedOn)
    {
      // The connection string carries Pwd=secret, which the first test checks is dropped from what
      // is kept.
      ServiceManager.Events.GetEvent<QueryExecutedEvent>().Publish(null, new QueryExecutedEventArgs
      {
        QueryText = text, ExecutedOn = executedOn, Duration = TimeSpan.FromSeconds(1), Status = ExecutionStatus.Success,
        Server = "shop", Database = "Warehouse", User = "clerk",
        ConnectionSupport = new SqlDataConnection("Data Source=shop;Initial Catalog=Warehouse;User ID=clerk;Pwd=secret")
      });
    }
  }
}
