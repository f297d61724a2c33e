/*
 * Extends the DevExpress image list box with text filtering and a select-all shortcut.
 * BeginUpdate/EndUpdate batch changes and silence selection notifications in between. An optional
 * auto-select fires on focus, and each item's image index is exposed as the ImageIndex data
 * member.
 */
namespace Devart.Shell.Controls {
  using DevExpress.Data;
  using DevExpress.Data.Filtering;
  using DevExpress.XtraEditors;
  using System;
  using System.Runtime.CompilerServices;
  using System.Windows.Forms;
  using DevExpress.XtraEditors.ViewInfo;
  using DevExpress.XtraEditors.Controls;

  public class ImageListBox : DevExpress.XtraEditors.ImageListBoxControl {
    /// <summary>
    /// Data member name that GetDataSourceValue answers from the item itself rather than the data
    /// source.
    /// </summary>
    public const string ImageIndex = "ImageIndex";
    /// <summary>
    /// This is a plain flag, not a counter, so the first EndUpdate re-enables notifications even
    /// after nested BeginUpdate calls.
    /// </summary>
    private bool updating = false;
    private bool _forceSelectionOnFocus = false;
    private FilterModes filterMode = FilterModes.StartsWith;

    public ImageListBox() {
      HorizontalScrollbar = true;
      BindingContext = new BindingContext();
    }

    public bool ForceSelectionOnFocus {
      get { return _forceSelectionOnFocus; }
      set { _forceSelectionOnFocus = value; }
    }

    public FilterModes FilterMode {
      get { return filterMode;}
      set { filterMode = value;}
    }

    public void AddItem(string text, int imageIndex, object value) {
      Items.Add(new ImageListBoxItem(text, imageIndex, value));
    }

    public void SetFilter(string text) {
      try {
        CriteriaOperator op = null;
        if (text != null && text.Length > 0) {
          // For example, Contains mode with "ab" yields Contains(Text, 'ab'). Null or empty text
          // leaves op null, which clears the filter.
          op = new FunctionOperator((FilterModes.StartsWith == filterMode) ? FunctionOperatorType.StartsWith : FunctionOperatorType.Contains, new CriteriaOperator[] { new OperandProperty("Text"), new OperandValue(text) });
        }
        this.DataAdapter.FilterCriteria = op;
      } catch {
        // Any exception while building or assigning the criterion falls back to an empty filter
        // string.
        this.DataAdapter.FilterCriteria = string.Empty;
      }
    }

    protected override DevExpress.XtraEditors.ViewInfo.BaseStyleControlViewInfo CreateViewInfo() {
      return new ImageListBoxViewInfo(this);
    }

    public override void BeginUpdate() {
      base.BeginUpdate();
      Items.BeginUpdate();
      updating = true;
    }

    public override void EndUpdate() {
      Items.EndUpdate();
      base.EndUpdate();
      updating = false;
    }

    protected override object GetDataSourceValue(int index, string dataMember) {
      if (dataMember == ImageIndex) {
        ImageListBoxItem item = GetItem(index) as ImageListBoxItem;
        // Items of another type fall through to the base lookup.
        if (item != null)
          return item.ImageIndex;
      }
      return base.GetDataSourceValue(index, dataMember);
    }

    protected override void OnGotFocus(EventArgs e) {
      // Runs before base.OnGotFocus, so focus handlers already see the first item selected.
      if (ForceSelectionOnFocus && (SelectedIndex < 0) && (Items.Count > 0)) {
        SelectedIndex = 0;
      }
      base.OnGotFocus(e);
    }

    protected override void OnKeyDown(KeyEventArgs e) {
      // Matches Ctrl alone: Ctrl+Shift+A is not handled here. It also skips keys an earlier
      // handler already handled.
      if (!e.Handled && e.Modifiers == Keys.Control && e.KeyCode == Keys.A) {
        SelectAll();
        e.Handled = true;
      }

      base.OnKeyDown(e);
    }

    protected override void RaiseSelectedIndexChanged() {
      if (!updating) {
        base.RaiseSelectedIndexChanged();
      }
    }
  }
}
