/*
 * A packed session header: the BlockHeader magic, counters, four schema-referenced names, an
 * expiry, a packed date-time, five status bytes and the session Guid, in declaration order with no
 * padding.
 */
using System;
using System.Runtime.InteropServices;
using BackupFormat;

namespace SessionRecords
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct SessionHeader
    {
        public BlockHeader Magic;
        public uint Sequence;
        public ushort Channel;
        public ushort Window;
        public ushort Mode;
        public ushort Retries;
        public Interop.Layouts.SchemaVersion SessionName;
        public Interop.Layouts.SchemaVersion UserName;
        public Interop.Layouts.SchemaVersion HostName;
        public Interop.Layouts.SchemaVersion Endpoint;
        public ulong Expires;
        public PackedDates.PackedDateTime Digest;
        public byte Tier;
        public byte Priority;
        public byte Phase;
        public byte Level;
        public byte Code;
        /// <summary>
        /// Two unused bytes that keep SessionId at its fixed offset after the five status bytes.
        /// </summary>
        private ushort Reserved;
        public Guid SessionId;
    }
}
