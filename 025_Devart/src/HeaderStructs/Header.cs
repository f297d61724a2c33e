/*
 * A packed block header holds the magic, then eight reserved bytes, then a length; the reserved
 * fields keep Length at its offset.
 */
using System.Runtime.InteropServices;
using BackupFormat;

namespace HeaderStructs
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct Header
    {
        public BlockHeader Magic;
        // intentional to match struct packing
        private uint Reserved1;

        private uint Reserved2;

        public uint Length;
    }
}
