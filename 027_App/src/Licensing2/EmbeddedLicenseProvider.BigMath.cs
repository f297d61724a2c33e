/*
 * LicenseBlock arithmetic runs through System.Numerics.BigInteger. Each operation converts its
 * operands with ToBig, works on BigInteger, and converts the result back with FromBig, so a
 * LicenseBlock serves only as a storage form. ModPow applies this path to modular exponentiation.
 * MultiplyWords is the exception: it multiplies raw 32-bit word arrays in place without
 * BigInteger.
 */
using System;
using System.Numerics;

namespace Licensing2
{
  internal partial class EmbeddedLicenseProvider
  {
    internal partial class LicenseBlock
    {
      /// <summary>
      /// this ^ exponent mod modulus.
      /// </summary>
      public LicenseBlock ModPow(LicenseBlock exponent, LicenseBlock modulus)
      {
        return BigMath.FromBig(BigInteger.ModPow(BigMath.ToBig(this), BigMath.ToBig(exponent), BigMath.ToBig(modulus)));
      }

      /// <summary>
      /// Arithmetic on the words of non-negative LicenseBlock numbers.
      /// </summary>
      private static class BigMath
      {
        internal static BigInteger ToBig(LicenseBlock value)
        {
          // The extra byte stays zero, so a set top bit in the highest word cannot make BigInteger
          // read the value as negative. words[0] is copied first because BigInteger bytes run
          // least significant first.
          byte[] bytes = new byte[value.length * 4 + 1];
          for (int i = 0; i < value.length; i++)
            BitConverter.GetBytes(value.words[i]).CopyTo(bytes, i * 4);
          return new BigInteger(bytes);
        }

        internal static LicenseBlock FromBig(BigInteger value)
        {
          byte[] bytes = value.ToByteArray();
          // ToByteArray is least significant first and may end in a zero sign byte (255 gives FF
          // 00). Reversing puts the most significant byte first for the LicenseBlock constructor.
          Array.Reverse(bytes);
          return new LicenseBlock(bytes);
        }

        internal static CompareResult Compare(LicenseBlock a, LicenseBlock b)
        {
          return (CompareResult)ToBig(a).CompareTo(ToBig(b));
        }

        internal static LicenseBlock Add(LicenseBlock a, LicenseBlock b) => FromBig(ToBig(a) + ToBig(b));

        internal static LicenseBlock Subtract(LicenseBlock a, LicenseBlock b) => FromBig(ToBig(a) - ToBig(b));

        internal static LicenseBlock MultiplyUInt(LicenseBlock a, uint b) => FromBig(ToBig(a) * b);

        internal static LicenseBlock DivideUInt(LicenseBlock a, uint b) => FromBig(ToBig(a) / b);

        internal static uint ModUInt(LicenseBlock a, uint b) => (uint)(ToBig(a) % b);

        internal static LicenseBlock ShiftLeft(LicenseBlock a, int bits) => FromBig(ToBig(a) << bits);

        internal static LicenseBlock ShiftRight(LicenseBlock a, int bits) => FromBig(ToBig(a) >> bits);

        /// <summary>
        /// Quotient and remainder.
        /// </summary>
        internal static LicenseBlock[] DivRem(LicenseBlock a, LicenseBlock b)
        {
          BigInteger quotient = BigInteger.DivRem(ToBig(a), ToBig(b), out BigInteger remainder);
          return new[] { FromBig(quotient), FromBig(remainder) };
        }

        /// <summary>
        /// Adds the product of aLength words of a and bLength words of b into result from resultOffset.
        /// </summary>
        internal static void MultiplyWords(uint[] a, uint aOffset, uint aLength, uint[] b, uint bOffset, uint bLength, uint[] result, uint resultOffset)
        {
          for (uint i = 0; i < aLength; i++)
          {
            ulong carry = 0;
            uint k = resultOffset + i;
            for (uint j = 0; j < bLength; j++, k++)
            {
              // carry cannot overflow: (2^32−1)² plus a result word and a carry, each at most
              // 2^32−1, totals at most 2^64−1.
              carry += (ulong)a[aOffset + i] * b[bOffset + j] + result[k];
              result[k] = (uint)carry;
              carry >>= 32;
            }
            // The last carry goes to word i+bLength, which earlier rows of this call have not
            // written. For a = {FFFFFFFF} and b = {2}, word 0 becomes FFFFFFFE and word 1 becomes
            // 1.
            if (carry != 0)
              result[k] = (uint)carry;
          }
        }
      }
    }
  }
}
