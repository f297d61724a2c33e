using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Devart.SytaTor.DbObjectControllers;
using Devart.SytaTor.DbObjectControllers.SqlServer;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.Shell.Common.OptionGroup;
using Devart.SytaTor.DataImport.Strategies;
using Devart.SytaTor.SqlServer;
using Devart.Shell;
using Devart.Shell.Tests;
using Xunit;

namespace Devart.SytaTor.Tests
{
  /// <summary>
  /// The generators, the sorter and the import strategy come from the SQL Server provider's container of the program's
  /// shell, as 007's IocModuleRegistration registers them.
  /// </summary>
  public class ScriptTests : IDisposable
  {
    private readonly ProgramShell shell = new ProgramShell();

    private static IIocContainer Container => ServiceManager.GetContainer(Constants.SqlProviderId);

    public void Dispose()
    {
      shell.Dispose();
    }

    [Fact]
    public void TableGivesTheCreateAndDropTextOfSqlServer()
    {
      SqlTable customers = SqlServerModel.Table("Customers", 1);
      SqlTable orders = SqlServerModel.Table("Orders", 2);
      SqlServerModel.Reference(orders, customers);
      orders.AddColumn("Created", new SqlColumnType("datetime"), nullable: false).DefaultValue = "(getdate())";
      orders.AddColumn("Note", new SqlColumnType("nvarchar", 200));

      Assert.Equal(
        "CREATE TABLE [dbo].[Orders] (\r\n" +
        "  [Id] int IDENTITY(1, 1) NOT NULL,\r\n" +
        "  [CustomersId] int NOT NULL,\r\n" +
        "  [Created] datetime NOT NULL DEFAULT (getdate()),\r\n" +
        "  [Note] nvarchar(200) NULL,\r\n" +
        "  CONSTRAINT [PK_Orders] PRIMARY KEY CLUSTERED ([Id]),\r\n" +
        "  CONSTRAINT [FK_Orders_Customers] FOREIGN KEY ([CustomersId]) REFERENCES [dbo].[Customers] ([Id])\r\n" +
        ")", orders.GetDdlText());
      Assert.Equal("DROP TABLE [dbo].[Orders]", orders.GetDropText());
    }

    [Fact]
    public void ViewGivesItsDefinitionAsCreateWithAlterForCreateAndItsDropText()
    {
      SqlView view = new SqlView("Recent Orders", "Shop") { Source = "create view [dbo].[Recent Orders] as select Id from [dbo].[Orders] -- created today" };

      Assert.Equal(view.Source, view.GetDdlText());
      Assert.Equal("ALTER view [dbo].[Recent Orders] as select Id from [dbo].[Orders] -- created today", view.GetAlterText());
      Assert.Equal("DROP VIEW [dbo].[Recent Orders]", view.GetDropText());
    }

    private static List<DmlColumnInfo> Columns(params object[] row)
    {
      string[] names = { "Id", "Name", "Note", "Created", "Data" };
      string[] types = { "int", "nvarchar", "nvarchar", "datetime", "varbinary" };
      return names.Select((name, i) => new DmlColumnInfo(name, types[i], types[i], new List<object> { row[i] }, i == 0) { IsSelectable = true }).ToList();
    }

    [Fact]
    public void DmlForRowsWritesQuotesNullsDatesAndBinaryAsSqlServerLiterals()
    {
      IDmlGenerator generator = Container.Resolve<IDmlGenerator>();
      DmlParameters parameters = new DmlParameters("[dbo].[Customers]") { ObjectColumnsCount = 0 };
      List<DmlColumnInfo> first = Columns(1, "O'Brien", DBNull.Value, new DateTime(2024, 1, 31, 10, 20, 30), new byte[] { 1, 2, 255 });
      List<DmlColumnInfo> second = Columns(2, "Smith", "it's", new DateTime(1999, 12, 31), new byte[0]);

      Assert.Equal("INSERT [dbo].[Customers](Id, Name, Note, Created, Data) VALUES (1, N'O''Brien', NULL, '2024-01-31 10:20:30.000', 0x0102FF)",
        generator.GenerateInsert(parameters, first));
      Assert.Equal("INSERT [dbo].[Customers](Id, Name, Note, Created, Data) VALUES (2, N'Smith', N'it''s', '1999-12-31 00:00:00.000', 0x)",
        generator.GenerateInsert(parameters, second));
      Assert.Equal("UPDATE [dbo].[Customers] SET Name = N'O''Brien', Note = NULL, Created = '2024-01-31 10:20:30.000', Data = 0x0102FF WHERE Id = 1",
        generator.GenerateUpdate(parameters, first));
      Assert.Equal("DELETE [dbo].[Customers] WHERE Id = 2", generator.GenerateDelete(parameters, second.Take(1).ToList()));
      // No condition: the table is emptied.
      Assert.Equal("TRUNCATE TABLE [dbo].[Customers]", generator.GenerateDelete(parameters, new List<DmlColumnInfo>()));
    }

    private static IDictionary<string, IList<IDependencySortProvider>> Tables(params SqlTable[] tables)
    {
      return new Dictionary<string, IList<IDependencySortProvider>> { { "Table", tables.Cast<IDependencySortProvider>().ToList() } };
    }

    [Fact]
    public void TablesComeOutAfterTheTablesTheyReferenceAndACycleWithoutItsForeignKeysFollowedByThem()
    {
      IDependencySorter sorter = Container.Resolve<IDependencySorter>();
      SqlTable customers = SqlServerModel.Table("Customers", 1);
      SqlTable orders = SqlServerModel.Table("Orders", 2);
      SqlTable lines = SqlServerModel.Table("Lines", 3);
      SqlServerModel.Reference(orders, customers);
      SqlServerModel.Reference(lines, orders);

      Assert.Equal(new[] { "Customers", "Orders", "Lines" }, sorter.SortByDependencies(Tables(lines, orders, customers)).Select(t => t.SortEntity.Name));
      Assert.Empty(sorter.Appendices);

      // A and B reference each other: both come out as copies without foreign keys (by name), and the keys are added
      // after the last of them.
      SqlTable a = SqlServerModel.Table("A", 4);
      SqlTable b = SqlServerModel.Table("B", 5);
      SqlServerModel.Reference(a, b);
      SqlServerModel.Reference(b, a);
      List<IDependencySortProvider> sorted = sorter.SortByDependencies(Tables(b, a, customers));

      Assert.Equal(new[] { "Customers", "A", "B" }, sorted.Select(t => t.SortEntity.Name));
      Assert.DoesNotContain("FOREIGN KEY", ((SqlTable)sorted[1]).GetDdlText());
      Assert.Contains("FOREIGN KEY", a.GetDdlText());
      Assert.Equal(new[]
      {
        "ALTER TABLE [dbo].[A] ADD CONSTRAINT [FK_A_B] FOREIGN KEY ([BId]) REFERENCES [dbo].[B] ([Id])",
        "ALTER TABLE [dbo].[B] ADD CONSTRAINT [FK_B_A] FOREIGN KEY ([AId]) REFERENCES [dbo].[A] ([Id])"
      }, sorter.Appendices[sorted[2]].Select(info => info.Ddl));
    }

    [Fact]
    public void ToScriptImportStrategyWritesTheNewTableAndTheRowsItIsGiven()
    {
      string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sql");
      SimpleOptionGroup options = new SimpleOptionGroup();
      options.AddOption("SynchronizeType", SynchronizeType.SaveToFile);
      options.AddOption("SynchronizationFileName", file);
      options.AddOption("AddTimestampToSynchronizationFileName", false);
      options.AddOption("ExecuteAsSingleTransaction", false);
      SqlTable customers = new SqlTable("Customers", "Shop");
      customers.AddColumn("Id", new SqlColumnType("int"), nullable: false);
      customers.AddColumn("Name", new SqlColumnType("nvarchar", 50));
      customers.AddColumn("Note", new SqlColumnType("nvarchar", 50));
      customers.AddColumn("Created", new SqlColumnType("datetime"));
      customers.AddColumn("Data", new SqlColumnType("varbinary", 16));
      customers.ConnectionSupport = new SqlDataConnection("Data Source=127.0.0.1,1;Initial Catalog=Shop");
      customers.ObjectState = DbObjectState.Inserted;
      try
      {
        // The script strategy, as 005's Import resolves it by its option SynchronizeType (ToFile).
        IDataImportSynchronizationStrategy strategy = Container.Resolve<IDataImportSynchronizationStrategy>(SynchronizeType.ToFile.ToString());
        using ((IDisposable)strategy)
        {
          strategy.Initialize(options, null, null, true);
          strategy.BeginScript(customers);
          strategy.BeginDmlForObject(DmlType.Insert, new DmlParameters("[dbo].[Customers]") { ObjectColumnsCount = 0 }, Columns(null, null, null, null, null));
          strategy.ProcessDmlValues(new object[] { 1, "O'Brien", DBNull.Value, new DateTime(2024, 1, 31), new byte[] { 1 } });
          strategy.ProcessDmlValues(new object[] { 2, "Smith", "x", new DateTime(2024, 2, 1), new byte[] { 2 } });
          strategy.EndDmlForObject();
          strategy.Commit();
          strategy.EndScript();
          Assert.Equal(2, strategy.ImportedRecordsCount);
        }
        string[] lines = File.ReadAllLines(file);
        Func<string, int> line = text => Array.IndexOf(lines, text);
        Assert.True(line("-- Database: Shop") >= 0);
        Assert.True(line("CREATE TABLE [dbo].[Customers] (") > line("-- Database: Shop"));
        int first = line("INSERT [dbo].[Customers](Id, Name, Note, Created, Data) VALUES (1, N'O''Brien', NULL, '2024-01-31 00:00:00.000', 0x01)");
        Assert.True(first > line("CREATE TABLE [dbo].[Customers] ("));
        Assert.Equal(first + 1, line("INSERT [dbo].[Customers](Id, Name, Note, Created, Data) VALUES (2, N'Smith', N'x', '2024-02-01 00:00:00.000', 0x02)"));
        Assert.True(line("SET NOEXEC OFF") > first);
      }
      finally
      {
        File.Delete(file);
      }
    }
  }
}
