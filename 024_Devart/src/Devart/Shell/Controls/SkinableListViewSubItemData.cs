/*
 * Holds a sub-item's text; ToString returns it, or null if unset.
 */
namespace Devart.Shell.Controls
{
  internal class SkinableListViewSubItemData
  {
    public string Text
    {
      get;
      set;
    }

    public override string ToString()
    {
      return Text;
    }
  }
}
