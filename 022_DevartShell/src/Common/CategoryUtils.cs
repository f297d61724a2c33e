namespace Devart.Shell.Common
{
  using System.Drawing;

  /// <summary>
  /// Provides helper extended methods for the <see cref="ICategory"/> instance.
  /// </summary>
  public static class CategoryUtils
  {
    /// <summary>
    /// Gets a 16x16 bitmap with a color equal to the <see cref="ICategory.Color"/> property value.
    /// </summary>
    public static Image GetImage(this ICategory category, int imageWidth = 16, int imageHeight = 16)
    {
      // The caller owns the returned bitmap and must dispose it.
      Bitmap b = new Bitmap(imageWidth, imageHeight);
      using (Graphics g = Graphics.FromImage(b))
      {
        // The fill stops one pixel short. The black outline drawn next covers the last row and
        // column, so a 16x16 image gets a 1-pixel border.
        g.FillRectangle(new SolidBrush(category.Color), 0, 0, imageWidth - 1, imageHeight - 1);
        g.DrawRectangle(Pens.Black, 0, 0, imageWidth - 1, imageHeight - 1);
      }
      return b;
    }
  }
}
