/*
 * Serves icon bitmaps and XAML produced by static string-returning methods found through
 * reflection, and keeps one growing image collection that callers index into. A strip registers
 * consecutive image ids, each mapped to an ImageStripItem that wraps one accessor method.
 * Rendering happens lazily: on first request the XAML is loaded at ImageSize in the resolved skin
 * color and appended to the collection, and the (id, overlay, color) key records its index in
 * overlayImagesCache. Overlay requests compose a copy of the base bitmap with the overlay drawn on
 * top and cache it the same way. Public entry points move onto the UI thread through
 * ServiceManager.SyncInvoke when needed, and shared state is touched under lock(this). Load must
 * run first to set the size and hook theme changes, and the strip map can be saved to and restored
 * from a cache stream.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Devart.Shell.Common.Utils;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Text;
using System.Configuration;

namespace Devart.Shell.Common.ImageRepository
{
  /// <summary>
  /// Within this class, entries in the image collection are only appended or overwritten at their
  /// index, so an index handed out earlier keeps naming the same icon.
  /// </summary>
  public class ImageRepository : IImageRepository, IService, ICacheable
  {
    private readonly ImageCollection imageCollection = new ImageCollection();
    /// <summary>
    /// Maps an image id to the strip item whose accessor draws it. It is filled by LoadImagesStrip
    /// or LoadFromCache, and images are rendered only on demand.
    /// </summary>
    private readonly Dictionary<int, ImageStripItem> imageStripItems = new Dictionary<int, ImageStripItem>(1000);
    /// <summary>
    /// Maps (id, overlay id, skin color) to an index in imageCollection. Plain images use overlay
    /// -1, so one dictionary serves both plain and composed icons, and each color gets its own
    /// rendering.
    /// </summary>
    private readonly Dictionary<ImageIdKey, int> overlayImagesCache = new Dictionary<ImageIdKey, int>(1000);

    private IDisposable visualStyleDisposable;
    private string configurationFileName;
    /// <summary>
    /// When true, rendered images get the resolved key color as background instead of Color.Empty.
    /// </summary>
    private bool fillImagesBackground;

    public ImageRepository()
    {
    }

    public IImageCollection Images
    {
      get { return imageCollection; }
    }

    public object ImageList
    {
      get { return imageCollection.Images; }
    }

    public Size ImageSize
    {
      get { return imageCollection.ImageSize; }
      set { imageCollection.ImageSize = value; }
    }

    public bool FillImagesBackground
    {
      get { return fillImagesBackground; }
      set { fillImagesBackground = value; }
    }

    /// <summary>
    /// Registration runs on the UI thread. From another thread it is queued with BeginInvoke and
    /// this call returns before the strip is loaded, so a duplicate-id exception is raised on the
    /// UI thread rather than to this caller.
    /// </summary>
    public void AddImageStrip(string assemblyFullName, string resourceName, int stripId, Color transparentColor)
    {
      if (ServiceManager.SyncInvoke != null && ServiceManager.SyncInvoke.InvokeRequired)
        ServiceManager.SyncInvoke.BeginInvoke((MethodInvoker)(() => LoadImagesStrip(assemblyFullName, resourceName, stripId, transparentColor)), null);
      else
        LoadImagesStrip(assemblyFullName, resourceName, stripId, transparentColor);
    }

    public Image GetImage(int imageId)
    {
      return GetImage(imageId, SkinColors.Control);
    }

    public int GetImageIndex(int imageId)
    {
      return GetImageIndex(imageId, SkinColors.Control);
    }

    public Image GetImage(int imageId, int overlayImageId)
    {
      return GetImage(imageId, overlayImageId, SkinColors.Control);
    }

    public int GetImageIndex(int imageId, int overlayImageId)
    {
      return GetImageIndex(imageId, overlayImageId, SkinColors.Control);
    }

    public Image GetImage(int imageId, int width, int height)
    {
      return GetImage(imageId, width, height, SkinColors.Control);
    }

    /// <summary>
    /// Invoke is synchronous, so the caller blocks until the UI thread has found or rendered the
    /// image.
    /// </summary>
    public Image GetImage(int imageId, SkinColors keyColor)
    {
      if (ServiceManager.SyncInvoke != null && ServiceManager.SyncInvoke.InvokeRequired)
        return (Image)ServiceManager.SyncInvoke.Invoke(() => GetStripImage(imageId, keyColor), null);
      return GetStripImage(imageId, keyColor);
    }

    /// <summary>
    /// Renders a fresh image at the requested size on every call. Unlike the strip path, the result
    /// is neither cached nor added to the collection.
    /// </summary>
    public Image GetImage(int imageId, int width, int height, SkinColors keyColor)
    {
      if (ServiceManager.SyncInvoke != null && ServiceManager.SyncInvoke.InvokeRequired)
        return (Image)ServiceManager.SyncInvoke.Invoke(() => GetXamlImage(imageId, width, height, keyColor), null);
      return GetXamlImage(imageId, width, height, keyColor);
    }

    /// <summary>
    /// Negative ids are rejected before any marshaling, so asking for -1 costs no UI-thread call.
    /// </summary>
    public int GetImageIndex(int imageId, SkinColors keyColor)
    {
      if (imageId < 0)
        return -1;
      if (ServiceManager.SyncInvoke != null && ServiceManager.SyncInvoke.InvokeRequired)
        return (int)ServiceManager.SyncInvoke.Invoke(() => GetStripImageIndex(imageId, keyColor), null);
      return GetStripImageIndex(imageId, keyColor);
    }

    public Image GetImage(int imageId, int overlayImageId, SkinColors keyColor)
    {
      if (ServiceManager.SyncInvoke != null && ServiceManager.SyncInvoke.InvokeRequired)
        return (Image)ServiceManager.SyncInvoke.Invoke(() => GetOverlayImage(imageId, overlayImageId, keyColor), null);
      return GetOverlayImage(imageId, overlayImageId, keyColor);
    }

    public string GetXaml(int imageId, bool adjustColors = true)
    {
      return GetXaml(imageId, SkinColors.Control, adjustColors);
    }

    public string GetXaml(int imageId, SkinColors keyColor)
    {
      return GetXaml(imageId, keyColor, true);
    }

    /// <summary>
    /// A negative overlay id means no overlay and falls back to the plain index. Otherwise the
    /// composed bitmap is built once per key and its index reused.
    /// </summary>
    public int GetImageIndex(int imageId, int overlayImageId, SkinColors keyColor)
    {
      if (overlayImageId < 0)
        return GetImageIndex(imageId, keyColor);

      int imageIndex = -1;

      // lock(this) is a re-entrant Monitor lock, so ComposeOverlayImage can call back into
      // GetImage and GetImageIndex on the same thread without deadlocking.
      lock (this)
      {
        var key = new ImageIdKey(imageId, overlayImageId, keyColor);
        if (!overlayImagesCache.TryGetValue(key, out imageIndex))
        {
          var image = ComposeOverlayImage(imageId, overlayImageId, keyColor);
          if (image != null)
          {
            // Count before Add equals Count - 1 after it, so the returned and cached indices
            // agree. For example, with 40 images the new one gets index 40 both ways.
            imageIndex = this.imageCollection.Count;
            this.imageCollection.Add(image);
            this.overlayImagesCache.Add(key, this.imageCollection.Count - 1);

            WriteTrace("Overlay image added. ImageId={0}, OverlayImageId={1}, Index={2}", imageId, overlayImageId, imageIndex);
          }
          else
          {
            // A missing base or overlay is not cached, so a later call tries to compose again.
            imageIndex = -1;
          }
        }
      }

      return imageIndex;
    }


    protected virtual string GetResourceName(string name)
    {
      return name;
    }

    /// <summary>
    /// message is a string.Format pattern over args. The managed thread id is appended to show
    /// which thread wrote the line.
    /// </summary>
    protected void WriteTrace(string message, params object[] args)
    {
      Tracer.WriteLine("ImageRepository: " + string.Format(message, args) + string.Format("; ThreadId='{0}'", Thread.CurrentThread.ManagedThreadId));
    }

    /// <summary>
    /// An out-of-range index is traced together with the current count and rethrown as an
    /// ArgumentException that wraps the original error.
    /// </summary>
    private Image GetImageByIndex(int imageIndex)
    {
      try
      {
        return imageCollection[imageIndex];
      }
      catch (Exception exception)
      {
        WriteTrace("ImageIndex='{0}', ImagesCount='{1}'", imageIndex, imageCollection.Count);
        Tracer.WriteException(exception);

        throw new ArgumentException("", exception);
      }
    }

    /// <summary>
    /// Unknown or negative ids give null. The color comes from the current visual style at call
    /// time, so later theme changes do not affect an image already returned.
    /// </summary>
    private Image GetXamlImage(int imageId, int width, int height, SkinColors keyColor)
    {
      if (imageId < 0)
        return null;

      lock (this)
      {
        ImageStripItem imageFromStrip;
        if (imageStripItems.TryGetValue(imageId, out imageFromStrip))
        {
          Color finalColor = ServiceManager.VisualStyle.GetColor(keyColor);
          Color backColor = FillImagesBackground ? finalColor : Color.Empty;
          return XamlImage.Load(imageFromStrip.GetXaml(), width, height, finalColor, backColor, true);
        }
      }

      return null;
    }

    private static ImageIdKey GetImageIdKey(int imageId, int overlayImageId, SkinColors keyColor)
    {
      return new ImageIdKey(imageId, overlayImageId, keyColor);
    }

    /// <summary>
    /// The index comes from the cached composition. An index of -1, or one beyond the collection,
    /// yields null instead of an exception.
    /// </summary>
    private Image GetOverlayImage(int imageId, int overlayImageId, SkinColors keyColor)
    {
      if (overlayImageId < 0)
        return GetImage(imageId, keyColor);

      lock (this)
      {
        int index = GetImageIndex(imageId, overlayImageId, keyColor);
        if (IsImageIndexValid(index))
          return GetImageByIndex(index);
      }
      return null;
    }

    private Image GetStripImage(int resourceId, SkinColors keyColor)
    {
      if (resourceId < 0)
        return null;

      lock (this)
      {
        int index = GetImageIndex(resourceId, keyColor);
        if (IsImageIndexValid(index))
          return GetImageByIndex(index);
      }

      return null;
    }

    /// <summary>
    /// A cached key returns at once. Otherwise the strip's XAML is loaded at ImageSize, appended,
    /// and its index stored under overlay -1. An id with no strip item gives -1, and nothing is
    /// cached for it.
    /// </summary>
    private int GetStripImageIndex(int resourceId, SkinColors keyColor)
    {
      lock (this)
      {
        var key = GetImageIdKey(resourceId, -1, keyColor);

        int index;
        if (overlayImagesCache.TryGetValue(key, out index))
          return index;

        ImageStripItem imageFromStrip;
        if (imageStripItems.TryGetValue(resourceId, out imageFromStrip))
        {
          Color finalColor = ServiceManager.VisualStyle.GetColor(keyColor);
          Color backColor = FillImagesBackground ? finalColor : Color.Empty;
          Images.Add(XamlImage.Load(imageFromStrip.GetXaml(), ImageSize.Width, ImageSize.Height, finalColor, backColor, true));
          if (!overlayImagesCache.ContainsKey(key))
            overlayImagesCache.Add(key, Images.Count - 1);

          return Images.Count - 1;
        }
      }

      return -1;
    }

    /// <summary>
    /// Prefers an assembly already in the AppDomain, matched by full display name, before trying
    /// Assembly.Load. A load failure is traced and null is returned, so the strip is skipped.
    /// </summary>
    private Assembly TryGetAssembly(string assemblyFullName)
    {
      var assemblyName = new AssemblyName(assemblyFullName);
      foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        if (assemblyName.FullName == assembly.GetName().FullName)
          return assembly;
      }

      try
      {
        return Assembly.Load(assemblyFullName);
      }
      catch (Exception ex)
      {
        Tracer.WriteException(ex);
      }

      return null;
    }

    /// <summary>
    /// resourceName must end with ".resources". The text before that suffix is matched against
    /// simple type names, and the first match wins. Every public or non-public static method
    /// returning string becomes a candidate.
    /// </summary>
    private IEnumerable<MethodInfo> GetResourceAccessorMethods(Assembly assembly, string resourceName)
    {
      string name = resourceName.Substring(0, resourceName.Length - ".resources".Length);
      Type type = null;
      foreach (Type t in assembly.GetTypes())
      {
        if (t.Name == name)
        {
          type = t;
          break;
        }
      }

      if (type == null)
        throw new InvalidOperationException("Cannot load: " + resourceName);

      var stringMethods =
        type
          .GetMethods(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public)
          .Where(m => m.ReturnType == typeof (string));

      var resultList = new List<MethodInfo>(10);

      // Fills one null slot per candidate, so the indexer below can place methods in any order.
      foreach (MethodInfo stringMethod in stringMethods)
        resultList.Add(null);

      // Numeric characters read from position 5 of the method name give its slot. For example, a
      // name whose characters from position 5 are "12x" goes to slot 12, and a name with no digit
      // there is left out. Slots that nobody fills stay null.
      foreach (MethodInfo stringMethod in stringMethods)
      {
        var stringBuilder = new StringBuilder(3);
        for (int i = 5; i < stringMethod.Name.Length; i++)
        {
          if (!char.IsNumber(stringMethod.Name[i]))
            break;

          stringBuilder.Append(stringMethod.Name[i]);
        }

        if (stringBuilder.Length != 0)
        {
          int imageIndex = int.Parse(stringBuilder.ToString());
          resultList[imageIndex] = stringMethod;
        }
      }
      return resultList;
    }

    private bool IsImageIndexValid(int index)
    {
      return index >= 0 && index < imageCollection.Count;
    }

    /// <summary>
    /// Copies the base into a new Bitmap and draws the overlay at its top-left corner at its own
    /// size. If either image is missing, the result is null.
    /// </summary>
    private Image ComposeOverlayImage(int imageId, int overlayImageId, SkinColors keyColor)
    {
      Image image = GetImage(imageId, keyColor);
      Image overlayImage = GetImage(overlayImageId, keyColor);
      Image result = null;
      if (image != null && overlayImage != null)
      {
        result = new Bitmap(image);
        using (Graphics gr = Graphics.FromImage(result))
        {
          gr.DrawImage(overlayImage, 0, 0);
        }
      }
      return result;
    }

    private void LoadImagesStrip(string assemblyFullName, string resourceName, int stripId, Color transparentColor)
    {
      lock (this)
      {
        // Only stripId itself is checked here. Later ids in the strip are written with the indexer
        // and replace any existing entries.
        if (imageStripItems.ContainsKey(stripId))
          throw new MessageException(string.Format("Image strip with identifier \"{0}\" already was added.", stripId));

        WriteTrace("Loading strip. StripId='{0}'", stripId);

        Assembly assembly = TryGetAssembly(assemblyFullName);
        if (assembly == null)
          return;

        int startIndex = imageCollection.Count;
        var resXAccessorMethods = GetResourceAccessorMethods(assembly, resourceName);

        // Non-null slots take ids stripId, stripId+1 and so on in slot order, and null slots are
        // skipped so the ids stay contiguous. For example, slots [m0, null, m2] with stripId 100
        // give ids 100 and 101.
        int currentId = stripId;
        foreach (var resXAccessorMethod in resXAccessorMethods)
        {
          if (resXAccessorMethod != null)
          {
            imageStripItems[currentId] = new ImageStripItem(currentId, resXAccessorMethod);
            currentId++;
          }
        }

        WriteTrace("Strip loaded. StartIndex='{0}', EndIndex='{1}'", startIndex, imageCollection.Count);
      }
    }

    /// <summary>
    /// Strips from the config file are registered only if Load found that file. SaveToCache calls
    /// this so those strips are included in what it writes.
    /// </summary>
    private void EnsureConfigurationFile()
    {
      if (!string.IsNullOrEmpty(configurationFileName))
        AddImageImageStripsFromConfigFile(configurationFileName);
    }

    private void AddImageImageStripsFromConfigFile(string configFile)
    {
      var config = OpenConfiguration(configFile);
      // A missing section, or a section of another type, leaves nothing to load.
      var section = config.GetSection("resources") as AssembliesConfigSection;
      if (section == null)
        return;

      foreach (AssemblyConfigElement item in section.Assemblies)
      {
        LoadResourcesFromAssembly(item.Name);
      }
    }

    /// <summary>
    /// Each non-public type marked with CompilerGeneratedAttribute is treated as a strip. Its
    /// static non-public ID property, matched case-insensitively and parsed as an int from its
    /// string form, becomes the strip id, and the type name plus ".resources" becomes the resource
    /// name. A marked type without that property throws.
    /// </summary>
    private void LoadResourcesFromAssembly(string assemblyName)
    {
      Assembly assembly = Assembly.Load(assemblyName);
      if (assembly == null)
        throw new InvalidOperationException("Could not load assembly " + assemblyName);

      foreach (Type type in assembly.GetTypes())
      {
        if (type.IsPublic)
          continue;

        bool compilerGenerated = false;
        foreach (object attr in type.GetCustomAttributes(true))
        {
          if (attr is CompilerGeneratedAttribute)
          {
            compilerGenerated = true;
            break;
          }
        }

        if (compilerGenerated)
        {
          PropertyInfo imageStripIdProperty = null;
          foreach (PropertyInfo prop in type.GetProperties(BindingFlags.Static | BindingFlags.NonPublic))
          {
            if (string.Equals(prop.Name, "ID", StringComparison.OrdinalIgnoreCase))
            {
              imageStripIdProperty = prop;
              break;
            }
          }

          // Goes through AddImageStrip, so when called off the UI thread each strip is queued
          // instead of being loaded before this method returns.
          if (imageStripIdProperty != null)
            AddImageStrip(assemblyName, type.Name + ".resources", int.Parse(imageStripIdProperty.GetValue(null, null).ToString()), Color.Magenta);
          else
            throw new ArgumentException("Resources without id:" + type.Name);
        }
      }
    }

    /// <summary>
    /// Maps the given path as the exe configuration, so a file other than the running program's own
    /// can be read.
    /// </summary>
    private Configuration OpenConfiguration(string configFile)
    {
      var configFileMap = new ExeConfigurationFileMap
      {
        ExeConfigFilename = configFile
      };

      return ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
    }

    /// <summary>
    /// A theme change invalidates every rendered bitmap. The cache is copied, then each old entry is
    /// rendered again and written over its old index, plain images before composed ones, so that
    /// earlier indices held by callers still point to the same icon.
    /// </summary>
    private void OnStyleChanged(object sender, EventArgs e)
    {
      var service = (IVisualStyleService)sender;
      // Iterating a copy matters because re-rendering composed images goes through GetImageIndex,
      // which may add keys to overlayImagesCache, and changing a dictionary while enumerating it
      // throws.
      var oldOverlaysCache = new Dictionary<ImageIdKey, int>(overlayImagesCache.Count);

      foreach (var pair in overlayImagesCache)
      {
        oldOverlaysCache.Add(pair.Key, pair.Value);
      }

      // Plain images come first because ComposeOverlayImage reads its bases through the cache, so
      // composed icons are rebuilt from bases that are already refreshed.
      foreach (var pair in oldOverlaysCache.OrderBy(p => p.Key.OverlayId < 0 ? 0 : 1))
      {
        var key = pair.Key;
        Image image = key.OverlayId < 0
          ? GetXamlImage(key.Id, ImageSize.Width, ImageSize.Height, key.KeyColor)
          : ComposeOverlayImage(key.Id, key.OverlayId, key.KeyColor);
        // A null rendering leaves the old bitmap at that index.
        if (image != null)
          imageCollection[pair.Value] = image;
      }
    }

    /// <summary>
    /// With adjustColors the XAML is recolored for the key color resolved from the current style.
    /// Otherwise the accessor's raw XAML is returned.
    /// </summary>
    private string GetXaml(int imageId, SkinColors keyColor, bool adjustColors)
    {
      if (imageId < 0)
        return null;

      lock (this)
      {
        ImageStripItem imageFromStrip;
        if (imageStripItems.TryGetValue(imageId, out imageFromStrip))
          return adjustColors ? XamlImage.AdjustColors(imageFromStrip.GetXaml(), ServiceManager.VisualStyle.GetColor(keyColor)) : imageFromStrip.GetXaml();
      }

      return null;
    }

    #region IService Members
    public void Load()
    {
      // Sets the square size from 16 passed through WinUtils.Scale, and magenta as the transparent
      // color, before any image is rendered.
      int size = WinUtils.Scale(16);
      ImageSize = new Size(size, size);
      imageCollection.TransparentColor = Color.Magenta;

      // The handler is attached once the visual style service exists. Disposing the returned
      // handle detaches it, which Unload does.
      visualStyleDisposable = ServiceManager.DoWhenServiceCreated<IVisualStyleService>(
        service => service.StyleChanged += OnStyleChanged,
        service => service.StyleChanged -= OnStyleChanged);

      // The config file is looked for as the path of the assembly defining the shell's
      // product-info type plus ".config", and is remembered only if it exists.
      string shellExe = ServiceManager.Shell.ProductInfo.GetType().Assembly.Location;
      string configFile = string.Format("{0}.config", shellExe);
      if (File.Exists(configFile))
        configurationFileName = configFile;
    }

    public void Unload()
    {
      imageCollection.Dispose();
      imageStripItems.Clear();

      if (visualStyleDisposable != null)
        visualStyleDisposable.Dispose();
    }
    #endregion

    #region ICacheable Members
    /// <summary>
    /// Stream layout is the strip count, then for each entry its int id followed by the item's own
    /// record. LoadFromCache reads them in the same order.
    /// </summary>
    public void SaveToCache(Stream stream)
    {
      EnsureConfigurationFile();
      StreamHelper.WriteInt(stream, imageStripItems.Count);
      foreach (var item in imageStripItems)
      {
        StreamHelper.WriteInt(stream, item.Key);
        item.Value.Write(stream);
      }
    }

    public void LoadFromCache(Stream stream)
    {
      // Entries read here replace same-id entries already present. Images are still rendered
      // lazily on request.
      int itemsCount = StreamHelper.ReadInt(stream);
      for (int i = 0; i < itemsCount; i++)
      {
        int id = StreamHelper.ReadInt(stream);
        ImageStripItem item = new ImageStripItem();
        item.Read(stream);
        imageStripItems[id] = item;
      }
    }

    public void DiscardLoadedData()
    {
      if (imageStripItems != null)
        imageStripItems.Clear();
    }
    #endregion

    #region Nested Types
    /// <summary>
    /// Cache key for overlayImagesCache. Value equality on id, overlay id and key color lets a
    /// freshly built key find an existing entry.
    /// </summary>
    private struct ImageIdKey
    {
      private SkinColors keyColor;
      private int id;
      private int overlayId;

      public ImageIdKey(int id, int overlayId, SkinColors keyColor)
      {
        // A struct constructor must assign every field before it can call property setters, hence
        // the defaults first.
        this.keyColor = default(SkinColors);
        this.id = 0;
        this.overlayId = 0;
        KeyColor = keyColor;
        Id = id;
        OverlayId = overlayId;
      }

      public SkinColors KeyColor
      {
        get { return keyColor; }
        private set { keyColor = value; }
      }
      public int Id
      {
        get { return id; }
        private set { id = value; }
      }
      public int OverlayId
      {
        get { return overlayId; }
        private set { overlayId = value; }
      }

      public override bool Equals(object obj)
      {
        ImageIdKey k = (ImageIdKey)obj;

        return k.Id == Id && k.OverlayId == OverlayId && k.KeyColor == KeyColor;
      }

      public override Int32 GetHashCode()
      {
        // Example: with Id 3 and OverlayId -1, (3 ^ -1) << 16 is -262144 and 3 & -1 is 3, so the
        // hash is -262141 plus the color's numeric value. Collisions only slow lookups, because
        // Equals decides.
        return ((Id ^ OverlayId) << 16) + (Id & OverlayId) + (Int32)KeyColor;
      }
    }
    #endregion
  }

}
