// Stand-in for DevExpress WinForms (not served): DevExpress.XtraLayout's layout control, groups and label items, as far
// as the execution history view lays itself out with them, written from the project's callers. The layout control is
// a panel: its controls stay where the designer placed them, and it paints the captions of its items beside them.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraLayout
{
  /// <summary>
  /// What every item of a layout has: its place, its caption and how the caption stands beside the item.
  /// </summary>
  public abstract class BaseLayoutItem : Component
  {
    public string Name { get; set; }

    public Point Location { get; set; }

    public Size Size { get; set; }

    public Utils.Padding Padding { get; set; }

    public Utils.Padding Spacing { get; set; }

    public Size TextSize { get; set; }

    public bool TextVisible { get; set; } = true;

    public string Text { get; set; }

    public string CustomizationFormText { get; set; }

    public bool AllowHotTrack { get; set; } = true;

    public AppearanceObject AppearanceItemCaption { get; } = new AppearanceObject();

    public TextAlignModeItem TextAlignMode { get; set; }

    public int TextToControlDistance { get; set; }
  }

  public enum TextAlignModeItem { UseParentOptions, AutoSize, CustomSize, AutoSizeInGroups }

  /// <summary>
  /// The item that holds a control of the layout.
  /// </summary>
  public partial class LayoutControlItem
  {
    public Control Control { get; set; }
  }

  /// <summary>
  /// An item that is only a caption, such as a count.
  /// </summary>
  public class SimpleLabelItem : BaseLayoutItem, ISupportInitialize
  {
    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }
  }

  /// <summary>
  /// A group of items; the root group of a layout control holds all its items.
  /// </summary>
  public class LayoutControlGroup : BaseLayoutItem, ISupportInitialize
  {
    public bool GroupBordersVisible { get; set; } = true;

    public DefaultBoolean EnableIndentsWithoutBorders { get; set; }

    public LayoutItemCollection Items { get; } = new LayoutItemCollection();

    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }
  }

  public class LayoutItemCollection : List<BaseLayoutItem>
  {
    public void AddRange(BaseLayoutItem[] items) => base.AddRange(items);
  }

  public class OptionsCustomizationForm
  {
    public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
  }

  /// <summary>
  /// A panel laying out the controls of its root group's items: the controls stay at their places, a label item's
  /// caption is painted at its place and a control item's visible caption to the left of its control.
  /// </summary>
  public class LayoutControl : Panel, ISupportInitialize, XtraEditors.IStyleController
  {
    private LayoutControlGroup root;
    private BindingContext localBindingContext;

    public LayoutControlGroup Root
    {
      get => root;
      set { root = value; Invalidate(); }
    }

    public bool AllowCustomization { get; set; } = true;

    public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();

    /// <summary>
    /// The controls of this layout bind in a binding context of their own, apart from the form's.
    /// </summary>
    public bool UseLocalBindingContext
    {
      get => localBindingContext != null;
      set => localBindingContext = value ? new BindingContext() : null;
    }

    public override BindingContext BindingContext
    {
      get => localBindingContext ?? base.BindingContext;
      set => base.BindingContext = value;
    }

    public void BeginInit()
    {
    }

    public void EndInit()
    {
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (root == null)
        return;
      foreach (BaseLayoutItem item in root.Items)
      {
        if (string.IsNullOrEmpty(item.Text))
          continue;
        Rectangle bounds;
        if (item is SimpleLabelItem label)
          bounds = new Rectangle(label.Location.X + label.Spacing.Left, label.Location.Y + label.Spacing.Top, label.Size.Width - label.Spacing.Left - label.Spacing.Right, label.Size.Height);
        else if (item is LayoutControlItem controlItem && controlItem.TextVisible && controlItem.Control != null)
        {
          Control control = controlItem.Control;
          int width = controlItem.TextSize.Width + controlItem.TextToControlDistance;
          bounds = new Rectangle(control.Left - width, control.Top, width, control.Height);
        }
        else
          continue;
        using (var format = item.AppearanceItemCaption.GetStringFormat())
        using (var brush = new SolidBrush(ForeColor))
          e.Graphics.DrawString(item.Text.Replace("&", string.Empty), Font, brush, bounds, format);
      }
    }
  }
}

namespace DevExpress.XtraEditors
{
  /// <summary>
  /// What gives a control its look: the layout control its control sits in.
  /// </summary>
  public interface IStyleController
  {
  }
}
