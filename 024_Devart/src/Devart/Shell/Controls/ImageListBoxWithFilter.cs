/*
 * Composite control that stacks an ImageListBox above a FilterControl and passes most list members
 * straight to the inner list. SetValues copies items into an array that becomes the list's
 * DataSource. Typing in the filter raises ApplyFilter, whose handler filters the list by substring
 * and reports filtered and total counts back to the filter box. While filter text is present,
 * items with images are owner-drawn so matching text parts can be highlighted. The draw handler
 * casts ImageList to ImageCollection.
 */
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using Devart.Shell.Common.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell.Controls {
  public class ImageListBoxWithFilter : ScalableControl {
    private FilterControl cbFilter;
    private ImageListBox lbxValues;
    private TableLayoutPanel tlpLayout;

    public ImageListBoxWithFilter() {
      InitializeComponent();
      InitializeControls();

      cbFilter.ApplyFilter += CbFilterOnApplyFilter;
      lbxValues.ImageIndexMember = ImageListBox.ImageIndex;
      // This runs after InitializeComponent sets StartsWith, so Contains is the mode in effect.
      lbxValues.FilterMode = FilterModes.Contains;
    }

    private void LbxValuesOnDrawItem(object sender, ListBoxDrawItemEventArgs e) {
      // Without filter text, the default item drawing is left to run.
      if (string.IsNullOrEmpty(cbFilter.FilterText)) {
        return;
      }

      ImageListBoxItem item = e.Item as ImageListBoxItem;
      DevExpress.XtraGrid.Views.Base.CustomDrawEventArgs args = new DevExpress.XtraGrid.Views.Base.CustomDrawEventArgs(e.Cache, e.Bounds, e.Appearance);
      e.Appearance.DrawBackground(e.Cache, e.Bounds);
      // Items without an image keep Handled false and are drawn by default.
      if (item.ImageIndex != -1) {
        Image img = ((ImageCollection)ImageList).Images[item.ImageIndex];
        int w = 0, h = 0;
        if (img != null) {
          e.Graphics.DrawImage(img, new Point(e.Bounds.Left, e.Bounds.Top));
          w = img.Width;
          h = img.Height;
        }
        // For a 16-pixel image at scale 1, text starts 24 pixels right of the item's left edge,
        // its width shrinks by 24 and its height is 20.
        Rectangle rect = new Rectangle(e.Bounds.Left + w + WinUtils.Scale(8), e.Bounds.Top, e.Bounds.Width - w - WinUtils.Scale(8), h + WinUtils.Scale(4));
        // When DrawColorEntrances returns false, the plain text is drawn instead, trimmed with an
        // ellipsis.
        if (!FilterControlUtils.DrawColorEntrances(item.Text, cbFilter.FilterText, args, rect, false, e.Appearance.GetStringFormat(), true, false, true)) {
          e.Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
          e.Appearance.DrawString(e.Cache, item.Text, rect);
        }
        e.Handled = true;
      }
    }

    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
    }

    public event EventHandler ListDoubleClick;

    public object ImageList {
      get { return lbxValues.ImageList; }
      set { lbxValues.ImageList = value; }
    }

    public BaseListBoxControl.SelectedItemCollection SelectedItems => lbxValues.SelectedItems;

    public SelectionMode SelectionMode {
      get { return lbxValues.SelectionMode; }
      set { lbxValues.SelectionMode = value; }
    }

    /// <summary>
    /// Handlers attach to the inner list, so they receive lbxValues as sender.
    /// </summary>
    public event EventHandler SelectedIndexChanged {
      add { lbxValues.SelectedIndexChanged += value; }
      remove { lbxValues.SelectedIndexChanged -= value; }
    }

    public int ItemCount => lbxValues.ItemCount;

    public int SelectedIndex {
      get { return lbxValues.SelectedIndex; }
      set { lbxValues.SelectedIndex = value; }
    }
    public ImageListBoxItem SelectedItem => lbxValues.SelectedItem as ImageListBoxItem;

    public bool HorizontalScrollbar {
      get { return lbxValues.HorizontalScrollbar; }
      set { lbxValues.HorizontalScrollbar = value; }
    }

    public bool ForceSelectionOnFocus {
      get { return lbxValues.ForceSelectionOnFocus; }
      set { lbxValues.ForceSelectionOnFocus = value; }
    }


    public bool ShowImage {
      get { return cbFilter.ShowImage; }
      set { cbFilter.ShowImage = value; }
    }

    public IEnumerable<int> SelectedIndices => lbxValues.SelectedIndices;

    public void SetSelected(int index, bool selected){
      lbxValues.SetSelected(index, selected);
    }

    public ImageListBoxItem GetItem(int index) {
      return (ImageListBoxItem) lbxValues.GetItem(index);
    }

    /// <summary>
    /// Start Update
    /// </summary>
    public void BeginUpdate() {
      lbxValues.BeginUpdate();
    }

    /// <summary>
    /// End Update
    /// </summary>
    public void EndUpdate() {
      lbxValues.EndUpdate();
    }

    public void UpdateFilter() {
      cbFilter.UpdateFilter();
    }

    public void SetValues(IList<ImageListBoxItem> value) {
      if (value != null) {
        // The array copy means later changes to the caller's list do not reach the list box. The
        // filter handler casts DataSource back to IList<ImageListBoxItem>, which the array
        // satisfies.
        ImageListBoxItem[] arr = new ImageListBoxItem[value.Count];
        value.CopyTo(arr, 0);
        lbxValues.DataSource = arr;
      } else lbxValues.DataSource = null;
      // The current filter text is re-applied to the new data before the first remaining item is
      // selected.
      UpdateFilter();

      if (lbxValues.ItemCount > 0)
        lbxValues.SelectedIndex = 0;
    }

    /// <summary>
    /// Reset selected index and clear selection
    /// </summary>
    public void ClearSelected() {
      lbxValues.UnSelectAll();
      lbxValues.SelectedIndex = -1;
    }

    /// <summary>
    /// Clear list
    /// </summary>
    public void Clear() {
      lbxValues.DataSource = null;
    }

    private void CbFilterOnApplyFilter(object sender, ApplyFilterEventArgs e) {
      // With no data, the event's counts are left as they came.
      if (lbxValues.DataSource == null) return;
      var ds = (IList<ImageListBoxItem>)lbxValues.DataSource;
      lbxValues.SetFilter(e.Value);
      // For example, 50 items with 7 matches report 7 filtered of 50 total.
      e.FilteredCount = lbxValues.ItemCount;
      e.TotalCount = ds.Count;
    }

    public void MakeSelectedItemVisible() {
      lbxValues.MakeItemVisible(lbxValues.SelectedIndex);
    }

    protected override void OnEnabledChanged(EventArgs e) {
      base.OnEnabledChanged(e);
      UpdateFilter();
    }

    /// <summary>
    /// The list's row takes 100 percent of the height and the filter row sizes to its content, so
    /// the filter box keeps its height on resize.
    /// </summary>
    private void InitializeComponent() {
      cbFilter = new FilterControl();
      lbxValues = new ImageListBox();
      tlpLayout = new TableLayoutPanel();
      ((System.ComponentModel.ISupportInitialize)lbxValues).BeginInit();
      tlpLayout.SuspendLayout();
      SuspendLayout();
      // 
      // cbFilter
      // 
      cbFilter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      cbFilter.Location = new Point(34, 277);
      cbFilter.Margin = new Padding(0);
      cbFilter.Name = "cbFilter";
      cbFilter.Size = new Size(171, 20);
      cbFilter.TabIndex = 3;
      cbFilter.ShowCount = true;
      // 
      // lbxValues
      // 
      lbxValues.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      lbxValues.FilterMode = FilterModes.StartsWith;
      lbxValues.ForceSelectionOnFocus = false;
      lbxValues.HorizontalScrollbar = true;
      lbxValues.Location = new Point(0, 0);
      lbxValues.Margin = new Padding(0, 0, 0, 8);
      lbxValues.Name = "lbxValues";
      lbxValues.Size = new Size(205, 269);
      lbxValues.TabIndex = 0;

      lbxValues.DoubleClick += LbxValuesDoubleClick;
      lbxValues.DrawItem += LbxValuesOnDrawItem;

      //
      // tlpLayout
      //
      tlpLayout.ColumnStyles.Add(new ColumnStyle());
      tlpLayout.Controls.Add(lbxValues, 0, 0);
      tlpLayout.Controls.Add(cbFilter, 0, 1);
      tlpLayout.Dock = DockStyle.Fill;
      tlpLayout.Location = new Point(0, 0);
      tlpLayout.Name = "tlpLayout";
      tlpLayout.RowCount = 2;
      tlpLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      tlpLayout.RowStyles.Add(new RowStyle());
      tlpLayout.Size = new Size(205, 297);
      tlpLayout.TabIndex = 4;
      // 
      // FilterImageListBox
      // 
      Controls.Add(tlpLayout);
      MinimumSize = new Size(50, 100);
      Name = "FilterImageListBox";
      Size = new Size(205, 297);
      ((System.ComponentModel.ISupportInitialize)lbxValues).EndInit();
      tlpLayout.ResumeLayout(false);
      tlpLayout.PerformLayout();
      ResumeLayout(false);
    }

    private void InitializeControls() { }

    private void LbxValuesDoubleClick(object sender, EventArgs e) {
      // Raised with this control as sender, not the inner list.
      if (ListDoubleClick != null) ListDoubleClick(this, e);
    }
  }
}
