using System.IO;

namespace Devart.Shell.Common.Utils
{
  /// <summary>
  /// Temporary folders that the data import (005) writes its work files and scripts to.
  /// </summary>
  public static partial class FileUtils
  {
    /// <summary>The user's temporary folder, made first when create is set and it is missing.</summary>
    public static string GetTempFolderPath(bool create)
    {
      string folder = Path.GetTempPath();
      if (create)
        CreateFolderIfNotExist(folder);
      return folder;
    }

    /// <summary>A new, empty folder in the user's temporary folder.</summary>
    public static string GenerateTempDirectoryPath()
    {
      string folder = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));
      Directory.CreateDirectory(folder);
      return folder;
    }
  }
}
