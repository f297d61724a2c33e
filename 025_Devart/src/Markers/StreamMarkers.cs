/*
 * Holds three stream marker tags, encoded with BlockFormatter.ParseFourCc so they compare directly
 * with the signatures read from SqlHeader records.
 */
using System.Runtime.CompilerServices;
using BlockTags;
namespace Markers
{
	internal class StreamMarkers
	{
		public static readonly uint StreamStartMarker = ToTag("SCIN");

		public static readonly uint StreamInfoMarker = ToTag("SFGI");

		public static readonly uint StreamEndMarker = ToTag("SFIN");

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static uint ToTag(string s)
		{
			return BlockFormatter.ParseFourCc(s);
		}
	}
}
