/*
 * Identifies a page by file id and page id, packed into six bytes (a 4-byte int then a 2-byte
 * short, Pack = 1) so it can be read straight out of page bytes. Equality, hashing and the null
 * test all use both fields.
 */
namespace PageAddresses {
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PageAddress {
        public static PageAddress Null = new PageAddress(0, 0);
        private int pageId;
        private short fileId;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator == (PageAddress left, PageAddress right)
            => left.pageId == right.pageId && left.fileId == right.fileId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator != (PageAddress left, PageAddress right)
            => !(left == right);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PageAddress(short fileId, int pageId) { this.fileId = fileId; this.pageId = pageId; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public short GetFileId() => fileId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetPageId() => pageId;

        /// <summary>
        /// An address is null only when both ids are zero; the enumerators use this as their
        /// not-started and end-of-chain marker.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsNull() => pageId == 0 && fileId == 0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString() => "{FileId=" + fileId.ToString() + ",PageId=" + pageId.ToString() + "}";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj) => obj is PageAddress other && other.pageId == pageId && other.GetFileId() == fileId;

        /// <summary>
        /// Shifts the file id into the upper 16 bits; for file 1, page 5 the hash is 5 ^ 65536 =
        /// 65541.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode() => pageId ^ (fileId * 65536);
    }
}
