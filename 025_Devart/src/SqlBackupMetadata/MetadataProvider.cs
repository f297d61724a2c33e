/*
 * Loads the system catalog of a SQL Server backup into a SQLite metadata connection, then answers
 * object-id, column and allocation-unit lookups from it. Initialize checks the server version and
 * prepares five parameterized commands. It then runs a version-specific load inside one
 * transaction: hard-coded layouts for the base catalog tables go into two caches, those tables are
 * read through them, and SQL scripts build the remaining tables and views. Later lookups lock the
 * command they use, fill its single parameter and execute it, while catalog tables registered
 * during the load are answered from the caches. DisposeCommands, reached from Dispose or the
 * finalizer, releases the commands and empties both caches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Text;
using App.CodePages;
using App.Partitions;
using BackupFiles;
using BackupStreams;
using DataPages;
using Devart.Data.SQLite;
using Devart.SqlBackupReader;
using ColumnMetadata;

using PackedValues;
using PageAddresses;
using PageCaching;
using PageCaching2;
using PageLocators;
using Resources.Scripts;
using UnicodeRecords;
using ValueConverters;


namespace SqlBackupMetadata
{
  internal sealed partial class MetadataProvider : IDisposable
  {
    /// <summary>
    /// Supplies the backup set, page service, converter registry and the SQLite metadata connection
    /// that every command here runs on.
    /// </summary>
    private readonly SqlBackupConnection _connection;

    /// <summary>
    /// These five commands are created in Initialize and set back to null by DisposeCommands. Each
    /// public lookup throws InvalidOperationException while its command is null. Each command is
    /// locked from parameter assignment through execution, because its single parameter object is
    /// shared between callers.
    /// </summary>
    private SQLiteCommand _getFileIdCommand;
    private SQLiteCommand _getFileGroupsCommand;
    private SQLiteCommand _getTableSchemaCommand;
    private SQLiteCommand _getPartitionStubCommand;
    private SQLiteCommand _getUserTypeCommand;

    /// <summary>
    /// Set by LoadFileStreams before it reads anything and cleared only by ResetFileStreams, so
    /// repeated loads are skipped.
    /// </summary>
    private bool _fileStreamsLoaded;

    /// <summary>
    /// Column lists keyed by object id. Only OverrideDictionary fills it, with hard-coded catalog
    /// layouts; GetColumns reads it and DisposeCommands empties it. The cache itself is read and
    /// written without a lock.
    /// </summary>
    private readonly Dictionary<int, List<ColumnInfo>> _orderedColumnsCache = new Dictionary<int, List<ColumnInfo>>();
    /// <summary>
    /// Allocation units and row counts keyed by object id, filled alongside _orderedColumnsCache
    /// and consulted first by GetAllocationUnits. Entries built from probed pages carry a row count
    /// of -1.
    /// </summary>
    private readonly Dictionary<int, AllocationUnitCacheEntry> _partitionStubCache = new Dictionary<int, AllocationUnitCacheEntry>();

    #region Prepared Catalog Statements
    /// <summary>
    /// Column layout used for sysallocunits in 2005 loads. Constructor arguments are, in order:
    /// name, user type, length, status, column id, precision, scale, collation id, offset, null bit
    /// and bit position. Offsets advance by each length: auid at 4 with length 8 puts type at 12,
    /// and type's length 1 puts ownerid at 13.
    /// </summary>
    private List<SystemTableColumn> allocationUnitStatements = new List<SystemTableColumn>()
    {
      new SystemTableColumn("auid", 127, 8, 1, 1, 19, 0, 0, 4, 1, 0),
      new SystemTableColumn("type", 48, 1, 1, 2, 3, 0, 0, 12, 2, 0),
      new SystemTableColumn("ownerid", 127, 8, 1, 3, 19, 0, 0, 13, 3, 0),
      new SystemTableColumn("status", 56, 4, 1, 4, 10, 0, 0, 21, 4, 0),
      new SystemTableColumn("fgid", 52, 2, 1, 5, 5, 0, 0, 25, 5, 0),
      new SystemTableColumn("pgfirst", 173, 6, 3, 6, 0, 0, 0, 27, 6, 0),
      new SystemTableColumn("pgroot", 173, 6, 3, 7, 0, 0, 0, 33, 7, 0),
      new SystemTableColumn("pgfirstiam", 173, 6, 3, 8, 0, 0, 0, 39, 8, 0),
      new SystemTableColumn("pcused", 127, 8, 1, 9, 19, 0, 0, 45, 9, 0),
      new SystemTableColumn("pcdata", 127, 8, 1, 10, 19, 0, 0, 53, 10, 0),
      new SystemTableColumn("pcreserved", 127, 8, 1, 11, 19, 0, 0, 61, 11, 0),
    };

    /// <summary>
    /// Layout for sysallocunits in 2008 loads: the eleven 2005 entries plus dbfragid at offset 69,
    /// which is pcreserved's offset 61 plus its length 8.
    /// </summary>
    private List<SystemTableColumn> allocationUnitStatements2008 = new List<SystemTableColumn>()
    {
      new SystemTableColumn("auid", 127, 8, 1, 1, 19, 0, 0, 4, 1, 0),
      new SystemTableColumn("type", 48, 1, 1, 2, 3, 0, 0, 12, 2, 0),
      new SystemTableColumn("ownerid", 127, 8, 1, 3, 19, 0, 0, 13, 3, 0),
      new SystemTableColumn("status", 56, 4, 1, 4, 10, 0, 0, 21, 4, 0),
      new SystemTableColumn("fgid", 52, 2, 1, 5, 5, 0, 0, 25, 5, 0),
      new SystemTableColumn("pgfirst", 173, 6, 3, 6, 0, 0, 0, 27, 6, 0),
      new SystemTableColumn("pgroot", 173, 6, 3, 7, 0, 0, 0, 33, 7, 0),
      new SystemTableColumn("pgfirstiam", 173, 6, 3, 8, 0, 0, 0, 39, 8, 0),
      new SystemTableColumn("pcused", 127, 8, 1, 9, 19, 0, 0, 45, 9, 0),
      new SystemTableColumn("pcdata", 127, 8, 1, 10, 19, 0, 0, 53, 10, 0),
      new SystemTableColumn("pcreserved", 127, 8, 1, 11, 19, 0, 0, 61, 11, 0),
      new SystemTableColumn("dbfragid", 56, 4, 1, 12, 10, 0, 0, 69, 12, 0),
    };

    /// <summary>
    /// Layout for sysallocunits used for 2012 and later; its entries match the 2005 list, without
    /// dbfragid.
    /// </summary>
    private List<SystemTableColumn> allocationUnitStatements2012 = new List<SystemTableColumn>()
    {
      new SystemTableColumn("auid", 127, 8, 1, 1, 19, 0, 0, 4, 1, 0),
      new SystemTableColumn("type", 48, 1, 1, 2, 3, 0, 0, 12, 2, 0),
      new SystemTableColumn("ownerid", 127, 8, 1, 3, 19, 0, 0, 13, 3, 0),
      new SystemTableColumn("status", 56, 4, 1, 4, 10, 0, 0, 21, 4, 0),
      new SystemTableColumn("fgid", 52, 2, 1, 5, 5, 0, 0, 25, 5, 0),
      new SystemTableColumn("pgfirst", 173, 6, 3, 6, 0, 0, 0, 27, 6, 0),
      new SystemTableColumn("pgroot", 173, 6, 3, 7, 0, 0, 0, 33, 7, 0),
      new SystemTableColumn("pgfirstiam", 173, 6, 3, 8, 0, 0, 0, 39, 8, 0),
      new SystemTableColumn("pcused", 127, 8, 1, 9, 19, 0, 0, 45, 9, 0),
      new SystemTableColumn("pcdata", 127, 8, 1, 10, 19, 0, 0, 53, 10, 0),
      new SystemTableColumn("pcreserved", 127, 8, 1, 11, 19, 0, 0, 61, 11, 0),
    };

    /// <summary>
    /// Layout for syscolpars, shared by every supported version. The name and idtval entries have
    /// status 2 and offsets -1 and -2, counting in column order. The status 1 entries step forward
    /// by each preceding length and skip name: xtype sits at colid's 10 plus 4.
    /// </summary>
    private List<SystemTableColumn> syscolparsStatements = new List<SystemTableColumn>()
    {
      new SystemTableColumn("id", 56, 4, 1, 1, 10, 0, 0, 4, 1, 0),
      new SystemTableColumn("number", 52, 2, 1, 2, 5, 0, 0, 8, 2, 0),
      new SystemTableColumn("colid", 56, 4, 1, 3, 10, 0, 0, 10, 3, 0),
      new SystemTableColumn("name", 256, 256, 2, 4, 0, 0, 53269, -1, 4, 0),
      new SystemTableColumn("xtype", 48, 1, 1, 5, 3, 0, 0, 14, 5, 0),
      new SystemTableColumn("utype", 56, 4, 1, 6, 10, 0, 0, 15, 6, 0),
      new SystemTableColumn("length", 52, 2, 1, 7, 5, 0, 0, 19, 7, 0),
      new SystemTableColumn("prec", 48, 1, 1, 8, 3, 0, 0, 21, 8, 0),
      new SystemTableColumn("scale", 48, 1, 1, 9, 3, 0, 0, 22, 9, 0),
      new SystemTableColumn("collationid", 56, 4, 1, 10, 10, 0, 0, 23, 10, 0),
      new SystemTableColumn("status", 56, 4, 1, 11, 10, 0, 0, 27, 11, 0),
      new SystemTableColumn("maxinrow", 52, 2, 1, 12, 5, 0, 0, 31, 12, 0),
      new SystemTableColumn("xmlns", 56, 4, 1, 13, 10, 0, 0, 33, 13, 0),
      new SystemTableColumn("dflt", 56, 4, 1, 14, 10, 0, 0, 37, 14, 0),
      new SystemTableColumn("chk", 56, 4, 1, 15, 10, 0, 0, 41, 15, 0),
      new SystemTableColumn("idtval", 165, 64, 2, 16, 0, 0, 0, -2, 16, 0),
    };

    /// <summary>
    /// Layout for syshobtcolumns, used only by the 2005 load, where column positions come from
    /// joining this table with sysrowsetcolumns.
    /// </summary>
    private List<SystemTableColumn> hobtcolumnsStatements = new List<SystemTableColumn>()
    {
      new SystemTableColumn("hobtid", 127, 8, 1, 1, 19, 0, 0, 4, 1, 0),
      new SystemTableColumn("hobtcolumnid", 56, 4, 1, 2, 10, 0, 0, 12, 2, 0),
      new SystemTableColumn("status", 56, 4, 1, 3, 10, 0, 0, 16, 3, 0),
      new SystemTableColumn("ordkey", 52, 2, 1, 4, 5, 0, 0, 20, 4, 0),
      new SystemTableColumn("xtype", 48, 1, 1, 5, 3, 0, 0, 22, 5, 0),
      new SystemTableColumn("length", 52, 2, 1, 6, 5, 0, 0, 23, 6, 0),
      new SystemTableColumn("prec", 48, 1, 1, 7, 3, 0, 0, 25, 7, 0),
      new SystemTableColumn("scale", 48, 1, 1, 8, 3, 0, 0, 26, 8, 0),
      new SystemTableColumn("collationid", 56, 4, 1, 9, 10, 0, 0, 27, 9, 0),
      new SystemTableColumn("offsetleaf", 52, 2, 1, 10, 5, 0, 0, 31, 10, 0),
      new SystemTableColumn("offsetint", 52, 2, 1, 11, 5, 0, 0, 33, 11, 0),
      new SystemTableColumn("bitposleaf", 48, 1, 1, 12, 3, 0, 0, 35, 12, 0),
      new SystemTableColumn("bitposint", 48, 1, 1, 13, 3, 0, 0, 36, 13, 0),
      new SystemTableColumn("nullbitleaf", 52, 2, 1, 14, 5, 0, 0, 37, 14, 0),
      new SystemTableColumn("nullbitint", 52, 2, 1, 15, 5, 0, 0, 39, 15, 0),
    };

    /// <summary>
    /// Layout for sysrowsetcolumns, used only by the 2005 load.
    /// </summary>
    private List<SystemTableColumn> rowsetcolumnsStatements = new List<SystemTableColumn>()
    {
      new SystemTableColumn("rowsetid", 127, 8, 1, 1, 19, 0, 0, 4, 1, 0),
      new SystemTableColumn("rowsetcolid", 56, 4, 1, 2, 10, 0, 0, 12, 2, 0),
      new SystemTableColumn("hobtcolid", 56, 4, 1, 3, 10, 0, 0, 16, 3, 0),
      new SystemTableColumn("status", 56, 4, 1, 4, 10, 0, 0, 20, 4, 0),
      new SystemTableColumn("rcmodified", 127, 8, 1, 5, 19, 0, 0, 24, 5, 0),
      new SystemTableColumn("maxinrowlen", 52, 2, 1, 6, 5, 0, 0, 32, 6, 0),
    };

    /// <summary>
    /// Layout for sysrowsets in 2005 loads: eight entries with status 1, ending with rcrows at
    /// offset 31.
    /// </summary>
    private readonly List<SystemTableColumn> rowsetStatements = new List<SystemTableColumn>()
    {
      new SystemTableColumn("rowsetid", 127, 8, 1, 1, 19, 0, 0, 4, 1, 0),
      new SystemTableColumn("ownertype", 48, 1, 1, 2, 3, 0, 0, 12, 2, 0),
      new SystemTableColumn("idmajor", 56, 4, 1, 3, 10, 0, 0, 13, 3, 0),
      new SystemTableColumn("idminor", 56, 4, 1, 4, 10, 0, 0, 17, 4, 0),
      new SystemTableColumn("numpart", 56, 4, 1, 5, 10, 0, 0, 21, 5, 0),
      new SystemTableColumn("status", 56, 4, 1, 6, 10, 0, 0, 25, 6, 0),
      new SystemTableColumn("fgidfs", 52, 2, 1, 7, 5, 0, 0, 29, 7, 0),
      new SystemTableColumn("rcrows", 127, 8, 1, 8, 19, 0, 0, 31, 8, 0),
    };
    /// <summary>
    /// Layout for sysrowsets in 2008 loads: the 2005 entries plus ten more. Two of them have status
    /// 2 and negative offsets, and the last is dbfragid at 53, which follows minint at 51 with
    /// length 2.
    /// </summary>
    private readonly List<SystemTableColumn> rowsetStatements2008 = new List<SystemTableColumn>()
    {
      new SystemTableColumn("rowsetid", 127, 8, 1, 1, 19, 0, 0, 4, 1, 0),
      new SystemTableColumn("ownertype", 48, 1, 1, 2, 3, 0, 0, 12, 2, 0),
      new SystemTableColumn("idmajor", 56, 4, 1, 3, 10, 0, 0, 13, 3, 0),
      new SystemTableColumn("idminor", 56, 4, 1, 4, 10, 0, 0, 17, 4, 0),
      new SystemTableColumn("numpart", 56, 4, 1, 5, 10, 0, 0, 21, 5, 0),
      new SystemTableColumn("status", 56, 4, 1, 6, 10, 0, 0, 25, 6, 0),
      new SystemTableColumn("fgidfs", 52, 2, 1, 7, 5, 0, 0, 29, 7, 0),
      new SystemTableColumn("rcrows", 127, 8, 1, 8, 19, 0, 0, 31, 8, 0),
      new SystemTableColumn("cmprlevel", 48, 1, 1, 9, 3, 0, 0, 39, 9, 0),
      new SystemTableColumn("fillfact", 48, 1, 1, 10, 3, 0, 0, 40, 10, 0),
      new SystemTableColumn("maxnullbit", 52, 2, 1, 11, 5, 0, 0, 41, 11, 0),
      new SystemTableColumn("maxleaf", 56, 4, 1, 12, 10, 0, 0, 43, 12, 0),
      new SystemTableColumn("maxint", 52, 2, 1, 13, 5, 0, 0, 47, 13, 0),
      new SystemTableColumn("minleaf", 52, 2, 1, 14, 5, 0, 0, 49, 14, 0),
      new SystemTableColumn("minint", 52, 2, 1, 15, 5, 0, 0, 51, 15, 0),
      new SystemTableColumn("rsguid", 165, 16, 2, 16, 0, 0, 0, -1, 16, 0),
      new SystemTableColumn("lockres", 165, 8, 2, 17, 0, 0, 0, -2, 17, 0),
      new SystemTableColumn("dbfragid", 56, 4, 1, 18, 10, 0, 0, 53, 18, 0),
    };
    /// <summary>
    /// Layout for sysrowsets used for 2012 and later. It differs from the 2008 list only in its
    /// last entry, scope_id, which has status 0 where dbfragid has status 1.
    /// </summary>
    private readonly List<SystemTableColumn> rowsetStatements2012 = new List<SystemTableColumn>()
    {
      new SystemTableColumn("rowsetid", 127, 8, 1, 1, 19, 0, 0, 4, 1, 0),
      new SystemTableColumn("ownertype", 48, 1, 1, 2, 3, 0, 0, 12, 2, 0),
      new SystemTableColumn("idmajor", 56, 4, 1, 3, 10, 0, 0, 13, 3, 0),
      new SystemTableColumn("idminor", 56, 4, 1, 4, 10, 0, 0, 17, 4, 0),
      new SystemTableColumn("numpart", 56, 4, 1, 5, 10, 0, 0, 21, 5, 0),
      new SystemTableColumn("status", 56, 4, 1, 6, 10, 0, 0, 25, 6, 0),
      new SystemTableColumn("fgidfs", 52, 2, 1, 7, 5, 0, 0, 29, 7, 0),
      new SystemTableColumn("rcrows", 127, 8, 1, 8, 19, 0, 0, 31, 8, 0),
      new SystemTableColumn("cmprlevel", 48, 1, 1, 9, 3, 0, 0, 39, 9, 0),
      new SystemTableColumn("fillfact", 48, 1, 1, 10, 3, 0, 0, 40, 10, 0),
      new SystemTableColumn("maxnullbit", 52, 2, 1, 11, 5, 0, 0, 41, 11, 0),
      new SystemTableColumn("maxleaf", 56, 4, 1, 12, 10, 0, 0, 43, 12, 0),
      new SystemTableColumn("maxint", 52, 2, 1, 13, 5, 0, 0, 47, 13, 0),
      new SystemTableColumn("minleaf", 52, 2, 1, 14, 5, 0, 0, 49, 14, 0),
      new SystemTableColumn("minint", 52, 2, 1, 15, 5, 0, 0, 51, 15, 0),
      new SystemTableColumn("rsguid", 165, 16, 2, 16, 0, 0, 0, -1, 16, 0),
      new SystemTableColumn("lockres", 165, 8, 2, 17, 0, 0, 0, -2, 17, 0),
      new SystemTableColumn("scope_id", 56, 4, 0, 18, 10, 0, 0, 53, 18, 0),
    };

    /// <summary>
    /// Layout for sysrscols in 2008 loads, ending with dbfragid at offset 54, which follows bitpos
    /// at 52 with length 2.
    /// </summary>
    private readonly List<SystemTableColumn> rscolStatements = new List<SystemTableColumn>()
    {
      new SystemTableColumn("rsid", 127, 8, 1, 1, 19, 0, 0, 4, 1, 0),
      new SystemTableColumn("rscolid", 56, 4, 1, 2, 10, 0, 0, 12, 2, 0),
      new SystemTableColumn("hbcolid", 56, 4, 1, 3, 10, 0, 0, 16, 3, 0),
      new SystemTableColumn("rcmodified", 127, 8, 1, 4, 19, 0, 0, 20, 4, 0),
      new SystemTableColumn("ti", 56, 4, 1, 5, 10, 0, 0, 28, 5, 0),
      new SystemTableColumn("cid", 56, 4, 1, 6, 10, 0, 0, 32, 6, 0),
      new SystemTableColumn("ordkey", 52, 2, 1, 7, 5, 0, 0, 36, 7, 0),
      new SystemTableColumn("maxinrowlen", 52, 2, 1, 8, 5, 0, 0, 38, 8, 0),
      new SystemTableColumn("status", 56, 4, 1, 9, 10, 0, 0, 40, 9, 0),
      new SystemTableColumn("offset", 56, 4, 1, 10, 10, 0, 0, 44, 10, 0),
      new SystemTableColumn("nullbit", 56, 4, 1, 11, 10, 0, 0, 48, 11, 0),
      new SystemTableColumn("bitpos", 52, 2, 1, 12, 5, 0, 0, 52, 12, 0),
      new SystemTableColumn("colguid", 165, 16, 2, 13, 0, 0, 0, -1, 13, 0),
      new SystemTableColumn("dbfragid", 56, 4, 1, 14, 10, 0, 0, 54, 14, 0),
    };
    /// <summary>
    /// Layout for sysrscols used for 2012 and later: the 2008 list without dbfragid.
    /// </summary>
    private readonly List<SystemTableColumn> rscolStatements2012 = new List<SystemTableColumn>()
    {
      new SystemTableColumn("rsid", 127, 8, 1, 1, 19, 0, 0, 4, 1, 0),
      new SystemTableColumn("rscolid", 56, 4, 1, 2, 10, 0, 0, 12, 2, 0),
      new SystemTableColumn("hbcolid", 56, 4, 1, 3, 10, 0, 0, 16, 3, 0),
      new SystemTableColumn("rcmodified", 127, 8, 1, 4, 19, 0, 0, 20, 4, 0),
      new SystemTableColumn("ti", 56, 4, 1, 5, 10, 0, 0, 28, 5, 0),
      new SystemTableColumn("cid", 56, 4, 1, 6, 10, 0, 0, 32, 6, 0),
      new SystemTableColumn("ordkey", 52, 2, 1, 7, 5, 0, 0, 36, 7, 0),
      new SystemTableColumn("maxinrowlen", 52, 2, 1, 8, 5, 0, 0, 38, 8, 0),
      new SystemTableColumn("status", 56, 4, 1, 9, 10, 0, 0, 40, 9, 0),
      new SystemTableColumn("offset", 56, 4, 1, 10, 10, 0, 0, 44, 10, 0),
      new SystemTableColumn("nullbit", 56, 4, 1, 11, 10, 0, 0, 48, 11, 0),
      new SystemTableColumn("bitpos", 52, 2, 1, 12, 5, 0, 0, 52, 12, 0),
      new SystemTableColumn("colguid", 165, 16, 2, 13, 0, 0, 0, -1, 13, 0),
    };

    /// <summary>
    /// Catalog tables located by probing in QueryAUColors during the 2005 load. Each value is used
    /// there as a page number in the first database file, and these keys are also the tables passed
    /// to OverrideDictionary with a checker.
    /// </summary>
    private static readonly Dictionary<string, int> catalogViewCheckList =
      new Dictionary<string, int>
      {
        {"sysallocunits", 20},
        {"sysrowsets", 17},
      };

    /// <summary>
    /// Probe page numbers for the 2008 load, used in the same way.
    /// </summary>
    private static readonly Dictionary<string, int> catalogViewCheckList2008 =
      new Dictionary<string, int>
      {
        {"sysallocunits", 16},
        {"sysrowsets", 18},
      };

    /// <summary>
    /// Probe page numbers for the 2012, 2014, 2016 and vNext loads; the values match the 2008 list.
    /// </summary>
    private static readonly Dictionary<string, int> catalogViewCheckList2012 =
      new Dictionary<string, int>
      {
        {"sysallocunits", 16},
        {"sysrowsets", 18},
      };

    /// <summary>
    /// Catalog tables overridden in the second pass of the 2005 load. Their allocation units come
    /// from QueryFileGroups rather than from probed pages.
    /// </summary>
    private static readonly List<string> extraCatalogViewList2005 =
      new List<string>
      {
        "syscolpars", "sysrowsetcolumns", "syshobtcolumns",
      };

    /// <summary>
    /// Second-pass tables for the 2008 load.
    /// </summary>
    private static readonly List<string> extraCatalogViewList =
      new List<string>
      {
        "syscolpars", "sysrscols",
      };

    /// <summary>
    /// Second-pass tables for 2012 and later; same names as the 2008 list.
    /// </summary>
    private static readonly List<string> extraCatalogViewList2012 =
      new List<string>
      {
        "syscolpars", "sysrscols",
      };

    /// <summary>
    /// Table names passed to EraseDictionary near the end of the 2005 load, each prefixed with sys.
    /// </summary>
    private static readonly string[] extraScripts2005 =
      {
        "sysschobjs",
        "syssingleobjrefs",
        "sysidxstats",
        "sysowners",
        "sysclsobjs",
        "sysguidrefs",
        "sysiscols",
        "sysobjvalues",
        "sysscalartypes",
        "sysnsobjs",
        "sysmultiobjrefs",
        "syscerts",
        "sysasymkeys",
        "sysbinsubobjs",
        "sysqnames",
        "sysxmlcomponent",
        "sysxmlfacet",
        "sysxmlplacement",
        "sysftinds",
        "sysprivs",
        "systypedsubobjs",
        "sysobjkeycrypts",
        "sysbinobjs",
        "sysrts",
        "sysremsvcbinds",
      };

    /// <summary>
    /// The 2005 names plus syspriorities, sysftstops and syssoftobjrefs, for the 2008 load.
    /// </summary>
    private static readonly string[] extraScripts2008 =
      {
        "sysschobjs",
        "syssingleobjrefs",
        "sysidxstats",
        "sysowners",
        "sysclsobjs",
        "sysguidrefs",
        "sysiscols",
        "sysobjvalues",
        "sysscalartypes",
        "sysnsobjs",
        "sysmultiobjrefs",
        "syscerts",
        "sysasymkeys",
        "sysbinsubobjs",
        "sysqnames",
        "sysxmlcomponent",
        "sysxmlfacet",
        "sysxmlplacement",
        "sysftinds",
        "sysprivs",
        "systypedsubobjs",
        "sysobjkeycrypts",
        "sysbinobjs",
        "sysrts",
        "sysremsvcbinds",
        "syspriorities",
        "sysftstops",
        "syssoftobjrefs",
      };

    /// <summary>
    /// Names for the 2012 and 2014 loads: the 2008 set plus syssqlguides, sysftproperties and
    /// sysdbreg.
    /// </summary>
    private static readonly string[] extraScripts2012 =
      {
        "sysschobjs",
        "syssingleobjrefs",
        "sysidxstats",
        "sysowners",
        "sysclsobjs",
        "sysguidrefs",
        "sysiscols",
        "sysobjvalues",
        "sysscalartypes",
        "sysnsobjs",
        "sysmultiobjrefs",
        "syscerts",
        "sysasymkeys",
        "sysbinsubobjs",
        "sysqnames",
        "sysxmlcomponent",
        "sysxmlfacet",
        "sysxmlplacement",
        "sysftinds",
        "sysprivs",
        "systypedsubobjs",
        "sysobjkeycrypts",
        "sysbinobjs",
        "syssqlguides",
        "sysrts",
        "sysremsvcbinds",
        "syspriorities",
        "sysftstops",
        "syssoftobjrefs",
        "sysftproperties",
        "sysdbreg",
      };

    /// <summary>
    /// Names for 2016 and vNext: the 2012 set plus four more.
    /// </summary>
    private static readonly string[] extraScripts2016 =
      {
        "sysschobjs",
        "syssingleobjrefs",
        "sysidxstats",
        "sysowners",
        "sysclsobjs",
        "sysguidrefs",
        "sysiscols",
        "sysobjvalues",
        "sysscalartypes",
        "sysnsobjs",
        "sysmultiobjrefs",
        "syscerts",
        "sysasymkeys",
        "sysbinsubobjs",
        "sysqnames",
        "sysxmlcomponent",
        "sysxmlfacet",
        "sysxmlplacement",
        "sysftinds",
        "sysprivs",
        "systypedsubobjs",
        "sysobjkeycrypts",
        "sysbinobjs",
        "syssqlguides",
        "sysrts",
        "sysremsvcbinds",
        "syspriorities",
        "sysftstops",
        "syssoftobjrefs",
        "sysftproperties",
        "sysextsources",
        "sysmultiobjvalues",
        "sysexttables",
        "sysextfileformats",
        "sysdbreg",
      };
    #endregion

    /// <summary>
    /// Only stores the connection. Initialize must run before any lookup, since every command is
    /// created there.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public MetadataProvider(SqlBackupConnection connection)
    {
      _connection = connection;
    }

    /// <summary>
    /// Finalizer path: Dispose(false) still releases the commands but does not call
    /// SuppressFinalize.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    ~MetadataProvider()
    {
      Dispose(false);
    }

    /// <summary>
    /// Prepares the commands first and loads the catalog afterwards. This order matters because the
    /// load itself calls GetObjectId and QueryFileGroups, which need the commands.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Initialize()
    {
      // Any version outside these six is rejected before any command is created, so nothing needs
      // disposing on that path.
      if (_connection.BackupSet.ServerVersion != SqlServerVersion.SqlServer2005 &&
          _connection.BackupSet.ServerVersion != SqlServerVersion.SqlServer2008 &&
          _connection.BackupSet.ServerVersion != SqlServerVersion.SqlServer2012 &&
          _connection.BackupSet.ServerVersion != SqlServerVersion.SqlServer2014 &&
          _connection.BackupSet.ServerVersion != SqlServerVersion.SqlServer2016 &&
          _connection.BackupSet.ServerVersion != SqlServerVersion.SqlServerVNext)
      {
        throw new InvalidOperationException("Unsupported SQL Server version.");
      }

      // COALESCE turns an unknown name into 0, so GetObjectId returns 0 rather than null for a
      // missing object.
      _getFileIdCommand = new BackupMetadataCommand("SELECT COALESCE(OBJECT_ID(@fullName), 0)", _connection.GetMetadataConnection());
      _getFileIdCommand.Parameters.Add("fullName", DbType.String);

      // Ordering by colid makes GetColumns return columns in column-id order.
      _getTableSchemaCommand = new BackupMetadataCommand(@"SELECT name, utype, length, status, colid, prec, scale, collationid
          FROM sys.syscolpars WHERE id = @objectId ORDER BY colid",
        _connection.GetMetadataConnection());
      _getTableSchemaCommand.Parameters.Add("objectId", DbType.Int32);

      // Returns one row per rowset of the object. QueryFileGroups locates its columns by name, and
      // reads rsguid only for versions after 2005.
      _getFileGroupsCommand = new BackupMetadataCommand(@"SELECT * FROM sys.da_structure WHERE idmajor = @objectId",
        _connection.GetMetadataConnection());
      _getFileGroupsCommand.Parameters.Add("objectId", DbType.Int32);

      // Maps a user type id to its system type id, for when the converter registry has no
      // converter for the user type.
      _getUserTypeCommand = new BackupMetadataCommand(@"select system_type_id from sys.types where user_type_id = @userTypeId",
        _connection.GetMetadataConnection());
      _getUserTypeCommand.Parameters.Add("userTypeId", DbType.Int32);

      string sql;
      // Both queries return colid, offset, nullbit and bitpos at ordinals 0 to 3. Only the
      // non-2005 query adds colguid at ordinal 4, and QueryPartitionInfo reads it only for those
      // versions. For 2005 the values come from joining sysrowsetcolumns with syshobtcolumns on
      // rowset id and column id.
      if (_connection.BackupSet.ServerVersion != SqlServerVersion.SqlServer2005)
        sql = @"SELECT rscolid AS colid, offset, nullbit, bitpos, colguid
                FROM sys.sysrscols WHERE rsid = @allocationUnit";
      else
        sql = @"SELECT
                  rc.rowsetcolid AS colid,
                  hc.offsetleaf AS offset,
                  hc.nullbitleaf AS nullbit,
                  hc.bitposleaf AS bitpos
                FROM sys.sysrowsetcolumns rc
                JOIN sys.syshobtcolumns hc ON hc.hobtid = rc.rowsetid AND hc.hobtcolumnid = rc.hobtcolid
                WHERE rc.rowsetid = @allocationUnit";

      _getPartitionStubCommand = new BackupMetadataCommand(sql, _connection.GetMetadataConnection());
      _getPartitionStubCommand.Parameters.Add("allocationUnit", DbType.Int64);

      // Runs inside a single transaction; see LoadMdfSystemCatalogInfo.
      LoadMdfSystemCatalogInfo();
      // File streams are read here only when the connection enables them; LoadFileStreams can also
      // be called later.
      if (_connection.EnableFileStreams)
        LoadFileStreams();
    }

    /// <summary>
    /// The null checks let this run more than once, for example from Dispose after an explicit
    /// call. Afterwards every public lookup throws InvalidOperationException until Initialize runs
    /// again.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DisposeCommands()
    {
      if (_getFileIdCommand != null)
        _getFileIdCommand.Dispose();

      if (_getFileGroupsCommand != null)
        _getFileGroupsCommand.Dispose();

      if (_getTableSchemaCommand != null)
        _getTableSchemaCommand.Dispose();

      if (_getPartitionStubCommand != null)
        _getPartitionStubCommand.Dispose();

      if (_getUserTypeCommand != null)
        _getUserTypeCommand.Dispose();

      _getFileIdCommand = null;
      _getFileGroupsCommand = null;
      _getTableSchemaCommand = null;
      _getPartitionStubCommand = null;
      _getUserTypeCommand = null;

      // Cached catalog layouts are dropped together with the commands, so a new Initialize can add
      // them again without duplicate-key failures.
      _orderedColumnsCache.Clear();
      _partitionStubCache.Clear();
    }

    /// <summary>
    /// Resolves a name through OBJECT_ID on the metadata connection. The scalar comes back from
    /// SQLite as a 64-bit integer, which is unboxed as long and narrowed to int. An unknown name
    /// yields 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetObjectId(string fullName)
    {
      if (_getFileIdCommand == null)
        throw new InvalidOperationException("MetadataProvider is not initialized.");

      lock (_getFileIdCommand)
      {
        _getFileIdCommand.Parameters[0].Value = fullName;
        return (int)(long)_getFileIdCommand.ExecuteScalar();
      }
    }

    /// <summary>
    /// Cached entries, placed by OverrideDictionary for catalog tables, are returned as the same
    /// list instance. Otherwise the object's units are queried and each unit is filled with row
    /// locators. That result is not stored in the cache, so every such call queries again.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<PartitionCollection> GetAllocationUnits(int objectId, out int rowCount)
    {
      if (_getFileGroupsCommand == null)
        throw new InvalidOperationException("MetadataProvider is not initialized.");

      AllocationUnitCacheEntry entry;
      if (_partitionStubCache.TryGetValue(objectId, out entry))
      {
        rowCount = entry.RowCount;
        return entry.AllocationUnits;
      }

      // rowCount is the sum of rcrows over every returned rowset.
      List<PartitionCollection> units = QueryFileGroups(objectId, out rowCount);
      foreach (PartitionCollection unit in units)
        QueryPartitionInfo(unit);

      return units;
    }

    /// <summary>
    /// Catalog tables are answered from the cache; any other object is read from syscolpars on
    /// every call. Each column's converter is looked up by user type, with TryResolveUnknownType as
    /// the fallback, which may still leave it null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ColumnInfo> GetColumns(int objectId)
    {
      if (_getTableSchemaCommand == null)
        throw new InvalidOperationException("MetadataProvider is not initialized.");

      List<ColumnInfo> schema;
      if (_orderedColumnsCache.ContainsKey(objectId))
        return _orderedColumnsCache[objectId];

      lock (_getTableSchemaCommand)
      {
        schema = new List<ColumnInfo>();
        _getTableSchemaCommand.Parameters[0].Value = objectId;
        using (SQLiteDataReader reader = _getTableSchemaCommand.ExecuteReader())
        {
          while (reader.Read())
          {
            int userType = reader.GetInt32(1);
            ValueConverter type = _connection.GetConverterRegistry().GetConverter(userType);
            // For a user type with no converter, this resolves the base system type. The result is
            // registered, so later columns of the same user type hit the registry directly.
            if (type == null)
              type = TryResolveUnknownType(userType);
            // Reader ordinals follow the SELECT list: name, utype, length, status, colid, prec,
            // scale, collationid.
            schema.Add(new ColumnInfo(reader.GetString(0),
                                        userType,
                                        reader.GetInt32(2),
                                        (ColumnStatus)reader.GetInt32(3),
                                        reader.GetInt32(4),
                                        reader.GetInt32(5),
                                        reader.GetInt32(6),
                                        reader.GetInt32(7),
                                        type));
          }
        }
        return schema;
      }
    }

    /// <summary>
    /// Walks every backup file entry and positions a stream reader at that entry's offset in the
    /// cached file stream. Each reader is handed to the file-stream registry together with the
    /// backup set's record collection.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadFileStreams()
    {
      if (_fileStreamsLoaded)
        return;
      // The flag is set before reading, so if a read throws, later calls still return early until
      // ResetFileStreams clears it.
      _fileStreamsLoaded = true;

      // Every stream comes from this page cache reader, which is disposed only after all entries
      // have been read.
      using (PageCache cache = _connection.PageService.AcquireReader())
      {
        foreach (BackupFileEntry entry in _connection.BackupSet.GetFileEntries())
        {
          BackupStreamReader reader = new BackupStreamReader(cache.GetStream(entry.FileName));
          reader.SetReadOffset(entry.Offset);
          MtfReading.FileStreamRegistry.ReadDataStream(reader, entry.FileName, _connection.BackupSet.GetRecords());
        }
      }
    }

    /// <summary>
    /// Clears the flag and the shared record collection, so the next LoadFileStreams rebuilds both
    /// from scratch.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetFileStreams()
    {
      _fileStreamsLoaded = false;
      _connection.BackupSet.GetRecords().Clear();
    }

    /// <summary>
    /// Builds one PartitionCollection per row that sys.da_structure returns for the object, summing
    /// rcrows into rowCount. Callers hold no lock; this method locks the shared command itself.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private List<PartitionCollection> QueryFileGroups(int objectId, out int rowCount)
    {
      lock (_getFileGroupsCommand)
      {
        List<PartitionCollection> units = new List<PartitionCollection>();
        _getFileGroupsCommand.Parameters[0].Value = objectId;
        using (SQLiteDataReader reader = _getFileGroupsCommand.ExecuteReader())
        {
          // Ordinals are resolved by name once per query instead of being assumed.
          int rowsetIdOrdinal = reader.GetOrdinal("rowsetid");
          int idMinorOrdinal = reader.GetOrdinal("idminor");
          int rootPageOrdinal = reader.GetOrdinal("pgroot");
          int firstIamOrdinal = reader.GetOrdinal("pgfirstiam");
          int rowsOrdinal = reader.GetOrdinal("rcrows");
          // -1 means no rsguid column is read, so on 2005 every unit gets Guid.Empty.
          int guidOrdinal = -1;
          if (_connection.BackupSet.ServerVersion != SqlServerVersion.SqlServer2005)
            guidOrdinal = reader.GetOrdinal("rsguid");

          rowCount = 0;
          while (reader.Read())
          {
            // Example: rows with rcrows 10 and 5 give rowCount 15.
            rowCount = rowCount + reader.GetInt32(rowsOrdinal);
            long rowsetId = reader.GetInt64(rowsetIdOrdinal);
            // idminor 1 marks the clustered unit, whose start page is pgroot; every other unit
            // starts from pgfirstiam.
            bool isClustered = reader.GetInt32(idMinorOrdinal) == 1;
            byte[] pageBytes = new byte[6];
            // Page addresses are stored as 6-byte binary values and decoded with
            // ReadStructure<PageAddress> from offset 0.
            reader.GetBytes(isClustered ? rootPageOrdinal : firstIamOrdinal, 0L, pageBytes, 0, 6);
            PageAddress page = new ByteData(pageBytes).ReadStructure<PageAddress>(0);
            Guid guid = guidOrdinal < 0 || reader.IsDBNull(guidOrdinal) ? Guid.Empty : reader.GetGuid(guidOrdinal);
            units.Add(new PartitionCollection(rowsetId, isClustered, page, guid));
          }
        }
        return units;
      }
    }

    /// <summary>
    /// Appends one RowLocator per returned row to the unit, selecting rows by the unit's allocation
    /// unit id.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void QueryPartitionInfo(PartitionCollection unit)
    {
      if (_getPartitionStubCommand == null)
        throw new InvalidOperationException("MetadataProvider is not initialized.");

      lock (_getPartitionStubCommand)
      {
        _getPartitionStubCommand.Parameters[0].Value = unit.GetAllocationUnitId();

        bool olderVersion = _connection.BackupSet.ServerVersion == SqlServerVersion.SqlServer2005;
        using (SQLiteDataReader reader = _getPartitionStubCommand.ExecuteReader())
        {
          while (reader.Read())
          {
            // Ordinals 0 to 3 are colid, offset, nullbit and bitpos. The guid is read only when
            // the query has a colguid column and the value is not null.
            unit.Add(new RowLocator(reader.GetInt32(0),
                                    reader.GetInt32(1),
                                    reader.GetInt32(2),
                                    reader.GetInt32(3),
                                    olderVersion || reader.IsDBNull(4) ? Guid.Empty : reader.GetGuid(4)));
          }
        }
      }
    }

    /// <summary>
    /// The whole catalog load runs in one transaction. It is committed only after the version load
    /// succeeds and, unless LiteMetadata is set, dependency building succeeds too. If any step
    /// throws, the transaction is disposed without being committed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LoadMdfSystemCatalogInfo()
    {
      using (DbTransaction transaction = _connection.BeginTransaction())
      {
        try
        {
          // Prepare receives the LiteMetadata flag and runs before any version-specific step.
          MetadataMaintenance.Prepare(_connection.GetMetadataConnection(), _connection.LiteMetadata);
          // 2014 is layered on the 2012 load, and vNext shares the 2016 path. The version check in
          // Initialize guarantees that one case matches.
          switch (_connection.BackupSet.ServerVersion)
          {
            case SqlServerVersion.SqlServer2005:
              LoadMdfSystemCatalogInfo2005();
              break;
            case SqlServerVersion.SqlServer2008:
              LoadMdfSystemCatalogInfo2008();
              break;
            case SqlServerVersion.SqlServer2012:
              LoadMdfSystemCatalogInfo2012();
              break;
            case SqlServerVersion.SqlServer2014:
              LoadMdfSystemCatalogInfo2014();
              break;
            case SqlServerVersion.SqlServer2016:
            case SqlServerVersion.SqlServerVNext:
              LoadMdfSystemCatalogInfo2016();
              break;
          }

          // LiteMetadata skips dependency building here, as well as the part 2 view scripts in
          // each version load.
          if (!_connection.LiteMetadata)
            MetadataMaintenance.BuildDependencies(_connection.GetMetadataConnection());

          transaction.Commit();
        }
        finally
        {
          // Cleanup runs even when a step throws, before the using block disposes the transaction.
          MetadataMaintenance.Cleanup(_connection.GetMetadataConnection());
        }
      }
    }

    /// <summary>
    /// Registers hard-coded layouts for the given catalog tables. Each table gets a column list
    /// built from its SystemTableColumn entries, plus a set of allocation units that each receive
    /// one RowLocator per entry. With a checker, units come from pages found by QueryAUColors;
    /// without one, they come from QueryFileGroups. Every name must be a key of statements, and
    /// with a checker its object id must be among the probed results.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OverrideDictionary(ICollection<string> tables,
      Dictionary<string, List<SystemTableColumn>> statements,
      Dictionary<string, int> viewChecker)
    {
      Dictionary<int, PageAddress> rootPages = null;
      if (viewChecker != null)
        rootPages = QueryAUColors(viewChecker);

      foreach (string table in tables)
      {
        int objectId = GetObjectId("sys." + table);
        List<ColumnInfo> columns = new List<ColumnInfo>();
        List<PartitionCollection> allocUnitList;
        int rowCount;

        // A probed table gets a single clustered unit with rowset id 0 at the page found, and a
        // row count of -1 because no rcrows value is available.
        if (rootPages != null)
        {
          allocUnitList = new List<PartitionCollection>();
          allocUnitList.Add(new PartitionCollection(0L, true, rootPages[objectId], Guid.Empty));
          rowCount = -1;
        }
        else
          allocUnitList = QueryFileGroups(objectId, out rowCount);

        foreach (SystemTableColumn column in statements[table])
        {
          columns.Add(new ColumnInfo(column.ColumnName,
            column.UserType,
            column.Length,
            column.Status,
            column.ColumnId,
            column.Precision,
            column.Scale,
            column.CollationId,
            _connection.GetConverterRegistry().GetConverter(column.UserType)));

          // Every unit of the table receives the same column positions.
          foreach (PartitionCollection unit in allocUnitList)
          {
            unit.Add(new RowLocator(
              column.ColumnId,
              column.Offset,
              column.NullBit,
              column.BitPosition,
              Guid.Empty));
          }
        }
        // Dictionary.Add throws if the object id is already cached, so a second override of the
        // same table fails until DisposeCommands clears both caches.
        _orderedColumnsCache.Add(objectId, columns);
        _partitionStubCache.Add(objectId, new AllocationUnitCacheEntry(allocUnitList, rowCount));
      }
    }

    /// <summary>
    /// Calls RefreshSystemTable with false for each name, adding the sys. prefix.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void EraseDictionary(IEnumerable<string> tables)
    {
      foreach (string table in tables)
        RefreshSystemTable("sys." + table, false);
    }

    /// <summary>
    /// Runs each script in argument order as a SQLiteScript on the metadata connection, after
    /// passing it through BackupMetadataCommand.PreprocessSql.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Execute(params string[] scripts)
    {
      foreach (string script in scripts)
      {
        using (SQLiteScript command = new SQLiteScript(BackupMetadataCommand.PreprocessSql(script), _connection.GetMetadataConnection()))
          command.Execute();
      }
    }

    /// <summary>
    /// 2005 load order: the probed base tables come first, then the system and predefined table
    /// scripts, then the base structure view. Next comes a second override that uses
    /// QueryFileGroups, then column indexes, the remaining tables, extended properties, the
    /// databases row and finally the view scripts.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LoadMdfSystemCatalogInfo2005()
    {
      Dictionary<string, List<SystemTableColumn>> dict = new Dictionary<string, List<SystemTableColumn>>();
      dict.Add("sysallocunits", allocationUnitStatements);
      dict.Add("sysrowsets"   , rowsetStatements);
      dict.Add("syscolpars"   , syscolparsStatements);
      dict.Add("sysrowsetcolumns", rowsetcolumnsStatements);
      dict.Add("syshobtcolumns", hobtcolumnsStatements);
      // Passing the checker makes OverrideDictionary use probed pages instead of QueryFileGroups.
      OverrideDictionary(catalogViewCheckList.Keys, dict, catalogViewCheckList);
      // The predefined-table script is completed by string.Format with the version number as its
      // single argument.
      Execute(ScriptResources.SysTables2005Script(),
        string.Format(ScriptResources.PredefinedTablesScript(), 2005));
      EraseDictionary(catalogViewCheckList.Keys);
      Execute(ScriptResources.BaseStructureView2005Script());
      OverrideDictionary(extraCatalogViewList2005, dict, null);
      EraseDictionary(extraCatalogViewList2005);
      Execute(ScriptResources.ColumnIndexes2005Script());
      EraseDictionary(extraScripts2005);
      RefreshSystemTable("sys.sysxprops", true);
      // AddVirtualColumns queries sys.sysowners and sys.syspalvalues, so it runs after the
      // table-loading steps above.
      AddVirtualColumns();
      Execute(ScriptResources.SysViews2005Part0Script());
      MetadataMaintenance.LoadAttachedResources(_connection.GetMetadataConnection());
      Execute(ScriptResources.SysViews2005Part1Script());

      // Part 2 views are skipped in lite mode.
      if (_connection.LiteMetadata == false)
        Execute(ScriptResources.SysViews2005Part2Script());
    }

    /// <summary>
    /// Same sequence as 2005, using the 2008 layouts and scripts. sysrscols replaces the two 2005
    /// column tables, and stopwords are loaded before the part 0 views.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LoadMdfSystemCatalogInfo2008()
    {
      Dictionary<string, List<SystemTableColumn>> dict = new Dictionary<string, List<SystemTableColumn>>();
      dict.Add("sysallocunits", allocationUnitStatements2008);
      dict.Add("sysrowsets", rowsetStatements2008);
      dict.Add("syscolpars", syscolparsStatements);
      dict.Add("sysrscols", rscolStatements);
      OverrideDictionary(catalogViewCheckList2008.Keys, dict, catalogViewCheckList2008);
      Execute(ScriptResources.SysTables2008Script(),
        string.Format(ScriptResources.PredefinedTablesScript(), 2008));
      EraseDictionary(catalogViewCheckList2008.Keys);
      Execute(ScriptResources.BaseStructureView2008Script());
      OverrideDictionary(extraCatalogViewList, dict, null);
      EraseDictionary(extraCatalogViewList);
      Execute(ScriptResources.ColumnIndexes2008Script());
      EraseDictionary(extraScripts2008);
      RefreshSystemTable("sys.sysxprops", true);
      AddVirtualColumns();
      LoadStopwords();
      Execute(ScriptResources.SysViews2008Part0Script());
      MetadataMaintenance.LoadAttachedResources(_connection.GetMetadataConnection());
      Execute(ScriptResources.SysViews2008Part1Script());

      if (_connection.LiteMetadata == false)
        Execute(ScriptResources.SysViews2008Part2Script());
    }

    /// <summary>
    /// Same sequence as 2008, using the 2012 layouts; it also loads selective XML index data before
    /// the stopwords.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LoadMdfSystemCatalogInfo2012()
    {
      Dictionary<string, List<SystemTableColumn>> dict = new Dictionary<string, List<SystemTableColumn>>();
      dict.Add("sysallocunits", allocationUnitStatements2012);
      dict.Add("sysrowsets", rowsetStatements2012);
      dict.Add("syscolpars", syscolparsStatements);
      dict.Add("sysrscols", rscolStatements2012);
      OverrideDictionary(catalogViewCheckList2012.Keys, dict, catalogViewCheckList2012);
      Execute(ScriptResources.SysTables2012Script(),
        string.Format(ScriptResources.PredefinedTablesScript(), 2012));
      EraseDictionary(catalogViewCheckList2012.Keys);
      Execute(ScriptResources.BaseStructureView2012Script());
      OverrideDictionary(extraCatalogViewList2012, dict, null);
      EraseDictionary(extraCatalogViewList2012);
      // The 2012 load uses the ColumnIndexes2008Copy script rather than a 2012-specific one.
      Execute(ScriptResources.ColumnIndexes2008CopyScript());
      EraseDictionary(extraScripts2012);
      RefreshSystemTable("sys.sysxprops", true);
      AddVirtualColumns();
      LoadFastXmlIndexes();
      LoadStopwords();
      Execute(ScriptResources.SysViews2012Part0Script());
      MetadataMaintenance.LoadAttachedResources(_connection.GetMetadataConnection());
      Execute(ScriptResources.SysViews2012Part1Script());

      if (_connection.LiteMetadata == false)
        Execute(ScriptResources.SysViews2012Part2Script());
    }

    /// <summary>
    /// Runs the full 2012 load, then one extra 2014 table script, all inside the same transaction.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LoadMdfSystemCatalogInfo2014()
    {
      LoadMdfSystemCatalogInfo2012();

      Execute(ScriptResources.SysTables2014Script());
    }

    /// <summary>
    /// Uses the 2012 layouts and probe pages, but runs the 2014 table script before the 2016 one.
    /// It also uses alternate base-structure, column-index and view scripts, and the 2016 name
    /// list.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LoadMdfSystemCatalogInfo2016()
    {
      Dictionary<string, List<SystemTableColumn>> dict = new Dictionary<string, List<SystemTableColumn>>();
      dict.Add("sysallocunits", allocationUnitStatements2012);
      dict.Add("sysrowsets", rowsetStatements2012);
      dict.Add("syscolpars", syscolparsStatements);
      dict.Add("sysrscols", rscolStatements2012);
      OverrideDictionary(catalogViewCheckList2012.Keys, dict, catalogViewCheckList2012);
      Execute(ScriptResources.SysTables2014Script());
      Execute(ScriptResources.SysTables2016Script(),
        string.Format(ScriptResources.PredefinedTablesScript(), 2016));
      EraseDictionary(catalogViewCheckList2012.Keys);
      Execute(ScriptResources.BaseStructureView2008AltScript());
      OverrideDictionary(extraCatalogViewList2012, dict, null);
      EraseDictionary(extraCatalogViewList2012);
      Execute(ScriptResources.ColumnIndexes2008AltScript());
      EraseDictionary(extraScripts2016);
      RefreshSystemTable("sys.sysxprops", true);
      AddVirtualColumns();
      LoadFastXmlIndexes();
      LoadStopwords();
      Execute(ScriptResources.SysViews2012Part0CopyScript());
      MetadataMaintenance.LoadAttachedResources(_connection.GetMetadataConnection());
      Execute(ScriptResources.SysViews2016Part1Script());

      // Lite mode skips the part 2 views, which here reuse the 2012 script.
      if (_connection.LiteMetadata == false)
        Execute(ScriptResources.SysViews2012Part2Script());
    }

    /// <summary>
    /// Inserts stop words from a resource, one per line in the form word|language. For example, a
    /// line abc|7 inserts the word abc with language 7.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LoadStopwords()
    {
      // Splits on CRLF only, with empty entries removed, so blank lines are skipped.
      string[] stopwords = ScriptResources.StopWordsText().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
      using (BackupMetadataCommand command = new BackupMetadataCommand(_connection.GetMetadataConnection()))
      {
        command.CommandText = "insert into fulltext_system_stopwords values(@word, @lang)";
        command.Parameters.Add("word", DbType.String);
        command.Parameters.Add("lang", DbType.Int32);

        foreach (string sw in stopwords)
        {
          // IndexOf finds the first |. A line without one gives -1, and Substring(0, -1) then
          // throws ArgumentOutOfRangeException, aborting the load.
          int index = sw.IndexOf('|');

          command.Parameters[0].Value = sw.Substring(0, index);
          // Everything after the first | must parse as an Int32, or Parse throws.
          command.Parameters[1].Value = Int32.Parse(sw.Substring(index + 1, sw.Length - index - 1));

          command.ExecuteNonQuery();
        }
      }
    }

    /// <summary>
    /// Inserts one row into the databases table, with values taken from the backup header and the
    /// backup set. The generated INSERT lists the parameters by position in the order they were
    /// added, with no column names. That order must therefore match the table's columns, and
    /// adding, removing or reordering a parameter shifts which column receives which value.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AddVirtualColumns()
    {
      UnicodeRecord header = _connection.BackupSet.GetHeader().Value;

      using (BackupMetadataCommand command = new BackupMetadataCommand(_connection.GetMetadataConnection()))
      {
        command.Parameters.AddWithValue("name", _connection.BackupSet.DatabaseName);
        command.Parameters.AddWithValue("database_id", (long)7);

        // Null values are added as parameters too, so they still hold a position in the generated
        // VALUES list.
        command.Parameters.AddWithValue("source_database_id", null);
        command.Parameters.AddWithValue("collation_name", CodePageTable.GetCollationName(header.Rotation));
        command.Parameters.AddWithValue("server_collation_name", CodePageTable.GetCollationName(_connection.BackupSet.Collation));
        command.Parameters.AddWithValue("compatibility_level", (long)header.Kind);
        command.Parameters.AddWithValue("server_name", _connection.BackupSet.ServerName);
        command.Parameters.AddWithValue("service_broker_guid", header.Owner);
        command.Parameters.AddWithValue("familyGUID", header.Uid);

        // Three flag words from the header; each boolean below tests one bit, and a set bit yields
        // true.
        uint status = header.Stride;
        uint optionFlags = header.Tint;
        uint miscFlags = header.Stamp;

        // Reads the dbo row's sid from sys.sysowners. The as byte[] cast yields null if there is
        // no row or the value is not a byte array.
        using (BackupMetadataCommand nameQuery = new BackupMetadataCommand("select sid from sys.sysowners where name = 'dbo'", _connection.GetMetadataConnection()))
          command.Parameters.AddWithValue("owner_sid", nameQuery.ExecuteScalar() as byte[]);

        command.Parameters.AddWithValue("state", 0);
        command.Parameters.AddWithValue("state_desc", "ONLINE");
        command.Parameters.AddWithValue("is_read_only", (status & 0x00000400) != 0);
        command.Parameters.AddWithValue("is_auto_close_on", (status & 0x00000001) != 0);
        command.Parameters.AddWithValue("is_auto_shrink_on", (status & 0x00400000) != 0);
        command.Parameters.AddWithValue("is_in_standby", (status & 0x00200000) != 0);
        command.Parameters.AddWithValue("is_cleanly_shutdown", (status & 0x40000000) != 0);
        command.Parameters.AddWithValue("is_supplemental_logging_enabled", (status & 0x80000000) != 0);
        command.Parameters.AddWithValue("is_read_committed_snapshot_on", (status & 0x00800000) != 0);

        command.Parameters.AddWithValue("is_auto_create_stats_on", (optionFlags & 0x01000000) != 0);
        command.Parameters.AddWithValue("is_auto_update_stats_on", (optionFlags & 0x40000000) != 0);
        command.Parameters.AddWithValue("is_auto_update_stats_async_on", (optionFlags & 0x80000000) != 0);
        command.Parameters.AddWithValue("is_ansi_null_default_on", (optionFlags & 0x00004000) != 0);
        command.Parameters.AddWithValue("is_ansi_nulls_on", (optionFlags & 0x04000000) != 0);
        command.Parameters.AddWithValue("is_ansi_padding_on", (optionFlags & 0x00002000) != 0);
        command.Parameters.AddWithValue("is_ansi_warnings_on", (optionFlags & 0x10000000) != 0);
        command.Parameters.AddWithValue("is_arithabort_on", (optionFlags & 0x00001000) != 0);
        command.Parameters.AddWithValue("is_concat_null_yields_null_on", (optionFlags & 0x00010000) != 0);
        command.Parameters.AddWithValue("is_numeric_roundabort_on", (optionFlags & 0x00000800) != 0);
        command.Parameters.AddWithValue("is_quoted_identifier_on", (optionFlags & 0x00800000) != 0);
        command.Parameters.AddWithValue("is_recursive_triggers_on", (optionFlags & 0x00020000) != 0);
        command.Parameters.AddWithValue("is_cursor_close_on_commit_on", (optionFlags & 0x02000000) != 0);
        command.Parameters.AddWithValue("is_local_cursor_default", (optionFlags & 0x00100000) != 0);
        command.Parameters.AddWithValue("is_fulltext_enabled", (optionFlags & 0x20000000) != 0);
        command.Parameters.AddWithValue("is_trustworthy_on", (optionFlags & 0x00000200) != 0);
        command.Parameters.AddWithValue("is_db_chaining_on", (optionFlags & 0x00000400) != 0);
        command.Parameters.AddWithValue("is_parameterization_forced", (optionFlags & 0x00000008) != 0);
        command.Parameters.AddWithValue("is_master_key_encrypted_by_server", (optionFlags & 0x00000040) != 0);
        command.Parameters.AddWithValue("is_date_correlation_on", (optionFlags & 0x00000004) != 0);
        command.Parameters.AddWithValue("is_encrypted", (optionFlags & 0x00000100) != 0);
        command.Parameters.AddWithValue("is_honor_broker_priority_on", (optionFlags & 0x00008000) != 0);

        command.Parameters.AddWithValue("is_published", (miscFlags & 0x00000001) != 0);
        command.Parameters.AddWithValue("is_subscribed", (miscFlags & 0x00000002) != 0);
        command.Parameters.AddWithValue("is_merge_published", (miscFlags & 0x00000004) != 0);
        command.Parameters.AddWithValue("is_distributor", (miscFlags & 0x00000010) != 0);
        command.Parameters.AddWithValue("is_sync_with_backup", (miscFlags & 0x00000020) != 0);

        using (BackupMetadataCommand palCommand = new BackupMetadataCommand("select name from sys.syspalvalues where class = @class and value = @value", _connection.GetMetadataConnection()))
        {
          // Combines two status bits into a value from 0 to 3: 0x10 alone gives 1, 0x10000 alone
          // gives 0x10000 / 0x8000 = 2, and both give 3. The same number is looked up in
          // sys.syspalvalues under class DBPV to get its description.
          long page_verify_option = ((status & 0x00000010) / 0x00000010) + ((status & 0x00010000) / 0x00008000);

          command.Parameters.AddWithValue("page_verify_option", page_verify_option);
          palCommand.Parameters.AddWithValue("class", "DBPV");
          palCommand.Parameters.AddWithValue("value", page_verify_option);
          command.Parameters.AddWithValue("page_verify_option_desc", palCommand.ExecuteScalar() as string);

          // The variable is reused for user access: bits 0x800 and 0x1000 give 0 to 3. For
          // example, a status with only 0x1000 set gives 0x1000 / 0x800 = 2.
          page_verify_option = (status & 0x00001800) / 0x00000800;
          command.Parameters.AddWithValue("user_access", page_verify_option);
          palCommand.Parameters["class"].Value = "DBUA";
          palCommand.Parameters["value"].Value = page_verify_option;
          command.Parameters.AddWithValue("user_access_desc", palCommand.ExecuteScalar() as string);

          // Recovery model: bits 0x4 and 0x8 give 0 to 3, shifted to 1 to 4. For example, only 0x8
          // set gives 2 + 1 = 3.
          page_verify_option = ((status & 0x0000000C) / 0x00000004) + 1;
          command.Parameters.AddWithValue("recovery_model", page_verify_option);
          palCommand.Parameters["class"].Value = "DBRO";
          palCommand.Parameters["value"].Value = page_verify_option;
          command.Parameters.AddWithValue("recovery_model_desc", palCommand.ExecuteScalar() as string);
        }


        // Dividing by the mask turns the single bit into 0 or 1.
        command.Parameters.AddWithValue("snapshot_isolation_state", (status & 0x00100000) / 0x00100000);
        command.Parameters.AddWithValue("is_broker_enabled", header.Status > 0);
        command.Parameters.AddWithValue("is_query_store_on", (optionFlags & 0x10) != 0);

        // Handle packs a day count in its high 32 bits and a tick count in its low 32 bits. For
        // example, 3 * 2^32 + 500 gives 3 days and 500 ticks after the base date below.
        long days = (long)(header.Handle / 4294967296UL);
        long ticks = (long)header.Handle & 0xFFFFFFFF;

        // AddTicks counts 100-nanosecond ticks, so the low 32 bits add at most 2^32 ticks, about
        // 429 seconds.
        DateTime datetime = new DateTime(1900, 1, 1);
        datetime = datetime.AddDays(days);
        datetime = datetime.AddTicks(ticks);

        command.Parameters.AddWithValue("create_date", datetime);
        // The same 0-or-1 extraction, applied to containment.
        command.Parameters.AddWithValue("containment", (optionFlags & 0x00080000) / 0x00080000);
        command.Parameters.AddWithValue("default_language_name", null);

        command.Parameters.AddWithValue("default_fulltext_language_name", null);
        command.Parameters.AddWithValue("is_nested_triggers_on", null);
        command.Parameters.AddWithValue("is_transform_noise_words_on", null);
        command.Parameters.AddWithValue("two_digit_year_cutoff", 0);

        // Generates INSERT INTO databases values(@name,@database_id,...) from every parameter, in
        // insertion order.
        StringBuilder builder = new StringBuilder();
        builder.Append("INSERT INTO databases values(");

        foreach (DbParameter dp in command.Parameters)
        {
          builder.Append('@');
          builder.Append(dp.ParameterName);
          builder.Append(',');
        }

        // Replaces the trailing comma with the closing parenthesis; parameters were always added
        // above, so a comma is always present.
        builder[builder.Length - 1] = ')';

        command.CommandText = builder.ToString();
        command.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// Runs only in the 2012-and-later loads; the helper works through the metadata connection.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LoadFastXmlIndexes()
    {
      SelectiveXmlIndexHelper helper = new SelectiveXmlIndexHelper(_connection.GetMetadataConnection());

      helper.PumpData();
    }

    /// <summary>
    /// Finds a data page for each named catalog table. It first reads the suggested page number in
    /// the first file, then scans every page location for any tables still missing. It returns
    /// object id to page address, and throws MdfStructureException if a table is still missing
    /// after the scan.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private Dictionary<int, PageAddress> QueryAUColors(Dictionary<string, int> dict)
    {
      PageService pageService = _connection.PageService;
      // Only the first file id reported by the page service is probed.
      short fileId = pageService.GetFileIds()[0];
      int maxFilePage = 0;
      foreach (PackedValue fileSize in _connection.BackupSet.GetBackupFiles())
        if (fileSize.Tag == fileId)
        {
          // The file size divided by 8192 gives the page count. For example, 81920 bytes gives
          // maxFilePage 10, so only pages 0 to 9 are probed. If no backup file matches the id, the
          // count stays 0 and every table falls through to the scan.
          maxFilePage = (int)(fileSize.Size / 8192L);
          break;
        }

      Dictionary<int, PageAddress> result = new Dictionary<int, PageAddress>(5);
      using (PageCache cache = pageService.AcquireReader())
      {
        int missedCount = 0;

        foreach (KeyValuePair<string, int> kv in dict)
        {
          PageAddress address = PageAddress.Null;
          int objectId = GetObjectId("sys." + kv.Key);

          // A suggested page beyond the file is never read; its address stays null so the scan
          // looks for it.
          if (kv.Value < maxFilePage)
          {
            DataPage page = cache.GetPage(new PageAddress(fileId, kv.Value));
            // The page is accepted only when its header carries this table's object id and its
            // type is a data page.
            if (page != null && page.Header.ObjectId == objectId && page.PageType() == PageType.AllocationUnitType.Data)
              address = page.Address();
          }

          if (address.IsNull())
            ++missedCount;

          result.Add(objectId, address);
        }

        // The scan fills only entries that are still null, so the first matching page wins. It
        // stops as soon as every missing table has a page.
        if (missedCount > 0)
        {
          foreach (PageAddress location in pageService.EnumeratePageLocations())
          {
            DataPage page = cache.GetPage(location);
            PageAddress existing;

            if (page != null && page.PageType() == PageType.AllocationUnitType.Data && result.TryGetValue(page.Header.ObjectId, out existing) && existing.IsNull())
            {
              result[page.Header.ObjectId] = page.Address();

              --missedCount;
              if (missedCount == 0)
                break;
            }
          }

          // A table with no data page anywhere aborts the whole load.
          if (missedCount > 0)
            throw new MdfStructureException("Some base table is not found.");
        }

        return result;
      }
    }

    /// <summary>
    /// Looks up the user type's system type in sys.types. A long or int result selects that system
    /// type's converter, which is then registered under the user type id so later lookups succeed
    /// directly. Any other result, such as no row, returns null without registering anything.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private ValueConverter TryResolveUnknownType(int userTypeId)
    {
      lock (_getUserTypeCommand)
      {
        _getUserTypeCommand.Parameters[0].Value = userTypeId;
        object res = _getUserTypeCommand.ExecuteScalar();
        int typeId;
        // The result is unboxed as long or as int, whichever type the provider returned.
        if (res is long)
          typeId = (int)(long)res;
        else if (res is int)
          typeId = (int)res;
        else
          return null;

        var type = _connection.GetConverterRegistry().GetConverter(typeId);
        _connection.GetConverterRegistry().RegisterConverter(userTypeId, type);
        return type;
      }
    }

    /// <summary>
    /// Both the explicit and the finalizer paths release the commands; only the explicit path
    /// suppresses finalization.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Dispose(Boolean disposing)
    {
      if (disposing)
        GC.SuppressFinalize(this);
      DisposeCommands();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
      Dispose(true);
    }

    /// <summary>
    /// Describes one catalog column field by field; OverrideDictionary turns each one into a
    /// ColumnInfo and into a RowLocator for every unit.
    /// </summary>
    private struct SystemTableColumn
    {
      public string ColumnName;
      public int UserType;
      public int Length;
      public ColumnStatus Status;
      public int ColumnId;
      public int Precision;
      public int Scale;
      public int CollationId;
      public int Offset;
      public int NullBit;
      public int BitPosition;

      /// <summary>
      /// status is cast to ColumnStatus; every other argument is stored as given.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public SystemTableColumn(string columnName, int userType, int length, int status, int columnId, int precision, int scale, int collationId, int offset, int nullBit, int bitPosition)
      {
        ColumnName = columnName;
        UserType = userType;
        Length = length;
        Status = (ColumnStatus)status;
        ColumnId = columnId;
        Precision = precision;
        Scale = scale;
        CollationId = collationId;
        Offset = offset;
        NullBit = nullBit;
        BitPosition = bitPosition;
      }
    }

    /// <summary>
    /// Cached result for GetAllocationUnits: the unit list and its total row count, which is -1
    /// when the units came from probed pages.
    /// </summary>
    private sealed class AllocationUnitCacheEntry
    {
      public readonly List<PartitionCollection> AllocationUnits;
      public readonly int RowCount;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public AllocationUnitCacheEntry(List<PartitionCollection> allocationUnits, int rowCount)
      {
        AllocationUnits = allocationUnits;
        RowCount = rowCount;
      }
    }
  }
}
