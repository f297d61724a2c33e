/*
 * Collects the identity and contents of one backup set read from a backup stream. The constructor
 * takes the set's GUID and its database, server and endpoint names from a session header, reading
 * each name through the reader's offset-relative string lookup. It also creates empty lists for
 * data files, fragments and page files, which callers fill through the returned references. A
 * descriptor, a checkpoint record and multiplex information are attached later. The
 * descriptor-based getters fall back to Guid.Empty or Other until a descriptor is set, and
 * multiplex count and index stay at 1 unless a record passes the check in TrySetMultiplexInfo.
 */
using System;
using System.Collections.Generic;

using Devart.SqlBackupReader;
using SetEntries;
using BackupFiles;
using BackupStreams;
using GuidLayouts;
using SchemaNames;
using SessionRecords;
using UnicodeRecords;

namespace BackupHeaders {
    internal class BackupSetHeader {
        /// <summary>
        /// Taken from the session header and checked to be non-empty; GetBackupSetId reads the
        /// descriptor instead, so the two values come from different sources.
        /// </summary>
        public readonly Guid backupSetId;
        public readonly string databaseName;
        public readonly string serverName;
        public readonly string endpointName;
        public readonly bool hasChecksum;
        /// <summary>
        /// Written only by TrySetMultiplexInfo, so any stored record has a Major above 1.
        /// </summary>
        private GuidRecord multiplexInfo;
        private BackupDescriptor descriptor;
        /// <summary>
        /// Null until SetCheckpoint is called; the getter returns whatever was last set, including
        /// null.
        /// </summary>
        private Nullable<UnicodeRecord> checkpoint;
        /// <summary>
        /// The three lists are created in the constructor and never replaced, because their setters
        /// are private and only called there; the getters hand out the lists themselves, so entries
        /// are added in place.
        /// </summary>
        private List<BackupFileEntry> dataFiles;
        private List<ObjectNameInfo> fragments;
        private List<BackupFileEntry> pageFiles;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BackupSetHeader(SessionHeader header, BackupStreamReader reader, bool hasChecksum) {
            // A set without a session GUID is rejected as a structural error before any name is
            // read from the stream.
            this.backupSetId = header.SessionId;
            if (this.backupSetId == Guid.Empty) {
                throw new MtfStructureException(reader.stream);
            }
            // Names are resolved against the reader's current read offset, so that offset must
            // point at this header's block before construction; a field with zero length yields a
            // null name.
            this.databaseName = reader.ReadString(header.SessionName);
            this.serverName = reader.ReadString(header.UserName);
            this.endpointName = reader.ReadString(header.Endpoint);
            this.hasChecksum = hasChecksum;
            // The capacities only presize the lists, and all three start empty.
            this.SetDataFiles(new List<BackupFileEntry>(1));
            this.SetFragments(new List<ObjectNameInfo>(1));
            this.SetPageFiles(new List<BackupFileEntry>());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public Guid GetBackupSetId() {
            // Without a descriptor, this getter and GetDatabaseId return Guid.Empty and
            // GetBackupType returns Other.
            if (this.GetDescriptor() != null) {
                return this.GetDescriptor().Info.BackupSetGuid;
            }
            return Guid.Empty;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public Guid GetDatabaseId() {
            if (this.GetDescriptor() != null) {
                return this.GetDescriptor().Info.DatabaseGuid;
            }
            return Guid.Empty;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public Devart.SqlBackupReader.BackupType GetBackupType() {
            if (this.GetDescriptor() != null) {
                // Any code outside these four cases, such as 0, falls through to Other, as does a
                // missing descriptor.
                switch (this.GetDescriptor().Info.BackupTypeCode) {
                    case 76:
                        return Devart.SqlBackupReader.BackupType.TransactionLog;
                    case 68:
                        return Devart.SqlBackupReader.BackupType.Full;
                    case 70:
                        return Devart.SqlBackupReader.BackupType.Filegroup;
                    case 73:
                        return Devart.SqlBackupReader.BackupType.Differential;
                }
            }
            return Devart.SqlBackupReader.BackupType.Other;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool HasDescriptor() {
            // True once SetDescriptor has stored a non-null value; storing null later makes the
            // descriptor-based getters fall back again.
            return this.GetDescriptor() != null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public BackupDescriptor GetDescriptor() {
            return this.descriptor;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetDescriptor(BackupDescriptor value) {
            this.descriptor = value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public Nullable<UnicodeRecord> GetCheckpoint() {
            return this.checkpoint;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public void SetCheckpoint(Nullable<UnicodeRecord> value) {
            this.checkpoint = value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public List<BackupFileEntry> GetDataFiles() {
            return this.dataFiles;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        private void SetDataFiles(List<BackupFileEntry> value) {
            this.dataFiles = value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public List<ObjectNameInfo> GetFragments() {
            return this.fragments;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        private void SetFragments(List<ObjectNameInfo> value) {
            this.fragments = value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public List<BackupFileEntry> GetPageFiles() {
            return this.pageFiles;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        private void SetPageFiles(List<BackupFileEntry> value) {
            this.pageFiles = value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public int GetMultiplexCount() {
            // A Major of 1 or less means a single stream, so both count and index report 1; for an
            // accepted record with Major 3 and Minor 2, this returns 3 and GetMultiplexIndex
            // returns 2.
            if (this.multiplexInfo.Major > 1) {
                return this.multiplexInfo.Major;
            }
            return 1;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public int GetMultiplexIndex() {
            // The index is taken from Minor without any check against the count.
            if (this.multiplexInfo.Major > 1) {
                return this.multiplexInfo.Minor;
            }
            return 1;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void TrySetMultiplexInfo(GuidRecord info) {
            // Both conditions must hold; a record that fails either one is ignored, and any
            // earlier accepted record is kept.
            if (info.Major > 1 && info.Revision == 4026532013u) {
                this.multiplexInfo = info;
            }
        }
    }
}
