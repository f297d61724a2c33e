using System;
using System.Runtime.InteropServices;

namespace PackedKeys
{
    /// <summary>
    /// The identity of a backup set, last part of its catalog descriptor: the set's and the database's ids, the
    /// type of backup (an ASCII letter: D database, I differential, L log, F file or filegroup) and the id of the
    /// server's collation, as the backup set keeps it (SqlBackupSet.Collation).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct PackedKeyTable
    {
        public readonly Guid BackupSetGuid;
        public readonly Guid DatabaseGuid;
        public readonly byte BackupTypeCode;
        public readonly int CollationId;

        public int GetCollationName() => CollationId;
    }
}
