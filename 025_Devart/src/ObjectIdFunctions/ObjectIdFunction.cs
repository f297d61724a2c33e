/*
 * Implements the Object_Id scalar function, which maps an object name to an id on a connection
 * over backup metadata. A name found in the table for the backup's SQL Server version returns the
 * fixed id from that table. Any other name is split into schema and object parts and looked up in
 * sys.objects, optionally filtered by type. The version comes from the backup set of the
 * connection's parent, so the connection must be a BackupMetadataConnection. The sys.objects
 * command is built on first use and kept in a field until Dispose.
 */
namespace ObjectIdFunctions
{
  using System;
  using System.Collections.Generic;
  using Devart.Data.SQLite;
  using Devart.SqlBackupReader;

  internal class ObjectIdFunction : SQLiteScalarFunction
  {
    /// <summary>
    /// The lookup command is created on the first sys.objects lookup and reused by later calls on
    /// this instance. Its three parameters are rewritten by position (0 name, 1 schema, 2 type), so
    /// the order of the AddWithValue calls below must match those indexes.
    /// </summary>
    private SQLiteCommand command;

    /// <summary>
    /// The argument count goes to the base registration; every call reads args[0], and args[1] only
    /// when more than one argument arrives.
    /// </summary>
    public ObjectIdFunction(int argCount) : base("Object_Id", argCount)
    { }

    #region Execute
    protected override object Execute(object[] args, SQLiteConnection sqliteConnection)
    {
      // A null or non-string first argument, or one that is empty or all whitespace after Trim,
      // returns DBNull.
      var objectName = args[0] as string;
      if (objectName == null)
        return DBNull.Value;
      objectName = objectName.Trim();
      if (objectName == "")
        return DBNull.Value;
      Dictionary<string, int> dict;
      // The cast throws InvalidCastException if the connection is not a BackupMetadataConnection.
      // The version picks the table: a 2014 backup uses sqlServer2014Objects, while 2016 and vNext
      // share one table.
      switch (((BackupMetadataConnection)sqliteConnection).GetParentConnection().BackupSet.ServerVersion)
      {
        case SqlServerVersion.SqlServer2005: dict = sqlServer2005Objects; break;
        case SqlServerVersion.SqlServer2008: dict = sqlServer2008Objects; break;
        case SqlServerVersion.SqlServer2012: dict = sqlServer2012Objects; break;
        case SqlServerVersion.SqlServer2014: dict = sqlServer2014Objects; break;
        case SqlServerVersion.SqlServer2016:
        case SqlServerVersion.SqlServerVNext: dict = sqlServer2016Objects; break;
        // An unlisted version leaves dict null, and only the sys.objects lookup below is used.
        default: dict = null; break;
      }
      int versionId;
      // Keys are lowercase and include the "sys." prefix, and the dictionary compares ordinally,
      // so the name is lowercased first. For example, " SYS.SysRowsets " becomes "sys.sysrowsets"
      // after Trim and ToLowerInvariant and yields 5 on a 2008 backup. A bare "sysrowsets" misses
      // the table and goes to sys.objects.
      if (dict != null && dict.TryGetValue(objectName.ToLowerInvariant(), out versionId))
      {
        if (versionId == 76 && ((BackupMetadataConnection)sqliteConnection).GetParentConnection().BackupSet.ServerVersion == SqlServerVersion.SqlServer2012)
          versionId = 20;
        // Table hits are returned as long. A miss goes on to the query, even for a system name
        // this version's table lacks, such as sys.sysdbfiles on a 2008 backup.
        return (long)versionId;
      }

      // The last part is the object name and the part before it, if any, is the schema; parts
      // further left are ignored, and a one-part name uses schema dbo. If SplitName turns
      // "sales.orders" into {"sales", "orders"}, the query looks for orders in schema sales.
      string[] nameParts = Devart.SqlBackupReader.SqlBackupConnection.NameConverter.SplitName(objectName);
      string name = nameParts[nameParts.Length - 1];
      string schemaName = "dbo";
      if (nameParts.Length > 1)
        schemaName = nameParts[nameParts.Length - 2];
      // An empty type turns off the type filter in the query; a second string argument limits the
      // match to rows whose type equals it.
      string type = "";
      if (args.Length > 1)
        type = args[1] as string;

      if (command == null)
      {
        command = sqliteConnection.CreateCommand();
        // The name is compared case-insensitively through COLLATE NOCASE, and the schema is
        // resolved with Schema_Id on the same connection. IN with one parameter acts as an
        // equality test.
        command.CommandText = @"
          SELECT
            object_id
          FROM
            sys.objects
          WHERE
            name = @name COLLATE NOCASE AND schema_Id = Schema_Id(@schemaName)
            AND( @type = '' OR type IN (@type))";
        command.Parameters.AddWithValue("name", name);
        command.Parameters.AddWithValue("schemaName", schemaName);
        command.Parameters.AddWithValue("type", type);
      }
      else
      {
        command.Parameters[0].Value = name;
        command.Parameters[1].Value = schemaName;
        command.Parameters[2].Value = type;
      }
      // ExecuteScalar returns the first column of the first row, or null when nothing matches.
      // Unknown names therefore give null here, while empty names above give DBNull.
      return command.ExecuteScalar();
    }


    #endregion

    #region Dispose
    /// <summary>
    /// Disposes the cached command and clears the field so a second Dispose skips it, then calls
    /// the base implementation.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (command != null)
        command.Dispose();
      command = null;
      base.Dispose(disposing);
    }
    #endregion

    #region System object ids
    /// <summary>
    /// Fixed ids for SQL Server 2005 system tables, keyed by lowercase "sys." names. Only this
    /// table lists sys.sysrowsetcolumns, sys.syshobtcolumns, sys.syshobts and sys.sysserefs, and it
    /// holds sys.sysdbfiles at 76.
    /// </summary>
    static readonly Dictionary<string, int> sqlServer2005Objects =
      new Dictionary<string, int>()
      {
        {"sys.syspalnames",	-370477980},
        {"sys.sysbinpals",	-337236194},
        {"sys.syspalvalues",	-147918555},
        {"sys.sysrscols",	3},
        {"sys.sysrowsetcolumns",	4},
        {"sys.sysrowsets",	5},
        {"sys.sysallocunits",	7},
        {"sys.sysfiles1",	8},
        {"sys.syshobtcolumns",	13},
        {"sys.syshobts",	15},
        {"sys.syspriorities",	17},
        {"sys.sysdbfrag",	18},
        {"sys.sysfgfrag",	19},
        {"sys.syspru",	21},
        {"sys.sysbrickfiles",	22},
        {"sys.sysphfg",	23},
        {"sys.sysprufiles",	24},
        {"sys.sysftinds",	25},
        {"sys.sysserefs",	26},
        {"sys.sysowners",	27},
        {"sys.sysdbreg",	28},
        {"sys.sysprivs",	29},
        {"sys.sysschobjs",	34},
        {"sys.syslogshippers",	39},
        {"sys.syscolpars",	41},
        {"sys.sysxlgns",	42},
        {"sys.sysxsrvs",	43},
        {"sys.sysnsobjs",	44},
        {"sys.sysusermsgs",	45},
        {"sys.syscerts",	46},
        {"sys.sysrmtlgns",	47},
        {"sys.syslnklgns",	48},
        {"sys.sysxprops",	49},
        {"sys.sysscalartypes",	50},
        {"sys.systypedsubobjs",	51},
        {"sys.sysidxstats",	54},
        {"sys.sysiscols",	55},
        {"sys.sysendpts",	56},
        {"sys.syswebmethods",	57},
        {"sys.sysbinobjs",	58},
        {"sys.sysaudacts",	59},
        {"sys.sysobjvalues",	60},
        {"sys.sysclsobjs",	64},
        {"sys.sysrowsetrefs",	65},
        {"sys.sysremsvcbinds",	67},
        {"sys.sysxmitqueue",	68},
        {"sys.sysrts",	69},
        {"sys.sysconvgroup",	71},
        {"sys.sysdesend",	72},
        {"sys.sysdercv",	73},
        {"sys.syssingleobjrefs",	74},
        {"sys.sysmultiobjrefs",	75},
        {"sys.sysdbfiles",	76},
        {"sys.sysguidrefs",	78},
        {"sys.syschildinsts",	80},
        {"sys.syscompfragments",	82},
        {"sys.sysftstops",	85},
        {"sys.sysqnames",	90},
        {"sys.sysxmlcomponent",	91},
        {"sys.sysxmlfacet",	92},
        {"sys.sysxmlplacement",	93},
        {"sys.sysobjkeycrypts",	94},
        {"sys.sysasymkeys",	95},
        {"sys.syssqlguides",	96},
        {"sys.sysbinsubobjs",	97},
        {"sys.syssoftobjrefs",	98},
      };

    /// <summary>
    /// SQL Server 2008 table, holding the 2005 entries minus sys.sysrowsetcolumns,
    /// sys.syshobtcolumns, sys.syshobts, sys.sysserefs and sys.sysdbfiles. On 2008 backups those
    /// names fall through to the sys.objects query.
    /// </summary>
    static readonly Dictionary<string, int> sqlServer2008Objects =
      new Dictionary<string, int>()
      {
        {"sys.syspalnames",	-370477980},
        {"sys.sysbinpals",	-337236194},
        {"sys.syspalvalues",	-147918555},
        {"sys.sysrscols",	3},
        {"sys.sysrowsets",	5},
        {"sys.sysallocunits",	7},
        {"sys.sysfiles1",	8},
        {"sys.syspriorities",	17},
        {"sys.sysdbfrag",	18},
        {"sys.sysfgfrag",	19},
        {"sys.syspru",	21},
        {"sys.sysbrickfiles",	22},
        {"sys.sysphfg",	23},
        {"sys.sysprufiles",	24},
        {"sys.sysftinds",	25},
        {"sys.sysowners",	27},
        {"sys.sysdbreg",	28},
        {"sys.sysprivs",	29},
        {"sys.sysschobjs",	34},
        {"sys.syslogshippers",	39},
        {"sys.syscolpars",	41},
        {"sys.sysxlgns",	42},
        {"sys.sysxsrvs",	43},
        {"sys.sysnsobjs",	44},
        {"sys.sysusermsgs",	45},
        {"sys.syscerts",	46},
        {"sys.sysrmtlgns",	47},
        {"sys.syslnklgns",	48},
        {"sys.sysxprops",	49},
        {"sys.sysscalartypes",	50},
        {"sys.systypedsubobjs",	51},
        {"sys.sysidxstats",	54},
        {"sys.sysiscols",	55},
        {"sys.sysendpts",	56},
        {"sys.syswebmethods",	57},
        {"sys.sysbinobjs",	58},
        {"sys.sysaudacts",	59},
        {"sys.sysobjvalues",	60},
        {"sys.sysclsobjs",	64},
        {"sys.sysrowsetrefs",	65},
        {"sys.sysremsvcbinds",	67},
        {"sys.sysxmitqueue",	68},
        {"sys.sysrts",	69},
        {"sys.sysconvgroup",	71},
        {"sys.sysdesend",	72},
        {"sys.sysdercv",	73},
        {"sys.syssingleobjrefs",	74},
        {"sys.sysmultiobjrefs",	75},
        {"sys.sysguidrefs",	78},
        {"sys.syschildinsts",	80},
        {"sys.syscompfragments",	82},
        {"sys.sysftstops",	85},
        {"sys.sysqnames",	90},
        {"sys.sysxmlcomponent",	91},
        {"sys.sysxmlfacet",	92},
        {"sys.sysxmlplacement",	93},
        {"sys.sysobjkeycrypts",	94},
        {"sys.sysasymkeys",	95},
        {"sys.syssqlguides",	96},
        {"sys.sysbinsubobjs",	97},
        {"sys.syssoftobjrefs",	98},
      };

    /// <summary>
    /// SQL Server 2012 table. It adds entries such as sys.sysclones, sys.sysseobjvalues and the
    /// matrix, column-store and full-text tables, and places sys.sysdbfiles at 20.
    /// </summary>
    static readonly Dictionary<string, int> sqlServer2012Objects =
      new Dictionary<string, int>()
      {
        {"sys.syspalnames",	-370477980},
        {"sys.sysbinpals",	-337236194},
        {"sys.syspalvalues",	-147918555},
        {"sys.sysrscols",	3},
        {"sys.sysrowsets",	5},
        {"sys.sysclones",	6},
        {"sys.sysallocunits",	7},
        {"sys.sysfiles1",	8},
        {"sys.sysseobjvalues",	9},
        {"sys.sysmatrixages",	16},
        {"sys.syspriorities",	17},
        {"sys.sysdbfrag",	18},
        {"sys.sysfgfrag",	19},
        {"sys.sysdbfiles",	20},
        {"sys.syspru",	21},
        {"sys.sysbrickfiles",	22},
        {"sys.sysphfg",	23},
        {"sys.sysprufiles",	24},
        {"sys.sysftinds",	25},
        {"sys.sysowners",	27},
        {"sys.sysdbreg",	28},
        {"sys.sysprivs",	29},
        {"sys.sysschobjs",	34},
        {"sys.syslogshippers",	39},
        {"sys.syscolpars",	41},
        {"sys.sysxlgns",	42},
        {"sys.sysxsrvs",	43},
        {"sys.sysnsobjs",	44},
        {"sys.sysusermsgs",	45},
        {"sys.syscerts",	46},
        {"sys.sysrmtlgns",	47},
        {"sys.syslnklgns",	48},
        {"sys.sysxprops",	49},
        {"sys.sysscalartypes",	50},
        {"sys.systypedsubobjs",	51},
        {"sys.sysidxstats",	54},
        {"sys.sysiscols",	55},
        {"sys.sysendpts",	56},
        {"sys.syswebmethods",	57},
        {"sys.sysbinobjs",	58},
        {"sys.sysaudacts",	59},
        {"sys.sysobjvalues",	60},
        {"sys.sysmatrixconfig",	61},
        {"sys.syscscolsegments",	62},
        {"sys.syscsdictionaries",	63},
        {"sys.sysclsobjs",	64},
        {"sys.sysrowsetrefs",	65},
        {"sys.sysremsvcbinds",	67},
        {"sys.sysxmitqueue",	68},
        {"sys.sysrts",	69},
        {"sys.sysmatrixbricks",	70},
        {"sys.sysconvgroup",	71},
        {"sys.sysdesend",	72},
        {"sys.sysdercv",	73},
        {"sys.syssingleobjrefs",	74},
        {"sys.sysmultiobjrefs",	75},
        {"sys.sysmatrixmanagers",	77},
        {"sys.sysguidrefs",	78},
        {"sys.sysfoqueues",	79},
        {"sys.syschildinsts",	80},
        {"sys.sysextendedrecoveryforks",	81},
        {"sys.syscompfragments",	82},
        {"sys.sysftsemanticsdb",	84},
        {"sys.sysftstops",	85},
        {"sys.sysftproperties",	86},
        {"sys.sysxmitbody",	87},
        {"sys.sysfos",	89},
        {"sys.sysqnames",	90},
        {"sys.sysxmlcomponent",	91},
        {"sys.sysxmlfacet",	92},
        {"sys.sysxmlplacement",	93},
        {"sys.sysobjkeycrypts",	94},
        {"sys.sysasymkeys",	95},
        {"sys.syssqlguides",	96},
        {"sys.sysbinsubobjs",	97},
        {"sys.syssoftobjrefs",	98},
      };

    /// <summary>
    /// SQL Server 2014 table, holding the 2012 entries plus sys.syscsrowgroups, the four
    /// sys.sysext* tables and sys.sysmatrixageforget.
    /// </summary>
    static readonly Dictionary<string, int> sqlServer2014Objects =
      new Dictionary<string, int>()
      {
        {"sys.syspalnames",	-370477980},
        {"sys.sysbinpals",	-337236194},
        {"sys.syspalvalues",	-147918555},
        {"sys.sysrscols",	3},
        {"sys.sysrowsets",	5},
        {"sys.sysclones",	6},
        {"sys.sysallocunits",	7},
        {"sys.sysfiles1",	8},
        {"sys.sysseobjvalues",	9},
        {"sys.sysmatrixages",	16},
        {"sys.syspriorities",	17},
        {"sys.sysdbfrag",	18},
        {"sys.sysfgfrag",	19},
        {"sys.sysdbfiles",	20},
        {"sys.syspru",	21},
        {"sys.sysbrickfiles",	22},
        {"sys.sysphfg",	23},
        {"sys.sysprufiles",	24},
        {"sys.sysftinds",	25},
        {"sys.sysowners",	27},
        {"sys.sysdbreg",	28},
        {"sys.sysprivs",	29},
        {"sys.sysschobjs",	34},
        {"sys.syscsrowgroups",	35},
        {"sys.sysextsources",	36},
        {"sys.sysexttables",	37},
        {"sys.sysextfileformats",	38},
        {"sys.syslogshippers",	39},
        {"sys.syscolpars",	41},
        {"sys.sysxlgns",	42},
        {"sys.sysxsrvs",	43},
        {"sys.sysnsobjs",	44},
        {"sys.sysusermsgs",	45},
        {"sys.syscerts",	46},
        {"sys.sysrmtlgns",	47},
        {"sys.syslnklgns",	48},
        {"sys.sysxprops",	49},
        {"sys.sysscalartypes",	50},
        {"sys.systypedsubobjs",	51},
        {"sys.sysidxstats",	54},
        {"sys.sysiscols",	55},
        {"sys.sysendpts",	56},
        {"sys.syswebmethods",	57},
        {"sys.sysbinobjs",	58},
        {"sys.sysaudacts",	59},
        {"sys.sysobjvalues",	60},
        {"sys.sysmatrixconfig",	61},
        {"sys.syscscolsegments",	62},
        {"sys.syscsdictionaries",	63},
        {"sys.sysclsobjs",	64},
        {"sys.sysrowsetrefs",	65},
        {"sys.sysremsvcbinds",	67},
        {"sys.sysxmitqueue",	68},
        {"sys.sysrts",	69},
        {"sys.sysmatrixbricks",	70},
        {"sys.sysconvgroup",	71},
        {"sys.sysdesend",	72},
        {"sys.sysdercv",	73},
        {"sys.syssingleobjrefs",	74},
        {"sys.sysmultiobjrefs",	75},
        {"sys.sysmatrixmanagers",	77},
        {"sys.sysguidrefs",	78},
        {"sys.sysfoqueues",	79},
        {"sys.syschildinsts",	80},
        {"sys.sysextendedrecoveryforks",	81},
        {"sys.syscompfragments",	82},
        {"sys.sysmatrixageforget",	83},
        {"sys.sysftsemanticsdb",	84},
        {"sys.sysftstops",	85},
        {"sys.sysftproperties",	86},
        {"sys.sysxmitbody",	87},
        {"sys.sysfos",	89},
        {"sys.sysqnames",	90},
        {"sys.sysxmlcomponent",	91},
        {"sys.sysxmlfacet",	92},
        {"sys.sysxmlplacement",	93},
        {"sys.sysobjkeycrypts",	94},
        {"sys.sysasymkeys",	95},
        {"sys.syssqlguides",	96},
        {"sys.sysbinsubobjs",	97},
        {"sys.syssoftobjrefs",	98},
      };

    /// <summary>
    /// Used for both SQL Server 2016 and vNext backups; it holds the 2014 entries plus
    /// sys.sysmultiobjvalues.
    /// </summary>
    static readonly Dictionary<string, int> sqlServer2016Objects =
      new Dictionary<string, int>()
      {
        {"sys.syspalnames",	-370477980},
        {"sys.sysbinpals",	-337236194},
        {"sys.syspalvalues",	-147918555},
        {"sys.sysrscols",	3},
        {"sys.sysrowsets",	5},
        {"sys.sysclones",	6},
        {"sys.sysallocunits",	7},
        {"sys.sysfiles1",	8},
        {"sys.sysseobjvalues",	9},
        {"sys.sysmatrixages",	16},
        {"sys.syspriorities",	17},
        {"sys.sysdbfrag",	18},
        {"sys.sysfgfrag",	19},
        {"sys.sysdbfiles",	20},
        {"sys.syspru",	21},
        {"sys.sysbrickfiles",	22},
        {"sys.sysphfg",	23},
        {"sys.sysprufiles",	24},
        {"sys.sysftinds",	25},
        {"sys.sysowners",	27},
        {"sys.sysdbreg",	28},
        {"sys.sysprivs",	29},
        {"sys.sysschobjs",	34},
        {"sys.syscsrowgroups",	35},
        {"sys.sysextsources",	36},
        {"sys.sysexttables",	37},
        {"sys.sysextfileformats",	38},
        {"sys.syslogshippers",	39},
        {"sys.sysmultiobjvalues",	40},
        {"sys.syscolpars",	41},
        {"sys.sysxlgns",	42},
        {"sys.sysxsrvs",	43},
        {"sys.sysnsobjs",	44},
        {"sys.sysusermsgs",	45},
        {"sys.syscerts",	46},
        {"sys.sysrmtlgns",	47},
        {"sys.syslnklgns",	48},
        {"sys.sysxprops",	49},
        {"sys.sysscalartypes",	50},
        {"sys.systypedsubobjs",	51},
        {"sys.sysidxstats",	54},
        {"sys.sysiscols",	55},
        {"sys.sysendpts",	56},
        {"sys.syswebmethods",	57},
        {"sys.sysbinobjs",	58},
        {"sys.sysaudacts",	59},
        {"sys.sysobjvalues",	60},
        {"sys.sysmatrixconfig",	61},
        {"sys.syscscolsegments",	62},
        {"sys.syscsdictionaries",	63},
        {"sys.sysclsobjs",	64},
        {"sys.sysrowsetrefs",	65},
        {"sys.sysremsvcbinds",	67},
        {"sys.sysxmitqueue",	68},
        {"sys.sysrts",	69},
        {"sys.sysmatrixbricks",	70},
        {"sys.sysconvgroup",	71},
        {"sys.sysdesend",	72},
        {"sys.sysdercv",	73},
        {"sys.syssingleobjrefs",	74},
        {"sys.sysmultiobjrefs",	75},
        {"sys.sysmatrixmanagers",	77},
        {"sys.sysguidrefs",	78},
        {"sys.sysfoqueues",	79},
        {"sys.syschildinsts",	80},
        {"sys.sysextendedrecoveryforks",	81},
        {"sys.syscompfragments",	82},
        {"sys.sysmatrixageforget",	83},
        {"sys.sysftsemanticsdb",	84},
        {"sys.sysftstops",	85},
        {"sys.sysftproperties",	86},
        {"sys.sysxmitbody",	87},
        {"sys.sysfos",	89},
        {"sys.sysqnames",	90},
        {"sys.sysxmlcomponent",	91},
        {"sys.sysxmlfacet",	92},
        {"sys.sysxmlplacement",	93},
        {"sys.sysobjkeycrypts",	94},
        {"sys.sysasymkeys",	95},
        {"sys.syssqlguides",	96},
        {"sys.sysbinsubobjs",	97},
        {"sys.syssoftobjrefs",	98},
      };


    #endregion
  }
}
