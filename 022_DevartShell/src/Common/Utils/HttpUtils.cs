using System.Text;
using System.Web;

namespace Devart.Shell.Common.Utils
{
  /// <summary>
  /// HTTP helpers of the shell.
  /// </summary>
  public static class HttpUtils
  {
    /// <summary>
    /// Encodes text for use in a URL query, with its characters in the given encoding.
    /// </summary>
    public static string UrlEncode(string text, Encoding encoding)
    {
      return HttpUtility.UrlEncode(text, encoding);
    }
  }
}
