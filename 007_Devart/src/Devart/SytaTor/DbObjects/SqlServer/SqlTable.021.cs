namespace Devart.SytaTor.DbObjects.SqlServer
{
  /// <summary>A table's part in system versioning (SQL Server's temporal_type of sys.tables).</summary>
  public enum VersionedTemporalTableType
  {
    NonTemporalTable = 0,
    HistoryTable = 1,
    SystemVersionedTemporalTable = 2
  }

  /// <summary>The temporal kind of a table, which 021's Generate Script reads (it leaves out history tables).</summary>
  public partial class SqlTable
  {
    public VersionedTemporalTableType TemporalType { get; set; }
  }

  /// <summary>
  /// The kinds of column that 021's Generate Script leaves out of the data it scripts: a virtual column, the XML
  /// column set of sparse columns, and a system-versioned table's period (row start or end) column.
  /// </summary>
  public partial class SqlColumn
  {
    public bool IsVirtual { get; set; }

    public bool IsXmlColumnSet { get; set; }

    public bool IsTemporalDateTime { get; set; }
  }

  public partial class SqlColumnType
  {
    /// <summary>geometry and geography.</summary>
    public bool IsSpatial => Key == "geometry" || Key == "geography";
  }
}
