/*
 * Wraps a region of a ByteData buffer, given by offset and length, together with a partition id, a
 * container Guid, a partition Guid and an active flag. Every public constructor funnels into the
 * private one. Overloads without Guids pass Guid.Empty for both. Overloads taking a PageSpan use
 * its offset, its length and its IsInline as the active flag, and the offset-and-length overloads
 * always mark the data active.
 */
namespace Partitions {
    using System;
    using System.Runtime.CompilerServices;
    using Devart.SqlBackupReader;
    using ColumnSpans;

    internal class PartitionData : ByteData {
        private readonly int partitionId;
        private readonly bool isActive;
        private readonly Guid containerId;
        private readonly Guid partitionGuid;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PartitionData(ByteData data, PageSpan span, int partitionId) : this(data, span.Offset, span.Length, partitionId, Guid.Empty, Guid.Empty, span.IsInline) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PartitionData(ByteData data, PageSpan span, int partitionId, Guid containerId, Guid partitionGuid) : this(data, span.Offset, span.Length, partitionId, containerId, partitionGuid, span.IsInline) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PartitionData(ByteData data, int offset, int length, int partitionId) : this(data, offset, length, partitionId, Guid.Empty, Guid.Empty, true) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PartitionData(ByteData data, int offset, int length, int partitionId, Guid containerId, Guid partitionGuid) : this(data, offset, length, partitionId, containerId, partitionGuid, true) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private PartitionData(ByteData data, int offset, int length, int partitionId, Guid containerId, Guid partitionGuid, bool isActive) : base(data, offset, length) {
            this.partitionId = partitionId;
            this.containerId = containerId;
            this.partitionGuid = partitionGuid;
            this.isActive = isActive;
        }

        /// <summary>
        /// Each getter returns a value fixed at construction, since every field is readonly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetPartitionId() => partitionId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsActive() => isActive;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Guid GetContainerId() => containerId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Guid GetPartitionGuid() => partitionGuid;
    }
}
