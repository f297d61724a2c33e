using System.Runtime.InteropServices;
using PageAddresses;

namespace ChannelRecords
{
    /// <summary>
    /// Pack = 1 keeps the layout exact; the trailing 16 reserved shorts take 32 bytes and fix the
    /// overall record size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ChannelRecord
    {
        public byte Kind;
        public PageType.AllocationUnitType Sequence;
        public byte Mode;
        // intentional to match struct packing
        public byte Padding;
        public ushort Channel;

        public short Gain;
        public PageAddress Origin;
        public short Bias;

        public PageAddress Target;
        public short Scale;
        public int Offset;

        public short Delta;
        public short Pitch;
        public PageAddress Anchor;
        public short Step;

        public GuidTypes.GuidValue Area;
        public short Shift;
        public PageAddress Extent;
        public short Limit;
        public uint Tag;
        // The page header's checksum (or torn-page bits), as DataPage reads it.
        public uint ChecksumOrAuditId => Tag;
        // The header's object id (of the allocation unit) and slot count, as the page readers read them.
        public int ObjectId => Offset;
        public short SlotCount => Scale;

        private short Reserved1;
        private short Reserved2;
        private short Reserved3;
        private short Reserved4;
        private short Reserved5;
        private short Reserved6;
        private short Reserved7;
        private short Reserved8;
        private short Reserved9;
        private short Reserved10;
        private short Reserved11;
        private short Reserved12;
        private short Reserved13;
        private short Reserved14;
        private short Reserved15;
        private short Reserved16;
    }
}
