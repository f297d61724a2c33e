/*
 * Draws small colored shape icons for categories and caches them by key, either alone or merged
 * with a caller's base image. A merged image is either a double-width picture with the two side by
 * side or the base image with a bottom-right overlay. Each public getter resolves the category,
 * builds a key from its id, the base image's Tag and the overlay mode, and returns the cached
 * bitmap or draws and stores a new one. Before every lookup the dark/light setting of the visual
 * style service is compared with the last one seen; on a switch the border pen is replaced and
 * both caches are cleared so icons are redrawn. Style change events are passed on to ImageChanged
 * subscribers.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Devart.Shell.Common.ImageRepository;

namespace Devart.Shell {
  /// <summary>
  /// Owns two image caches and a pen. Dispose releases them and detaches from the style service,
  /// and the instance must not be used afterwards because those fields are then null.
  /// </summary>
  public class CategoryImageProvider : ICategoryImageProvider, IDisposable {
    /// <summary>
    /// Cache of single icons at the base icon size; it also holds overlay results, which are told
    /// apart by an "Overlay" suffix in their key.
    /// </summary>
    private ImageCollection categoryImages;
    /// <summary>
    /// Cache of side-by-side images, twice as wide as the single icons; entries for different base
    /// images differ only by the base image's Tag in the key.
    /// </summary>
    private ImageCollection categoryComplexImages;

    private ICategoryProvider categoryProvider;
    private Pen borderPen;

    private IVisualStyleService visualStyleService;
    /// <summary>
    /// Darkness of the theme when the pen was last built; UpdatePenIfThemeChanges compares it on
    /// every lookup.
    /// </summary>
    private bool visualStyleServiceIsDark = false;

    private EventHandler imageChanged;

    public CategoryImageProvider()
      : this(null) {
    }

    public CategoryImageProvider(ICategoryProvider categoryProvider) {
      this.categoryProvider = categoryProvider;

      this.categoryImages = new ImageCollection();
      // Icon size follows the shared image repository when one is registered, otherwise 16×16.
      if (ServiceManager.IsServiceRegistered<IImageRepository>())
        this.categoryImages.ImageSize = new Size(ServiceManager.Images.ImageSize.Width, ServiceManager.Images.ImageSize.Height);
      else
        this.categoryImages.ImageSize = new Size(16, 16);

      this.categoryComplexImages = new ImageCollection();
      // Leaves room for the base image and the icon next to each other, e.g. 16×16 icons give
      // 32×16.
      this.categoryComplexImages.ImageSize = new Size(this.categoryImages.ImageSize.Width * 2, this.categoryImages.ImageSize.Height);

      this.visualStyleService = ServiceManager.TryGetService<IVisualStyleService>();
      if (this.visualStyleService != null) {
        this.borderPen = new Pen(this.visualStyleService.GetColor(SkinColors.Control));
        this.visualStyleServiceIsDark = this.visualStyleService.IsDark;
        // Only the event is subscribed here; the pen is rebuilt lazily when a dark/light switch is
        // noticed at the next lookup.
        this.visualStyleService.StyleChanged += new EventHandler(visualStyleService_StyleChanged);
      }
      else
        this.borderPen = new Pen(Color.LightGray);
    }

    public void Dispose() {
      if (this.visualStyleService != null)
        this.visualStyleService.StyleChanged -= visualStyleService_StyleChanged;
      if (this.categoryImages != null)
        categoryImages.Dispose();
      if (this.borderPen != null)
        this.borderPen.Dispose();
      if (this.categoryComplexImages != null)
        this.categoryComplexImages.Dispose();
      this.categoryImages = null;
      this.categoryComplexImages = null;
      this.borderPen = null;
    }

    public Image GetImage(Guid categoryId) {
      // The Guid overloads need a provider, so they work only when one was given to the
      // constructor; the ICategory overloads do not use it.
      DevExpress.Utils.Guard.ArgumentNotNull(categoryProvider, "categoryProvider");

      var category = categoryProvider.GetCategory(categoryId);
      if (category == null)
        return null;

      return GetImgFromCategory(category, categoryImages);
    }

    public Image GetImage(ICategory category) {
      return GetImgFromCategory(category, categoryImages);
    }

    public Image GetComplexImage(Guid categoryId, Image baseImage, ImageLocationType imageLocationType = ImageLocationType.LeftAlign) {
      DevExpress.Utils.Guard.ArgumentNotNull(categoryProvider, "categoryProvider");

      var category = categoryProvider.GetCategory(categoryId);
      if (category == null)
        return null;

      return GetComplexImage(category, baseImage, imageLocationType);
    }

    public Image GetComplexImage(ICategory category, Image baseImage, ImageLocationType imageLocationType = ImageLocationType.LeftAlign) {
      // Overlay results keep the base image's size, so they go into the single-icon cache rather
      // than the double-width one.
      if (imageLocationType == ImageLocationType.Overlay)
        return GetImgFromCategory(category, categoryImages, baseImage, imageLocationType);
      return GetImgFromCategory(category, categoryComplexImages, baseImage, imageLocationType);
    }

    public void Reset() {
      categoryImages.Clear();
      categoryComplexImages.Clear();
    }

    public IImageCollection GetImageList() {
      return categoryImages;
    }

    public IImageCollection GetComplexImageList() {
      return categoryComplexImages;
    }

    /// <summary>
    /// Only notifies subscribers; caches are flushed later by UpdatePenIfThemeChanges, and only if
    /// darkness changed.
    /// </summary>
    private void visualStyleService_StyleChanged(object sender, EventArgs e) {
      if (imageChanged != null)
        imageChanged(this, new EventArgs());
    }

    /// <summary>
    /// LeftAlign puts the base at (0,0) and the icon to its right at x = base width; RightAlign
    /// puts the icon at (0,0) and shifts the base right by its width. Overlay keeps the base size
    /// and scales the trimmed icon to half size plus one in the bottom-right corner, so a 16×16
    /// base gets a 9×9 icon at (7,7). Any other value draws both at the origin.
    /// </summary>
    private Image CreateComplexImage(ICategory category, Image img, ImageLocationType imageLocationType) {
      System.Drawing.Rectangle imgRect = new Rectangle(0, 0, img.Width, img.Height);
      Point categoryLoc = System.Drawing.Point.Empty;
      System.Drawing.Size newSize = new Size(categoryComplexImages.ImageSize.Width, categoryComplexImages.ImageSize.Height);
      System.Drawing.Size categorySize = new Size(img.Width, img.Height);
      bool isOverlayImage = false;

      switch (imageLocationType) {
        case ImageLocationType.LeftAlign:
          categoryLoc = new Point(img.Width, 0);
          break;
        case ImageLocationType.RightAlign:
          imgRect = new Rectangle(img.Width, 0, img.Width, img.Height);
          break;
        case ImageLocationType.Overlay:
          newSize = new Size(img.Width, img.Height);
          categorySize = new Size(img.Width / 2 + 1, img.Height / 2 + 1);
          var overlayX = img.Width - categorySize.Width;
          var overlayY = img.Height - categorySize.Height;
          categoryLoc = new Point(overlayX, overlayY);
          isOverlayImage = true;
          break;
        default:
          break;
      }
      Bitmap b = new Bitmap(newSize.Width, newSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
      Graphics g = Graphics.FromImage(b);
      g.SmoothingMode = SmoothingMode.HighQuality;

      g.DrawImage(img, imgRect);
      // The plain icon comes through GetImage, so each category's shape is drawn once and reused
      // from the single-icon cache.
      var end = isOverlayImage ? ResizeImage(GetImage(category)) : GetImage(category);
      g.DrawImage(end, new Rectangle(categoryLoc, categorySize));
      g.Dispose();

      return b;
    }

    /// <summary>
    /// Trims empty margins by scanning every pixel and keeping the bounding box of those whose
    /// Color.Name is not "0". It then clones that box, so the shape fills the overlay area when
    /// scaled. It expects a Bitmap, as CreateImage produces.
    /// </summary>
    private static Image ResizeImage(Image img) {
      var bitmap = (Bitmap)img;

      var startX = bitmap.Width;
      var startY = bitmap.Height;
      var endX = 0;
      var endY = 0;

      for (int i = 0; i < bitmap.Width; i++) {
        for (int j = 0; j < bitmap.Height; j++) {
          if (bitmap.GetPixel(i, j).Name != "0") {
            if (i > endX)
              endX = i;
            if (i < startX)
              startX = i;
            if (j > endY)
              endY = j;
            if (j < startY)
              startY = j;
          }
        }
      }
      return bitmap.Clone(new System.Drawing.Rectangle(startX, startY, (endX - startX) + 1, (endY - startY) + 1), bitmap.PixelFormat);
    }

    /// <summary>
    /// Central lookup for all getters. The key is the category id, plus the base image's Tag when
    /// present, plus "Overlay" in overlay mode. A hit returns the cached image; a miss creates one
    /// and stores it under that key, and the returned image stays owned by the cache.
    /// </summary>
    private Image GetImgFromCategory(ICategory category, ImageCollection categoryImage,
      Image categoryCriteria = null, ImageLocationType imageLocationType = ImageLocationType.LeftAlign) {
      // Runs first so that a theme switch empties the caches before the key is looked up.
      UpdatePenIfThemeChanges();
      var uniqueKey = category.Id.ToString();
      if (categoryCriteria != null && categoryCriteria.Tag != null)
        uniqueKey = uniqueKey + categoryCriteria.Tag.ToString();
      if (categoryCriteria != null && imageLocationType == ImageLocationType.Overlay)
        uniqueKey = uniqueKey + imageLocationType.ToString();

      var index = categoryImage.IndexOfKey(uniqueKey);
      if (index >= 0)
        return categoryImage[index];

      var newImage = categoryCriteria != null ? CreateComplexImage(category, categoryCriteria, imageLocationType) : CreateImage(category);
      categoryImage.Add(newImage, uniqueKey);
      return newImage;
    }

    private Image CreateImage(ICategory category) {
      // The bitmap starts fully transparent, so a shape value not matched below yields an empty
      // icon.
      Bitmap bitmap = new Bitmap(categoryImages.ImageSize.Width, categoryImages.ImageSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
      Graphics g = Graphics.FromImage(bitmap);
      g.SmoothingMode = SmoothingMode.HighQuality;

      if (category.Shape == CategoryShape.Circle)
        DrawCircleShape(g, category.Color);
      else if (category.Shape == CategoryShape.Rectangle)
        DrawSquareShape(g, category.Color);
      else if (category.Shape == CategoryShape.Triangle)
        DrawTriangleShape(g, category.Color);
      else if (category.Shape == CategoryShape.Diamond)
        DrawDiamondShape(g, category.Color);
      g.Dispose();
      return bitmap;
    }

    private void DrawCircleShape(Graphics g, Color fillColor) {
      // The insets keep the border inside the bitmap; for 16×16 the circle sits at (2,2) with size
      // 11×11.
      Rectangle rect = new Rectangle(2, 2, categoryImages.ImageSize.Width - 5, categoryImages.ImageSize.Height - 5);
      using (var brush = new SolidBrush(fillColor)) {
        g.FillEllipse(brush, rect);
        g.DrawEllipse(borderPen, rect);
      }
    }

    private void DrawSquareShape(Graphics g, Color fillColor) {
      // For 16×16 the square sits at (3,3) with size 10×10.
      Rectangle rect = new Rectangle(3, 3, categoryImages.ImageSize.Width - 6, categoryImages.ImageSize.Height - 6);
      using (var brush = new SolidBrush(fillColor)) {
        g.FillRectangle(brush, rect);
        g.DrawRectangle(borderPen, rect);
      }
    }

    private void DrawTriangleShape(Graphics g, Color fillColor) {
      // For 16×16 the points are (2,13), (8,3), (14,13) and back to (2,13).
      DrawShadedShape(g, new Point[] {
              new Point(2, categoryImages.ImageSize.Height - 3),
              new Point(categoryImages.ImageSize.Width / 2, 3),
              new Point(categoryImages.ImageSize.Width - 2, categoryImages.ImageSize.Height - 3),
              new Point(2, categoryImages.ImageSize.Height - 3)}, fillColor);
    }

    private void DrawDiamondShape(Graphics g, Color fillColor) {
      // For 16×16 the points are (3,8), (8,2), (13,8), (8,14) and back to (3,8).
      DrawShadedShape(g, new Point[] {
              new Point(3, categoryImages.ImageSize.Height / 2),
              new Point(categoryImages.ImageSize.Width / 2, 2),
              new Point(categoryImages.ImageSize.Width - 3, categoryImages.ImageSize.Height / 2),
              new Point(categoryImages.ImageSize.Width / 2, categoryImages.ImageSize.Height - 2),
              new Point(3, categoryImages.ImageSize.Height / 2)}, fillColor);
    }

    /// <summary>
    /// Every point is typed as a line segment, so the path is the polygon through the points in
    /// order, and the repeated first point closes it. The fill is drawn before the border so the
    /// border stays visible.
    /// </summary>
    private void DrawShadedShape(Graphics g, Point[] points, Color fillColor) {
      using (var brush = new SolidBrush(fillColor)) {
        var segmentTypes = new byte[points.Length];
        for (int i = 0; i < segmentTypes.Length; i++) {
          segmentTypes[i] = (byte)PathPointType.Line;
        }
        GraphicsPath gp = new GraphicsPath(points, segmentTypes);
        g.FillPath(brush, gp);
        g.DrawPath(borderPen, gp);
      }
    }

    /// <summary>
    /// Replaces the pen and empties both caches only when IsDark differs from the last value seen;
    /// a style change that keeps darkness keeps the cached icons.
    /// </summary>
    private void UpdatePenIfThemeChanges() {
      if (this.visualStyleService == null)
        return;
      if (this.visualStyleServiceIsDark != this.visualStyleService.IsDark) {
        borderPen = new Pen(this.visualStyleService.GetColor(SkinColors.Control));
        Reset();
        this.visualStyleServiceIsDark = this.visualStyleService.IsDark;
      }
    }

    public event EventHandler ImageChanged {
      add { imageChanged += value; }
      remove { imageChanged -= value; }
    }
  }
}
