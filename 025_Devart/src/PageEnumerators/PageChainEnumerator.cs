/*
 * Lists the pages of a page chain in link order. The constructor walks Origin links back to the
 * chain's head. While that page is an index page, it descends by reading a child page address
 * stored in it, and the first non-index page reached becomes first. MoveNext starts at first and
 * follows each page's Target link until it is null.
 */
namespace PageEnumerators {
    using System.Collections.Generic;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using PageAddresses;
    using PageCaching2;
    using DataPages;
    using ChannelRecords;
    using System.Runtime.InteropServices;
    using System;

    internal class PageChainEnumerator : IEnumerable<PageAddress>, IEnumerator<PageAddress> {
        private readonly PageCache cache;
        private readonly PageAddress first;
        private PageAddress current;
        private bool ended;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PageChainEnumerator(PageAddress start, PageCache pageCache) {
            cache = pageCache;
            first = PageAddress.Null;
            PageAddress address = start;
            Reset();
            if (start.IsNull()) {
                return;
            }
            bool isIndex;
            // Stops at the first page whose Origin is null; that page heads the chain.
            while (true) {
                DataPage page = pageCache.GetPage(address);
                ChannelRecord header = page.Header;
                if(header.Origin.IsNull()) {
                    break;
                }
                address = page.Header.Origin;
            }
            do {
                DataPage indexPage = pageCache.GetPage(address);
                isIndex = indexPage.PageType() == PageType.AllocationUnitType.Index;
                if (isIndex) {
                    // The child address is the six bytes ending at slot 0's offset plus the header
                    // Bias. For example, a slot offset of 96 and a Bias of 4 give 96 + 4 - 6 = 94,
                    // so bytes 94 to 99 are read.
                    int offset = indexPage.GetSlotOffset(0) + indexPage.Header.Bias - Marshal.SizeOf(typeof(PageAddress));
                    if (offset > 0) {
                        address = indexPage.Bytes().ReadStructure<PageAddress>(offset);
                    } else {
                        // A non-positive offset leaves first null, so the enumeration yields
                        // nothing.
                        return;
                    }
                }
            } while (isIndex);
            first = address;
        }

        public PageAddress Current {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                if (ended) {
                    throw new InvalidOperationException("Enumerator ended");
                }
                if (current.IsNull()) {
                    throw new InvalidOperationException("Enumurator not started");
                }
                return current;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() {
        }

        object IEnumerator.Current { [MethodImpl(MethodImplOptions.NoInlining)] get => Current; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MoveNext() {
            if(!ended){
                // A null current means not started, so the walk begins at first; a null first ends
                // the enumeration on this first call.
                if (current.IsNull()) {
                    current = first;
                } else {
                    DataPage page = cache.GetPage(current);
                    current = page.Header.Target;
                }
                ended = current.IsNull();
            }
            return !ended;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset() {
            current = PageAddress.Null;
            ended = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<PageAddress> GetEnumerator() => this;

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator() => this;
    }
}
