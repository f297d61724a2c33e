using System;

namespace Devart.SytaTor
{
  public partial class LobFormatDetector
  {
    /// <summary>
    /// Whether <paramref name="data"/> begins with every item of <paramref name="prefix"/>; data shorter than the prefix does not.
    /// </summary>
    private static bool StartsWith<T>(T[] data, T[] prefix) where T : IEquatable<T>
    {
      if (data.Length < prefix.Length)
        return false;
      for (int i = 0; i < prefix.Length; i++)
        if (!data[i].Equals(prefix[i]))
          return false;
      return true;
    }
  }
}
