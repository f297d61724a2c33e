// Stand-in for DevExpress (not served): the grid view members that the data import wizard's previews and mapping grid
// (005) set, written from their callers.
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Views.Grid
{
  public partial class GridOptionsView
  {
    /// <summary>The columns share the view's width.</summary>
    public bool ColumnAutoWidth { get; set; } = true;
    public bool AllowHtmlDrawHeaders { get; set; }
  }

  public partial class GridOptionsBehavior
  {
    public bool AllowIncrementalSearch { get; set; }
  }

  public partial class GridViewAppearances
  {
    public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
  }

  public partial class GridView
  {
    /// <summary>Scrolls the grid so that the column shows.</summary>
    public void MakeColumnVisible(DevExpress.XtraGrid.Columns.GridColumn column)
    {
      if (GridControl == null)
        return;
      foreach (DataGridViewColumn shown in GridControl.Columns)
        if (shown.Tag == column && shown.Visible)
          GridControl.FirstDisplayedScrollingColumnIndex = shown.Index;
    }
  }
}
