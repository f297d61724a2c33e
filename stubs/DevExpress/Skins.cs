// Stand-in for DevExpress WinForms (not served): DevExpress.Skins, DevExpress.LookAndFeel, DevExpress.Utils.Menu,
// DevExpress.Utils.FormShadow and DevExpress.Accessibility, written from the project's callers. The skins are
// plain: each element draws as the matching WinForms control part.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.LookAndFeel
{
  /// <summary>
  /// Style3D, Office2003 and UltraFlat set nothing apart in this stub; every element draws as the
  /// plain WinForms part whatever the style is.
  /// </summary>
  public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

  /// <summary>The look of a control: style and skin name, inherited from Default unless set.</summary>
  public partial class UserLookAndFeel : Skins.ISkinProvider
  {
    private static UserLookAndFeel defaultLookAndFeel;
    public static UserLookAndFeel Default => defaultLookAndFeel ?? (defaultLookAndFeel = new UserLookAndFeel());

    private string skinName;
    private LookAndFeelStyle? style;

    public event EventHandler StyleChanged;

    public UserLookAndFeel ParentLookAndFeel { get; set; }
    public bool UseDefaultLookAndFeel { get; set; } = true;
    public bool UseWindowsXPTheme { get; set; }

    private UserLookAndFeel Source => !UseDefaultLookAndFeel || ReferenceEquals(this, Default) ? null : ParentLookAndFeel ?? Default;

    public string SkinName { get => skinName ?? Source?.SkinName ?? "DevExpress Style"; set { skinName = value; OnStyleChanged(); } }
    public string ActiveSkinName => SkinName;
    public LookAndFeelStyle Style { get => style ?? Source?.Style ?? LookAndFeelStyle.Skin; set { style = value; OnStyleChanged(); } }

    protected virtual void OnStyleChanged() => StyleChanged?.Invoke(this, EventArgs.Empty);

    string Skins.ISkinProvider.SkinName => SkinName;
  }

}

namespace DevExpress.Skins
{
  public interface ISkinProvider
  {
    string SkinName { get; }
  }

  public enum SkinImageStretch { NoResize, Stretch, Tile }

  public class SkinPaddingEdges
  {
    public SkinPaddingEdges() { }
    public SkinPaddingEdges(int all) : this(all, all, all, all) { }
    public SkinPaddingEdges(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    public int Left { get; set; }
    public int Top { get; set; }
    public int Right { get; set; }
    public int Bottom { get; set; }
    public int Width => Left + Right;
    public int Height => Top + Bottom;
  }

  /// <summary>An image strip of a skin element: several states side by side.</summary>
  public class SkinImage
  {
    public Image Image { get; set; }
    public int ImageCount { get; set; } = 1;
    public SkinImageStretch Stretch { get; set; }
    public SkinPaddingEdges SizingMargins { get; } = new SkinPaddingEdges();
  }

  public class SkinColorTable
  {
    private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
    public Color this[string name]
    {
      get => colors.TryGetValue(name, out Color c) ? c : SystemColors.FromKnownColor(name);
      set => colors[name] = value;
    }
  }

  internal static class SystemColors
  {
    public static Color FromKnownColor(string name) =>
      Enum.TryParse(name, true, out KnownColor known) ? Color.FromKnownColor(known) : System.Drawing.SystemColors.Control;
  }

  /// <summary>One named part of a skin.</summary>
  public class SkinElement
  {
    public SkinElement(string name, Size minSize) { ElementName = name; MinSize = minSize; }
    public string ElementName { get; }
    public Size MinSize { get; }
    public SkinImage Image { get; } = new SkinImage();
    public SkinPaddingEdges ContentMargins { get; } = new SkinPaddingEdges();
    public SkinColor Color { get; } = new SkinColor();
    public SkinColorTable Properties { get; } = new SkinColorTable();
  }

  /// <summary>The colours of a skin element.</summary>
  public class SkinColor
  {
    public Color BackColor { get; set; } = System.Drawing.SystemColors.Control;
    public Color ForeColor { get; set; } = System.Drawing.SystemColors.ControlText;
  }

  /// <summary>A set of named elements and colours.</summary>
  public class Skin
  {
    private readonly Dictionary<string, SkinElement> elements = new Dictionary<string, SkinElement>();

    public Skin(string name) { Name = name; }

    public string Name { get; }
    public SkinColorTable Colors { get; } = new SkinColorTable();
    public SkinColorTable Properties { get; } = new SkinColorTable();

    public SkinElement this[string name]
    {
      get
      {
        if (!elements.TryGetValue(name, out SkinElement element))
          elements[name] = element = new SkinElement(name, name == EditorsSkins.SkinCheckBox ? new Size(13, 13) : name == GridSkins.SkinPlusMinus ? new Size(9, 9) : new Size(8, 8));
        return element;
      }
    }
  }

  internal static class SkinStore
  {
    private static readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>();
    public static Skin Get(string product, ISkinProvider provider)
    {
      string key = product + "/" + (provider?.SkinName ?? string.Empty);
      if (!skins.TryGetValue(key, out Skin skin)) skins[key] = skin = new Skin(key);
      return skin;
    }
  }

  public static partial class CommonColors
  {
    public const string Control = "Control";
    public const string ControlText = "ControlText";
    public const string Window = "Window";
    public const string WindowText = "WindowText";
    public const string Highlight = "Highlight";
    public const string HighlightText = "HighlightText";
    public const string InfoText = "InfoText";
    public const string Info = "Info";
  }

  public static class CommonSkins
  {
    public static Skin GetSkin(ISkinProvider provider) => SkinStore.Get("Common", provider);
  }

  public static class EditorsSkins
  {
    public const string SkinCheckBox = "CheckBox";
    public static Skin GetSkin(ISkinProvider provider) => SkinStore.Get("Editors", provider);
  }

  public static partial class GridSkins
  {
    public const string SkinPlusMinus = "PlusMinus";
    public const string SkinGridOddRow = "GridOddRow";
    public const string SkinGridEvenRow = "GridEvenRow";
    public static Skin GetSkin(ISkinProvider provider) => SkinStore.Get("Grid", provider);
  }

  public static class TabSkins
  {
    public const string SkinTabPane = "TabPane";
    public static Skin GetSkin(ISkinProvider provider) => SkinStore.Get("Tab", provider);
  }

  public static class SkinManager
  {
    /// <summary>
    /// Nothing sets this, so it is always false in this stub. In DevExpress,
    /// SkinManager.EnableFormSkins turns it on.
    /// </summary>
    public static bool AllowFormSkins { get; private set; }
  }

  /// <summary>Where and in which state a skin element is drawn.</summary>
  public class SkinElementInfo : ObjectInfoArgs
  {
    public SkinElementInfo(SkinElement element) { Element = element; }
    public SkinElementInfo(SkinElement element, Rectangle bounds) { Element = element; Bounds = bounds; }

    public SkinElement Element { get; set; }
    public int ImageIndex { get; set; } = -1;
    public AppearanceObject BackAppearance { get; set; }
  }

  /// <summary>Draws skin elements as the WinForms control parts they stand for.</summary>
  public class SkinElementPainter : ObjectPainter
  {
    private static SkinElementPainter defaultPainter;
    public static SkinElementPainter Default => defaultPainter ?? (defaultPainter = new SkinElementPainter());

    /// <summary>The image strip holds normal, hot, pressed and disabled in that order.</summary>
    public int CalcDefaultImageIndex(SkinImage image, ObjectState state)
    {
      if ((state & ObjectState.Disabled) != 0) return 3;
      if ((state & ObjectState.Pressed) != 0) return 2;
      if ((state & ObjectState.Hot) != 0) return 1;
      return 0;
    }

    public override Rectangle CalcObjectMinBounds(ObjectInfoArgs e)
    {
      SkinElement element = (e as SkinElementInfo)?.Element;
      return new Rectangle(e.Bounds.Location, element?.MinSize ?? Size.Empty);
    }

    public override Rectangle GetObjectClientRectangle(ObjectInfoArgs e)
    {
      SkinPaddingEdges m = (e as SkinElementInfo)?.Element?.ContentMargins ?? new SkinPaddingEdges();
      Rectangle r = e.Bounds;
      return new Rectangle(r.X + m.Left, r.Y + m.Top, Math.Max(0, r.Width - m.Width), Math.Max(0, r.Height - m.Height));
    }

    public override void DrawObject(ObjectInfoArgs e)
    {
      SkinElementInfo info = e as SkinElementInfo;
      if (info?.Element == null || e.Graphics == null) return;
      int index = Math.Max(0, info.ImageIndex);
      switch (info.Element.ElementName)
      {
        case EditorsSkins.SkinCheckBox:
          ButtonState state = index >= 8 ? ButtonState.Checked | ButtonState.Inactive : index >= 4 ? ButtonState.Checked : ButtonState.Normal;
          ControlPaint.DrawCheckBox(e.Graphics, e.Bounds, state | ButtonState.Flat);
          break;
        case GridSkins.SkinPlusMinus:
          Rectangle r = e.Bounds;
          e.Graphics.FillRectangle(System.Drawing.SystemColors.Window.ToBrush(), r);
          e.Graphics.DrawRectangle(System.Drawing.SystemColors.ControlDark.ToPen(), r.X, r.Y, r.Width - 1, r.Height - 1);
          int cy = r.Y + r.Height / 2, cx = r.X + r.Width / 2;
          e.Graphics.DrawLine(System.Drawing.SystemColors.ControlText.ToPen(), r.X + 2, cy, r.Right - 3, cy);
          if (index == 0) e.Graphics.DrawLine(System.Drawing.SystemColors.ControlText.ToPen(), cx, r.Y + 2, cx, r.Bottom - 3);
          break;
        default:
          if (info.Element.Image.Image != null)
            DrawImageStretchTile(info, info.Element.Image.SizingMargins, info.Element.Image.Image, new Rectangle(Point.Empty, info.Element.Image.Image.Size), e.Bounds, info.Element.Image.Stretch);
          else
            e.Graphics.FillRectangle(info.BackAppearance?.BackColor.IsEmpty == false ? info.BackAppearance.BackColor.ToBrush() : info.Element.Color.BackColor.ToBrush(), e.Bounds);
          break;
      }
    }

    /// <summary>
    /// The whole image is stretched over destBounds, and the sizing margins and the stretch mode
    /// are ignored. DevExpress keeps the margin edges unscaled and stretches or tiles only the
    /// middle.
    /// </summary>
    protected virtual void DrawImageStretchTile(SkinElementInfo info, SkinPaddingEdges paddingEdgesData, Image image, Rectangle imageBounds, Rectangle destBounds, SkinImageStretch stretch) =>
      info.Graphics.DrawImage(image, destBounds, imageBounds, GraphicsUnit.Pixel);
  }

  internal static class ColorExtensions
  {
    public static Brush ToBrush(this Color color) => new SolidBrush(color);
    public static Pen ToPen(this Color color) => new Pen(color);
  }
}

namespace DevExpress.Utils.Menu
{
  /// <summary>An item of an editor or grid context menu.</summary>
  public class DXMenuItem
  {
    public DXMenuItem() { }
    public DXMenuItem(string caption) { Caption = caption; }
    public DXMenuItem(string caption, EventHandler click) { Caption = caption; Click += click; }
    public DXMenuItem(string caption, EventHandler click, Image image) : this(caption, click) { Image = image; }

    public event EventHandler Click;

    public string Caption { get; set; }
    public Image Image { get; set; }
    public bool Enabled { get; set; } = true;
    public bool Visible { get; set; } = true;
    public bool BeginGroup { get; set; }
    public object Tag { get; set; }
    public Keys Shortcut { get; set; }

    public void GenerateClickEvent() => OnClick();
    protected virtual void OnClick() => Click?.Invoke(this, EventArgs.Empty);
  }

  public class DXMenuCheckItem : DXMenuItem
  {
    public DXMenuCheckItem() { }
    public DXMenuCheckItem(string caption, bool check) : base(caption) { Checked = check; }
    public event EventHandler CheckedChanged;
    private bool isChecked;
    public bool Checked { get => isChecked; set { if (isChecked == value) return; isChecked = value; CheckedChanged?.Invoke(this, EventArgs.Empty); } }
  }

  public class DXMenuItemCollection : System.Collections.ObjectModel.Collection<DXMenuItem>
  {
    public new DXMenuItem Add(DXMenuItem item) { base.Add(item); return item; }
  }

  public class DXSubMenuItem : DXMenuItem
  {
    public DXSubMenuItem() { }
    public DXSubMenuItem(string caption) : base(caption) { }
    public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();
  }

  /// <summary>A context menu; shown as a WinForms ContextMenuStrip.</summary>
  public class DXPopupMenu : DXSubMenuItem
  {
    public DXPopupMenu() { }
    public DXPopupMenu(string caption) : base(caption) { }

    public ContextMenuStrip CreateStrip()
    {
      ContextMenuStrip strip = new ContextMenuStrip();
      // Only the top level is built. A DXSubMenuItem shows as a plain item without its Items, and
      // Shortcut is not carried over, though DevExpress menus open sub-menus.
      foreach (DXMenuItem item in Items)
      {
        if (!item.Visible) continue;
        if (item.BeginGroup && strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
        ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Caption, item.Image) { Enabled = item.Enabled, Tag = item };
        if (item is DXMenuCheckItem check) menuItem.Checked = check.Checked;
        DXMenuItem captured = item;
        menuItem.Click += (s, e) => captured.GenerateClickEvent();
        strip.Items.Add(menuItem);
      }
      return strip;
    }
  }

  public interface IDXMenuManager
  {
  }

  public interface IDXMenuSupport
  {
    DXPopupMenu Menu { get; }
  }

  public class BeforeShowMenuEventArgs : EventArgs
  {
    public BeforeShowMenuEventArgs(DXPopupMenu menu) { Menu = menu; }
    public DXPopupMenu Menu { get; }
    public Point Location { get; set; }
  }

  public delegate void BeforeShowMenuEventHandler(object sender, BeforeShowMenuEventArgs e);
}

namespace DevExpress.Utils.FormShadow
{
  /// <summary>The drop shadow of a borderless form; kept as settings only.</summary>
  public class FormShadow : Component
  {
    public Form Form { get; set; }
    public bool AllowResizeViaShadows { get; set; }
    public bool IsVisible { get; set; }
  }
}

namespace DevExpress.Accessibility
{
  /// <summary>Accessibility objects the editors register; they describe the editor to assistive tools.</summary>
  public class BaseAccessible
  {
    public BaseAccessible(Control control) { Control = control; }
    public Control Control { get; }
  }

  public class BaseEditAccessible : BaseAccessible
  {
    public BaseEditAccessible(Control edit) : base(edit) { }
  }

  public class TextEditAccessible : BaseEditAccessible
  {
    public TextEditAccessible(Control edit) : base(edit) { }
  }

  public class ComboBoxEditAccessible : TextEditAccessible
  {
    public ComboBoxEditAccessible(Control edit) : base(edit) { }
  }
}

namespace DevExpress.Skins.XtraForm
{
  public class FormCaptionButtonCollection
  {
    public Rectangle ButtonsBounds { get; set; }
  }

  /// <summary>Draws the caption of a skinned form: background, icon and caption buttons.</summary>
  public class FormPainter
  {
    private static int DefaultIconLeftMargin = 2;

    public FormPainter(Control owner, ISkinProvider provider) { Owner = owner; Provider = provider; }

    public Control Owner { get; }
    public ISkinProvider Provider { get; }
    public Rectangle IconBounds { get; protected set; }
    public FormCaptionButtonCollection Buttons { get; } = new FormCaptionButtonCollection();
    protected bool IsWindowActive => Form.ActiveForm == Owner;
    protected bool IsXtraFormMaximized => (Owner as Form)?.WindowState == FormWindowState.Maximized;

    /// <summary>The caption strip: the top SystemInformation.CaptionHeight pixels of the form.</summary>
    protected virtual SkinElementInfo GetCaptionInfo() =>
      new SkinElementInfo(CommonSkins.GetSkin(Provider)["FormCaption"], new Rectangle(0, 0, Owner.Width, SystemInformation.CaptionHeight));

    public virtual void ResetDefaultAppearance() { }

    protected virtual void DrawBackground(GraphicsCache cache) =>
      cache.FillRectangle(cache.GetSolidBrush(System.Drawing.SystemColors.ActiveCaption), GetCaptionInfo().Bounds);

    protected virtual Rectangle CalcButtonsBounds(Rectangle bounds)
    {
      int size = SystemInformation.CaptionButtonSize.Width;
      int count = (Owner as Form)?.ControlBox == false ? 0 : 3;
      return Buttons.ButtonsBounds = new Rectangle(bounds.Right - size * count, bounds.Top, size * count, Math.Min(bounds.Height, SystemInformation.CaptionButtonSize.Height));
    }

    protected virtual Size GetIconSize() => SystemInformation.SmallIconSize;

    protected virtual Icon GetIcon() => (Owner as Form)?.Icon;

    public virtual void DrawIcon(GraphicsCache cache)
    {
      Icon icon = GetIcon();
      Size size = GetIconSize();
      IconBounds = new Rectangle(DefaultIconLeftMargin, (SystemInformation.CaptionHeight - size.Height) / 2, size.Width, size.Height);
      if (icon != null) cache.Graphics.DrawIcon(icon, IconBounds);
    }

    public virtual void Draw(GraphicsCache cache)
    {
      DrawBackground(cache);
      DrawIcon(cache);
      CalcButtonsBounds(GetCaptionInfo().Bounds);
    }
  }
}
