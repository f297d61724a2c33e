/*
 * Turns the headers read from a list of backup files into SqlBackupSet objects, one for each
 * backup set identifier. ReadBackupSets reads every header and records which files mention each
 * identifier. It splits the headers that have a descriptor into database-type groups and groups of
 * every other type; AddHeader keeps each group sorted by multiplex index. BuildBackupSets runs
 * over the database groups first and then over the rest, so that differential sets can find their
 * parent among the first results. The combined list is ordered by Date.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.IO;
using Devart.SqlBackupReader;
using BackupHeaders;
using MtfReading;


namespace SqlBackupSetLoading
{
  internal static class BackupSetBuilder
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static SqlBackupSet[] ReadBackupSets(ICollection<string> fileNames, BackupSetAdded backupSetAdded, ErrorEventHandler errorHandler)
    {
      // Null or empty input gives null rather than an empty array, so callers must check for null.
      if (fileNames == null || fileNames.Count == 0) {
        return null;
      }
      Dictionary<Guid, List<BackupSetHeader>> backups = new Dictionary<Guid, List<BackupSetHeader>>();
      Dictionary<Guid, List<BackupSetHeader>> diffs = new Dictionary<Guid, List<BackupSetHeader>>();
      Dictionary<Guid, List<string>> filenames = new Dictionary<Guid, List<string>>();
      foreach (string backupFileName in fileNames) {
        foreach (BackupSetHeader d in FileStreamRegistry.ReadHeaders(backupFileName, errorHandler)) {
          List<string> flist = null;
          // A file name is added once per header read from it, so a file holding two headers of
          // one set is listed twice. Names are recorded even for headers without a descriptor.
          if (!filenames.TryGetValue(d.backupSetId, out flist)) {
            flist = new List<string>();
          }
          flist.Add(backupFileName);
          filenames[d.backupSetId] = flist;
          if (d.HasDescriptor()) {
            if (d.GetBackupType() == BackupType.Database) {
              AddHeader(backups, d);
            } else {
              AddHeader(diffs, d);
            }
          }
        }
      }
      // The order of these passes matters because the second pass looks up parents in the first
      // pass's results. Passing null as baseSets is harmless here: the backups groups hold only
      // Database-type headers, so the Differential branch never reaches Find.
      List<SqlBackupSet> resBackupSets = BuildBackupSets(backups, null, filenames, backupSetAdded);
      resBackupSets.AddRange(BuildBackupSets(diffs, resBackupSets, filenames, backupSetAdded));
      resBackupSets.Sort((b1, b2) => b1.Date.CompareTo(b2.Date));
      // The result is also null when none of the headers had a descriptor.
      if (resBackupSets.Count == 0) {
        return null;
      }
      return resBackupSets.ToArray();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static List<SqlBackupSet> BuildBackupSets(Dictionary<Guid, List<BackupSetHeader>> headerGroups, List<SqlBackupSet> baseSets, Dictionary<Guid, List<string>> fileNamesById, BackupSetAdded backupSetAdded)
    {
      List<SqlBackupSet> backupSets = new List<SqlBackupSet>();
      foreach (List<BackupSetHeader> backupBackupSets in headerGroups.Values) {
        SqlBackupSet backupSet = new SqlBackupSet();
        // Because AddHeader sorts each group, this is the header with the lowest multiplex index,
        // and it alone supplies the set's metadata.
        BackupSetHeader mainBackupBackupSet = backupBackupSets[0];
        backupSet.Name = mainBackupBackupSet.databaseName;
        backupSet.Date = mainBackupBackupSet.GetDescriptor().Extended.BodyHash.ToDateTime();
        backupSet.DatabaseName = mainBackupBackupSet.GetDescriptor().DatabaseName;
        backupSet.ServerName = mainBackupBackupSet.GetDescriptor().ServerName;
        backupSet.ID = mainBackupBackupSet.backupSetId;
        backupSet.BackupType = mainBackupBackupSet.GetBackupType();
        backupSet.IsCompressed = mainBackupBackupSet.hasChecksum;
        backupSet.CompatibilityLevel = mainBackupBackupSet.GetDescriptor().Extended.Code;
        uint sv = mainBackupBackupSet.GetDescriptor().Extended.Latency;
        // Example: sv = 0x0A3209C4 gives major 0x0A = 10, minor 0x32 = 50 and build 0x09C4 = 2500,
        // so the string is "10.50.2500".
        byte major = (byte)(sv / 0x1000000);
        byte minor = (byte)((sv & 0xFFFFFF) / 0x10000);
        uint build = sv & 0xFFFF;
        backupSet.ServerVersionString = string.Format("{0}.{1:D2}.{2:D4}", major, minor, build);
        switch (major) {
          case 8:
            backupSet.ServerVersion = SqlServerVersion.SqlServer2000;
            break;
          case 9:
            backupSet.ServerVersion = SqlServerVersion.SqlServer2005;
            break;
          case 10: // There are both 2008 and 2008 R2 which share common version number
            backupSet.ServerVersion = SqlServerVersion.SqlServer2008;
            break;
          case 11:
            backupSet.ServerVersion = SqlServerVersion.SqlServer2012;
            break;
          case 12:
            backupSet.ServerVersion = SqlServerVersion.SqlServer2014;
            break;
          case 13:
            backupSet.ServerVersion = SqlServerVersion.SqlServer2016;
            break;
          case 14:
            backupSet.ServerVersion = SqlServerVersion.SqlServerVNext;
            break;
          default:
            backupSet.ServerVersion = SqlServerVersion.Unknown;
            break;
        }
        backupSet.Collation = mainBackupBackupSet.GetDescriptor().Extended.Info.GetCollationName();
        bool isComplete = true;
        // A set is complete only if it has as many headers as the first header's multiplex count
        // and their indices run 1..n. Example: three headers with indices 1, 2, 4 fail at i = 2,
        // where 3 is expected.
        if (backupBackupSets[0].GetMultiplexCount() != backupBackupSets.Count) {
          // absent backup sets
          isComplete = false;
        }
        else {
          for (int i = 0; i < backupBackupSets.Count; i++) {
            if (backupBackupSets[i].GetMultiplexIndex() != i + 1) {
              // absent backup sets
              isComplete = false;
              break;
            }
          }
        }
        // Only the Differential type is linked to a parent; other non-database types in the second
        // pass get none. A missing or incomplete parent makes this set incomplete.
        if (mainBackupBackupSet.GetBackupType() == BackupType.Differential) {
          backupSet.DependencyID = mainBackupBackupSet.GetDescriptor().Extended.Identifier;
          SqlBackupSet dependent = baseSets.Find(bs => bs.ID == backupSet.DependencyID);
          if (dependent != null) {
            backupSet.SetParent(dependent);
            isComplete &= dependent.IsComplete;
          }
          else
            isComplete = false;
        }
        if (isComplete) {
          if (backupSet.GetParent() != null) {
            // The parent's file entries are copied first, so a differential set lists the base
            // entries ahead of its own.
            backupSet.GetFileEntries().AddRange(backupSet.GetParent().GetFileEntries());
          }
          foreach (BackupSetHeader ftv2 in backupBackupSets) {
            // Each header with a checkpoint overwrites the previous one, so the last such header
            // in index order wins.
            if (ftv2.GetCheckpoint().HasValue) {
              backupSet.SetHeader(ftv2.GetCheckpoint().Value);
            }
            backupSet.GetFileEntries().AddRange(ftv2.GetDataFiles());
            backupSet.GetMediaEntries().AddRange(ftv2.GetPageFiles());
            foreach (SchemaNames.ObjectNameInfo file in ftv2.GetFragments()) {
              short fileId = (short)file.Source.FileId;
              // Fragments are deduplicated by file id, and the first occurrence keeps its offset
              // and size. Example: a PageCount of 3 gives a Size of 24576.
              if (backupSet.GetBackupFiles().FindIndex(fileInfo => fileInfo.Tag == fileId) < 0) {
                PackedValues.PackedValue fileInfo;
                fileInfo.Tag = fileId;
                fileInfo.Offset = (long)file.Source.FileOffset;
                fileInfo.Size = ((long)file.Source.PageCount) * 8192L;
                backupSet.GetBackupFiles().Add(fileInfo);
              }
            }
          }
          // A set with all its pieces present but no checkpoint is still incomplete. Incomplete
          // sets skip entry collection but are still reported and returned.
          isComplete = backupSet.GetHeader().HasValue;
        }
        backupSet.IsComplete = isComplete;
        if (backupSetAdded != null) {
          // This lookup finds the key for every grouped identifier, because ReadBackupSets records
          // file names before grouping.
          backupSetAdded(fileNamesById[backupSet.ID], backupSet);
        }
        backupSets.Add(backupSet);
      }
      return backupSets;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void AddHeader(Dictionary<Guid, List<BackupSetHeader>> groups, BackupSetHeader header)
    {
      List<BackupSetHeader> list;
      if (!groups.TryGetValue(header.backupSetId, out list)) {
        list = new List<BackupSetHeader>(1);
        groups.Add(header.backupSetId, list);
      }
      // This is an insertion into a list sorted by multiplex index, and a duplicate index is
      // dropped so the first one kept wins. Example: inserting index 2 into [1, 3] breaks at i =
      // 1.
      int n = header.GetMultiplexIndex();
      int i = 0;
      for (; i < list.Count; i++) {
        int j = list[i].GetMultiplexIndex();
        if (n < j)
          break;
        else if (n == j) {
          return;
        }
      }
      list.Insert(i, header);
    }
  }
}
