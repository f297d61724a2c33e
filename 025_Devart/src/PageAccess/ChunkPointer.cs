/*
 * Immutable pair of an integer index and a SlotReference, set in the constructor and returned by
 * the Index and Page methods; nothing in this class interprets either value.
 */
using System;

using Records;
using System.Runtime.CompilerServices;

namespace PageAccess {
    class ChunkPointer {
        readonly int index;
        readonly SlotReference page;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public ChunkPointer(int index, SlotReference page) {
            this.index = index;
            this.page = page;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public int Index() {
            return index;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public SlotReference Page() {
            return page;
        }
    }
}
