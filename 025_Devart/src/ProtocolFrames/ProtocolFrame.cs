/*
 * A packed frame made of two shorts, 36 reserved bytes, an origin, then eight PageAddress
 * waypoints.
 */
using System.Runtime.InteropServices;
using PageAddresses;

namespace ProtocolFrames
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ProtocolFrame
    {
        public short Command;
        public short Status;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]
        private byte[] Reserved;
        public PageAddress Origin;

        /// <summary>
        /// Marshaled inline as exactly eight addresses, not as a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public PageAddress[] Waypoints;
    }
}
