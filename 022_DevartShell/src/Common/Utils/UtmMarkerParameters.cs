using System;

namespace Devart.Shell.Common.Utils
{
  /// <summary>
  /// Tracking (UTM) parameters appended to a link opened in the browser; ToString gives the query
  /// string, starting with '?'.
  /// </summary>
  public class UtmMarkerParameters
  {
    private readonly string source;

    public UtmMarkerParameters(string source)
    {
      this.source = source;
    }

    public override string ToString()
    {
      return "?utm_source=" + Uri.EscapeDataString(source ?? string.Empty);
    }
  }
}
