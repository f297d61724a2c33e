using System;
using System.Data;
using System.Data.Common;

namespace Devart.SytaTor.Data
{
  /// <summary>
  /// What the program keeps about a data table beside its rows: the schema table of its query, the database and
  /// connection it was read from, and whether it may be edited.
  /// </summary>
  public class DataTableInfo
  {
    public DataTable Schema { get; set; }

    public bool ReadOnly { get; set; }

    public string Database { get; set; }

    public IDataConnectionSupport DataConnectionSupport { get; set; }

    // What the data editor reads of a table's info: how it was fetched and on which connection.
    /// <summary>The fetch connection stays open after the rows are read (more rows may be fetched on it).</summary>
    public bool KeepConnection { get; set; }

    /// <summary>The connection the rows are read on while the fetch goes on.</summary>
    public IDbConnection FetchConnection { get; set; }

    /// <summary>A connection opened for this table alone, which the executor runs on instead of its own.</summary>
    public IDbConnection DedicatedConnection { get; set; }

    /// <summary>The reader the rows are fetched from.</summary>
    public IDataReader DataReader { get; set; }

    /// <summary>The key columns are read after the rows (the query was run without its key information).</summary>
    public bool GetKeyInfoLater { get; set; }

    /// <summary>The table's query may be run again to refresh it.</summary>
    public bool CanRefreshData { get; set; }

    /// <summary>The rows were fetched a page at a time: a page of PageLength rows from the row PageOffset.</summary>
    public bool PaginalModeUsed { get; set; }

    public int PageLength { get; set; }

    public int PageOffset { get; set; }

    /// <summary>How the editor opens this table, when the one who filled it chose (else the editor's option decides).</summary>
    public DataEditorInitialMode? InitialEditorMode { get; set; }

    /// <summary>The kind of the statement that filled the table (a table filled by other than a SELECT is not edited).</summary>
    public SqlStatementType StatementType { get; set; }

    /// <summary>Applies kept column properties once the table's rows are read (the data editor's fill calls it).</summary>
    public IPropertiesObserver PropertiesObserver { get; set; }
  }

  public static class DataTableExtensions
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

  /// <summary>Handles the provider's notice that a row of a data table is about to be written to the database.</summary>
  public delegate void DbRowUpdatingEventHandler(object sender, RowUpdatingEventArgs e);

  /// <summary>Applies the properties kept for a table's columns once its rows are read.</summary>
  public interface IPropertiesObserver
  {
    void ApplyProperties();
  }
}
