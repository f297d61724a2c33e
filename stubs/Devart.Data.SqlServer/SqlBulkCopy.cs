// Stand-in for Devart.Data.SqlServer (the maker's SQL Server provider, not served): bulk copy of rows into a
// table, written from the import strategy in 007. It hands on to System.Data.SqlClient's SqlBulkCopy on the
// connection's and transaction's client objects.
using System;
using System.Data;
using Client = System.Data.SqlClient;

namespace Devart.Data.SqlServer
{
  [Flags]
  public enum SqlBulkCopyOptions
  {
    Default = 0,
    KeepIdentity = 1,
    TableLock = 4,
    KeepNulls = 8,
  }

  public class SqlRowsCopiedEventArgs : EventArgs
  {
    public SqlRowsCopiedEventArgs(long rowsCopied)
    {
      RowsCopied = rowsCopied;
    }

    /// <summary>Rows copied so far in this copy.</summary>
    public long RowsCopied { get; }

    /// <summary>Set to stop the copy; WriteToServer then throws OperationAbortedException.</summary>
    public bool Abort { get; set; }
  }

  public delegate void SqlRowsCopiedEventHandler(object sender, SqlRowsCopiedEventArgs e);

  public class SqlBulkCopy : IDisposable
  {
    private readonly SqlConnection connection;
    private readonly Client.SqlBulkCopy inner;

    public SqlBulkCopy(SqlConnection connection, SqlBulkCopyOptions options, SqlTransaction externalTransaction)
    {
      this.connection = connection;
      inner = new Client.SqlBulkCopy(connection.Inner, (Client.SqlBulkCopyOptions)(int)options, externalTransaction == null ? null : externalTransaction.Inner);
      inner.SqlRowsCopied += OnInnerRowsCopied;
    }

    public event SqlRowsCopiedEventHandler SqlRowsCopied;

    public Client.SqlBulkCopyColumnMappingCollection ColumnMappings => inner.ColumnMappings;

    public int BulkCopyTimeout
    {
      get { return inner.BulkCopyTimeout; }
      set { inner.BulkCopyTimeout = value; }
    }

    public string DestinationTableName
    {
      get { return inner.DestinationTableName; }
      set { inner.DestinationTableName = value; }
    }

    public int BatchSize
    {
      get { return inner.BatchSize; }
      set { inner.BatchSize = value; }
    }

    /// <summary>Rows between two SqlRowsCopied events.</summary>
    public int NotifyAfter
    {
      get { return inner.NotifyAfter; }
      set { inner.NotifyAfter = value; }
    }

    public void WriteToServer(IDataReader reader)
    {
      try
      {
        inner.WriteToServer(reader);
      }
      catch (Client.SqlException e)
      {
        throw connection.Failed(e);
      }
    }

    private void OnInnerRowsCopied(object sender, Client.SqlRowsCopiedEventArgs e)
    {
      SqlRowsCopiedEventArgs args = new SqlRowsCopiedEventArgs(e.RowsCopied);
      SqlRowsCopied?.Invoke(this, args);
      e.Abort = args.Abort;
    }

    public void Dispose()
    {
      ((IDisposable)inner).Dispose();
    }
  }
}
