/*
 * Opens one table from a backup by name and enumerates its rows. The constructor resolves
 * everything up front from the connection's metadata provider: the object id, the column list, and
 * the allocation units with their total row count. It also acquires a PageCache reader, which this
 * object owns. EnumerateRows walks each partition's slots through that cache and wraps them in
 * RowReader objects, so enumeration has to finish before Dispose releases the cache.
 */
using System;
using System.Collections.Generic;

using App.Partitions;
using PageCaching2;
using RowReading;
using Devart.SqlBackupReader;

using System.Runtime.CompilerServices;

namespace TableAccess {
    sealed class BackupTable : IDisposable {
        readonly string name;
        readonly List<ColumnMetadata.ColumnInfo> columns;
        readonly List<PartitionCollection> partitions;
        readonly SqlBackupMetadata.MetadataProvider metadataProvider;
        readonly PageCache pageCache;
        readonly int objectId;
        readonly int rowCount;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public BackupTable(string name, SqlBackupConnection connection) {
            this.name = name;
            metadataProvider = connection.GetMetadataProvider();
            pageCache = connection.PageService.AcquireReader();
            
            objectId = metadataProvider.GetObjectId(name);
            columns = metadataProvider.GetColumns(objectId);
            // rowCount is filled by the same call that returns the partitions, so IsEmpty and
            // RowCount reflect that metadata, not a count of rows actually read.
            partitions = metadataProvider.GetAllocationUnits(objectId, out rowCount);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        ~BackupTable() {
            Dispose(false);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public List<ColumnMetadata.ColumnInfo> GetColumns() {
            return columns;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string GetTableName() {
            return name;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsEmpty() {
            return rowCount == 0;
        }

        public int RowCount {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get { return rowCount; }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public IEnumerable<RowReader> EnumerateRows() {
            if (IsEmpty())
                yield break;
                
            foreach (var partition in partitions) {
                foreach (var slot in partition.EnumerateRows(pageCache)) {
                    var row = new RowReader(GetColumns(), partition, slot, pageCache);
                    if (row.IsLoaded)
                        yield return row;
                }
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void Dispose(bool disposing) {
            // The finalizer passes false, so the page cache is disposed only through an explicit
            // Dispose call.
            if (disposing)
                pageCache.Dispose();
        }

        #region IDisposable Members
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Dispose() {
            GC.SuppressFinalize(this);
            Dispose(true);
        }
        #endregion
    }
}
