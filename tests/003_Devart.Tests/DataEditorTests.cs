using System.Data;
using System.Windows.Forms;
using Devart.SytaTor.Data;
using Devart.SytaTor.SqlServer;
using DevExpress.XtraGrid.Views.Base;
using Xunit;

namespace Devart.SytaTor.Tests
{
  public class DataEditorTests
  {
    /// <summary>
    /// A table of three rows, made by the SQL Server connection as the program's executor makes the tables it shows,
    /// opens in the data editor: the grid shows its three rows and their values.
    /// </summary>
    [Fact]
    public void DataEditorShowsTheRowsOfATable()
    {
      using var shell = new Devart.Shell.Tests.ProgramShell();
      var connection = new SqlDataConnection("Data Source=127.0.0.1,1;Initial Catalog=Shop");
      IDbDataTable table = connection.CreateDataTable();
      DataTable rows = (DataTable)table;
      rows.Columns.Add("Id", typeof(int));
      rows.Columns.Add("Name", typeof(string));
      rows.Rows.Add(1, "Anna");
      rows.Rows.Add(2, "Boris");
      rows.Rows.Add(3, "Clara");
      rows.AcceptChanges();
      table.SelectCommand = new System.Data.SqlClient.SqlCommand("SELECT Id, Name FROM Customers");
      DataTableInfo info = rows.GetInfo();
      info.DataConnectionSupport = connection;
      info.Schema = new DataTableReader(rows).GetSchemaTable();

      using var form = new Form();
      var editor = new DataTableEditorControl(false, new DataEditorOptionGroup(), false) { Dock = DockStyle.Fill };
      form.Controls.Add(editor);
      form.Show();
      editor.ViewData(rows);
      Application.DoEvents();

      ColumnView view = editor.ActiveView;
      Assert.Equal(3, view.RowCount);
      Assert.Equal("Boris", view.GetRowCellValue(view.GetRowHandle(1), "Name"));
      Assert.Same(rows, editor.DataTable);
    }
  }
}
