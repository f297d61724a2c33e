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
  public class RowCellStyleEventArgs : EventArgs
  {
    public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance) { RowHandle = rowHandle; Column = column; Appearance = appearance; }
    public int RowHandle { get; }
    public GridColumn Column { get; }
    public AppearanceObject Appearance { get; }
  }

  public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

  public partial class GridView
  {
    public event RowCellStyleEventHandler RowCellStyle;
  }
}
