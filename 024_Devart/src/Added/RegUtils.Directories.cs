using System;
using System.IO;
using Microsoft.Win32;

namespace Devart.Shell.Common.Utils
{
  /// <summary>The folders the user last chose (export, import ...), kept in the registry under the shell's root.</summary>
  public static partial class RegUtils
  {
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
