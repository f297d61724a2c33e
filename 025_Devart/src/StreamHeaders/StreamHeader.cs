/*
 * Fixed layout of a stream header: a 32-bit signature, two 16-bit fields, a 64-bit length and
 * three 16-bit reserved fields.
 */
namespace StreamHeaders
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Pack = 1 keeps the size at 22 bytes (4+2+2+8+2+2+2), where default packing would pad it to
    /// 24. Length starts at offset 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct StreamHeader
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() => $"Stream header: \"{BlockTags.BlockFormatter.FormatFourCc(Signature)}\"";

        public uint Signature;

        public ushort Version;

        public ushort Flags;

        public ulong Length;

        public ushort Reserved1;

        public ushort Reserved2;

        public ushort Reserved3;
    }
}
