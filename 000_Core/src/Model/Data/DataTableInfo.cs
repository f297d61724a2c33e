using System;
using System.Data;

namespace Devart.SytaTor.Data
{
  /// <summary>A data table of a query result (members part 003 calls).</summary>
  public partial interface IDbDataTable
  {
    DataColumnCollection Columns { get; }

    ConstraintCollection Constraints { get; }

    event EventHandler Disposed;
  }

  /// <summary>
  /// What the program keeps about a data table beside its rows: the schema table of its query, the database and
  /// connection it was read from, and whether it may be edited.
  /// </summary>
  public partial class DataTableInfo
  {
    public DataTable Schema { get; set; }

    public bool ReadOnly { get; set; }

    public string Database { get; set; }

    public IDataConnectionSupport DataConnectionSupport { get; set; }
  }

  public static partial class DataTableExtensions
  {
    private const string InfoKey = "DataTableInfo";

    /// <summary>The table's info, made on first use and kept with the table.</summary>
    public static DataTableInfo GetInfo(this DataTable table)
    {
      DataTableInfo info = table.ExtendedProperties[InfoKey] as DataTableInfo;
      if (info == null)
      {
        info = new DataTableInfo();
        table.ExtendedProperties[InfoKey] = info;
      }
      return info;
    }

    public static DataTableInfo GetInfo(this IDbDataTable table)
    {
      return ((DataTable)table).GetInfo();
    }
  }
}
