/*
 * Reads 8192-byte pages from backup files and keeps up to 1024 of them in memory, ordered by last
 * use. GetPage serves a hit from the collection, or asks the page service for the file region of
 * the address and reads it. Streams are opened once per file name and kept until Clear, which also
 * runs when the service raises its disposed event. OpenRowset passes record lookups to the backup
 * set.
 */
namespace PageCaching2 {
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Runtime.CompilerServices;
    using BackupFileAccess;
    using RecordBuckets;
    using Devart.SqlBackupReader;
    using PageCaching;
    using FileRegions;
    using System;
    using PageAddresses;
    using DataPages;

    internal class PageCache : IDisposable {
        private readonly Dictionary<string, Stream> streams;
        private PageService pageService;
        private SqlBackupSet backupSet;
        private bool cacheEnabled;
        private readonly CachedPageCollection pages = new CachedPageCollection();
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PageCache(PageService service, SqlBackupSet set) {
            pageService = service;
            backupSet = set;
            service.AddDisposed(OnServiceDisposed);
            cacheEnabled = true;
            streams = new Dictionary<string, Stream>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsCacheEnabled() => cacheEnabled;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataPage GetPage(PageAddress address) {
            DataPage page = null;
            if (pages.Contains(address)) {
                page = pages[address];
                // Removing and re-adding moves the hit to the end of the collection, so index 0
                // always holds the least recently used page.
                pages.Remove(address);
                pages.Add(page);
            } else {
                page = ReadPage(pageService.GetPageFile(address));
            }
            return page;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear() {
            pageService = null;
            backupSet = null;
            // Disposes each opened stream before forgetting it; the service, the backup set and
            // all cached pages are released as well.
            foreach (Stream stream in streams.Values) {
                stream.Dispose();
            }
            streams.Clear();
            pages.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Stream GetStream(string fileName) {
            Stream stream;
            if (!streams.TryGetValue(fileName, out stream)) {
                stream = new BackupFileStream(fileName);
                streams.Add(fileName, stream);
            }
            return stream;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RecordBucket OpenRowset(Guid firstId, Guid secondId, GuidTypes.GuidValue value) => backupSet.GetRecords().FindRecords(firstId, secondId, value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataPage ReadPage(FileRegion region) {
            Stream stream = GetStream(region.FileName);
            byte[] buffer = new byte[8192];
            // Throws IOException if the seek does not land on the region's offset or a single Read
            // returns fewer than 8192 bytes.
            if (stream.Seek(region.Offset, SeekOrigin.Begin) != region.Offset || stream.Read(buffer, 0, 8192) != 8192){
                throw new IOException("Cannot read the file");
            }
            DataPage page = new DataPage(buffer);
            // Pages read before the service is initialized, pages with a null address and
            // addresses already cached are returned but not stored.
            if (pageService.IsInitialized()) {
                if (!page.Address().IsNull() && !pages.Contains(page.Address())) {
                    // At 1024 entries the page at index 0, the least recently used, is evicted
                    // first, so the cache never exceeds 1024.
                    if (pages.Count == 1024) {
                        pages.RemoveAt(0);
                    }
                    pages.Add(page);
                }
            }
            return page;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnServiceDisposed(object sender, EventArgs e) => Clear();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Dispose(bool disposing) {
            // Clear runs only when disposing is false; the public Dispose passes true, so it only
            // hands this reader back to the service.
            if (!disposing) {
                Clear();
            }
            if (pageService != null) {
                pageService.ReleaseReader(this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() => Dispose(true);

        private class CachedPageCollection : KeyedCollection<PageAddress, DataPage> {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public CachedPageCollection() { }

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected override PageAddress GetKeyForItem(DataPage page) => page.Address();
        }
    }
}
