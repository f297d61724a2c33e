using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.FindInvalidObjects
{
  /// <summary>Opens a site in the browser, marked with the place in the program it was opened from.</summary>
  internal class OpenUrlCommand
  {
    private readonly string url;
    private readonly string source;

    public OpenUrlCommand(string url, string source)
    {
      this.url = url;
      this.source = source;
    }

    public void Execute(object parameter)
    {
      MiscUtils.OpenLinkNewWindow("https://" + url, source);
    }
  }
}
