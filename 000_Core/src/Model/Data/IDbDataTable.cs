using System;
using System.Data;

namespace Devart.SytaTor.Data
{
  /// <summary>A data table of a query result (members the data editor calls).</summary>
  public partial interface IDbDataTable
  {
    // Members of a data table filled from a database that the data editor calls.
    System.Data.DataRowCollection Rows { get; }

    /// <summary>Whether the table has been opened (its command run).</summary>
    bool Active { get; }

    /// <summary>Whether every row of the command's result has been read.</summary>
    bool IsFetchFinished { get; }

    /// <summary>Stops reading the command's rows.</summary>
    void CancelFetch();

    // The fetch, count and refresh members of a data table that the data editor calls.
    string TableName { get; set; }

    System.Data.PropertyCollection ExtendedProperties { get; }

    System.Data.MissingSchemaAction MissingSchemaAction { get; set; }

    /// <summary>The connection the table's command runs on.</summary>
    System.Data.IDbConnection Connection { get; set; }

    /// <summary>An empty table of the same columns.</summary>
    System.Data.DataTable Clone();

    /// <summary>Readies the command (and the record count, when QueryRecordCount is set) without reading rows.</summary>
    void Prepare();

    /// <summary>Whether the rows of the command are counted before they are read (RecordCount).</summary>
    bool QueryRecordCount { get; set; }

    int RecordCount { get; }

    /// <summary>Reads the command's rows up to the row endRow.</summary>
    void Fill(int endRow);

    /// <summary>Stops reading rows for now; a later Fill goes on.</summary>
    void SuspendFill();

    void RefreshSchemaTable();

    RefreshRowMode RefreshMode { get; set; }

    /// <summary>The base table that edits of the rows are written to.</summary>
    string UpdatingTable { get; set; }

    /// <summary>Raised for each row read.</summary>
    event System.EventHandler RowFetched;

    /// <summary>Raised when the last row has been read.</summary>
    event System.EventHandler FetchFinished;

    // The update mode of a data table that the data editor's grid reads.
    /// <summary>Whether row changes are kept until the table is saved (else each is written at once).</summary>
    bool CachedUpdates { get; set; }

    DataColumnCollection Columns { get; }

    ConstraintCollection Constraints { get; }

    event EventHandler Disposed;

    // Members of a data table filled from a database that the data table editor calls.
    /// <summary>Raised before an edited row is written to the database.</summary>
    event DbRowUpdatingEventHandler RowUpdating;
  }

  /// <summary>A row of a data table filled from a database as its list gives it: the row and its place in the table.</summary>
  public interface IDbDataRowView
  {
    System.Data.DataRow Row { get; }

    int Index { get; }
  }

  /// <summary>How a table's rows are read again after an edit: by their keys, or the whole table.</summary>
  public enum RefreshRowMode
  {
    ByKeys,
    WholeTable
  }
}
