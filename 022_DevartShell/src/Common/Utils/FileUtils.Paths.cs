using System;
using System.IO;

namespace Devart.Shell.Common.Utils
{
  /// <summary>
  /// Path and file helpers the execution history (012) calls; the Try methods report failure instead of throwing.
  /// </summary>
  public static partial class FileUtils
  {
    public static void CreateFolderIfNotExist(string folder)
    {
      if (!Directory.Exists(folder))
        Directory.CreateDirectory(folder);
    }

    /// <summary>
    /// The text with each of the given characters replaced by replacement.
    /// </summary>
    public static string ReplaceInvalidCharacters(string text, char[] invalidCharacters, string replacement)
    {
      foreach (char c in invalidCharacters)
        text = text.Replace(c.ToString(), replacement);
      return text;
    }

    public static bool TryDeleteFile(string fileName)
    {
      try
      {
        if (File.Exists(fileName))
          File.Delete(fileName);
        return true;
      }
      catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
      {
        Tracer.WriteException(ex);
        return false;
      }
    }

    /// <summary>
    /// Moves the file when it exists and the target doesn't; false when it could not.
    /// </summary>
    public static bool TryMoveFile(string fromFileName, string toFileName)
    {
      try
      {
        if (!File.Exists(fromFileName) || File.Exists(toFileName) || string.Equals(Path.GetFullPath(fromFileName), Path.GetFullPath(toFileName), StringComparison.OrdinalIgnoreCase))
          return false;
        CreateFolderIfNotExist(Path.GetDirectoryName(toFileName));
        File.Move(fromFileName, toFileName);
        return true;
      }
      catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
      {
        Tracer.WriteException(ex);
        return false;
      }
    }
  }
}
