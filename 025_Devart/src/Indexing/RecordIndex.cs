/*
 * Indexes record buckets by three keys in turn, two Guids and then a GuidValue, and creates any
 * missing level on insert. Slots are appended to a bucket in arrival order, so buckets are ordered
 * by position only after SortRecords has run over them.
 */
namespace Indexing
{
    using RecordBuckets;
    using LinkedSlots;
    using GuidTypes;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    internal class RecordIndex : Dictionary<Guid, Dictionary<Guid, Dictionary<GuidValue, RecordBucket>>>
    {
        /// <summary>
        /// The position is stored only when a bucket is first created. Later calls with the same
        /// three keys add their slot but their position is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRecord(Guid first, Guid second, GuidValue key, LinkedSlot slot, long position)
        {
            if (!TryGetValue(first, out var outer))
            {
                outer = new Dictionary<Guid, Dictionary<GuidValue, RecordBucket>>();
                Add(first, outer);
            }
            if (!outer.TryGetValue(second, out var inner))
            {
                inner = new Dictionary<GuidValue, RecordBucket>();
                outer.Add(second, inner);
            }
            if (!inner.TryGetValue(key, out var bucket))
            {
                bucket = new RecordBucket(position);
                inner.Add(key, bucket);
            }
            bucket.Add(slot);
        }

        /// <summary>
        /// Returns null instead of throwing when any of the three keys is missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RecordBucket FindRecords(Guid first, Guid second, GuidValue key) => TryGetValue(first, out var outer) && outer.TryGetValue(second, out var inner) && inner.TryGetValue(key, out var bucket) ? bucket : null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SortRecords()
        {
            foreach (Dictionary<Guid, Dictionary<GuidValue, RecordBucket>> outer in Values)
            {
                foreach (Dictionary<GuidValue, RecordBucket> inner in outer.Values)
                {
                    foreach (RecordBucket bucket in inner.Values)
                    {
                        // Sorts slots by ascending Position. List.Sort is not stable, so slots
                        // with equal positions can swap places.
                        bucket.Sort(static (left, right) => left.Position.CompareTo(right.Position));
                    }
                }
            }
        }
    }
}
