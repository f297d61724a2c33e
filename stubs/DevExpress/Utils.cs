// Stand-in for DevExpress WinForms (not served): DevExpress.Utils and its sub-namespaces, written from the
// project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.Utils
{
  /// <summary>The screen scale: the system DPI over 96.</summary>
  public static class ScaleUtils
  {
    public static SizeF ScaleFactor
    {
      get { using (Graphics g = Graphics.FromHwnd(IntPtr.Zero)) return new SizeF(g.DpiX / 96f, g.DpiY / 96f); }
    }
  }

  public static class Guard
  {
    public static void ArgumentNotNull(object value, string name)
    {
      if (value == null)
        throw new ArgumentNullException(name);
    }
  }

  public enum DefaultBoolean { True, False, Default }
  public enum HorzAlignment { Default, Near, Center, Far }
  public enum VertAlignment { Default, Top, Center, Bottom }
  public enum WordWrap { Default, NoWrap, Wrap }
  public enum Trimming { Default, None, Character, Word, EllipsisCharacter }

  /// <summary>Images of one size, each with an optional key.</summary>
  public class ImageCollectionImages : IEnumerable<Image>
  {
    private readonly List<Image> images = new List<Image>();
    private readonly List<string> keys = new List<string>();

    public int Count => images.Count;
    public Image this[int index] => images[index];
    public Image this[string key] { get { int i = IndexOfKey(key); return i < 0 ? null : images[i]; } }
    public List<string> Keys => keys.ToList();

    public int Add(Image image) => Add(image, null);

    public int Add(Image image, string key)
    {
      images.Add(image);
      keys.Add(key);
      return images.Count - 1;
    }

    public void AddRange(Image[] items)
    {
      foreach (Image image in items) Add(image);
    }

    public int IndexOfKey(string key) => key == null ? -1 : keys.IndexOf(key);

    public void RemoveAt(int index)
    {
      images.RemoveAt(index);
      keys.RemoveAt(index);
    }

    public void Clear()
    {
      images.Clear();
      keys.Clear();
    }

    public IEnumerator<Image> GetEnumerator() => images.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => images.GetEnumerator();
  }

  /// <summary>A component holding images of one size, looked up by index or key.</summary>
  public partial class ImageCollection : Component
  {
    private readonly ImageCollectionImages images = new ImageCollectionImages();
    private Size imageSize = new Size(16, 16);

    public ImageCollection() { }

    public ImageCollection(IContainer container) { container?.Add(this); }

    public event EventHandler Changed;

    public ImageCollectionImages Images => images;
    public int Count => images.Count;
    public Image this[int index] => images[index];
    public Color TransparentColor { get; set; } = Color.Transparent;

    public Size ImageSize
    {
      get => imageSize;
      set { imageSize = value; OnChanged(); }
    }

    public void AddImage(Image image) { images.Add(image); OnChanged(); }

    public void AddImage(Image image, string key) { images.Add(image, key); OnChanged(); }

    public void Add(Image image) => AddImage(image);

    public void Add(Image image, string key) => AddImage(image, key);

    public int IndexOfKey(string key) => images.IndexOfKey(key);

    /// <summary>Cuts the strip into tiles of ImageSize, left to right, and adds each tile.</summary>
    public void AddImageStrip(Image image)
    {
      int width = imageSize.Width > 0 ? imageSize.Width : image.Height;
      for (int x = 0; x + width <= image.Width; x += width)
      {
        Bitmap tile = new Bitmap(width, imageSize.Height);
        using (Graphics g = Graphics.FromImage(tile))
          g.DrawImage(image, new Rectangle(0, 0, width, imageSize.Height), new Rectangle(x, 0, width, imageSize.Height), GraphicsUnit.Pixel);
        images.Add(tile);
      }
      OnChanged();
    }

    public void Clear() { images.Clear(); OnChanged(); }

    protected virtual void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
  }

  public partial class AppearanceOptions
  {
    public bool UseFont { get; set; }
    public bool UseBackColor { get; set; }
    public bool UseForeColor { get; set; }
    public bool UseTextOptions { get; set; }
  }

  public class TextOptions
  {
    public HorzAlignment HAlignment { get; set; }
    public VertAlignment VAlignment { get; set; }
    public WordWrap WordWrap { get; set; }
    public Trimming Trimming { get; set; }
  }

  /// <summary>Colours, font and text layout of one painted element.</summary>
  public partial class AppearanceObject : IDisposable
  {
    private static AppearanceObject controlAppearance;
    public static AppearanceObject ControlAppearance => controlAppearance ?? (controlAppearance = new AppearanceObject());
    public static Font DefaultFont => Control.DefaultFont;

    private Font font;

    public AppearanceObject() { }
    public AppearanceObject(AppearanceObject source) { Assign(source); }

    public event EventHandler Changed;

    /// <summary>
    /// Setting BackColor, ForeColor or another colour leaves Options untouched and raises no
    /// Changed in this stub, whereas DevExpress also switches on the matching Use option (such as
    /// UseBackColor). Only the Font setter below does that here.
    /// </summary>
    public Color BackColor { get; set; } = Color.Empty;
    public Color BackColor2 { get; set; } = Color.Empty;
    public Color ForeColor { get; set; } = Color.Empty;
    public Color BorderColor { get; set; } = Color.Empty;
    public Image Image { get; set; }
    public int ImageIndex { get; set; } = -1;
    public object ImageList { get; set; }
    public FontStyle FontStyleDelta { get; set; }
    public HorzAlignment HAlignment { get => TextOptions.HAlignment; set => TextOptions.HAlignment = value; }
    public Font Font { get => font ?? DefaultFont; set { font = value; Options.UseFont = value != null; Changed?.Invoke(this, EventArgs.Empty); } }
    public AppearanceOptions Options { get; } = new AppearanceOptions();
    public TextOptions TextOptions { get; } = new TextOptions();

    /// <summary>
    /// Options, FontStyleDelta, ImageIndex and ImageList are not copied, and Changed is not raised
    /// here. DevExpress Assign also copies the Options flags.
    /// </summary>
    public virtual void Assign(AppearanceObject source)
    {
      if (source == null) return;
      BackColor = source.BackColor; BackColor2 = source.BackColor2; ForeColor = source.ForeColor; BorderColor = source.BorderColor;
      font = source.font; Image = source.Image;
      TextOptions.HAlignment = source.TextOptions.HAlignment; TextOptions.VAlignment = source.TextOptions.VAlignment;
      TextOptions.WordWrap = source.TextOptions.WordWrap; TextOptions.Trimming = source.TextOptions.Trimming;
    }

    public AppearanceObject Clone() => new AppearanceObject(this);

    public StringFormat GetStringFormat() => GetStringFormat(TextOptions);

    public StringFormat GetStringFormat(TextOptions options)
    {
      StringFormat format = new StringFormat();
      format.Alignment = ToStringAlignment(options.HAlignment);
      format.LineAlignment = ToStringAlignment(options.VAlignment == VertAlignment.Top ? HorzAlignment.Near :
        options.VAlignment == VertAlignment.Bottom ? HorzAlignment.Far : HorzAlignment.Center);
      if (options.WordWrap != WordWrap.Wrap) format.FormatFlags |= StringFormatFlags.NoWrap;
      if (options.Trimming == Trimming.EllipsisCharacter) format.Trimming = StringTrimming.EllipsisCharacter;
      return format;
    }

    private static StringAlignment ToStringAlignment(HorzAlignment alignment) =>
      alignment == HorzAlignment.Center ? StringAlignment.Center : alignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;

    public Brush GetForeBrush(Drawing.GraphicsCache cache) => cache.GetSolidBrush(ForeColor.IsEmpty ? SystemColors.ControlText : ForeColor);
    public Brush GetBackBrush(Drawing.GraphicsCache cache) => cache.GetSolidBrush(BackColor.IsEmpty ? SystemColors.Control : BackColor);

    public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds) => DrawString(cache, text, bounds, GetStringFormat());

    public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds, StringFormat format) =>
      cache.Graphics.DrawString(text, Font, GetForeBrush(cache), bounds, format);

    public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds, Brush brush) =>
      cache.Graphics.DrawString(text, Font, brush, bounds, GetStringFormat());

    public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds, Font font, Brush brush, StringFormat format) =>
      cache.Graphics.DrawString(text, font, brush, bounds, format);

    public void FillRectangle(Drawing.GraphicsCache cache, Rectangle bounds) => cache.Graphics.FillRectangle(GetBackBrush(cache), bounds);
    public void DrawBackground(Drawing.GraphicsCache cache, Rectangle bounds) => FillRectangle(cache, bounds);

    public SizeF CalcTextSize(Graphics g, string text, int width) => g.MeasureString(text ?? string.Empty, Font, width);

    public void Dispose() { }
  }

  public class HyperlinkClickEventArgs : EventArgs
  {
    public string Link { get; set; }
    public string Text { get; set; }
  }

  public delegate void HyperlinkClickEventHandler(object sender, HyperlinkClickEventArgs e);

  public class DXMouseEventArgs : MouseEventArgs
  {
    public DXMouseEventArgs(MouseButtons buttons, int clicks, int x, int y, int delta) : base(buttons, clicks, x, y, delta) { }
    public bool Handled { get; set; }

  }

  public partial class ToolTipControlInfo
  {
    public ToolTipControlInfo() { }
    public ToolTipControlInfo(object obj, string text) { Object = obj; Text = text; }
    public object Object { get; set; }
    public string Text { get; set; }
    public string Title { get; set; }
    public Image ToolTipImage { get; set; }
  }

  public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
  {
    public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, object selectedObject, ToolTipControlInfo info, Point controlMousePosition)
    { SelectedControl = control; SelectedObject = selectedObject; Info = info; ControlMousePosition = controlMousePosition; }
    public Control SelectedControl { get; }
    public object SelectedObject { get; set; }
    public ToolTipControlInfo Info { get; set; }
    public Point ControlMousePosition { get; }
  }

  public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

  /// <summary>Shows tool tips for the controls that use it, over a WinForms ToolTip.</summary>
  public partial class ToolTipController : Component
  {
    public ToolTipLocation ToolTipLocation { get; set; }

    private readonly ToolTip toolTip = new ToolTip();

    public ToolTipController() { }
    public ToolTipController(IContainer container) { container?.Add(this); }

    /// <summary>
    /// Nothing in this stub hands the inner ToolTip a control or raises GetActiveObjectInfo or
    /// BeforeShow, so no tip ever appears. DevExpress raises GetActiveObjectInfo as the mouse moves
    /// over a control that uses the controller.
    /// </summary>
    public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;
    /// <summary>Raised before a tip shows; handlers may change its text.</summary>
    public event ToolTipControllerBeforeShowEventHandler BeforeShow;
    public ToolTipType ToolTipType { get; set; }

    protected override void Dispose(bool disposing)
    {
      if (disposing) toolTip.Dispose();
      base.Dispose(disposing);
    }
  }

}

// Marker type: the project imports this namespace but names nothing in it.
namespace DevExpress.Utils.Design
{
  public class SmartTagSearchNestedPropertiesAttribute : Attribute { }
}

namespace DevExpress.Utils.Drawing
{
  public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }

  /// <summary>A Graphics with cached brushes and pens.</summary>
  public partial class GraphicsCache : IDisposable
  {
    private readonly Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();
    private readonly Dictionary<Color, Pen> pens = new Dictionary<Color, Pen>();

    public GraphicsCache(Graphics graphics) { Graphics = graphics; }
    public GraphicsCache(PaintEventArgs e) { Graphics = e.Graphics; PaintArgs = e; }

    public Graphics Graphics { get; set; }
    public PaintEventArgs PaintArgs { get; }
    public Paint.XPaint Paint { get; set; } = new Paint.XPaint();

    public SolidBrush GetSolidBrush(Color color)
    {
      if (!brushes.TryGetValue(color, out SolidBrush brush))
        brushes[color] = brush = new SolidBrush(color);
      return brush;
    }

    public void FillRectangle(Brush brush, Rectangle rect) => Graphics.FillRectangle(brush, rect);
    public void FillRectangle(Color color, Rectangle rect) => Graphics.FillRectangle(GetSolidBrush(color), rect);
    public void DrawRectangle(Pen pen, Rectangle rect) => Graphics.DrawRectangle(pen, rect);
    public void DrawImage(Image image, Rectangle rect) => Graphics.DrawImage(image, rect);
    public void DrawImage(Image image, Point point) => Graphics.DrawImage(image, point);
    public void DrawString(string text, Font font, Brush brush, Rectangle rect, StringFormat format) => Graphics.DrawString(text, font, brush, rect, format);
    public SizeF CalcTextSize(string text, Font font, StringFormat format, int maxWidth) => Graphics.MeasureString(text ?? string.Empty, font, maxWidth, format);

    public void Dispose()
    {
      foreach (SolidBrush b in brushes.Values) b.Dispose();
      foreach (Pen p in pens.Values) p.Dispose();
      brushes.Clear();
      pens.Clear();
    }
  }

  /// <summary>What a painter draws: where, in which state, on which cache.</summary>
  public class ObjectInfoArgs
  {
    public ObjectInfoArgs() { }
    public ObjectInfoArgs(GraphicsCache cache) { Cache = cache; }
    public ObjectInfoArgs(GraphicsCache cache, Rectangle bounds, ObjectState state) { Cache = cache; Bounds = bounds; State = state; }

    public GraphicsCache Cache { get; set; }
    public Graphics Graphics { get => Cache?.Graphics; set => Cache = value == null ? null : new GraphicsCache(value); }
    public Rectangle Bounds { get; set; }
    public virtual ObjectState State { get; set; }
    public bool RightToLeft { get; set; }

  }

  public class StyleObjectInfoArgs : ObjectInfoArgs
  {
    public StyleObjectInfoArgs() { }
    public StyleObjectInfoArgs(GraphicsCache cache) : base(cache) { }
    public AppearanceObject Appearance { get; set; } = new AppearanceObject();
  }

  /// <summary>Draws one kind of element.</summary>
  public class ObjectPainter
  {
    public virtual void DrawObject(ObjectInfoArgs e) { }
    public virtual Rectangle GetObjectClientRectangle(ObjectInfoArgs e) => e.Bounds;
    public virtual Rectangle CalcObjectMinBounds(ObjectInfoArgs e) => new Rectangle(e.Bounds.Location, Size.Empty);

    public static void DrawObject(GraphicsCache cache, ObjectPainter painter, ObjectInfoArgs e)
    {
      GraphicsCache old = e.Cache;
      e.Cache = cache;
      try { painter.DrawObject(e); } finally { e.Cache = old; }
    }

    public static Rectangle GetObjectClientRectangle(Graphics g, ObjectPainter painter, ObjectInfoArgs e)
    {
      GraphicsCache old = e.Cache;
      e.Cache = new GraphicsCache(g);
      try { return painter.GetObjectClientRectangle(e); } finally { e.Cache = old; }
    }

    /// <summary>Lays the object out: its bounds become at least its minimum size.</summary>
    public static Rectangle CalcObjectBounds(Graphics g, ObjectPainter painter, ObjectInfoArgs e)
    {
      Rectangle min = CalcObjectMinBounds(g, painter, e);
      if (e.Bounds.Width < min.Width || e.Bounds.Height < min.Height) e.Bounds = new Rectangle(e.Bounds.Location, new Size(Math.Max(e.Bounds.Width, min.Width), Math.Max(e.Bounds.Height, min.Height)));
      return e.Bounds;
    }

    public static Rectangle CalcObjectMinBounds(Graphics g, ObjectPainter painter, ObjectInfoArgs e)
    {
      GraphicsCache old = e.Cache;
      e.Cache = new GraphicsCache(g);
      try { return painter.CalcObjectMinBounds(e); } finally { e.Cache = old; }
    }
  }

  /// <summary>Draws a check box from BaseCheckObjectInfoArgs.</summary>
  public class CheckObjectPainter : ObjectPainter
  {
    public override Rectangle CalcObjectMinBounds(ObjectInfoArgs e) => new Rectangle(e.Bounds.Location, new Size(13, 13));

    /// <summary>
    /// Draws a flat system check box through ControlPaint, whereas DevExpress paints the glyph from
    /// the current skin.
    /// </summary>
    public override void DrawObject(ObjectInfoArgs e)
    {
      BaseCheckObjectInfoArgs info = e as BaseCheckObjectInfoArgs;
      ButtonState state = info?.CheckState == CheckState.Checked ? ButtonState.Checked : info?.CheckState == CheckState.Indeterminate ? ButtonState.Checked | ButtonState.Inactive : ButtonState.Normal;
      if ((e.State & ObjectState.Disabled) != 0) state |= ButtonState.Inactive;
      Rectangle r = info != null && !info.GlyphRect.IsEmpty ? info.GlyphRect : CalcObjectMinBounds(e);
      ControlPaint.DrawCheckBox(e.Graphics, r, state | ButtonState.Flat);
    }
  }

  public static class CheckPainterHelper
  {
    /// <summary>
    /// The look-and-feel argument is ignored and a new plain painter comes back on each call,
    /// whereas DevExpress picks the painter that matches the look-and-feel's style.
    /// </summary>
    public static CheckObjectPainter GetPainter(LookAndFeel.UserLookAndFeel lookAndFeel) => new CheckObjectPainter();
  }
}
