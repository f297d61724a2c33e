// Stand-in for DevExpress WinForms (not served): the shortcut and cell-style events of the bar manager and grid view
// that the debugger's windows (010) handle, written from those callers.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraBars
{
  /// <summary>A shortcut of a bar item is about to run it; Cancel keeps the item from running.</summary>
  public class ShortcutItemClickEventArgs : CancelEventArgs
  {
    public ShortcutItemClickEventArgs(BarItem item, Keys shortcut) { Item = item; Shortcut = shortcut; }
    public BarItem Item { get; }
    public Keys Shortcut { get; }
  }

  public delegate void ShortcutItemClickEventHandler(object sender, ShortcutItemClickEventArgs e);

  public partial class BarManager
  {
    public event ShortcutItemClickEventHandler ShortcutItemClick;
  }
}

namespace DevExpress.XtraGrid.Views.Grid
{
  /// <summary>The appearance of one cell before it is drawn.</summary>
  public partial class RowCellStyleEventArgs : EventArgs
  {
    public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance) { RowHandle = rowHandle; Column = column; Appearance = appearance; }
    public int RowHandle { get; }
    public GridColumn Column { get; }
    public AppearanceObject Appearance { get; }
  }

  public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

  public partial class GridView : ISupportInitialize
  {
    // The designer's code brackets the view's set-up with BeginInit and EndInit.
    void ISupportInitialize.BeginInit() => BeginUpdate();
    void ISupportInitialize.EndInit() => EndUpdate();

    public event RowCellStyleEventHandler RowCellStyle;

    /// <summary>Raised for the editor of a cell about to be edited (not for its display).</summary>
    public event CustomRowCellEditEventHandler CustomRowCellEditForEditing;

    /// <summary>The columns the rows are sorted by; clearing it unsorts the view.</summary>
    public GridColumnSortInfoCollection SortInfo => new GridColumnSortInfoCollection(this);

    /// <summary>Creates a column for each column of the data source.</summary>
    public void PopulateColumns(object dataSource)
    {
      if (dataSource is System.Data.DataTable table)
      {
        Columns.Clear();
        foreach (System.Data.DataColumn c in table.Columns)
          Columns.Add(new GridColumn { FieldName = c.ColumnName, Caption = c.Caption, Visible = true });
      }
      else
        base.PopulateColumns(dataSource);
    }
  }

  public class GridColumnSortInfoCollection
  {
    private readonly GridView view;

    internal GridColumnSortInfoCollection(GridView view) { this.view = view; }

    public void Clear() { view.ClearSorting(); }
  }
}

namespace DevExpress.XtraGrid
{
  public partial class GridControl
  {
    public ViewCollection ViewCollection => Views;

    /// <summary>The repository items the grid's columns share.</summary>
    public DevExpress.XtraEditors.Repository.RepositoryItemCollection RepositoryItems { get; } = new DevExpress.XtraEditors.Repository.RepositoryItemCollection();

    public bool IsFocused => Focused || ContainsFocus;

    /// <summary>The grid seen as the container of its in-place editors.</summary>
    public static explicit operator DevExpress.XtraEditors.Container.EditorContainer(GridControl grid) => new DevExpress.XtraEditors.Container.EditorContainer(grid.RepositoryItems);
  }
}

namespace DevExpress.XtraEditors.Container
{
  /// <summary>A control that holds repository items for its in-place editors (the grid).</summary>
  public class EditorContainer
  {
    public EditorContainer(System.Collections.Generic.List<DevExpress.XtraEditors.Repository.RepositoryItem> repositoryItems) { RepositoryItems = repositoryItems; }

    public System.Collections.Generic.List<DevExpress.XtraEditors.Repository.RepositoryItem> RepositoryItems { get; }
  }
}

namespace DevExpress.Utils
{
  public enum ToolTipLocation
  {
    Default,
    BottomLeft,
    BottomRight,
    TopLeft,
    TopRight,
    TopCenter,
    RightCenter
  }
}
