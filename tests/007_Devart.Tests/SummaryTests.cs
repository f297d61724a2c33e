using System.Collections;
using System.Linq;
using Devart.Shell;
using Devart.Shell.Tests;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.SummaryControllers;
using Devart.SytaTor.SummaryControllers.SqlServer;
using Xunit;

namespace Devart.SytaTor.Tests
{
  /// <summary>
  /// The summary of a SQL Server table, as its controller gives it: the table is described by the describer of the SQL
  /// Server provider's container of the program's shell, and its folders carry the images of the host explorer's types.
  /// </summary>
  public class SummaryTests : System.IDisposable
  {
    private readonly ProgramShell shell = new ProgramShell();

    public void Dispose()
    {
      shell.Dispose();
    }

    [Fact]
    public void TableSummaryListsItsColumnsKeysOtherConstraintsIndexesAndTriggers()
    {
      SqlTable customers = SqlServerModel.Table("Customers", 1);
      SqlTable orders = SqlServerModel.OnConnection(SqlServerModel.Table("Orders", 2));
      SqlServerModel.Reference(orders, customers);
      orders.AddColumn("Note", new SqlColumnType("nvarchar", 200));

      ISummaryInfo summary = new TableSummaryController().GetSummaryInfo(orders, SummaryTypes.Properties, false);

      // Each row: the folder, its image, its caption and the number of its objects.
      Assert.Equal(new[] { "Columns", "Keys", "Constraints", "Indexes", "Triggers" }, summary.Properties.Values.Select(row => (string)row[2]));
      Assert.Equal(new object[] { 3, 1, 1, 0, 0 }, summary.Properties.Values.Select(row => row[3]));
      Assert.Same(orders.Columns, summary.Properties.Values[0][0]);
      Assert.Equal("PK_Orders", ((DbObjectCollection)summary.Properties.Values[1][0])[0].Name);
      Assert.IsType<SqlForeignKey>(((DbObjectCollection)summary.Properties.Values[2][0])[0]);
      Assert.Null(summary.Text);
    }

    [Fact]
    public void TableFolderGetsTheCollectionControllerFromTheSummaryRegistryOfTheProgram()
    {
      SqlTable orders = SqlServerModel.OnConnection(SqlServerModel.Table("Orders", 2));
      ISummaryWindowService summaryWindow = ServiceManager.Container.Resolve<ISummaryWindowService>();

      // The folders' controller, as the summary controllers find it for the objects inside the one they show.
      var controller = (DbCollectionSummaryController)summaryWindow.GetController(typeof(DbObjectCollection));
      Assert.Same(controller, summaryWindow.GetController(typeof(DbIndexCollection)));
      DbObjectCollection keys = orders.Keys;
      object[] row = controller.GetDataRow(keys);
      Assert.Equal(new object[] { keys, "Keys", 1 }, new[] { row[0], row[2], row[3] });
    }

    [Fact]
    public void TableRowInItsFolderLinesUpWithTheFolderColumnsAndShowsChangeTrackingFromSqlServer2008()
    {
      var controller = new TableSummaryController();
      SqlTable table = SqlServerModel.OnConnection(SqlServerModel.Table("Orders", 1));
      table.ChangeTracking = true;

      table.ServerInformation = new SqlServerInformation("9.00.1399");
      Assert.Equal(controller.GetPropertySchema(table).Count, controller.GetDataRow(table).Length);
      Assert.DoesNotContain(controller.GetPropertySchema(table), column => column.Name == "LOCK_ESCALATION");

      table.ServerInformation = new SqlServerInformation("10.00.1600");
      var columns = controller.GetPropertySchema(table).Select(column => column.Name).ToList();
      object[] row = controller.GetDataRow(table);
      Assert.Equal(columns.Count, row.Length);
      Assert.Equal(true, row[columns.IndexOf(MsSqlSR.ChangeTracking)]);
      Assert.Equal("TABLE", row[columns.IndexOf("LOCK_ESCALATION")]);
    }
  }
}
