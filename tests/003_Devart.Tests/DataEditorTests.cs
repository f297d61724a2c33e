using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Devart.SytaTor.Data;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.SytaTor.SqlServer;
using DevExpress.XtraGrid.Views.Base;
using Xunit;

namespace Devart.SytaTor.Tests
{
  public class DataEditorTests
  {
    /// <summary>
    /// A table of three rows, with date, decimal, nvarchar(max), varbinary(max) and sql_variant columns, opens in the
    /// data editor: the grid shows its three rows and their values with the editors of their columns, the editor's
    /// quick filter on a focused value hides the rows it doesn't match, an edited cell is posted to its row, its NewRow
    /// command adds a row and DeleteRow deletes one, and a refresh against a server that doesn't answer puts the
    /// connection's error in the error list.
    /// </summary>
    [Fact]
    public void DataEditorShowsFiltersEditsAddsAndDeletesRowsOfATable()
    {
      using var addIn = new AddIn();
      using var form = new Form();
      DataTableEditorControl editor = OpenCustomers(form, out DataTable rows, out _);

      ColumnView view = editor.ActiveView;
      Assert.Equal(3, view.RowCount);
      Assert.Equal("Boris", view.GetRowCellValue(view.GetRowHandle(1), "Name"));
      // A date column gets the date and time editor to the column's scale (milliseconds), an nvarchar(max) column
      // (its size is the query's) the LOB text editor, and an nvarchar(50) column none.
      Assert.Equal(3, Assert.IsType<RepositoryItemDateTimeEdit>(view.Columns["Published"].ColumnEdit).PrecisionOverride);
      Assert.IsType<RepositoryItemClobEdit>(view.Columns["Notes"].ColumnEdit);
      Assert.Null(view.Columns["Name"].ColumnEdit);
      // A numeric column of the provider's types (which the provider's stand-in doesn't put in a table) would get the
      // number editor from the same adapter.
      var adapter = Devart.Shell.ServiceManager.GetContainer(Devart.Shell.Constants.SqlProviderId).Resolve<DataEditor.DataEditorTableAdapter>();
      Assert.IsType<RepositoryItemNumberEdit>(adapter.CreateRepositoryEditor(RepositoryEditorType.Number, typeof(Devart.Data.SqlServer.SqlTypes.SqlDecimal)));
      Assert.Same(rows, editor.DataTable);

      // The quick filter "more than the focused value" on the second row's Id keeps the third row only.
      view.FocusedRowHandle = view.GetRowHandle(1);
      view.FocusedColumn = view.Columns.ColumnByFieldName("Id");
      editor.InvokeCommand(Devart.Shell.ServiceManager.Commands.FindCommand("FilterMore", "DataEditor"), null);
      Assert.Equal(1, view.RowCount);
      Assert.Equal("Clara", view.GetRowCellValue(0, "Name"));

      // A cell edited in the grid is posted to its row by the editor's pending changes.
      view.ActiveFilterCriteria = null;
      view.FocusedRowHandle = view.GetRowHandle(1);
      view.SetRowCellValue(view.FocusedRowHandle, "Name", "Berta");
      editor.ApplyPendingChanges();
      Assert.Equal("Berta", rows.Rows[1]["Name"]);
      Assert.Equal(DataRowState.Modified, rows.Rows[1].RowState);

      // The editor's NewRow command adds a row to the grid.
      editor.InvokeCommand(Devart.Shell.ServiceManager.Commands.FindCommand("NewRow", "DataEditor"), null);
      Assert.Equal(4, view.RowCount);
      view.CancelUpdateCurrentRow();

      // Its DeleteRow command, confirmed, deletes the focused row from the table.
      view.FocusedRowHandle = view.GetRowHandle(0);
      view.ClearSelection();
      view.SelectRow(view.FocusedRowHandle);
      addIn.Answer("&Yes");
      editor.InvokeCommand(Devart.Shell.ServiceManager.Commands.FindCommand("DeleteRow", "DataEditor"), null);
      Assert.Equal(2, view.RowCount);
      Assert.Equal(DataRowState.Deleted, rows.Rows[0].RowState);

      // Refreshing runs the query again through the provider's executor; the server doesn't answer, the error of the
      // failed connection goes to the error list as the editor's, and the rows stay.
      editor.RefreshData();
      Application.DoEvents();
      Assert.Contains(Enumerable.Range(0, Devart.Shell.ServiceManager.ErrorList.Count).Select(i => Devart.Shell.ServiceManager.ErrorList[i]),
        e => e.ErrorProvider == editor && e.Category == Devart.Shell.ErrorCategory.Error && e.Description.Length > 0);
      Assert.Same(rows, editor.DataTable);
    }

    /// <summary>
    /// The Data Viewer, shown by its command from the data editor, shows the value of the editor's focused cell; F2 on
    /// a LOB cell opens the cell's own viewer in its popup with the value, and the popup's viewer takes the keys.
    /// </summary>
    [Fact]
    public void DataViewerCommandShowsTheFocusedValueAndF2OpensTheLobCellsPopup()
    {
      using var addIn = new AddIn();
      using var form = new Form();
      DataTableEditorControl editor = OpenCustomers(form, out DataTable rows, out DataEditorModule module);
      ColumnView view = editor.ActiveView;
      view.FocusedRowHandle = view.GetRowHandle(1);
      view.FocusedColumn = view.Columns["Notes"];
      view.GridControl.Focus();
      Application.DoEvents();

      // The View menu's Data Viewer command (the data editor module's) shows the viewer, which asks for the value.
      module.InvokeCommand(Devart.Shell.ServiceManager.Commands.FindCommand("ShowDataViewer", "DataEditor"), null);
      Application.DoEvents();

      var viewer = (DataViewerControl)Devart.Shell.ServiceManager.Windows.FindToolWindow(ToolWindows.DataViewer).HostedControl;
      Assert.Equal("A long note on Boris", viewer.EndEdit(false).Value);

      view.ShowEditor();
      var cell = Assert.IsAssignableFrom<LobEdit>(view.ActiveEditor);
      typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cell, new object[] { new KeyEventArgs(Keys.F2) });
      Assert.Equal("A long note on Boris", LobEdit.PopupView.EndEdit(false).Value);
      // While the popup is open, the program's shortcut manager sends the keys to its viewer.
      Assert.Same(LobEdit.PopupView, ((Devart.Shell.IKeyboardProcessor)Devart.Shell.ServiceManager.Shortcuts).ExternalTarget);
    }

    /// <summary>
    /// The editor's toolbar and Set Value menu as the host updates them: the page size list, asked for its items, lists its
    /// sizes; on a clicked cell of an int column, Set Value offers zero, which sets that cell alone to 0, and not the
    /// current time.
    /// </summary>
    [Fact]
    public void PageSizeListAndSetValueOnAnIntCell()
    {
      using var addIn = new AddIn();
      using var form = new Form();
      DataTableEditorControl editor = OpenCustomers(form, out DataTable rows, out _);
      var targets = new ICommandTarget[] { editor };
      var pageSize = (IListCommand)ServiceManager.Commands.FindCommand("PageLengthCombo", "DataEditor");
      pageSize.FillItems = true;
      ServiceManager.Commands.UpdateCommand(pageSize, null, targets);
      Assert.Equal(new[] { "10", "100", "1000" }, pageSize.Items.Select(i => i.Text));

      // The user clicks the second row's Id cell.
      var view = (DevExpress.XtraGrid.Views.Grid.GridView)editor.ActiveView;
      view.FocusedRowHandle = view.GetRowHandle(1);
      view.FocusedColumn = view.Columns["Id"];
      view.ClearSelection();
      view.SelectCell(view.FocusedRowHandle, view.FocusedColumn);
      ICommand now = ServiceManager.Commands.FindCommand("SetToNow", "DataEditor"), zero = ServiceManager.Commands.FindCommand("SetToZero", "DataEditor");
      ServiceManager.Commands.UpdateCommand(now, null, targets);
      Assert.False(now.Enabled);
      ServiceManager.Commands.UpdateCommand(zero, null, targets);
      Assert.True(zero.Enabled);
      ServiceManager.Commands.InvokeCommand(zero, null, targets);
      editor.ApplyPendingChanges();
      Assert.Equal(new object[] { 0, "Boris", 7m }, new[] { "Id", "Name", "Price" }.Select(c => rows.Rows[1][c]));
    }

    /// <summary>
    /// The table of customers (Id int, Name nvarchar(50), Published datetime, Price decimal, Notes nvarchar(max), Cover
    /// varbinary(max), Extra sql_variant) that the SQL Server connection makes, as the program's executor makes the
    /// tables it shows, opened in the data editor that the data view service makes, with the data editor's options.
    /// The data editor's module is the one that the add-in loaded with the host edition's features.
    /// </summary>
    private static DataTableEditorControl OpenCustomers(Form form, out DataTable rows, out DataEditorModule module)
    {
      module = (DataEditorModule)Devart.Shell.ServiceManager.GetService<Devart.Shell.IModuleManager>().LoadModule(new Guid("B412224F-E813-435A-BD94-C19D99DAF1E3"));
      var connection = new SqlDataConnection("Data Source=127.0.0.1,1;Initial Catalog=Shop;Connect Timeout=1");
      IDbDataTable table = connection.CreateDataTable();
      rows = (DataTable)table;
      rows.Columns.Add("Id", typeof(int));
      rows.Columns.Add("Name", typeof(string));
      rows.Columns.Add("Published", typeof(DateTime));
      rows.Columns.Add("Price", typeof(decimal));
      rows.Columns.Add("Notes", typeof(string));
      rows.Columns.Add("Cover", typeof(byte[]));
      rows.Columns.Add("Extra", typeof(object));
      rows.Rows.Add(1, "Anna", new DateTime(2020, 1, 2, 3, 4, 5, 678), 12.5m, "A long note on Anna", new byte[] { 1, 2 }, 5);
      rows.Rows.Add(2, "Boris", DBNull.Value, 7m, "A long note on Boris", DBNull.Value, "five");
      rows.Rows.Add(3, "Clara", new DateTime(2021, 6, 7), 0m, "A long note on Clara", new byte[0], DBNull.Value);
      rows.AcceptChanges();
      table.SelectCommand = new Devart.Data.SqlServer.SqlCommand { CommandText = "SELECT Id, Name, Published, Price, Notes, Cover, Extra FROM Customers" };
      DataTableInfo info = rows.GetInfo();
      info.StatementType = SqlStatementType.Select;
      info.DataConnectionSupport = connection;
      info.Schema = SqlServerSchema(rows, "dbo", "Customers", (SqlDbType.Int, 4), (SqlDbType.NVarChar, 50), (SqlDbType.DateTime, 8),
        (SqlDbType.Decimal, 17), (SqlDbType.NVarChar, int.MaxValue), (SqlDbType.VarBinary, int.MaxValue), (SqlDbType.Variant, 8016));

      var editor = (DataTableEditorControl)Devart.Shell.ServiceManager.GetService<IDataViewService>()
        .CreateDataTableEditor(false, Devart.Shell.ServiceManager.Options.GetOptionGroup("DataEditor"), false);
      editor.Dock = DockStyle.Fill;
      form.Controls.Add(editor);
      form.Show();
      editor.ViewData(rows);
      Application.DoEvents();
      return editor;
    }

    /// <summary>The schema of the table's columns as SQL Server's reader gives it for a query of one base table.</summary>
    private static DataTable SqlServerSchema(DataTable table, string schema, string baseTable, params (SqlDbType Type, int Size)[] columns)
    {
      DataTable result = new DataTableReader(table).GetSchemaTable();
      result.Columns.Add("IsExpression", typeof(bool));
      result.Columns.Add("IsHidden", typeof(bool));
      result.Columns.Add("IsIdentity", typeof(bool));
      result.Columns.Add("DataTypeName", typeof(string));
      for (int i = 0; i < result.Rows.Count; i++)
      {
        DataRow row = result.Rows[i];
        row["IsExpression"] = row["IsHidden"] = row["IsIdentity"] = false;
        row["DataTypeName"] = columns[i].Type.ToString().ToLowerInvariant();
        row["ProviderType"] = (int)columns[i].Type;
        row["ColumnSize"] = columns[i].Size;
        if (columns[i].Type == SqlDbType.DateTime)
          row["NumericScale"] = 3;
        row["BaseSchemaName"] = schema;
        row["BaseTableName"] = baseTable;
        row["BaseColumnName"] = row["ColumnName"];
      }
      return result;
    }

    /// <summary>
    /// A batch whose results are two statements without rows and then a table of three rows, shown in a data view: the
    /// table's tab is the third, at its result's index, and shows its rows.
    /// </summary>
    [Fact]
    public void DataViewShowsAResultAfterResultsWithoutRowsAtItsIndex()
    {
      using var addIn = new AddIn();
      using var form = new Form();
      var connection = new SqlDataConnection("Data Source=127.0.0.1,1;Initial Catalog=Shop;Connect Timeout=1");
      IDbDataTable table = connection.CreateDataTable();
      var rows = (DataTable)table;
      rows.Columns.Add("Id", typeof(int));
      rows.Rows.Add(1);
      rows.Rows.Add(2);
      rows.Rows.Add(3);
      rows.AcceptChanges();
      table.SelectCommand = new Devart.Data.SqlServer.SqlCommand { CommandText = "SELECT Id FROM Customers" };
      DataTableInfo info = rows.GetInfo();
      info.StatementType = SqlStatementType.Select;
      info.DataConnectionSupport = connection;
      info.Schema = SqlServerSchema(rows, "dbo", "Customers", (SqlDbType.Int, 4));
      form.Show();
      var dataView = (DataViewControl)Devart.Shell.ServiceManager.GetService<IDataViewService>().CreateDataView();
      dataView.Dock = DockStyle.Fill;
      form.Controls.Add(dataView);
      Application.DoEvents();

      dataView.ViewData(new DataTable[] { null, null, rows });
      Application.DoEvents();
      var tabs = AddIn.Controls(dataView).OfType<DevExpress.XtraTab.XtraTabControl>().Single();
      Assert.Equal(3, tabs.TabPages.Count);
      var editor = (DataTableEditorControl)tabs.TabPages[2].Controls["TableEditorControl"];
      Assert.Same(rows, editor.DataTable);
      Assert.Equal(3, editor.ActiveView.RowCount);
    }
  }
}
