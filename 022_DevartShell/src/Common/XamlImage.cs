using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;
using WpfImage = System.Windows.Controls.Image;

namespace Devart.Shell.Common
{
  /// <summary>
  /// Vector icons kept as XAML: rendered to bitmaps for WinForms or loaded as WPF elements.
  /// Icons are drawn in black; adjusting the colors paints that black in a theme color.
  /// Rendering uses WPF, so it must run on an STA (UI) thread.
  /// </summary>
  public static class XamlImage
  {
    private static readonly Regex BlackColor = new Regex("(?<=[\"'\\s=])(#FF000000|#000000|Black)(?=[\"'\\s])", RegexOptions.IgnoreCase);

    /// <summary>
    /// The XAML with its black (the icon's drawing color) replaced by color; unchanged for an
    /// empty color.
    /// </summary>
    public static string AdjustColors(string xaml, Color color)
    {
      if (xaml == null || color.IsEmpty)
        return xaml;
      string value = string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B);
      return BlackColor.Replace(xaml, value);
    }

    /// <summary>
    /// Renders the XAML at its own size.
    /// </summary>
    public static Image Load(string xaml, bool adjustColors)
    {
      if (string.IsNullOrEmpty(xaml))
        return null;
      FrameworkElement element = LoadFrameworkElement(xaml);
      element.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
      return Load(xaml, (int)Math.Ceiling(element.DesiredSize.Width), (int)Math.Ceiling(element.DesiredSize.Height), adjustColors);
    }

    public static Image Load(string xaml, int width, int height, bool adjustColors)
    {
      if (string.IsNullOrEmpty(xaml))
        return null;
      return Load(xaml, width, height, Color.Empty, Color.Empty, adjustColors);
    }

    /// <summary>Renders the XAML on a transparent background; no image for no XAML (without starting WPF).</summary>
    public static Image Load(string xaml, int width, int height, Color foreColor, bool adjustColors)
    {
      if (string.IsNullOrEmpty(xaml))
        return null;
      return Load(xaml, width, height, foreColor, Color.Empty, adjustColors);
    }

    /// <summary>
    /// Renders the XAML into a width x height bitmap, on backColor (transparent when empty), with
    /// its black painted in foreColor when adjustColors is set.
    /// </summary>
    public static Image Load(string xaml, int width, int height, Color foreColor, Color backColor, bool adjustColors)
    {
      if (string.IsNullOrEmpty(xaml) || width <= 0 || height <= 0)
        return null;
      if (adjustColors)
        xaml = AdjustColors(xaml, foreColor);

      FrameworkElement element = LoadFrameworkElement(xaml, width, height);
      if (!backColor.IsEmpty)
      {
        element = new Border
        {
          Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(backColor.A, backColor.R, backColor.G, backColor.B)),
          Child = element,
          Width = width,
          Height = height
        };
      }
      element.Measure(new System.Windows.Size(width, height));
      element.Arrange(new Rect(0, 0, width, height));
      element.UpdateLayout();

      RenderTargetBitmap target = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
      target.Render(element);

      Bitmap bitmap = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
      BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
      try
      {
        target.CopyPixels(Int32Rect.Empty, data.Scan0, data.Stride * height, data.Stride);
      }
      finally
      {
        bitmap.UnlockBits(data);
      }
      return bitmap;
    }

    public static FrameworkElement LoadFrameworkElement(string xaml)
    {
      object content = XamlReader.Parse(xaml);
      FrameworkElement element = content as FrameworkElement;
      if (element != null)
        return element;

      ImageSource source = content as ImageSource;
      Drawing drawing = content as Drawing;
      if (source == null && drawing != null)
        source = new DrawingImage(drawing);
      if (source == null)
        throw new ArgumentException("The XAML is neither an element nor an image.", "xaml");
      return new WpfImage { Source = source, Stretch = Stretch.Uniform };
    }

    /// <summary>
    /// The XAML as an element of the given size, scaled to fit.
    /// </summary>
    public static FrameworkElement LoadFrameworkElement(string xaml, int width, int height)
    {
      return new Viewbox
      {
        Child = LoadFrameworkElement(xaml),
        Width = width,
        Height = height,
        Stretch = Stretch.Uniform
      };
    }
  }
}
