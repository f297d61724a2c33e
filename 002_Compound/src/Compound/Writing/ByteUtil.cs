/*
 * Static byte-array helpers for the compound-file code. CompoundHeader uses the equality check to
 * validate its signature and byte order, and uses the hex formatter for its ToString dump.
 */
using System;
using System.Text;

namespace Compound.Writing
{
	// [ Compound File Binary Format Used Methods (static) ]

    internal static class ByteUtil
    {
        public static bool BytesEqual(byte[] src, byte[] dst)
        {
            if (src.Length != dst.Length)
            {
                return false;
            }
            for (int i = 0; i < src.Length; i++)
            {
                if (src[i] != dst[i])
                {
                    return false;
                }
            }
            return true;
        }

        public static void CopyBytes(byte[] src, byte[] dst, int offset, int count)
        {
            int k = 0;
            for (int i = offset; i < offset + count; i++)
            {
                dst[k++] = src[i];
            }
        }

        /// <summary>
        /// Ceiling division with a floor of one. For 1000 over 512, DivRem gives 1 remainder 488,
        /// so the result is 2. Any x not above y, including zero, gives 1.
        /// </summary>
        public static int CountSectors(int x, int y)
        {
            int remain = 0;

            if (x <= y)
            {
                return 1;
            }
			int result = Math.DivRem(x, y, out remain);

            if (remain != 0)
            {
				result++;
            }

			return result;
        }

        public static string ToHexString(byte[] bytes, string toBase)
        {
			if (bytes == null)
				return String.Empty;

			StringBuilder sb = new StringBuilder();
			
			// The format string is applied to each byte separately, so with "X" a byte below 0x10
			// gives a single digit.
			foreach (byte b in bytes)
				sb.Append(b.ToString(toBase));
			
			return sb.ToString();
        }
    }
}
