// Stand-in for DevExpress WinForms (not served): DevExpress.XtraLayout, as far as 013's options view uses it (a layout
// item it creates and hides), written from the project's callers.
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.XtraLayout
{
  /// <summary>
  /// An item of a layout control: a place with its text, padding and spacing. HideToCustomization takes it off the layout.
  /// </summary>
  public partial class LayoutControlItem : BaseLayoutItem, ISupportInitialize
  {
    public bool Visible { get; private set; } = true;

    public OptionsTableLayoutItem OptionsTableLayoutItem { get; } = new OptionsTableLayoutItem();

    public void HideToCustomization()
    {
      Visible = false;
    }

    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }
  }

  /// <summary>
  /// Where an item sits in a table layout.
  /// </summary>
  public class OptionsTableLayoutItem
  {
    public int ColumnSpan { get; set; } = 1;
  }
}

namespace DevExpress.XtraLayout.Utils
{
  public struct Padding
  {
    public Padding(int left, int right, int top, int bottom)
    {
      Left = left;
      Right = right;
      Top = top;
      Bottom = bottom;
    }

    public int Left { get; }

    public int Right { get; }

    public int Top { get; }

    public int Bottom { get; }
  }
}
