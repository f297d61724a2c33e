// Stand-in for Devart.Data.SqlServer (the maker's SQL Server provider, not served): the connection, written
// from the callers in 007 and 011, as the program's connection extension (000_Core). It hands the work on to
// System.Data.SqlClient; the server's errors come back as this provider's SqlException and messages as its
// InfoMessage, and a command whose error leaves the connection closed raises ConnectionLost.
using System.Data;
using System.Data.Common;
using Devart.Common;
using Devart.SytaTor.Data;
using Client = System.Data.SqlClient;

namespace Devart.Data.SqlServer
{
  public class SqlConnection : DbConnection, IDbConnectionExtension
  {
    private string connectionString = string.Empty;
    private SqlInfoMessageEventHandler infoMessage;

    public SqlConnection()
    {
      Inner = new Client.SqlConnection();
      Inner.StateChange += (sender, e) => OnStateChange(e);
    }

    public SqlConnection(string connectionString)
      : this()
    {
      ConnectionString = connectionString;
    }

    internal Client.SqlConnection Inner { get; }

    /// <summary>The transaction begun on this connection, while it is pending.</summary>
    internal SqlTransaction PendingTransaction { get; set; }

    /// <summary>Raised with the error when the connection fails to open.</summary>
    public event DbConnectionErrorEventHandler Error;

    public bool LocalFailover { get; set; }

    /// <summary>Raised when a command fails and the error has closed the connection.</summary>
    public event ConnectionLostEventHandler ConnectionLost;

    public event SqlInfoMessageEventHandler InfoMessage
    {
      add
      {
        if (infoMessage == null)
          Inner.InfoMessage += OnInnerInfoMessage;
        infoMessage += value;
      }
      remove
      {
        infoMessage -= value;
        if (infoMessage == null)
          Inner.InfoMessage -= OnInnerInfoMessage;
      }
    }

    /// <summary>When true, errors of low severity arrive through InfoMessage instead of an exception.</summary>
    public bool FireInfoMessageEventOnUserErrors
    {
      get { return Inner.FireInfoMessageEventOnUserErrors; }
      set { Inner.FireInfoMessageEventOnUserErrors = value; }
    }

    /// <summary>
    /// The connection string as given; the keys that only this provider knows (see
    /// SqlConnectionStringBuilder) are left out of the one handed on.
    /// </summary>
    public override string ConnectionString
    {
      get { return connectionString; }
      set
      {
        connectionString = value ?? string.Empty;
        Inner.ConnectionString = new SqlConnectionStringBuilder(connectionString).ToClientConnectionString();
      }
    }

    public override int ConnectionTimeout => Inner.ConnectionTimeout;
    public override string Database => Inner.Database;
    public override string DataSource => Inner.DataSource;
    public override string ServerVersion => Inner.ServerVersion;
    public override ConnectionState State => Inner.State;

    public override void Open()
    {
      try
      {
        Inner.Open();
      }
      catch (Client.SqlException e)
      {
        SqlException error = new SqlException(e);
        Error?.Invoke(this, new DbConnectionErrorEventArgs(error));
        throw error;
      }
    }

    public override void Close()
    {
      PendingTransaction = null;
      Inner.Close();
    }

    public override void ChangeDatabase(string databaseName)
    {
      try
      {
        Inner.ChangeDatabase(databaseName);
      }
      catch (Client.SqlException e)
      {
        throw new SqlException(e);
      }
    }

    public new SqlTransaction BeginTransaction()
    {
      return BeginTransaction(IsolationLevel.ReadCommitted);
    }

    public new SqlTransaction BeginTransaction(IsolationLevel isolationLevel)
    {
      return (SqlTransaction)BeginDbTransaction(isolationLevel);
    }

    protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
    {
      try
      {
        PendingTransaction = new SqlTransaction(this, Inner.BeginTransaction(isolationLevel));
        return PendingTransaction;
      }
      catch (Client.SqlException e)
      {
        throw new SqlException(e);
      }
    }

    public new SqlCommand CreateCommand()
    {
      return new SqlCommand(null, this);
    }

    protected override DbCommand CreateDbCommand()
    {
      return CreateCommand();
    }

    /// <summary>Turns the client's error into this provider's; a closed connection is reported as lost.</summary>
    internal SqlException Failed(Client.SqlException error)
    {
      SqlException result = new SqlException(error);
      if (Inner.State != ConnectionState.Open)
        ConnectionLost?.Invoke(this, new ConnectionLostEventArgs(result));
      return result;
    }

    private void OnInnerInfoMessage(object sender, Client.SqlInfoMessageEventArgs e)
    {
      infoMessage?.Invoke(this, new SqlInfoMessageEventArgs(e.Message, SqlException.ErrorsOf(e.Errors)));
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        Inner.Dispose();
      base.Dispose(disposing);
    }
  }
}
