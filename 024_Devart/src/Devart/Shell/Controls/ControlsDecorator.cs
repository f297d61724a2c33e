/*
 * Sets the grid view's column header, group row and data row heights, each passed through
 * WinUtils.Scale.
 */
using Devart.Shell.Common.Utils;

using DevExpress.XtraGrid.Views.Grid;

namespace Devart.Shell.Controls
{
  public static class ControlsDecorator
  {
    public static void DecorateGridView(GridView gridView)
    {
      gridView.ColumnPanelRowHeight = WinUtils.Scale(26);
      gridView.GroupRowHeight = WinUtils.Scale(30);
      gridView.RowHeight = WinUtils.Scale(24);
    }
  }
}
