/*
 * Finds where database pages lie inside a backup set and pools PageCache readers for them. The
 * constructor records the set's file ids and builds pageMap, which maps each file id to a sorted
 * list of page runs. For a differential set, a map of the parent set is built first and passed in
 * as the base. GetPageFile turns a file and page id into a region, and EnumeratePageLocations
 * lists every mapped page. AcquireReader and ReleaseReader share a stack of at most 20 readers
 * guarded by syncRoot. Disposing raises the disposed handlers, makes the guarded methods throw
 * and, except from the finalizer, clears the pool.
 */
using System;
using System.Collections.Generic;

using Devart.SqlBackupReader;
using BackupPageMapping;
using FileRegions;
using PackedValues;
using PageAddresses;
using PageCaching2;

namespace PageCaching  {
    internal sealed class PageService : IDisposable {
        /// <summary>
        /// Limits the number of pooled readers and is also the wrap point for NextIndex.
        /// </summary>
        private const int StackSize = 20;

        private readonly SqlBackupConnection connection;
        /// <summary>
        /// Each SortedList maps the first page id of a run of consecutive pages to that run's
        /// region and byte length.
        /// </summary>
        private readonly Dictionary<short, SortedList<int, PageRange>> pageMap;
        private readonly bool initialized;
        private bool disposed;
        private EventHandler disposedHandler;
        private readonly List<short> fileIds = new List<short>();
        private readonly object syncRoot = new object();
        private readonly Stack<PageCache> readerPool = new Stack<PageCache>(StackSize);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PageService(SqlBackupConnection connection) {
            this.connection = connection;
            this.ClearReaderPool();
            foreach (PackedValue fileTag in connection.BackupSet.GetBackupFiles()) {
                this.fileIds.Add(fileTag.Tag);
            }
            Dictionary<short, SortedList<int, PageRange>> basePageMap = null;
            // For a differential set, the parent's map is passed to CreatePageMap as the base; for
            // any other type, the base stays null.
            if (connection.BackupSet.BackupType == Devart.SqlBackupReader.BackupType.Differential) {
                this.pageMap = BackupPageMapper.BuildPageRunMap(connection.BackupSet.GetParent());
                basePageMap = BackupPageMapper.CreatePageMap(this, connection.BackupSet.GetParent(), null);
            }
            // pageMap is assigned from BuildPageRunMap before this is passed to CreatePageMap, and
            // the map CreatePageMap returns is the one the service keeps.
            this.pageMap = BackupPageMapper.BuildPageRunMap(connection.BackupSet);
            this.pageMap = BackupPageMapper.CreatePageMap(this, connection.BackupSet, basePageMap);
            // Set only after both maps are built, so IsInitialized returns false while
            // CreatePageMap runs.
            this.initialized = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        ~PageService() {
            // Runs with false from the finalizer, so pooled readers are not touched there.
            this.Dispose(false);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddDisposed(EventHandler handler) {
            // The combined delegate is stored only if the field still holds the value read; if
            // another thread changed it, CompareExchange returns the newer value and the loop
            // retries with it.
            EventHandler current = this.disposedHandler;
            EventHandler expected;
            do {
                expected = current;
                EventHandler combined = (EventHandler) Delegate.Combine(expected, handler);
                current = System.Threading.Interlocked.CompareExchange(ref this.disposedHandler, combined, expected);
            } while (current != (object) expected);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RemoveDisposed(EventHandler handler) {
            // Uses the same retry loop as AddDisposed, with Delegate.Remove; removing a handler
            // that is not subscribed leaves the chain unchanged.
            EventHandler current = this.disposedHandler;
            EventHandler expected;
            do {
                expected = current;
                EventHandler remaining = (EventHandler) Delegate.Remove(expected, handler);
                current = System.Threading.Interlocked.CompareExchange(ref this.disposedHandler, remaining, expected);
            } while (current != (object) expected);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsInitialized() {
            return this.initialized;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<short> GetFileIds() {
            if (this.disposed) {
                throw new ObjectDisposedException("PageService");
            }
            // Returns the field itself, so changes a caller makes are seen by the service.
            return this.fileIds;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FileRegion GetPageFile(PageAddress address) {
            if (this.disposed) {
                throw new ObjectDisposedException("PageService");
            }
            SortedList<int, PageRange> ranges;
            if (this.pageMap.TryGetValue(address.GetFileId(), out ranges)) {
                // A negative index means no run was found, and the method falls through to the
                // exception.
                int index = SearchHelpers.SortedSearch.FindLastIndexNotGreaterSelf(ranges.Keys, address.GetPageId());
                if (index >= 0) {
                    PageRange range = ranges.Values[index];
                    // Gives the byte offset of the page within its run: for a run starting at page
                    // 100 that is 65536 bytes long, page 103 gives 3 * 8192 = 24576 and is
                    // accepted, while page 108 gives 65536 and is rejected.
                    long bs = (address.GetPageId() - ranges.Keys[index]) * 8192L;
                    if (bs < range.size) {
                        range.Region.Offset += bs;
                        return range.Region;
                    }
                }
            }
            // Reached when the file id has no runs or the page lies past the end of the selected
            // run.
            throw new InvalidOperationException();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IEnumerable<PageAddress> EnumeratePageLocations() {
            foreach (KeyValuePair<short, SortedList<int, PageRange>> fileEntry in this.pageMap) {
                short fileId = fileEntry.Key;
                foreach (KeyValuePair<int, PageRange> rangeEntry in fileEntry.Value) {
                    // Integer division counts only whole 8192-byte pages, so a 20480-byte run
                    // yields two addresses.
                    for (int i = 0; i < rangeEntry.Value.size / 8192L; i++) {
                        yield return new PageAddress(fileId, rangeEntry.Key + i);
                    }
                }
            }
            yield break;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PageCache AcquireReader() {
            if (this.disposed) {
                throw new ObjectDisposedException("PageService");
            }
            // Holding the lock makes pop-or-create atomic, so two callers never get the same
            // pooled reader.
            object lockObject = this.syncRoot;
            System.Threading.Monitor.Enter(lockObject);
            try {
                if (this.readerPool.Count > 0) {
                    return this.readerPool.Pop();
                }
                return this.CreateReader();
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReleaseReader(PageCache reader) {
            if (this.disposed) {
                throw new ObjectDisposedException("PageService");
            }
            object lockObject = this.syncRoot;
            System.Threading.Monitor.Enter(lockObject);
            try {
                // A reader with caching turned off is cleared and not pooled.
                if (!reader.IsCacheEnabled()) {
                    reader.Clear();
                    return;
                }
                // When 20 readers are already pooled, the returned reader is not kept and is not
                // cleared.
                if (this.readerPool.Count < StackSize) {
                    this.readerPool.Push(reader);
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ClearReaderPool() {
            object lockObject = this.syncRoot;
            System.Threading.Monitor.Enter(lockObject);
            try {
                while (this.readerPool.Count > 0) {
                    this.readerPool.Pop().Clear();
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private PageCache CreateReader() {
            return new PageCache(this, this.connection.BackupSet);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int NextIndex(int index) {
            // Steps a ring index over the pool size: 5 gives 6, and 19 wraps to 0.
            if (index == StackSize - 1) {
                index = 0;
            } else {
                index++;
            }
            return index;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Dispose(bool disposing) {
            // The flag is set before the handlers run, so a handler that calls a guarded method
            // gets ObjectDisposedException.
            this.disposed = true;
            if (this.disposedHandler != null) {
                this.disposedHandler(this, EventArgs.Empty);
            }
            if (disposing) {
                this.ClearReaderPool();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose() {
            // Suppressing finalization first means the finalizer will not later run Dispose(false)
            // as well.
            GC.SuppressFinalize(this);
            this.Dispose(true);
        }

        internal struct PageRange {
            public FileRegion Region;
            public long size;
        }
    }
}
