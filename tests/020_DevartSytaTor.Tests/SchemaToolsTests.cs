using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Tests;
using Devart.SytaTor.Tests;
using Devart.SytaTor.DbObjectControllers;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.SummaryControllers;
using Devart.SytaTor.SummaryControllers.SqlServer;
using Xunit;

namespace Devart.SytaTor.SchemaTools.Tests
{
  /// <summary>The schema tools as the add-in (the host edition: SchemaTools, SchemaExportWizard, ExecuteScript, SchemaComparer) loads them.</summary>
  public class SchemaToolsTests
  {
    private const string NoServer = "Data Source=127.0.0.1,1;Initial Catalog=Shop;Connect Timeout=1";

    /// <summary>The UI thread's context: what the module's asynchronous work posts back runs when pumped, its errors kept.</summary>
    private sealed class UIContext : SynchronizationContext
    {
      private readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> posted = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();
      public readonly List<Exception> Errors = new List<Exception>();

      public override void Post(SendOrPostCallback d, object state) => posted.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));

      /// <summary>Runs what was posted until an error comes or the time is up.</summary>
      public void PumpUntilError(int seconds)
      {
        for (int i = 0; i < seconds * 20 && Errors.Count == 0; i++)
        {
          Application.DoEvents();
          while (posted.TryDequeue(out var item))
          {
            try { item.Key(item.Value); }
            catch (Exception e) { Errors.Add(e); }
          }
          Thread.Sleep(50);
        }
      }
    }

    /// <summary>
    /// Generate Script As is SqlSchemaToolsModule's, which the shell loads only with the SchemaTools feature, as it loads
    /// SqlExecuteScriptModule only with ExecuteScript: the add-in has both, the command line's edition neither. With it,
    /// the command for a table and a procedure built in the model (copy CREATE to the clipboard, DROP to a file) copies the module's option group, has
    /// the SQL Server export script the two objects of their database, and hands the text on only when the export ends well: no server answers here, so the export ends
    /// on connecting, with the connection's own error, and neither the clipboard nor a file is written.
    /// </summary>
    [Fact]
    public void GenerateScriptAsLoadsWithItsFeatureAndEndsOnTheConnectionsError()
    {
      TextWriter stdout = Console.Out;
      Console.SetOut(new StringWriter());
      SynchronizationContext previous = SynchronizationContext.Current;
      try
      {
        string expected;
        using (var connection = new System.Data.SqlClient.SqlConnection(NoServer))
          expected = Assert.ThrowsAny<Exception>(() => connection.Open()).Message;

        using (new AddIn())
        {
          Assert.NotNull(ServiceManager.Commands.FindCommand("ExecuteScript", "ScriptExecution"));
          var connection = new SqlDataConnection(NoServer);
          var table = new SqlTable("Customers", "Shop") { ConnectionSupport = connection };
          table.AddColumn("Id", new SqlColumnType("int"), false);
          var procedure = new SqlProcedure(connection, "Shop", "dbo", "pListCustomers");
          Clipboard.SetText("untouched");
          foreach (string command in new[] { "SchemaExportGenerateScriptAsCreateClipboard", "SchemaExportGenerateScriptAsDropToNewFile" })
          {
            var context = new UIContext();
            SynchronizationContext.SetSynchronizationContext(context);
            Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(command, "SchemaExport", new IDbObject[] { table, procedure }));
            context.PumpUntilError(20);
            Exception error = Assert.Single(context.Errors);
            Assert.Contains(expected.Split('\n')[0].Trim(), error.ToString());
            Assert.Empty(Application.OpenForms.Cast<Form>());
            Assert.Equal("untouched", Clipboard.GetText());
          }
        }
        // The command line's edition alone loads neither module.
        using (new ProgramShell())
        {
          Assert.Null(ServiceManager.Commands.FindCommand("SchemaExportGenerateScriptAsCreateClipboard", "SchemaExport"));
          Assert.Null(ServiceManager.Commands.FindCommand("ExecuteScript", "ScriptExecution"));
        }
      }
      finally
      {
        SynchronizationContext.SetSynchronizationContext(previous);
        Console.SetOut(stdout);
      }
    }

    /// <summary>A table built in the model on a connection to no server, with its primary key and an index.</summary>
    private static SqlTable Orders(out SqlRelationalIndex index)
    {
      var connection = new SqlDataConnection(NoServer);
      var orders = new SqlTable("Orders", "Shop") { ConnectionSupport = connection, ServerInformation = connection.ServerInformation };
      orders.AddColumn("Id", new SqlColumnType("int"), false);
      SqlColumn created = orders.AddColumn("Created", new SqlColumnType("datetime"), false);
      orders.Constraints.Add(new SqlUniqueKey("PK_Orders", orders, true, "Id"));
      index = new SqlRelationalIndex("IX_Orders_Created", orders) { ConnectionSupport = connection, ServerInformation = connection.ServerInformation };
      index.Columns.Add(created);
      orders.Indexes.Add(index);
      return orders;
    }

    private const string CreateOrders = "CREATE TABLE [dbo].[Orders] (\r\n  [Id] int NOT NULL,\r\n  [Created] datetime NOT NULL,\r\n" +
      "  CONSTRAINT [PK_Orders] PRIMARY KEY CLUSTERED ([Id])\r\n)";

    /// <summary>SQL Server's separator after a statement (GO on its own line), and the empty line before the next.</summary>
    private static readonly string Go = Environment.NewLine + "GO" + Environment.NewLine + Environment.NewLine;

    private const string CreateIndex = "CREATE NONCLUSTERED INDEX [IX_Orders_Created] ON [dbo].[Orders] ([Created])";

    /// <summary>
    /// The schema comparison engine (006's ComparisonService, registered with SchemaComparer) writes the scripts of the SQL Server
    /// script generator, as the provider's container gives it: a table's DROP and CREATE parted by GO (the engine's
    /// separator from the server's information), and an index's CREATE and DROP from its table compared with and without
    /// it. The generator tunes the engine's options with the script helper, which 007 registers under SchemaComparer.
    /// </summary>
    [Fact]
    public void ScriptGeneratorWritesATablesDropAndCreateAndAnIndexsCreateAndDropThroughTheComparisonEngine()
    {
      using (new AddIn())
      {
        var generator = ServiceManager.GetContainer(Constants.SqlProviderId).Resolve<ISqlScriptGenerator>();
        SqlTable orders = Orders(out SqlRelationalIndex index);

        // The generator starts with the USE of the objects' database (the option ScriptUseDatabase of Generate Script As).
        string use = "USE Shop" + Go;
        Assert.Equal(use + "DROP TABLE [dbo].[Orders]" + Go + CreateOrders, generator.Generate(new IDbObject[] { orders }, GenerateContentType.DropAndCreate));
        Assert.Equal(use + CreateIndex + Go.TrimEnd(), generator.Generate(new IDbObject[] { index }, GenerateContentType.CreatableObjects));
        Assert.Equal(use + "DROP INDEX [IX_Orders_Created] ON [dbo].[Orders]" + Go.TrimEnd(), generator.Generate(new IDbObject[] { index }, GenerateContentType.DropObjects));
      }
    }

    /// <summary>
    /// A table's summary text (its controller from the program's summary registry) is the engine's creation script: the
    /// table, then its index.
    /// </summary>
    [Fact]
    public void TableSummaryTextIsTheEnginesCreationOfTheTableAndItsIndex()
    {
      using (new AddIn())
      {
        ISummaryWindowService summaryWindow = ServiceManager.Container.Resolve<ISummaryWindowService>();
        SqlSummaryControllersRegistrator.RegisterSummaryControllers(summaryWindow);
        SqlTable orders = Orders(out _);

        var controller = (SummaryController)summaryWindow.GetController(typeof(SqlTable));
        Assert.Equal(CreateOrders + Go + CreateIndex, controller.GetSummaryInfo(orders, SummaryTypes.Text, false).Text);
      }
    }

    private static IEnumerable<Control> All(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

    /// <summary>
    /// Opens the Generate Script wizard from the module's SchemaExport command on the object (or the wizard of the command
    /// given); the user (a timer) works in it while the program runs, one step a tick, until the step says it is done
    /// and Cancel closes it.
    /// </summary>
    private static void RunWizard(object target, Func<Form, bool> step, string command = "SchemaExport", string group = "SchemaExport")
    {
      using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
      {
        timer.Tick += (s, e) =>
        {
          Form form = Application.OpenForms.OfType<Devart.Shell.Wizards.WizardForm>().FirstOrDefault();
          if (form != null && step(form))
          {
            timer.Stop();
            ((Button)All(form).First(c => c.Name == "btCancel")).PerformClick();
          }
        };
        timer.Start();
        // The wizard opens without blocking.
        Assert.Equal(CommandStatus.Handled, ServiceManager.Commands.InvokeCommand(command, group, target));
        for (int i = 0; i < 200 && Application.OpenForms.OfType<Devart.Shell.Wizards.WizardForm>().Any(); i++)
        {
          Application.DoEvents();
          Thread.Sleep(50);
        }
      }
      Assert.Empty(Application.OpenForms.OfType<Devart.Shell.Wizards.WizardForm>());
    }

    /// <summary>
    /// The Generate Script wizard opens from the module's SchemaExport command (SchemaTools with the SchemaExportWizard
    /// feature) on a table built in the model: on its connection page, with the table's kept connection (listed by its
    /// name), its database and a file named after it, and its pages listed (connection, content, options, errors,
    /// progress, finish). The page
    /// checks the connection as the user goes on: no server answers here, so the wizard shows the connection's error and
    /// stays on it until cancelled.
    /// </summary>
    [Fact]
    public void GenerateScriptWizardOpensOnItsConnectionPageAndStaysWhileTheServerDoesNotAnswer()
    {
      TextWriter stdout = Console.Out;
      Console.SetOut(new StringWriter());
      try
      {
        // The error of a connection to that server, outside the pool the wizard's connection uses.
        string refused;
        using (var connection = new System.Data.SqlClient.SqlConnection(NoServer + ";Pooling=false"))
          refused = Assert.ThrowsAny<Exception>(() => connection.Open()).Message;
        using (var addIn = new AddIn())
        {
          addIn.Answer("OK");
          IDataConnection connection = ServiceManager.GetService<IDataConnectionService>().CreateConnection(Constants.SqlProviderId, NoServer, "Shop server", false, true);
          var table = new SqlTable("Customers", "Shop") { ConnectionSupport = connection.ConnectionSupport };
          var seen = new List<string>();
          int ticks = 0;
          RunWizard(table, form =>
          {
            Control page = All(form).OfType<Devart.Shell.Wizards.WizardPage>().First(p => p.Visible);
            string Text(string name) => All(page).First(c => c.Name == name).Text;
            seen.Add(((Devart.Shell.Wizards.WizardPage)page).Id + ":" + Text("cbConnection") + ":" + Text("cbDatabase") + ":" + Text("edFileName"));
            if (ticks++ == 0)
            {
              seen.Add(string.Join(",", ((ListBox)All(form).First(c => c.Name == "lbxPages")).Items.Cast<Devart.Shell.Wizards.WizardPageInfo>().Select(info => info.Id)));
              ((Button)All(form).First(c => c.Name == "btNext")).PerformClick();
            }
            return ticks > 15;
          });
          Assert.True(ticks > 15, string.Join("\n", seen));
          string opened = "PageSchemaConnection:Shop server:Shop:Shop";
          Assert.Equal(opened, seen[0]);
          Assert.Equal("PageSchemaConnection,PageSchemaMode,PageDdlOptions,PageErrorsOptions,PageProgress,PageFinish", seen[1]);
          Assert.Equal(opened, seen.Last());
          Assert.Contains(refused, addIn.Message);
          Assert.False(connection.ConnectionSupport.IsOpen);
        }
      }
      finally
      {
        Console.SetOut(stdout);
      }
    }

    /// <summary>
    /// The Generate Script wizard's Save Command Line (with the SchemaExportCmd feature) opens the editor on the `script`
    /// line of the wizard's connection, database and output file, which the shell's parser reads back to those values.
    /// </summary>
    [Fact]
    public void GenerateScriptWizardSavesItsScriptCommandLine()
    {
      TextWriter stdout = Console.Out;
      Console.SetOut(new StringWriter());
      try
      {
        using (new AddIn())
        {
          IDataConnection connection = ServiceManager.GetService<IDataConnectionService>().CreateConnection(Constants.SqlProviderId, NoServer, "Shop server", false, true);
          string line = null;
          int ticks = 0;
          RunWizard(new SqlTable("Customers", "Shop") { ConnectionSupport = connection.ConnectionSupport }, form =>
          {
            // The editor is a dialog, opened after the tick: the ticks go on while it is open.
            CmdSettingsEditorForm editor = Application.OpenForms.OfType<CmdSettingsEditorForm>().FirstOrDefault();
            if (editor != null)
            {
              line = editor.CommandText;
              editor.Close();
            }
            else if (ticks++ == 0)
              form.BeginInvoke((Action)((Button)All(form).First(c => c.Name == "btnSave")).PerformClick);
            return line != null || ticks > 15;
          });
          Assert.NotNull(line);
          CommandLine commandLine = new CommandLine('/', ':');
          commandLine.Parse("App.exe " + line);
          Assert.Equal("script", commandLine.Argument);
          Assert.Equal(new[] { "connection", "database", "outputfile" }, commandLine.Options.Select(o => o.Name));
          string[] values = commandLine.Options.Select(o => CommandLine.ClearQuotes(o.Value)).ToArray();
          Assert.Equal(NoServer, values[0]);
          Assert.Equal("Shop", values[1]);
          Assert.Matches(@"^Shop.*\.sql$", Path.GetFileName(values[2]));
        }
      }
      finally
      {
        Console.SetOut(stdout);
      }
    }

    /// <summary>
    /// The Execute Script wizard (the ExecuteScript command on a script file) checks its file page's file and connection
    /// when the user runs it (its action button): no server answers here, so the wizard shows the connection's error and
    /// stays on the page until cancelled.
    /// </summary>
    [Fact]
    public void ExecuteScriptWizardStaysOnItsFilePageWhileTheServerDoesNotAnswer()
    {
      string refused;
      using (var connection = new System.Data.SqlClient.SqlConnection(NoServer + ";Pooling=false"))
        refused = Assert.ThrowsAny<Exception>(() => connection.Open()).Message;
      string script = Path.Combine(Path.GetTempPath(), "execute-" + Guid.NewGuid().ToString("N") + ".sql");
      File.WriteAllText(script, "SELECT 1");
      try
      {
        using (var addIn = new AddIn())
        {
          addIn.Answer("OK");
          ServiceManager.GetService<IDataConnectionService>().CreateConnection(Constants.SqlProviderId, NoServer, "Shop server", false, true);
          var seen = new List<string>();
          RunWizard(script, form =>
          {
            seen.Add(All(form).OfType<Devart.Shell.Wizards.WizardPage>().First(p => p.Visible).Id);
            if (seen.Count == 1)
              ((Button)All(form).First(c => c.Name == "btFinish")).PerformClick();
            return seen.Count > 15;
          }, "ExecuteScript", "ScriptExecution");
          Assert.All(seen, id => Assert.Equal("PageExecuteScriptFile", id));
          Assert.Contains(refused.Split('\n')[0].Trim(), addIn.Message);
        }
      }
      finally
      {
        File.Delete(script);
      }
    }

    /// <summary>
    /// The Execute Script wizard (SqlExecuteScriptModule's ExecuteScript command) in the add-in, which runs in SSMS, offers
    /// no Save Command Line, as the host's own wizard doesn't, though the host's edition has the SchemaExportCmd feature.
    /// </summary>
    [Fact]
    public void ExecuteScriptWizardInTheAddInOffersNoSaveCommandLine()
    {
      using (new AddIn())
      {
        bool? offered = null;
        RunWizard(null, form =>
        {
          offered = All(form).First(c => c.Name == "btnSave").Visible;
          return true;
        }, "ExecuteScript", "ScriptExecution");
        Assert.False(offered);
      }
    }
  }
}
