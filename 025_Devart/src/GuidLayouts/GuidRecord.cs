/*
 * Maps a Guid and three version fields to explicit byte offsets.
 */
using System;
using System.Runtime.InteropServices;

namespace GuidLayouts
{
    [System.Runtime.InteropServices.StructLayout(LayoutKind.Explicit)]
    internal struct GuidRecord
    {
        [FieldOffset(0)]
        public readonly Guid Id;
        [FieldOffset(16)]
        public readonly uint Revision;
        [FieldOffset(20)]
        public readonly ushort Major;
        /// <summary>
        /// Major fills bytes 20–21 and Minor starts at 24, which leaves bytes 22–23 unused.
        /// </summary>
        [FieldOffset(24)]
        public readonly ushort Minor;
    }
}
