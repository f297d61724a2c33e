/*
 * Each test starts its own program shell, resolves the summary window service from the shell's
 * container and registers the SQL Server summary controllers into it. The first test builds an
 * Orders table with a column, an index and a check constraint, plus a DDL trigger, and pairs these
 * and other SQL Server objects with their expected CREATE and DROP text. Each object is attached
 * to a connection, its controller is looked up by its runtime type, and its property row, CREATE
 * and DROP text are checked. The second test expects a database's summary to throw the SQL Server
 * client's exception.
 */
using System;
using System.Collections.Generic;
using Devart.Shell;
using Devart.Shell.Tests;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.Security.Sql;
using Devart.SytaTor.SummaryControllers;
using Devart.SytaTor.SummaryControllers.SqlServer;
using Xunit;

namespace Devart.SytaTor.Tests
{
  /// <summary>
  /// SQL Server's objects in the program's summary registry, as SqlSummaryControllersRegistrator registers their
  /// controllers: an object's properties line up with its controller's columns, and its CREATE script (which the schema
  /// comparison engine writes for the summary's text where the edition adds SchemaComparer: 020's tests ask for it) and
  /// its DROP script are SQL Server's.
  /// </summary>
  public class ObjectSummaryTests : IDisposable
  {
    /// <summary>
    /// xUnit creates a new instance of the class for each test, so every test gets a fresh shell,
    /// which Dispose releases afterwards.
    /// </summary>
    private readonly ProgramShell shell = new ProgramShell();

    public void Dispose()
    {
      shell.Dispose();
    }

    [Fact]
    public void SqlServerObjectsGetTheirControllersFromTheRegistryAndWriteSqlServersCreateAndDrop()
    {
      ISummaryWindowService summaryWindow = ServiceManager.Container.Resolve<ISummaryWindowService>();
      // Registration goes into the service of this test's shell, so each test registers it again.
      SqlSummaryControllersRegistrator.RegisterSummaryControllers(summaryWindow);
      SqlTable orders = SqlServerModel.Table("Orders", 1);
      SqlColumn created = orders.AddColumn("Created", new SqlColumnType("datetime"), nullable: false);
      // Fillfactor 80 and filegroup INDEXES are expected to appear in the index's CREATE as WITH
      // (FILLFACTOR = 80) ON [INDEXES].
      var index = new SqlRelationalIndex("IX_Orders_Created", orders) { Fillfactor = 80, Filegroup = "INDEXES" };
      index.Columns.Add(created);
      var check = new SqlCheckConstraint("CK_Orders_Created", orders, "([Created]>'20000101')");
      // Adding the check to the table's constraints lets it be checked twice: as its own ALTER
      // TABLE case and inside the table's CREATE TABLE at the end.
      orders.Constraints.Add(check);
      // The trigger's expected CREATE text is its Body exactly as given, while its DROP adds ON
      // DATABASE.
      var ddlTrigger = new SqlDdlTrigger("NoDrops", "Shop") { Body = "CREATE TRIGGER [NoDrops] ON DATABASE FOR DROP_TABLE AS ROLLBACK" };
      ddlTrigger.TriggerEventsList.Add("DROP_TABLE");

      // Each case holds the object, its expected CREATE text and its expected DROP text; names
      // with spaces are bracketed, and a quote in a string literal is doubled, as in N'Stock''s
      // Service'.
      var cases = new List<Tuple<DbObject, string, string>>
      {
        Case(new SqlSchema("Sales", "Shop") { PrincipalName = "manager" }, "CREATE SCHEMA [Sales] AUTHORIZATION [manager]", "DROP SCHEMA [Sales]"),
        Case(new SqlSequence("Order Numbers", "Shop") { StartWith = 1000, MinValue = 1000, Cache = 50 },
          "CREATE SEQUENCE [dbo].[Order Numbers] AS bigint START WITH 1000 INCREMENT BY 1 MINVALUE 1000 NO MAXVALUE NO CYCLE CACHE 50",
          "DROP SEQUENCE [dbo].[Order Numbers]"),
        Case(new SqlRule("Positive", "Shop") { Source = "CREATE RULE [dbo].[Positive] AS @value > 0" }, "CREATE RULE [dbo].[Positive] AS @value > 0", "DROP RULE [dbo].[Positive]"),
        Case(new SqlQueue("Orders Queue", "Shop") { ActivationStatus = true, ProcedureDatabase = "Shop", ProcedureSchema = "dbo", ProcedureName = "TakeOrder", MaxReaders = 2, ExecuteAsClause = "SELF" },
          "CREATE QUEUE [dbo].[Orders Queue] WITH STATUS = ON, RETENTION = OFF, ACTIVATION (STATUS = ON, PROCEDURE_NAME = [Shop].[dbo].[TakeOrder], " +
          "MAX_QUEUE_READERS = 2, EXECUTE AS SELF), POISON_MESSAGE_HANDLING (STATUS = ON)", "DROP QUEUE [dbo].[Orders Queue]"),
        Case(new SqlRoute("To Stock", "Shop") { ServiceName = "Stock's Service", Address = "TCP://stock:4022" },
          "CREATE ROUTE [To Stock] WITH SERVICE_NAME = N'Stock''s Service', ADDRESS = N'TCP://stock:4022'", "DROP ROUTE [To Stock]"),
        Case(new SqlPlanGuide("Recent", "Shop") { ScopeType = PlanGuideScopeType.SQL, Statement = "SELECT * FROM [dbo].[Orders]", Hints = "OPTION (MAXDOP 1)" },
          "EXEC sp_create_plan_guide @name = N'Recent', @stmt = N'SELECT * FROM [dbo].[Orders]', @type = N'SQL', @module_or_batch = NULL, @params = NULL, " +
          "@hints = N'OPTION (MAXDOP 1)'", "EXEC sp_control_plan_guide N'DROP', N'Recent'"),
        Case(ddlTrigger, ddlTrigger.Body, "DROP TRIGGER [NoDrops] ON DATABASE"),
        Case(new SqlRole("Reports", "Shop") { IsApplicationRole = true, DefaultSchema = "Sales" },
          "CREATE APPLICATION ROLE [Reports] WITH PASSWORD = N'', DEFAULT_SCHEMA = [Sales]", "DROP APPLICATION ROLE [Reports]"),
        Case(index, "CREATE NONCLUSTERED INDEX [IX_Orders_Created] ON [dbo].[Orders] ([Created]) WITH (FILLFACTOR = 80) ON [INDEXES]",
          "DROP INDEX [IX_Orders_Created] ON [dbo].[Orders]"),
        Case(check, "ALTER TABLE [dbo].[Orders] ADD CONSTRAINT [CK_Orders_Created] CHECK ([Created]>'20000101')",
          "ALTER TABLE [dbo].[Orders] DROP CONSTRAINT [CK_Orders_Created]")
      };

      foreach (var item in cases)
      {
        // The object returned by OnConnection is the one used from here on, and its runtime type
        // picks the controller.
        DbObject dbObject = SqlServerModel.OnConnection(item.Item1);
        var controller = (SummaryController)summaryWindow.GetController(dbObject.GetType());
        // The type name is the failure message, so a missing controller shows which object lacked
        // one.
        Assert.True(controller != null, dbObject.GetType().Name);

        ISummaryProperties properties = controller.GetSummaryInfo(dbObject, SummaryTypes.Properties, false).Properties;
        // The first row of values must have one entry per column, and its first entry is the
        // object itself.
        Assert.Equal(properties.Columns.Count, properties.Values[0].Count);
        Assert.Same(dbObject, properties.Values[0][0]);
        Assert.Equal(item.Item2, dbObject.GetDdlText());
        Assert.Equal(item.Item3, dbObject.GetDropText());
      }
      // A check constraint is written in its table's CREATE TABLE too.
      Assert.Contains("  CONSTRAINT [CK_Orders_Created] CHECK ([Created]>'20000101')\r\n)", orders.GetDdlText());
    }

    [Fact]
    public void DatabaseSummaryCountsItsFoldersOnTheServerAndEndsInTheConnectionsErrorWhenTheServerDoesNotAnswer()
    {
      ISummaryWindowService summaryWindow = ServiceManager.Container.Resolve<ISummaryWindowService>();
      SqlSummaryControllersRegistrator.RegisterSummaryControllers(summaryWindow);
      SqlDatabase database = SqlServerModel.OnConnection(new SqlDatabase("Shop"));

      var controller = (SummaryController)summaryWindow.GetController(typeof(SqlDatabase));
      // Record.Exception returns the thrown exception instead of letting it fail the test; if
      // nothing is thrown it returns null and the type check below fails.
      Exception error = Record.Exception(() => controller.GetSummaryInfo(database, SummaryTypes.Properties, false));

      Assert.IsType<Devart.Data.SqlServer.SqlException>(error);
    }

    /// <summary>
    /// Case only shortens the list entries into a three-item tuple.
    /// </summary>
    private static Tuple<DbObject, string, string> Case(DbObject dbObject, string create, string drop)
    {
      return Tuple.Create(dbObject, create, drop);
    }
  }
}
