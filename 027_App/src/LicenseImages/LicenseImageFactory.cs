/*
 * Renders square license badge images: the text and code are turned into an acronym and drawn in
 * white on a square filled with the given color, at 48 and 16 pixels. Both sizes are built
 * together and kept until a request arrives with a different text, code or color. Calls for the
 * large and small image of the same license therefore reuse one pair of bitmaps.
 */
using System.Drawing;
using DevExpress.Utils.Drawing;
using Devart.Shell;
using LicenseCore;

namespace LicenseImages
{
  internal class LicenseImageFactory
  {
    private Image largeImage;
    private Image smallImage;
    private string cacheKey;

    public Image GetLargeImage(string text, string code, Color color)
    {
      return this.GetImage(text, code, color, true);
    }

    public Image GetSmallImage(string text, string code, Color color)
    {
      return this.GetImage(text, code, color, false);
    }

    private Image GetImage(string text, string code, Color color, bool large)
    {
      // The key is a plain concatenation, so ("ab", "c") and ("a", "bc") with the same color
      // produce the same key and return the cached images.
      string key = this.BuildCacheKey(text, code, color);
      if (key != this.cacheKey)
      {
        this.CreateImages(key, text, code, color);
        this.cacheKey = key;
      }
      return !large ? this.smallImage : this.largeImage;
    }

    private string BuildCacheKey(string text, string code, Color color) => text + code + color.Name;

    private void CreateImages(string key, string text, string code, Color color)
    {
      this.largeImage = LicenseImageFactory.CreateImage(text, code, color, 48);
      this.smallImage = LicenseImageFactory.CreateImage(text, code, color, 16);
    }

    private static Image CreateImage(string text, string code, Color color, int size)
    {
      // When the acronym is null or empty, the bitmap is returned blank, with no fill.
      Bitmap bitmap = new Bitmap(size, size);
      GraphicsCache graphicsCache = new GraphicsCache(Graphics.FromImage(bitmap));
      StringFormat format = new StringFormat()
      {
        Alignment = StringAlignment.Center,
        LineAlignment = StringAlignment.Center,
        Trimming = StringTrimming.None,
        FormatFlags = StringFormatFlags.NoWrap
      };
      string acronym = LicenseHelper.MakeAcronym(text, code);
      if (!string.IsNullOrEmpty(acronym))
      {
        using (SolidBrush solidBrush = new SolidBrush(color))
          graphicsCache.FillRectangle(solidBrush, new RectangleF(0.0f, 0.0f, bitmap.Width, bitmap.Height));
        Font font = null;
        // Starts at size / 2.5 (19.2 for 48 pixels, 6.4 for 16) and shrinks by 0.5 until the
        // measured text is strictly smaller than the square in both width and height. The font
        // that fits is kept for drawing and disposed afterwards.
        float fontSize = size / 2.5f;
        float step = 0.5f;
        while (true)
        {
          font = new Font(VisualStyleConstants.FontUI.FontFamily, fontSize);
          SizeF textSize = graphicsCache.CalcTextSize(acronym, font, format, size * 2);
          if (textSize.Width >= size || textSize.Height >= size)
          {
            fontSize -= step;
            font.Dispose();
          }
          else
            break;
        }
        graphicsCache.Graphics.DrawString(acronym, font, Brushes.White, new Rectangle(0, 0, size, size), format);
        font.Dispose();
      }
      graphicsCache.Dispose();
      return bitmap;
    }
  }
}
