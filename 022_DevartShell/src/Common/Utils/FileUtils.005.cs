using System;
using System.IO;
using Microsoft.Win32;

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

    /// <summary>
    /// The program the system opens files of the extension (".txt") with, from the registry's class of the extension;
    /// null where none is registered (or there is no such registry).
    /// </summary>
    public static string GetAssociatedProgram(string extension)
    {
      try
      {
        string progId;
        using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(extension))
          progId = key?.GetValue(null) as string;
        if (string.IsNullOrEmpty(progId))
          return null;
        string command;
        using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(progId + @"\shell\open\command"))
          command = key?.GetValue(null) as string;
        if (string.IsNullOrEmpty(command))
          return null;
        command = Environment.ExpandEnvironmentVariables(command.Trim());
        if (command.StartsWith("\""))
          return command.Substring(1, command.IndexOf('"', 1) - 1);
        int space = command.IndexOf(' ');
        return space < 0 ? command : command.Substring(0, space);
      }
      catch (Exception ex) when (ex is System.Security.SecurityException || ex is IOException || ex is UnauthorizedAccessException)
      {
        return null;
      }
    }
  }
}
