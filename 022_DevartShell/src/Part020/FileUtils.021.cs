using System.IO;

namespace Devart.Shell.Common.Utils
{
  public static partial class FileUtils
  {
    /// <summary>
    /// The size of a file in megabytes, rounded up (Execute Script offers to open a script of up to 50 in the editor);
    /// 0 for a file that isn't there.
    /// </summary>
    public static long GetFileLength(string fileName)
    {
      FileInfo info = new FileInfo(fileName);
      if (!info.Exists)
        return 0;
      return (info.Length + 1024 * 1024 - 1) / (1024 * 1024);
    }
  }
}
