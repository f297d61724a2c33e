/*
 * Converts four-character block tags to 32-bit values and back, with the first character in the
 * lowest byte, and holds the encoded tags that block header signatures are compared with.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
namespace BlockTags
{
	internal static class BlockFormatter
	{
		public static readonly uint TapeTag = ParseFourCc("TAPE");

		public static readonly uint SetTag = ParseFourCc("SSET");

		public static readonly uint FileMarkTag = ParseFourCc("SFMB");

		public static readonly uint DatabaseTag = ParseFourCc("MSDA");

		public static readonly uint LogTag = ParseFourCc("MSLS");

		public static readonly uint CatalogInfoTag = ParseFourCc("MSCI");

		public static readonly uint PhysicalHeaderTag = ParseFourCc("PH6S");

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static uint ParseFourCc(string s)
		{
			if (s.Length != 4)
			{
				throw new InvalidOperationException();
			}
			uint result = 0u;
			// The loop runs from the last character to the first, so s[0] ends up in the low byte:
			// "TAPE" gives 'E'<<24 | 'P'<<16 | 'A'<<8 | 'T'.
			for (int i = 3; i >= 0; i--)
			{
				result = result * 256 + s[i];
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string FormatFourCc(uint id)
		{
			StringBuilder stringBuilder = new StringBuilder(4);
			for (int i = 0; i < 4; i++)
			{
				// Appending the low byte first reverses ParseFourCc for characters up to 0xFF.
				stringBuilder.Append((char)(id & 0xFF));
				id >>= 8;
			}
			return stringBuilder.ToString();
		}
	}
}
