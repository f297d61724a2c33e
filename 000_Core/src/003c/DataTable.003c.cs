using System.Data;
using System.Data.Common;

namespace Devart.SytaTor.Data
{
  /// <summary>Handles the provider's notice that a row of a data table is about to be written to the database.</summary>
  public delegate void DbRowUpdatingEventHandler(object sender, RowUpdatingEventArgs e);

  /// <summary>Members of a data table filled from a database that the data table editor (003) calls.</summary>
  public partial interface IDbDataTable
  {
    /// <summary>Raised before an edited row is written to the database.</summary>
    event DbRowUpdatingEventHandler RowUpdating;
  }

  /// <summary>Applies the properties kept for a table's columns once its rows are read.</summary>
  public interface IPropertiesObserver
  {
    void ApplyProperties();
  }

  public partial class DataTableInfo
  {
    /// <summary>Applies kept column properties once the table's rows are read (the data editor's fill calls it).</summary>
    public IPropertiesObserver PropertiesObserver { get; set; }
  }

  public static partial class DataTableExtensions
  {
    /// <summary>Notes that <paramref name="owner"/> no longer holds the table; the last owner's release disposes of it.</summary>
    public static void ReleaseDataTable(this DataTable table, object owner)
    {
      SytaTorUtils.ReleaseDataTable(table, owner);
    }

    /// <summary>Gives the connection the table's rows were read on back to its connection, and forgets it.</summary>
    public static void ReleaseFetchConnection(this DataTable table)
    {
      DataTableInfo info = table.GetInfo();
      if (info.FetchConnection != null && info.DataConnectionSupport != null)
        info.DataConnectionSupport.UnlockIDbConnection(info.FetchConnection, true, false);
      info.FetchConnection = null;
    }
  }
}
