using System;
using System.Linq;
using System.Text;

namespace Devart.SytaTor
{
  /// <summary>
  /// Hex dumps of the hex compare view: two values are dumped with one address width so that their rows line up.
  /// The dump's layout is the shell's hex formatter's.
  /// </summary>
  internal static class HexFormatter
  {
    /// <summary>The bytes of a value as the hex view shows them: a byte array as it is, text as UTF-8, nothing else.</summary>
    public static byte[] GetBytes(object value)
    {
      if (value is byte[] bytes)
        return bytes;
      if (value is string text)
        return Encoding.UTF8.GetBytes(text);
      return new byte[0];
    }

    /// <summary>The digits of the addresses in a dump of the data (2, 4 or 8).</summary>
    public static int GetAddressWidth(byte[] data)
    {
      if (data.Length <= 0xff) return 2;
      if (data.Length <= 0xffff) return 4;
      return 8;
    }

    /// <summary>The dump of the data, its addresses widened to <paramref name="addressWidth"/> digits.</summary>
    public static string Format(byte[] data, int addressWidth)
    {
      string text = string.Empty;
      using (var formatter = new Devart.Shell.HexFormatter())
      {
        formatter.DataFormatDone += (sender, e) => text = formatter.FormattedText;
        formatter.Format(data);
        int padding = addressWidth - GetAddressWidth(data);
        if (padding > 0 && text.Length > 0)
          text = string.Join(Environment.NewLine, text.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Select(line => new string('0', padding) + line));
      }
      return text;
    }
  }
}
