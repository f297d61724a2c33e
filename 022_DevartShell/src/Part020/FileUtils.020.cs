using System.IO;

namespace Devart.Shell.Common.Utils
{
  public static partial class FileUtils
  {
    /// <summary>
    /// A path relative to <paramref name="basePath"/> made absolute (020's export puts its log beside its script);
    /// an absolute or empty path is answered as it is.
    /// </summary>
    public static string EvaluateAbsolutePath(string basePath, string path)
    {
      if (string.IsNullOrEmpty(path) || Path.IsPathRooted(path))
        return path;
      return Path.GetFullPath(Path.Combine(basePath ?? string.Empty, path));
    }
  }
}
