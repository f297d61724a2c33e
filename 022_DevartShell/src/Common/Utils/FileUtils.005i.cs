using System.IO;

namespace Devart.Shell.Common.Utils
{
  /// <summary>
  /// The extension of a file name as the data import wizard (005) compares it with its format's: without the dot.
  /// </summary>
  public static partial class FileUtils
  {
    public static string GetExtension(string fileName)
    {
      return Path.GetExtension(fileName).TrimStart('.');
    }
  }
}
