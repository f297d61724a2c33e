using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>File helpers of the export wizards (005; 020's schema export calls the same).</summary>
  public static partial class SytaTorUtils
  {
    /// <summary>
    /// The folder a feature ("DbExportFolder" ...) writes to when the user named none: the program's folder in the user's
    /// documents.
    /// </summary>
    public static string GetFeatureDefaultPath(string featureName)
    {
      return ServiceManager.Shell.GetDirectory(ShellDirectoryType.User);
    }

    /// <summary>Throws the file system's exception when the file can't be written (an existing file is left as it is).</summary>
    public static void CheckFileWriteAccess(string fileName)
    {
      if (File.Exists(fileName))
      {
        using (File.Open(fileName, FileMode.Open, FileAccess.Write, FileShare.ReadWrite)) { }
        return;
      }
      using (File.Create(fileName)) { }
      File.Delete(fileName);
    }

    /// <summary>Whether the path names a file (it has an extension); null when it is no valid path.</summary>
    public static bool? HasExtension(string path)
    {
      if (string.IsNullOrWhiteSpace(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
        return null;
      return Path.HasExtension(path);
    }

    /// <summary>Opens the folder in the system's file browser (the first of the files selected, where the browser can).</summary>
    public static void ShellOpenDirectory(string directory, IList<string> selectFiles)
    {
      if (selectFiles != null && selectFiles.Count > 0 && File.Exists(selectFiles[0]) && Path.DirectorySeparatorChar == '\\')
        Process.Start("explorer.exe", "/select,\"" + selectFiles[0] + "\"");
      else
        Process.Start(new ProcessStartInfo(directory) { UseShellExecute = true });
    }
  }
}
