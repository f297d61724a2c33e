/// <summary>
/// 32-bit FNV-1a hash over a string's UTF-16 code units; null hashes to zero.
/// </summary>
internal sealed class StringHasher
{
  internal static uint ComputeStringHash(string s)
  {
    uint n = 0U;
    if (s != null)
    {
      n = 2166136261U;
      for (int i = 0; i < s.Length; i++)
      {
        n = (s[i] ^ n) * 16777619U;
      }
    }
    return n;
  }
}
