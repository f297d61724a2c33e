/*
 * Two 16-bit values packed into four bytes, Low first.
 */
using System.Runtime.InteropServices;

namespace ShortPairs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ShortPair
    {
        public short Low;
        public short High;
    }
}
