/*
 * Fixed layout of two packed 32-bit values, a signature and a version, with ToString showing the
 * signature through the four-character formatter.
 */
namespace SqlHeaders
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct SqlHeader
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() => $"Sql header: \"{BlockTags.BlockFormatter.FormatFourCc(Signature)}\"";

        public readonly uint Signature;

        public readonly uint Version;
    }
}
