using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Devart.Shell.Common.Utils
{
  /// <summary>Keeps a window's place and size in the registry between runs.</summary>
  public static class RegUtils
  {
    /// <summary>
    /// Reads the window's stored bounds under HKCU\keyPath and applies the parts layout names
    /// (sizes are stored unscaled and multiplied by scale); then lets the caller read its own
    /// values. Returns false when nothing is stored.
    /// </summary>
    public static bool LoadRegistryWindowInfo(string keyPath, Form form, LayoutInfo layout, FormWindowState state, float scale,
      Action<RegistryKey> loadAdditionalInfo)
    {
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
      {
        if (key == null)
          return false;
        Rectangle bounds = form.Bounds;
        if ((layout & LayoutInfo.Location) != 0)
          bounds.Location = new Point((int)key.GetValue("Left", bounds.Left), (int)key.GetValue("Top", bounds.Top));
        if ((layout & LayoutInfo.Width) != 0)
          bounds.Width = (int)((int)key.GetValue("Width", (int)(bounds.Width / scale)) * scale);
        if ((layout & LayoutInfo.Height) != 0)
          bounds.Height = (int)((int)key.GetValue("Height", (int)(bounds.Height / scale)) * scale);
        form.Bounds = bounds;
        if ((layout & LayoutInfo.Size) != 0 && (int)key.GetValue("WindowState", (int)state) == (int)FormWindowState.Maximized)
          form.WindowState = FormWindowState.Maximized;
        loadAdditionalInfo?.Invoke(key);
        return true;
      }
    }

    /// <summary>Stores the window's normal bounds and state under HKCU\keyPath, then the caller's own values.</summary>
    public static void SaveRegistryWindowInfo(string keyPath, Form form, LayoutInfo layout, float scale, Action<RegistryKey> saveAdditionalInfo)
    {
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
      {
        Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
        if ((layout & LayoutInfo.Location) != 0)
        {
          key.SetValue("Left", bounds.Left);
          key.SetValue("Top", bounds.Top);
        }
        if ((layout & LayoutInfo.Width) != 0)
          key.SetValue("Width", (int)(bounds.Width / scale));
        if ((layout & LayoutInfo.Height) != 0)
          key.SetValue("Height", (int)(bounds.Height / scale));
        key.SetValue("WindowState", (int)form.WindowState);
        saveAdditionalInfo?.Invoke(key);
      }
    }

    // The folders the user last chose (export, import ...), kept in the registry under the shell's root.

    private const string DirectoriesKey = "Directories";

    /// <summary>The program's folder in the user's documents (created when <paramref name="create"/> is set).</summary>
    public static string GetApplicationDocumentsDirectory(bool create)
    {
      string directory = ServiceManager.Shell.GetDirectory(ShellDirectoryType.User);
      if (create)
        Directory.CreateDirectory(directory);
      return directory;
    }

    /// <summary>
    /// The folder stored under <paramref name="valueName"/>, else <paramref name="defaultDirectory"/>; with
    /// <paramref name="checkExists"/>, a stored folder that no longer exists gives the default too.
    /// </summary>
    public static string GetDirectoryFromRegistry(string defaultDirectory, string valueName, bool checkExists)
    {
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(DirectoriesKeyPath()))
      {
        string directory = key?.GetValue(valueName) as string;
        if (string.IsNullOrEmpty(directory) || checkExists && !Directory.Exists(directory))
          return defaultDirectory;
        return directory;
      }
    }

    public static void SetDirectoryToRegistry(string directory, string valueName)
    {
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(DirectoriesKeyPath()))
        key.SetValue(valueName, directory ?? string.Empty);
    }

    private static string DirectoriesKeyPath()
    {
      return (ServiceManager.Shell.GetRegistryRoot() ?? string.Empty) + DirectoriesKey;
    }
  }
}
