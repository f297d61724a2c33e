using System;
using System.Runtime.InteropServices;

namespace DeviceDescriptors
{
    /// <summary>
    /// Pack = 1 and field order must match the stored descriptor byte for byte; inserting, removing
    /// or resizing a field shifts every field after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DeviceDescriptor
    {
        public readonly SqlHeaders.SqlHeader Owner;
        public readonly uint VendorId;
        public readonly uint ProductId;
        public readonly uint Version;
        public readonly uint Capacity;
        public readonly uint Latency;
        public readonly uint Throughput;
        public readonly uint ClassCode;
        public readonly ushort Port;
        // intentional to match struct packing
        private readonly ushort Reserved1;
        public readonly ulong Serial;
        public readonly Interop.Layouts.SchemaVersion Schema1;
        public readonly Interop.Layouts.SchemaVersion Schema2;
        public readonly GuidTypes.GuidValue Primary;
        public readonly GuidTypes.GuidValue Secondary;
        public readonly GuidTypes.GuidValue Tertiary;
        public readonly ulong Ticks;
        public readonly ulong Checkpoint;
        public readonly GuidTypes.GuidValue Fallback;
        /// <summary>
        /// Reserved2 is part of the stored layout and must stay between Fallback and BytesRead.
        /// </summary>
        private readonly ushort Reserved2;
        public readonly ulong BytesRead;
        public readonly ulong Extent;
        public readonly ulong Deadline;
        public readonly GuidTypes.GuidValue Source;
        public readonly GuidTypes.GuidValue Target;
        public readonly GuidTypes.GuidValue Route;
        public readonly Guid Key;

        // The names ObjectNameInfo and BackupSetBuilder read this record's fields by: the two names are its only
        // string references and the file id its only 16-bit field; the offset and page count are its read and
        // extent counters.
        public Interop.Layouts.SchemaVersion ObjectNameRef => Schema1;
        public Interop.Layouts.SchemaVersion OwnerNameRef => Schema2;
        public ushort FileId => Port;
        public ulong FileOffset => BytesRead;
        public ulong PageCount => Extent;
    }
}
