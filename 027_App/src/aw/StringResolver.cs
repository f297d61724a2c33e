using System.Security.Cryptography;

namespace aw
{
  /// <summary>
  /// Runtime helpers of the obfuscated licensing code. The original looked strings up by integer id
  /// in an encrypted table; that table is hidden data and is not reproduced: every id resolves to an
  /// empty string, so nothing of it is revealed. The digest and cipher are the ones the callers' data
  /// layout fixes: a 16-byte digest with the MD5 DigestInfo header, and a cipher with a 32-byte key and
  /// a 16-byte IV (AES).
  /// </summary>
  internal static class StringResolver
  {
    internal static string GetString(int id)
    {
      return string.Empty;
    }

    internal static string Get(int id)
    {
      return GetString(id);
    }

    internal static byte[] Hash(byte[] data)
    {
      using (MD5 md5 = MD5.Create())
        return md5.ComputeHash(data);
    }

    internal static byte[] ComputeHash(byte[] data)
    {
      return Hash(data);
    }

    internal static SymmetricAlgorithm CreateCipher()
    {
      return Aes.Create();
    }
  }

  /// <summary>
  /// Flags and strings by integer id (hidden data, see StringResolver): no flag is set and every
  /// string is empty.
  /// </summary>
  internal static class FeatureFlags
  {
    internal static bool beg(int id)
    {
      return false;
    }

    internal static string GetString(int id)
    {
      return StringResolver.GetString(id);
    }

    internal static byte[] ComputeHash(byte[] data)
    {
      return StringResolver.Hash(data);
    }

    internal static SymmetricAlgorithm CreateCipher()
    {
      return StringResolver.CreateCipher();
    }

    internal static SymmetricAlgorithm CreateSymmetricAlgorithm()
    {
      return StringResolver.CreateCipher();
    }
  }
}
