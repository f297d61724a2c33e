using System;
using System.Data;
using System.Windows.Forms;
using Devart.Shell;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using Xunit;

namespace Devart.SytaTor.Tests
{
  public class GridTests
  {
    /// <summary>
    /// A table of three rows, the second with no name, shown in the data editor's grid, with the data editor's options
    /// (a feature of the host's edition, which the add-in has).
    /// </summary>
    private static (Form form, DataGridControl grid, DataGridView view, DataTable table) ShowTable()
    {
      var table = new DataTable("T");
      table.Columns.Add("Id", typeof(int));
      table.Columns.Add("Name", typeof(string)).ExtendedProperties["size"] = 50L;
      table.Columns.Add("Notes", typeof(string)).ExtendedProperties["size"] = 4000L;
      table.Columns.Add("Data", typeof(byte[]));
      table.Columns.Add("Code", typeof(string)).ReadOnly = true;
      table.Rows.Add(1, "one", "n", new byte[] { 1 }, "a");
      table.Rows.Add(2, null, "n", null, "b");
      table.Rows.Add(3, "three", "n", null, "c");
      var form = new Form();
      var grid = new DataGridControl { Dock = DockStyle.Fill };
      var view = new DataGridView();
      grid.MainView = view;
      form.Controls.Add(grid);
      grid.DataSource = table;
      view.PopulateColumns();
      form.Show();
      return (form, grid, view, table);
    }

    /// <summary>
    /// The view's columns are made from the table: a binary column gets the BLOB editor, a long text column the
    /// CLOB editor and a short one none, a read-only column can't be edited, nulls show as "(null)". A value set
    /// into a cell is converted to the column's type and marks the row modified; the same value again does not,
    /// and the null text becomes DBNull. Leaving the row saves it.
    /// </summary>
    [Fact]
    public void ColumnsGetEditorsFromTheTableAndCellValuesAreConvertedAndMarkTheRow()
    {
      using var addIn = new AddIn();
      var (form, grid, view, table) = ShowTable();
      using (form)
      {
        Assert.Equal(3, view.RowCount);
        Assert.IsType<RepositoryItemBlobEdit>(view.Columns.ColumnByFieldName("Data").ColumnEdit);
        Assert.IsType<RepositoryItemClobEdit>(view.Columns.ColumnByFieldName("Notes").ColumnEdit);
        Assert.Null(view.Columns.ColumnByFieldName("Name").ColumnEdit);
        Assert.False(view.Columns.ColumnByFieldName("Code").OptionsColumn.AllowEdit);
        Assert.Equal("(null)", view.Columns.ColumnByFieldName("Name").RealColumnEdit.NullText);

        GridColumn id = view.Columns.ColumnByFieldName("Id");
        view.SetRowCellValue(0, id, "5");
        Assert.Equal(5, table.Rows[0]["Id"]);
        Assert.True(view.RowDataModified);

        view.RowDataModified = false;
        view.SetRowCellValue(0, id, 5);
        Assert.False(view.RowDataModified);

        // Leaving the edited row saves it: the row no longer counts as modified.
        view.FocusedRowHandle = 0;
        view.SetRowCellValue(0, id, "6");
        Assert.True(view.RowDataModified);
        view.FocusedRowHandle = 1;
        Assert.False(view.RowDataModified);
        Assert.Equal(6, table.Rows[0]["Id"]);

        view.SetRowCellValue(2, view.Columns.ColumnByFieldName("Name"), "(null)");
        Assert.Equal(DBNull.Value, table.Rows[2]["Name"]);
      }
    }

    /// <summary>
    /// The data editor's options apply to the grid as it opens and when they change: its font, its odd-row colouring
    /// and its print width.
    /// </summary>
    [Fact]
    public void DataEditorOptionsApplyToTheGrid()
    {
      using var addIn = new AddIn();
      var (form, grid, view, table) = ShowTable();
      using (form)
      {
        Assert.Equal(8.5f, view.Appearance.Row.Font.Size);
        ServiceManager.Options.SetValue("DataEditor", "FontSize", 12f);
        Assert.Equal(12f, view.Appearance.Row.Font.Size);
        ServiceManager.Options.SetValue("DataEditor", "EnableAppearanceOddRows", true);
        Assert.True(view.OptionsView.EnableAppearanceOddRow);
        ServiceManager.Options.SetValue("DataEditor", "AutoWidth", false);
        Assert.False(view.OptionsPrint.AutoWidth);
      }
    }

    /// <summary>
    /// The filter popup's "(Is Null)" and "(Is Not Null)" items filter the column's rows; a plain value item
    /// is left to the view.
    /// </summary>
    [Fact]
    public void NullFiltersOfThePopupKeepTheRowsWithAndWithoutValue()
    {
      using var addIn = new AddIn();
      var (form, grid, view, table) = ShowTable();
      using (form)
      {
        GridColumn name = view.Columns.ColumnByFieldName("Name");
        view.ActiveFilter.Add(name, DataColumnViewHelper.PrepareFilterInfo(name, new FilterItem("(Is Null)", new FilterItem("", 2))));
        Assert.Equal(1, view.RowCount);
        Assert.Equal(2, view.GetRowCellValue(0, "Id"));

        view.ActiveFilter.Add(name, DataColumnViewHelper.PrepareFilterInfo(name, new FilterItem("(Is Not Null)", new FilterItem("", 3))));
        Assert.Equal(2, view.RowCount);
        Assert.Null(DataColumnViewHelper.PrepareFilterInfo(name, new FilterItem("one", "one")));
      }
    }

    /// <summary>
    /// The navigator and the card view count records across pages: the focused row, the row count and a card's number
    /// start at the page's offset.
    /// </summary>
    [Fact]
    public void NavigatorAndCardsCountRecordsFromThePageOffset()
    {
      using var addIn = new AddIn();
      var (form, grid, view, table) = ShowTable();
      using (form)
      {
        var navigator = Assert.IsType<DataGridNavigator>(grid.EmbeddedNavigator);
        view.FocusedRowHandle = 1;
        Assert.Equal("Record 2 of 3", navigator.Buttons.ViewInfo.TextViewInfo.Text);
        grid.CurrentPageOffset = 100;
        Assert.Equal("Record 102 of 103", navigator.Buttons.ViewInfo.TextViewInfo.Text);

        var cards = new DataCardView();
        grid.MainView = cards;
        cards.PopulateColumns();
        Assert.Equal("Record 102", cards.GetCardCaption(1));
      }
    }
  }
}
