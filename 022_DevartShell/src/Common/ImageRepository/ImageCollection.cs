using System;
using System.Collections.Generic;
using System.Drawing;

namespace Devart.Shell.Common.ImageRepository
{
  /// <summary>
  /// Images of one size, each with an optional key. <see cref="Images"/> hands the same images to
  /// the controls as a DevExpress image collection, brought up to date when it is asked for.
  /// </summary>
  public class ImageCollection : IImageCollection
  {
    private readonly List<Image> images = new List<Image>();
    private readonly List<string> keys = new List<string>();
    private DevExpress.Utils.ImageCollection controlImages;
    private bool controlImagesChanged = true;
    private Size imageSize = new Size(16, 16);
    private Color transparentColor = Color.Transparent;
    private object stream;

    public Image this[int index]
    {
      get { return this.images[index]; }
      set
      {
        this.images[index] = value;
        this.controlImagesChanged = true;
      }
    }

    public int Count
    {
      get { return this.images.Count; }
    }

    public Size ImageSize
    {
      get { return this.imageSize; }
      set
      {
        this.imageSize = value;
        this.controlImagesChanged = true;
      }
    }

    public object Stream
    {
      get { return this.stream; }
      set { this.stream = value; }
    }

    public Color TransparentColor
    {
      get { return this.transparentColor; }
      set
      {
        this.transparentColor = value;
        this.controlImagesChanged = true;
      }
    }

    /// <summary>
    /// The images as a DevExpress.Utils.ImageCollection for the controls.
    /// </summary>
    public object Images
    {
      get
      {
        if (this.controlImages == null)
          this.controlImages = new DevExpress.Utils.ImageCollection();
        if (this.controlImagesChanged)
        {
          this.controlImages.Clear();
          this.controlImages.ImageSize = this.imageSize;
          this.controlImages.TransparentColor = this.transparentColor;
          for (int i = 0; i < this.images.Count; i++)
            this.controlImages.AddImage(this.images[i], this.keys[i]);
          this.controlImagesChanged = false;
        }
        return this.controlImages;
      }
    }

    public void Add(Image image)
    {
      Add(image, null);
    }

    public void Add(Image image, string key)
    {
      this.images.Add(image);
      this.keys.Add(key);
      this.controlImagesChanged = true;
    }

    /// <summary>
    /// Index of the first image added with the key, or -1.
    /// </summary>
    public int IndexOfKey(string key)
    {
      return key == null ? -1 : this.keys.IndexOf(key);
    }

    /// <summary>
    /// Cuts the strip into tiles of ImageSize, left to right, and adds each tile.
    /// </summary>
    public void AddStrip(Image image)
    {
      if (image == null)
        throw new ArgumentNullException("image");

      int count = image.Width / this.imageSize.Width;
      for (int i = 0; i < count; i++)
      {
        Bitmap tile = new Bitmap(this.imageSize.Width, this.imageSize.Height);
        using (Graphics g = Graphics.FromImage(tile))
        {
          g.DrawImage(image, new Rectangle(Point.Empty, this.imageSize),
            new Rectangle(i * this.imageSize.Width, 0, this.imageSize.Width, this.imageSize.Height), GraphicsUnit.Pixel);
        }
        if (this.transparentColor != Color.Transparent && this.transparentColor != Color.Empty)
          tile.MakeTransparent(this.transparentColor);
        Add(tile);
      }
    }

    public void Clear()
    {
      this.images.Clear();
      this.keys.Clear();
      this.controlImagesChanged = true;
    }

    public void Dispose()
    {
      Clear();
      if (this.controlImages != null)
      {
        this.controlImages.Dispose();
        this.controlImages = null;
      }
    }
  }
}
