// Stand-in for DevExpress (not served): the members the data import wizard's pages and option controls set on
// editors, grids, tabs, scroll bars, tool tips and painters, written from their callers. Options that only change the
// real suite's look are kept as plain values.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
  /// <summary>An appearance the designer code keeps for a button.</summary>
  public class SerializableAppearanceObject : AppearanceObject { }

  public partial class ToolTipControlInfo
  {
    /// <summary>The tip shows at once, without the initial delay.</summary>
    public bool ImmediateToolTip { get; set; }
  }

  public partial class ToolTipController
  {
    private ToolTip hint;

    /// <summary>Whether the controller shows tips at all.</summary>
    public bool Active { get; set; } = true;

    public bool ShowBeak { get; set; }

    public bool Rounded { get; set; }

    /// <summary>Shows the text (and title) at a point of the screen.</summary>
    public void ShowHint(string toolTip, string title, ToolTipLocation location, Point screenPoint)
    {
      if (!Active || string.IsNullOrEmpty(toolTip)) return;
      Form form = Form.ActiveForm;
      if (form == null) return;
      hint = hint ?? new ToolTip();
      hint.ToolTipTitle = title;
      hint.Show(toolTip, form, form.PointToClient(screenPoint), AutoPopDelay);
    }
  }
}

namespace DevExpress.Utils.Text
{
  public static class TextUtils
  {
    /// <summary>The size of the text drawn in the font.</summary>
    public static Size GetStringSize(Graphics graphics, string text, Font font)
    {
      return TextRenderer.MeasureText(graphics, text, font, Size.Empty, TextFormatFlags.NoPadding);
    }
  }
}

namespace DevExpress.Utils.Win
{
  /// <summary>An editor with a drop-down window.</summary>
  public interface IPopupControl
  {
    Control PopupWindow { get; }
  }
}

namespace DevExpress.Utils.Drawing
{
  public class HeaderObjectInfoArgs : StyleObjectInfoArgs
  {
    public string Caption { get; set; }
  }

  /// <summary>Draws a raised button face.</summary>
  public class Style3DButtonObjectPainter : ObjectPainter
  {
    public override void DrawObject(ObjectInfoArgs e)
    {
      ControlPaint.DrawButton(e.Graphics, e.Bounds, e.State == ObjectState.Pressed ? ButtonState.Pushed : ButtonState.Normal);
    }
  }

  /// <summary>Draws a column header: its face through the button painter, then its caption.</summary>
  public class HeaderObjectPainter : ObjectPainter
  {
    private readonly ObjectPainter buttonPainter;

    public HeaderObjectPainter(ObjectPainter buttonPainter)
    {
      this.buttonPainter = buttonPainter;
    }

    public override void DrawObject(ObjectInfoArgs e)
    {
      buttonPainter.DrawObject(e);
      if (e is HeaderObjectInfoArgs header && !string.IsNullOrEmpty(header.Caption))
        TextRenderer.DrawText(e.Graphics, header.Caption, header.Appearance.Font ?? Control.DefaultFont, e.Bounds, SystemColors.ControlText);
    }
  }
}

namespace DevExpress.LookAndFeel
{
  public enum ActiveLookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

  public partial class UserLookAndFeel
  {
    public ActiveLookAndFeelStyle ActiveStyle => (ActiveLookAndFeelStyle)Style;
  }

  /// <summary>The painters of a look and feel style.</summary>
  public class BaseLookAndFeelPainters
  {
    public HeaderObjectPainter Header { get; } = new HeaderObjectPainter(new Style3DButtonObjectPainter());
  }

  public static class LookAndFeelPainterHelper
  {
    public static BaseLookAndFeelPainters GetPainter(ActiveLookAndFeelStyle style) => new BaseLookAndFeelPainters();
  }
}

namespace DevExpress.Skins
{
  public static partial class CommonColors
  {
    public const string MenuText = "MenuText";
  }
}

namespace DevExpress.XtraEditors
{
  /// <summary>A button that stays down when clicked; the buttons of one group (GroupIndex) are down one at a time.</summary>
  public class CheckButton : SimpleButton
  {
    private bool isChecked;

    public event EventHandler CheckedChanged;

    public int GroupIndex { get; set; } = -1;

    /// <summary>Whether every button of the group may be up.</summary>
    public bool AllowAllUnchecked { get; set; }

    public bool Checked
    {
      get { return isChecked; }
      set
      {
        if (isChecked == value) return;
        isChecked = value;
        if (value && GroupIndex >= 0 && Parent != null)
        {
          foreach (Control control in Parent.Controls)
          {
            if (control != this && control is CheckButton other && other.GroupIndex == GroupIndex)
              other.Checked = false;
          }
        }
        CheckedChanged?.Invoke(this, EventArgs.Empty);
        Invalidate();
      }
    }

    protected override void OnClick(EventArgs e)
    {
      if (!Checked || AllowAllUnchecked || GroupIndex < 0)
        Checked = !Checked;
      base.OnClick(e);
    }
  }

  public partial class ScrollBarBase
  {
    public int LargeChange { get => inner.LargeChange; set => inner.LargeChange = value; }
    public int SmallChange { get => inner.SmallChange; set => inner.SmallChange = value; }
  }

  public partial class ButtonImageOptions
  {
    public ImageLocation Location { get; set; }
  }

  public partial class LabelControl
  {
    public new DevExpress.XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
  }

  /// <summary>The items of an image list box, each an ImageListBoxItem.</summary>
  public class ImageListBoxItemCollection : ListBoxItemCollection
  {
    internal ImageListBoxItemCollection(BaseListBoxControl owner) : base(owner) { }

    public new DevExpress.XtraEditors.Controls.ImageListBoxItem this[int index]
    {
      get => (DevExpress.XtraEditors.Controls.ImageListBoxItem)base[index];
      set => base[index] = value;
    }
  }

  public partial class BaseImageListBoxControl
  {
    private ImageListBoxItemCollection imageItems;

    public new ImageListBoxItemCollection Items => imageItems ?? (imageItems = new ImageListBoxItemCollection(this));
  }

  public partial class GroupControl
  {
    public DevExpress.XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
  }
}

namespace DevExpress.XtraEditors.Controls
{
  public partial class EditorButton
  {
    public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, ImageLocation imageLocation,
      Image image, KeyShortcut shortcut, AppearanceObject appearance, string toolTip, object tag, SuperToolTip superTip, bool enableImageTransparency)
      : this(kind, caption)
    {
      Width = width; Enabled = enabled; Visible = visible; IsLeft = isLeft; Image = image; ToolTip = toolTip; Tag = tag;
    }
  }
}

namespace DevExpress.XtraEditors.Repository
{
  public partial class RepositoryItemComboBox
  {
    public event KeyEventHandler KeyDown;
  }
}

namespace DevExpress.XtraEditors.Mask
{
  public enum AutoCompleteType { Default, None, Strong, Optimistic }

  public partial class MaskProperties
  {
    /// <summary>Whether an empty value passes the mask.</summary>
    public bool IgnoreMaskBlank { get; set; } = true;
    public AutoCompleteType AutoComplete { get; set; }
  }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
  public partial class DXErrorProvider : ISupportInitialize
  {
    /// <summary>The designer code wraps the provider in BeginInit/EndInit; there is nothing to defer.</summary>
    public void BeginInit() { }

    public void EndInit() { }

    /// <summary>The form or control whose controls show the errors.</summary>
    public ContainerControl ContainerControl { get; set; }

    public void ClearErrors()
    {
      provider.Clear();
      HasErrors = false;
    }
  }
}

namespace DevExpress.XtraTab
{
  public enum TabHeaderLocation { Top, Bottom, Left, Right }

  public partial class XtraTabControl : ISupportInitialize
  {
    public TabHeaderLocation HeaderLocation
    {
      get { return (TabHeaderLocation)Alignment; }
      set { Alignment = (TabAlignment)value; }
    }

    public void BeginInit() { }

    public void EndInit() { }
  }

  public partial class XtraTabPage
  {
    /// <summary>A disabled page shows but can't be chosen.</summary>
    public bool PageEnabled { get => Enabled; set => Enabled = value; }
  }
}

namespace DevExpress.XtraBars
{
  public partial class BarButtonItem
  {
    public BarItemPaintStyle PaintStyle { get; set; }
  }
}

namespace DevExpress.XtraGrid.Views.Grid
{
  public partial class GridOptionsCustomization
  {
    public bool AllowColumnResizing { get; set; } = true;
  }

  /// <summary>What a row's indicator shows: its text and image.</summary>
  public class IndicatorObjectInfoArgs : StyleObjectInfoArgs
  {
    public string DisplayText { get; set; }
    public int ImageIndex { get; set; } = -1;
  }

  public class RowIndicatorCustomDrawEventArgs : DevExpress.XtraGrid.Views.Base.CustomDrawEventArgs
  {
    public RowIndicatorCustomDrawEventArgs(GraphicsCache cache, int rowHandle, IndicatorObjectInfoArgs info) : base(cache, info.Bounds, info.Appearance)
    {
      RowHandle = rowHandle;
      Info = info;
    }

    public int RowHandle { get; }
    public IndicatorObjectInfoArgs Info { get; }
  }

  public delegate void RowIndicatorCustomDrawEventHandler(object sender, RowIndicatorCustomDrawEventArgs e);

  public partial class GridView
  {
    public event RowIndicatorCustomDrawEventHandler CustomDrawRowIndicator;

    /// <summary>The width of the row indicator column, in pixels.</summary>
    public int IndicatorWidth { get; set; } = -1;
  }
}
