/*
 * Shared compound-file constants: the expected signature and byte-order bytes that
 * CompoundHeader.IsValid compares against, the directory entry kinds, and the negative sector
 * markers.
 */
namespace Compound.Writing
{
	// [ Compound File Binary Format Constants ]

    class CfConstants
    {
        public static readonly byte[] SignatureBytes = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
        public static readonly byte[] EndianBytes = { 0xFE, 0xFF };

        public enum EntryKind
        {
            Invalid = 0,
            Storage = 1,
            Stream = 2,
            LockBytes = 3,
            Property = 4,
            RootStorage = 5
        };

        /// <summary>
        /// All the markers are negative, and SectorReader.FollowChain ends a chain at any negative
        /// link.
        /// </summary>
        public static int FreeSector = -1;
        public static int EndOfChain = -2;
        public static int DifatSector = -3;
        public static int FatSector = -4;
    }
}
