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
      SqlView view = new SqlView("Recent Orders", "Shop") { Source = "-- create date: today\r\ncreate view [dbo].[Recent Orders] as select Id from [dbo].[Orders]" };

      Assert.Equal(view.Source, view.GetDdlText());
      Assert.Equal("-- create date: today\r\nALTER view [dbo].[Recent Orders] as select Id from [dbo].[Orders]", view.GetAlterText());
      Assert.Equal("DROP VIEW [dbo].[Recent Orders]", view.GetDropText());
      Assert.Equal("ALTER VIEW v AS SELECT 1", new SqlView("v", "Shop") { Source = "CREATE OR ALTER VIEW v AS SELECT 1" }.GetAlterText());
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

    /// <summary>
    /// An import into a new table to a script: the columns and the statement's parameters that 005's Import makes for
    /// the table it makes from a CSV file, through the script strategy that the provider's container gives, write the
    /// table's CREATE and an INSERT per row that names the columns.
    /// </summary>
    [Fact]
    public void ToScriptImportStrategyWritesTheNewTableAndInsertsThatNameTheColumnsOfTheImport()
    {
      string folder = Path.Combine(Path.GetTempPath(), "007-tests-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      string file = Path.Combine(folder, "import.sql");
      try
      {
        var import = new DataImport.Import { Format = FileFormats.Csv };
        var text = (DataImport.TextImportOptions)import.Options;
        text.FileName = Path.Combine(folder, "parcels.csv");
        File.WriteAllText(text.FileName, "Name,Weight\r\nChâteau d'If,12.5\r\nBox,3\r\n");
        text.DelimiterMode = DataImport.DelimiterMode.Comma;
        text.Delimiter = ",";
        var parcels = new SqlTable("Parcel", "Depot") { ConnectionSupport = new SqlDataConnection("Data Source=localhost,1;Initial Catalog=Depot") };
        import.TargetTable = parcels;
        // The import's own steps (internal to 005): the new table's columns from the file's, then what it hands the strategy.
        object Make(string name, params object[] args) => typeof(DataImport.Import).GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(import, args);
        Make("InitImportColumns", new object[] { null });
        var parameters = (DmlParameters)Make("MakeDmlParameters");
        var columns = (IList<DmlColumnInfo>)Make("MakeInfoOfColumns");
        // The table is new: its script creates it.
        parcels.ObjectState = DbObjectState.Inserted;

        SimpleOptionGroup options = new SimpleOptionGroup();
        options.AddOption("SynchronizeType", SynchronizeType.SaveToFile);
        options.AddOption("SynchronizationFileName", file);
        options.AddOption("AddTimestampToSynchronizationFileName", false);
        options.AddOption("ExecuteAsSingleTransaction", false);
        // The script strategy, as Import resolves it by its option SynchronizeType (ToFile).
        IDataImportSynchronizationStrategy strategy = Container.Resolve<IDataImportSynchronizationStrategy>(SynchronizeType.ToFile.ToString());
        using ((IDisposable)strategy)
        {
          strategy.Initialize(options, null, null, true);
          strategy.BeginScript(parcels);
          strategy.BeginDmlForObject(DmlType.Insert, parameters, columns);
          strategy.ProcessDmlValues(new object[] { "Château d'If", "12.5" });
          strategy.ProcessDmlValues(new object[] { "Box", "3" });
          strategy.EndDmlForObject();
          strategy.Commit();
          strategy.EndScript();
          Assert.Equal(2, strategy.ImportedRecordsCount);
        }
        string[] lines = File.ReadAllLines(file);
        Func<string, int> line = content => Array.IndexOf(lines, content);
        Assert.True(line("CREATE TABLE [dbo].[Parcel] (") > line("-- Database: Depot"));
        int first = line("INSERT [Depot].[dbo].[Parcel](Name, Weight) VALUES (N'Château d''If', 12.5)");
        Assert.True(first > line("CREATE TABLE [dbo].[Parcel] ("));
        Assert.Equal(first + 1, line("INSERT [Depot].[dbo].[Parcel](Name, Weight) VALUES (N'Box', 3)"));
      }
      finally
      {
        Directory.Delete(folder, true);
      }
    }

    /// <summary>
    /// The insert-or-update procedure that Generate Script As writes for a table whose key is its last column: the key is
    /// left out of the UPDATE's SET list, and that list ends without a comma.
    /// </summary>
    [Fact]
    public void InsertUpdateProcedureOfATableWhoseKeyIsItsLastColumnEndsItsSetListWithoutAComma()
    {
      SqlTable prices = SqlServerModel.OnConnection(new SqlTable("Prices", "Shop") { ObjectId = 6 });
      prices.AddColumn("Name", new SqlColumnType("nvarchar", 50));
      prices.AddColumn("Price", new SqlColumnType("money"));
      prices.AddColumn("Code", new SqlColumnType("int"), nullable: false).IsPrimary = true;

      string script = Container.Resolve<ISqlScriptGenerator>().Generate(new IDbObject[] { prices }, GenerateContentType.InsertUpdateStoredProcedure);

      // The template's own lines and the lists' separators may differ in their line ends.
      Assert.Contains("    UPDATE dbo.Prices SET\n      Name = @Name,\n      Price = @Price\n    WHERE Code = @Code\n", script.Replace("\r\n", "\n"));
    }

    /// <summary>
    /// The types that an import from an ODBC source gives its new table's columns, as 005's TargetDataTable sets them
    /// through the provider's types map: a Unicode text longer than nvarchar's 4000 characters and a Unicode long text
    /// both become ntext (the server's information here has no max specifier).
    /// </summary>
    [Fact]
    public void OdbcImportGivesLongUnicodeTextsTheUnicodeLongTextType()
    {
      IProviderTypesMap typesMap = Container.Resolve<IProviderTypesMap>(new SqlServerInformation("10.00.1600"));
      SqlColumnType comment = new SqlColumnType("nvarchar", 200);
      SqlColumnType memo = new SqlColumnType("nvarchar", 200);

      typesMap.SetType(comment, System.Data.Odbc.OdbcType.NVarChar, 5000, 0, 0);
      typesMap.SetType(memo, System.Data.Odbc.OdbcType.NText, 1073741823, 0, 0);

      Assert.Equal("ntext", comment.GetTypeString());
      Assert.Equal("ntext", memo.GetTypeString());
    }

    /// <summary>
    /// The select that reads a float column with a default for a comparison that rounds float types: its nulls are read
    /// as the default, and the rounding takes that value.
    /// </summary>
    [Fact]
    public void SelectRoundingFloatTypesRoundsTheColumnWithItsNullsReadAsItsDefault()
    {
      IDmlGenerator generator = Container.Resolve<IDmlGenerator>();
      SimpleOptionGroup options = new SimpleOptionGroup();
      options.AddOption("RoundFloatTypes", true);
      options.AddOption("RoundFloatTypesUpTo", 2);
      generator.Options = options;
      var weight = new DmlColumnInfo("Weight", "float", "float", new List<object>(), false) { IsSelectable = true, DefaultValue = "(0)" };

      Assert.Equal("SELECT CONVERT(float, ROUND(ISNULL(Weight, (0)), 2)) AS Weight FROM [dbo].[Parcel] WITH (NOLOCK)",
        generator.GenerateSelect(new DmlParameters("[dbo].[Parcel]") { ObjectColumnsCount = 0 }, new List<DmlColumnInfo> { weight }));
    }
  }
}
