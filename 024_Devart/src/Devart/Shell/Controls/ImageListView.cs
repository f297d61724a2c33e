using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.WinExplorer;

namespace Devart.Shell.Controls
{
  /// <summary>An item of an ImageListView: its text, icons, tooltip, group and the item it stands for.</summary>
  public class ImageListViewItem
  {
    public ImageListViewItem(string text, Image smallImage, Image largeImage, string tooltip, string groupName, int groupOrder, ItemInfo info)
    {
      Text = text;
      SmallImage = smallImage;
      LargeImage = largeImage;
      Tooltip = tooltip;
      GroupName = groupName;
      Info = info;
    }

    public string Text { get; private set; }
    public Image SmallImage { get; private set; }
    public Image LargeImage { get; private set; }
    public string Tooltip { get; private set; }
    public string GroupName { get; private set; }
    public ItemInfo Info { get; private set; }

    public override string ToString() { return Text; }
  }

  /// <summary>
  /// A list of items with icons (the category list's new-item list), shown by the grid's explorer
  /// view: one row per item. Items is the list itself; the view shows it after EndUpdate or
  /// MainView.EndDataUpdate.
  /// </summary>
  public class ImageListView : GridControl
  {
    private readonly WinExplorerView view = new WinExplorerView();
    private int selectedIndex = -1;

    public ImageListView()
    {
      Items = new List<ImageListViewItem>();
      SmallImageList = new ImageList { ImageSize = new Size(16, 16) };
      LargeImageList = new ImageList { ImageSize = new Size(32, 32) };
      MainView = view;
      view.Columns.AddVisible("Text");
      DataSource = Items;
    }

    public List<ImageListViewItem> Items { get; private set; }
    public ImageList SmallImageList { get; private set; }
    public ImageList LargeImageList { get; private set; }
    public WinExplorerViewStyle ViewStyle { get; set; }
    public int GroupCount { get; set; }

    public bool IsAnyItemFocused { get { return selectedIndex >= 0 && selectedIndex < Items.Count; } }

    public ImageListViewItem SelectedItem { get { return IsAnyItemFocused ? Items[selectedIndex] : null; } }

    /// <summary>The index of the selected item in Items, or -1.</summary>
    public int SelectedIndex
    {
      get { return IsAnyItemFocused ? selectedIndex : -1; }
      set
      {
        if (selectedIndex == value) return;
        selectedIndex = value;
        if (IsAnyItemFocused && selectedIndex < RowCount)
          CurrentCell = Rows[selectedIndex].Cells.Count > 0 ? Rows[selectedIndex].Cells[0] : null;
        SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler SelectedIndexChanged;
    public event EventHandler ItemDoubleClick;

    protected override void OnCurrentCellChanged(EventArgs e)
    {
      base.OnCurrentCellChanged(e);
      if (CurrentCell != null)
        SelectedIndex = CurrentCell.RowIndex;
    }

    protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
    {
      base.OnCellDoubleClick(e);
      if (e.RowIndex >= 0)
        ItemDoubleClick?.Invoke(this, EventArgs.Empty);
    }
  }
}
