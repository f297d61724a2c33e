/*
 * Lists the page addresses produced by an AllocationBitEnumerator over each IAM page in a chain.
 * The constructor follows Origin links back to the chain's head and keeps it as first. MoveNext
 * walks forward through Target links, checks that each page is an IAM page and drains its
 * AllocationBitEnumerator before moving on. One object serves as both enumerable and enumerator,
 * so all callers share its position.
 */
namespace IamChains {
    using System.Collections.Generic;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using PageAddresses;
    using PageCaching2;
    using DataPages;
    using Devart.SqlBackupReader;
    using AllocationBitmaps;
    using ChannelRecords;
    using System;

    internal class IamChainEnumerator : IEnumerable<PageAddress>, IEnumerator<PageAddress> {
        private readonly PageCache cache;
        private readonly PageAddress first;
        private PageAddress currentIamPage;
        private IEnumerator<PageAddress> allocatedPages;
        private bool ended;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IamChainEnumerator(PageAddress start, PageCache pageCache) {
            cache = pageCache;
            // If start is null, first keeps its default null address, so the first MoveNext ends
            // at once.
            Reset();
            if (start.IsNull()) {
                return;
            }
            bool hasOrigin;
            // Stops at the first page with a null Origin; that page heads the chain.
            do {
                DataPage page = pageCache.GetPage(start);
                ChannelRecord header = page.Header;
                hasOrigin = !header.Origin.IsNull();
                if (hasOrigin) {
                    start = page.Header.Origin;
                }

            } while (hasOrigin);
            first = start;
        }

        public PageAddress Current {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                if (ended) {
                    throw new InvalidOperationException("Enumerator ended");
                }
                if (currentIamPage.IsNull()) {
                    throw new InvalidOperationException("Enumurator not started");
                }
                return allocatedPages.Current;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() {
        }

        object IEnumerator.Current { [MethodImpl(MethodImplOptions.NoInlining)] get => Current; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MoveNext() {
            // Loops so that an IAM page whose enumerator yields nothing is passed over and the
            // next one in the chain is tried.
            while (!ended) {
                if (allocatedPages != null && allocatedPages.MoveNext()) {
                    return true;
                }
                allocatedPages = null;
                // A null current page means not started, so the walk begins at first; otherwise it
                // follows the current IAM page's Target link and ends when that is null.
                if (currentIamPage.IsNull()) {
                    currentIamPage = first;
                } else {
                    DataPage page = cache.GetPage(currentIamPage);
                    currentIamPage = page.Header.Target;
                }
                ended = currentIamPage.IsNull();
                if (!ended) {
                    DataPage iamPage = cache.GetPage(currentIamPage);
                    // Every link in the chain must be an IAM page, or MdfStructureException is
                    // thrown.
                    if (iamPage.PageType() != PageType.AllocationUnitType.Iam) {
                        throw new MdfStructureException("IAM page is expected.");
                    }
                    allocatedPages = new AllocationBitEnumerator(iamPage);
                }
            }
            return !ended;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset() {
            currentIamPage = PageAddress.Null;
            allocatedPages = null;
            ended = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<PageAddress> GetEnumerator() => this;

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator() => this;
    }
}
