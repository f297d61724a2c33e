/*
 * Lays out a fixed descriptor record for marshaling. With Pack = 1 each field follows the previous
 * one with no padding. It starts with the SqlHeader owner, then counters, four GuidValue ids,
 * three packed date-times, small byte and ushort codes, two schema references, a serial and timing
 * values, and two nested entries. A key table closes the record.
 */
using System;
using System.Runtime.InteropServices;

namespace ExtendedDescriptors
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ExtendedDescriptor
    {
        public readonly SqlHeaders.SqlHeader Owner;
        public readonly UInt32 Vendor;
        public readonly UInt32 Product;
        public readonly UInt32 Build;
        public readonly UInt32 Capacity;
        public readonly UInt32 Latency;
        public readonly UInt32 Throughput;

        public readonly GuidTypes.GuidValue Primary;
        public readonly GuidTypes.GuidValue Secondary;
        public readonly GuidTypes.GuidValue Tertiary;
        public readonly GuidTypes.GuidValue Fallback;

        public readonly PackedDates.PackedDateTime HeaderHash;
        public readonly PackedDates.PackedDateTime BodyHash;
        public readonly PackedDates.PackedDateTime FooterHash;

        public readonly byte Tier;
        public readonly byte Priority;
        public readonly byte Phase;
        public readonly byte Level;
        public readonly byte Code;
        public readonly ushort Channel;
        public readonly ushort Window;

        public readonly UInt64 Serial;

        public readonly Interop.Layouts.SchemaVersion Title;
        public readonly Interop.Layouts.SchemaVersion Subtitle;

        public readonly UInt32 Ticks;
        public readonly UInt32 Checkpoint;
        public readonly UInt32 Retries;
        public readonly Guid Key;
        public readonly UInt32 Offset;

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ExtendedEntry
        {
            public GuidTypes.GuidValue Target;
            // intentional to match struct packing
            private ushort Reserved;
            /// <summary>
            /// Token comes after the two reserved bytes, so removing them would move Token, and
            /// every entry after it, two bytes earlier.
            /// </summary>
            public Guid Token;
        }

        public ExtendedEntry PrimaryEntry;
        public ExtendedEntry SecondaryEntry;

        public Guid Identifier;

        /// <summary>
        /// Info ends the record, so a change in the size of PackedKeyTable moves no field before
        /// it.
        /// </summary>
        public PackedKeys.PackedKeyTable Info;
    }
}
