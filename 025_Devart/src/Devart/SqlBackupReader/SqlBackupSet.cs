/*
 * Holds the descriptive fields of one backup set together with the collections that
 * assembly-internal code fills: file entries, media entries, packed values, a record index, an
 * optional header record and an optional parent set. Outside callers can only read, because every
 * setter and collection accessor is internal. The accessors return the stored lists themselves, so
 * anything added through them changes this set. IsEncrypted and GetFiles are the only members that
 * work out a value rather than returning a field.
 */
namespace Devart.SqlBackupReader
{
    using RecordBuckets;
    using Indexing;
    using BackupFiles;
    using PackedValues;
    using UnicodeRecords;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public sealed class SqlBackupSet
    {
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => name;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set => name = value;
        }

        public bool IsCompressed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isCompressed;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set => isCompressed = value;
        }

        public bool IsComplete
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isComplete;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set => isComplete = value;
        }

        public DateTime Date
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => date;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set => date = value;
        }

        public string DatabaseName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => databaseName;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set => databaseName = value;
        }

        public string ServerName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => serverName;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set => serverName = value;
        }

        public SqlServerVersion ServerVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => serverVersion;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set => serverVersion = value;
        }

        public string ServerVersionString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => serverVersionString;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set => serverVersionString = value;
        }

        public Guid ID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => id;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set => id = value;
        }

        public BackupType BackupType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => backupType;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set => backupType = value;
        }

        public Guid DependencyID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => dependencyId;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set => dependencyId = value;
        }

        public int Collation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => collation;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set => collation = value;
        }

        public int CompatibilityLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => compatibilityLevel;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set => compatibilityLevel = value;
        }

        /// <summary>
        /// Tests bit 0x100 of the header's Tint field, so Tint 0x0101 gives true and 0x0001 gives
        /// false. With no header set, the pattern does not match and the result is false.
        /// </summary>
        public bool IsEncrypted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => GetHeader() is { Tint: var x } && (x & 0x100) != 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal UnicodeRecord? GetHeader() => header;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetHeader(UnicodeRecord? value) => header = value;

        /// <summary>
        /// Builds a new list of file names in first-seen order and drops repeats, so entries named
        /// A, B, A give [A, B]. A null name is kept once, like any other value. Each Contains scans
        /// the list, so the cost grows with the square of the number of distinct names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetFiles()
        {
            List<string> c = new List<string>();
            foreach (BackupFileEntry x in fileEntries)
            {
                if (!c.Contains(x.FileName))
                {
                    c.Add(x.FileName);
                }
            }
            return c;
        }

        /// <summary>
        /// Returns the stored list, not a copy, so entries added through it also show up in
        /// GetFiles.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal List<BackupFileEntry> GetFileEntries() => fileEntries;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal List<PackedValue> GetBackupFiles() => backupFiles;

        /// <summary>
        /// Stays null until SetParent assigns a parent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal SqlBackupSet GetParent() => parent;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetParent(SqlBackupSet value) => parent = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal List<BackupFileEntry> GetMediaEntries() => mediaEntries;

        /// <summary>
        /// The index is created along with the set and is never replaced here, so callers can add
        /// records to it directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal RecordIndex GetRecords() => records;

        private string name;
        private bool isCompressed;
        private bool isComplete;
        private DateTime date;
        private string databaseName;
        private string serverName;
        private SqlServerVersion serverVersion;
        private string serverVersionString;
        private Guid id;
        private BackupType backupType;
        private Guid dependencyId;
        private int collation;
        private int compatibilityLevel;
        /// <summary>
        /// Several entries can share a file name, and GetFiles collapses them.
        /// </summary>
        private List<BackupFileEntry> fileEntries = new List<BackupFileEntry>();
        private List<PackedValue> backupFiles = new List<PackedValue>();
        private List<BackupFileEntry> mediaEntries = new List<BackupFileEntry>();
        private RecordIndex records = new RecordIndex();
        /// <summary>
        /// Null until SetHeader is called, and IsEncrypted depends on it.
        /// </summary>
        private UnicodeRecord? header;
        private SqlBackupSet parent;
    }
}
