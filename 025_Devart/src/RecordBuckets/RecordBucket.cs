/*
 * A list of linked slots that also keeps the position given when it was created, and that position
 * never changes afterward.
 */
namespace RecordBuckets
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    internal class RecordBucket : List<LinkedSlots.LinkedSlot>
    {
        public RecordBucket(long position) => this.position = position;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetPosition() => position;

        private readonly long position;
    }
}
