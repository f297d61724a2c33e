namespace Devart.SytaTor.Data
{
  /// <summary>Members of a data table filled from a database that the data editor (003) calls.</summary>
  public partial interface IDbDataTable
  {
    System.Data.DataRowCollection Rows { get; }

    /// <summary>Whether the table has been opened (its command run).</summary>
    bool Active { get; }

    /// <summary>Whether every row of the command's result has been read.</summary>
    bool IsFetchFinished { get; }

    /// <summary>Stops reading the command's rows.</summary>
    void CancelFetch();
  }
}

namespace Devart.SytaTor.Data
{
  /// <summary>A row of a data table filled from a database as its list gives it: the row and its place in the table.</summary>
  public interface IDbDataRowView
  {
    System.Data.DataRow Row { get; }

    int Index { get; }
  }
}
