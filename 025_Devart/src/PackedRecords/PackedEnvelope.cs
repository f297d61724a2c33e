/*
 * A packed envelope record whose private reserved fields are never assigned here. They only fill
 * the bytes between the flags, the sequence, the two timestamps and the trailing Crc and Nonce.
 */
using System.Runtime.InteropServices;

namespace PackedRecords
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal partial struct PackedEnvelope
    {
        // 0x000000
        private ushort Reserved0;
        public PackedFlags Flags;

        private byte Reserved1;

        public uint Sequence;

        public long Timestamp;

        public long Deadline;

        private uint Reserved2;

        private byte Reserved3;

        /// <summary>
        /// Marshaled inline as exactly three bytes; Reserved7 is marshaled the same way as fifteen
        /// bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        private byte[] Reserved4;

        private uint Reserved5;
        private byte Reserved6;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        private byte[] Reserved7;

        public uint Crc;
        public uint Nonce;
    }
}
