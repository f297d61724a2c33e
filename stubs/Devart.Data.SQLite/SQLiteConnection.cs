// Stand-in for Devart.Data.SQLite (the maker's SQLite provider, not served): the connection, written from the
// callers in 025. It hands the work on to Microsoft.Data.Sqlite; user functions and collations registered here
// run in SQLite's queries.
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace Devart.Data.SQLite
{
  public class SQLiteConnection : DbConnection
  {
    private string connectionString = string.Empty;
    private SqliteConnection inner;
    private SQLiteTransaction transaction;

    public SQLiteConnection()
    {
    }

    public SQLiteConnection(string connectionString)
    {
      ConnectionString = connectionString;
    }

    internal SqliteConnection Inner
    {
      get { return inner ?? (inner = new SqliteConnection(connectionString)); }
    }

    /// <summary>The transaction begun on this connection while it is still pending, else null.</summary>
    internal SqliteTransaction PendingTransaction
    {
      get { return transaction != null && transaction.Inner.Connection != null ? transaction.Inner : null; }
    }

    public override string ConnectionString
    {
      get { return connectionString; }
      set
      {
        connectionString = value ?? string.Empty;
        if (inner != null)
          inner.ConnectionString = connectionString;
      }
    }

    public override string Database
    {
      get { return "main"; }
    }

    public override string DataSource
    {
      get { return Inner.DataSource; }
    }

    public override string ServerVersion
    {
      get { return Inner.ServerVersion; }
    }

    public override ConnectionState State
    {
      get { return inner == null ? ConnectionState.Closed : inner.State; }
    }

    public override void Open()
    {
      Inner.Open();
    }

    public override void Close()
    {
      if (inner != null)
        inner.Close();
      transaction = null;
    }

    public override void ChangeDatabase(string databaseName)
    {
      Inner.ChangeDatabase(databaseName);
    }

    /// <summary>
    /// Makes a scalar function or a collation known to this connection's queries, now or when it opens.
    /// </summary>
    public void RegisterFunction(SQLiteFunction function)
    {
      function.Register(this, Inner);
    }

    public new SQLiteTransaction BeginTransaction()
    {
      return (SQLiteTransaction)BeginDbTransaction(IsolationLevel.Unspecified);
    }

    public new SQLiteTransaction BeginTransaction(IsolationLevel isolationLevel)
    {
      return (SQLiteTransaction)BeginDbTransaction(isolationLevel);
    }

    protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
    {
      transaction = new SQLiteTransaction(this, Inner.BeginTransaction(isolationLevel));
      return transaction;
    }

    /// <summary>Creates the command through CreateDbCommand, so a derived connection's command type is used.</summary>
    public new SQLiteCommand CreateCommand()
    {
      return (SQLiteCommand)CreateDbCommand();
    }

    protected override DbCommand CreateDbCommand()
    {
      return new SQLiteCommand(null, this);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && inner != null)
      {
        inner.Dispose();
        inner = null;
      }
      transaction = null;
      base.Dispose(disposing);
    }
  }
}
