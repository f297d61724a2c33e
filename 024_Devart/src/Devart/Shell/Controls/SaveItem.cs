/*
 * Wraps a list entry with a preselection flag and an indent flag that only affects its displayed
 * text.
 */
namespace Devart.Shell.Controls {
  public class SaveItem {
    public object Item;
    public bool Select;
    private bool indent;

    public SaveItem(
      object item,
      bool indent,
      bool select) {
      this.Item = item;
      this.Select = select;
      this.indent = indent;
    }

    public override string ToString() {
      string s = Item.ToString();
      if (indent) {
        // Two leading spaces visually offset indented entries in the list.
        s = "  " + s;
      }
      return s;
    }
  }
}
