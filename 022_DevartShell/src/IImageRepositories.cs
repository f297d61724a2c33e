/*
 * Declares a disposable, indexable image collection and an image repository built on it. The
 * repository loads image strips from an assembly resource under a strip id and a transparent
 * color. It then returns images, or their indices, by image id. These can be combined with an
 * overlay image id, chosen for a SkinColors background, or sized to a width and height. GetXaml
 * returns an image as a XAML string.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
    public interface IImageCollection : IDisposable
    {
        Image this[int index] { get; }
        int Count { get; }
        Size ImageSize { get; set; }
        Object Stream { get; set; }
        Color TransparentColor { get; set; }
        /// <summary>
        /// Images here and ImageList in the repository are typed as object, so callers do not see
        /// the concrete list type.
        /// </summary>
        object Images { get; }

        void Add(Image image);

        void Add(Image image, string key);

        /// <summary>
        /// IndexOfKey looks up images added through the keyed Add overload.
        /// </summary>
        int IndexOfKey(string key);

        void AddStrip(Image image);

        void Clear();
    }

    [Guid("63141483-569F-456f-A13C-D614A47BB130")]
    public interface IImageRepository
    {
        IImageCollection Images { get; }
        object ImageList { get; }
        Size ImageSize { get; set; }

        void AddImageStrip(string assemblyFullName, string resourceName, int stripId, Color transparentColor);

        Image GetImage(int imageId);

        Image GetImage(int imageId, SkinColors backgroundColor);

        int GetImageIndex(int imageId);

        int GetImageIndex(int imageId, SkinColors backgroundColor);

        Image GetImage(int imageId, int overlayImageId);

        Image GetImage(int imageId, int overlayImageId, SkinColors backgroundColor);

        int GetImageIndex(int imageId, int overlayImageId);

        int GetImageIndex(int imageId, int overlayImageId, SkinColors backgroundColor);

        Image GetImage(int imageId, int width, int height);

        Image GetImage(int imageId, int width, int height, SkinColors backgroundColor);

        /// <summary>
        /// adjustColors defaults to true, so GetXaml(id) binds to this overload and passes true,
        /// while the SkinColors overload has no such flag.
        /// </summary>
        string GetXaml(int imageId, bool adjustColors = true);

        string GetXaml(int imageId, SkinColors backgroundColor);
    }
}
