using System.Text;

namespace Devart.SytaTor.SchemaTools
{
  /// <summary>Values of command-line options.</summary>
  public static class CommandLineUtils
  {
    /// <summary>The encoding of /encoding: a code page number (as the command-line generator writes it) or a name.</summary>
    public static Encoding GetEncoding(string value)
    {
      int codePage;
      return int.TryParse(value, out codePage) ? Encoding.GetEncoding(codePage) : Encoding.GetEncoding(value);
    }
  }
}
