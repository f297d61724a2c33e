/*
 * Wraps one source image and builds derived bitmaps from it on first request: a disabled rendering
 * for a given background colour, a white mask, and a lightened copy. Each is cached in a field
 * until SetImage replaces the source or Dispose runs. Both of those dispose the cached bitmaps but
 * only drop the reference to the source, which is never disposed here. Size helpers report the
 * source size, optionally padded by visual style, and a static helper makes an independent
 * grayscale copy.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Implementation.Imaging
{
    internal class ImageItem : IDisposable
    {
        /// <summary>
        /// Creates an item with no image. GetImageSize then returns Size.Empty, but the bitmap
        /// builders need an image set first.
        /// </summary>
        public ImageItem()
        {
            _img = null;
            _disImg = null;
            _disOldColor = Color.Empty;

            _transparentImg = null;
            _transparentImgInverse = null;
        }

        /// <summary>
        /// Only bitmaps this item created are disposed, and the source reference is cleared without
        /// disposing it. A second call does nothing because every field is nulled.
        /// </summary>
        public void Dispose()
        {
            if (_img != null)
            {
                _img = null;
            }

            if (_disImg != null)
            {
                _disImg.Dispose();
                _disImg = null;
            }

            if (_transparentImg != null)
            {
                _transparentImg.Dispose();
                _transparentImg = null;
            }

            if (_transparentImgInverse != null)
            {
                _transparentImgInverse.Dispose();
                _transparentImgInverse = null;
            }
        }

        public ImageItem(System.Drawing.Image image)
        {
            this._img = image;
            this._disImg = null;
            this._transparentImg = null;
            this._transparentImgInverse = null;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static Implementation.Imaging.ImageItem CreateEmpty()
        {
            return new Implementation.Imaging.ImageItem();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual System.Drawing.Image GetImage()
        {
            return this._img;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual void SetImage(System.Drawing.Image image)
        {
            // Passing the same reference does nothing and keeps the caches. Any other value,
            // including null, throws away all three cached bitmaps because they were built from
            // the old source.
            if (this._img != image)
            {
                if (this._img != null)
                {
                    this._img = null;
                }

                if (_disImg != null)
                {
                    _disImg.Dispose();
                    _disImg = null;
                }

                if (_transparentImg != null)
                {
                    _transparentImg.Dispose();
                    _transparentImg = null;
                }

                if (_transparentImgInverse != null)
                {
                    _transparentImgInverse.Dispose();
                    _transparentImgInverse = null;
                }

                this._img = image;
            }
        }

        public virtual System.Drawing.Image GetDisabledImage(System.Drawing.Color backColor)
        {
            // The cached bitmap is reused only for the same background colour, since the disabled
            // rendering depends on backColor. A new colour redraws it from the source.
            if (_disImg == null || backColor != _disOldColor)
            {
                // A 32-bit ARGB target of the source size keeps the alpha channel of the disabled
                // drawing.
                Bitmap image = new Bitmap(_img.Width, _img.Height, PixelFormat.Format32bppArgb);
                System.Drawing.Graphics grf = System.Drawing.Graphics.FromImage(image);

                ControlPaint.DrawImageDisabled(grf, _img, 0, 0, backColor);

                grf.Dispose();

                _disOldColor = backColor;
                _disImg = image;
            }
            return _disImg;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual System.Drawing.Image GetTransparentImage()
        {
            if(_transparentImg == null)
            {
                // The pixels are changed on a copy, so the source is untouched. Fully transparent
                // pixels stay as they are, opaque pure white becomes transparent, and every other
                // pixel becomes opaque white. For example, opaque red and half-transparent white
                // (A=128) both become white.
                Bitmap transparentBitmap = new Bitmap(_img);

                Size transparentImageSize = this.GetImageSize();

                for (int j = 0; j < transparentImageSize.Width; j++)
                {
                    for (int i = 0; i < transparentImageSize.Height; i++)
                    {
                        Color pixelColor = transparentBitmap.GetPixel(j, i);

                        if (pixelColor != _fullTransparentColor)
                        {
                            if (pixelColor.R == 255 && pixelColor.G == 255 && pixelColor.B == 255 && pixelColor.A == 255)
                            {
                                transparentBitmap.SetPixel(j, i, _fullTransparentColor);
                            }
                            else
                            {
                                transparentBitmap.SetPixel(j, i, Color.White);
                            }
                        }
                    }
                }

                _transparentImg = transparentBitmap;
            }

            return _transparentImg;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual System.Drawing.Image GetTransparentImageInverse()
        {
            if (_transparentImgInverse == null)
            {
                Bitmap transparentBitmap = new Bitmap(_img);

                Size transparentImageSize = this.GetImageSize();

                for (int j = 0; j < transparentImageSize.Width; j++)
                {
                    for (int i = 0; i < transparentImageSize.Height; i++)
                    {
                        Color pixelColor = transparentBitmap.GetPixel(j, i);

                        if (pixelColor != _fullTransparentColor)
                        {
                            // Each channel v becomes v + 76 - ((v + 32) / 64) * 19 with integer
                            // division, which lifts dark values most. For example, 0 gives 76, 128
                            // gives 166, and 255 gives 255, so results stay within 0..255. The
                            // three-argument FromArgb makes the pixel opaque; fully transparent
                            // pixels are skipped.
                            Color blendedColor = Color.FromArgb
                                (
                                    pixelColor.R + 76 - (pixelColor.R + 32) / 64 * 19,
                                    pixelColor.G + 76 - (pixelColor.G + 32) / 64 * 19, 
                                    pixelColor.B + 76 - (pixelColor.B + 32) / 64 * 19
                                );
                            transparentBitmap.SetPixel(j, i, blendedColor);
                        }
                    }
                }

                _transparentImgInverse = transparentBitmap;
            }

            return _transparentImgInverse;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual System.Drawing.Size GetImageSize()
        {
            // With no image this returns Size.Empty, so GetPaddedSize then returns only the
            // padding.
            if (this.GetImage() == null)
            {
                return System.Drawing.Size.Empty;
            }
            return this.GetImage().Size;
        }

        public virtual System.Drawing.Size GetPaddedSize(Crownwood.DotNetMagic.Common.VisualStyle style)
        {
            Size size = this.GetImageSize();
            // Styles with value 1 or 2 add two pixels per dimension and all others add one. A
            // 16x16 image gives 18x18 or 17x17.
            switch ((int)style)
            {
                case 1:
                case 2:
                    size.Width += _largePaddingWidth;
                    size.Height += _largePaddingHeight;
                    break;

                default:
                    size.Width += _smallPaddingWidth;
                    size.Height += _smallPaddingHeight;
                    break;
            }
            return size;
        }

        public static System.Drawing.Image CreateGrayscaleImage(System.Drawing.Image source)
        {
            // Returns a new bitmap that the caller owns; the source is not modified.
            Bitmap bitmap = new Bitmap(source);
            for (int x = 0; x < bitmap.Width; x++)
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    Color pixel = bitmap.GetPixel(x, y);

                    float scale = 1.5f;
                    // The luma weights are scaled by 1.5 to lighten the result, then clamped. Grey
                    // 100 gives 150, and grey 200 gives 300, which is clamped to 255. Alpha is
                    // kept, so transparent areas stay transparent.
                    int rgb = (int)((pixel.R * 0.3f + pixel.G * 0.59f + pixel.B * 0.11f) * scale);
                    if (rgb > 255)
                    {
                        rgb = 255;
                    }

                    bitmap.SetPixel(x, y, Color.FromArgb(pixel.A, rgb, rgb, rgb));
                }
            }
            return bitmap;
        }

        private System.Drawing.Image _img;
        private System.Drawing.Image _disImg;
        private System.Drawing.Color _disOldColor;
        private System.Drawing.Image _transparentImg;
        private System.Drawing.Image _transparentImgInverse;

        /// <summary>
        /// Only this exact value, with all four channels zero, counts as already transparent in the
        /// two mask builders.
        /// </summary>
        private readonly Color _fullTransparentColor = Color.FromArgb(0, 0, 0, 0);

        private readonly int _largePaddingWidth = 2;
        private readonly int _largePaddingHeight = 2;

        private readonly int _smallPaddingWidth = 1;
        private readonly int _smallPaddingHeight = 1;
    }
}
