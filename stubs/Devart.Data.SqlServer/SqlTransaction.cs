// Stand-in for Devart.Data.SqlServer (the maker's SQL Server provider, not served): a transaction, handing on
// to System.Data.SqlClient's.
using System.Data;
using System.Data.Common;
using Client = System.Data.SqlClient;

namespace Devart.Data.SqlServer
{
  public class SqlTransaction : DbTransaction
  {
    private readonly SqlConnection connection;

    internal SqlTransaction(SqlConnection connection, Client.SqlTransaction inner)
    {
      this.connection = connection;
      Inner = inner;
    }

    internal Client.SqlTransaction Inner { get; }

    public new SqlConnection Connection => Inner.Connection == null ? null : connection;
    protected override DbConnection DbConnection => Connection;
    public override IsolationLevel IsolationLevel => Inner.IsolationLevel;

    public override void Commit()
    {
      try
      {
        Inner.Commit();
      }
      catch (Client.SqlException e)
      {
        throw connection.Failed(e);
      }
      finally
      {
        Ended();
      }
    }

    public override void Rollback()
    {
      try
      {
        Inner.Rollback();
      }
      catch (Client.SqlException e)
      {
        throw connection.Failed(e);
      }
      finally
      {
        Ended();
      }
    }

    private void Ended()
    {
      if (connection.PendingTransaction == this)
        connection.PendingTransaction = null;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        Inner.Dispose();
        Ended();
      }
      base.Dispose(disposing);
    }
  }
}
