// Stand-in for Devart.Data.SQLite (the maker's SQLite provider, not served): a command, written from the
// callers in 025. Each run hands the text, the parameters and the connection's pending transaction on to a
// Microsoft.Data.Sqlite command.
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace Devart.Data.SQLite
{
  public class SQLiteCommand : DbCommand
  {
    private string commandText;
    private SQLiteConnection connection;
    private SQLiteTransaction transaction;
    private readonly SQLiteParameterCollection parameters = new SQLiteParameterCollection();
    private SqliteCommand inner;
    private bool prepared;

    public SQLiteCommand()
      : this(null, null, null)
    {
    }

    public SQLiteCommand(string commandText)
      : this(commandText, null, null)
    {
    }

    public SQLiteCommand(string commandText, SQLiteConnection connection)
      : this(commandText, connection, null)
    {
    }

    public SQLiteCommand(string commandText, SQLiteConnection connection, SQLiteTransaction transaction)
    {
      CommandText = commandText;
      this.connection = connection;
      this.transaction = transaction;
    }

    public override string CommandText
    {
      get { return commandText; }
      set
      {
        commandText = value;
        prepared = false;
      }
    }

    public override int CommandTimeout { get; set; } = 30;

    public override CommandType CommandType { get; set; } = CommandType.Text;

    public override bool DesignTimeVisible { get; set; }

    public override UpdateRowSource UpdatedRowSource { get; set; }

    public new SQLiteConnection Connection
    {
      get { return connection; }
      set { connection = value; }
    }

    protected override DbConnection DbConnection
    {
      get { return connection; }
      set { connection = (SQLiteConnection)value; }
    }

    public new SQLiteTransaction Transaction
    {
      get { return transaction; }
      set { transaction = value; }
    }

    protected override DbTransaction DbTransaction
    {
      get { return transaction; }
      set { transaction = (SQLiteTransaction)value; }
    }

    public new SQLiteParameterCollection Parameters
    {
      get { return parameters; }
    }

    protected override DbParameterCollection DbParameterCollection
    {
      get { return parameters; }
    }

    /// <summary>True after Prepare, until the text changes or Unprepare is called.</summary>
    public bool IsPrepared
    {
      get { return prepared; }
    }

    public void Unprepare()
    {
      prepared = false;
    }

    public override void Prepare()
    {
      Bind().Prepare();
      prepared = true;
    }

    public override void Cancel()
    {
      if (inner != null)
        inner.Cancel();
    }

    protected override DbParameter CreateDbParameter()
    {
      return new SQLiteParameter();
    }

    public override int ExecuteNonQuery()
    {
      return Bind().ExecuteNonQuery();
    }

    public override object ExecuteScalar()
    {
      // Through this provider's reader, so that a scalar has the type its column gives.
      using (SQLiteDataReader reader = ExecuteReader())
        return reader.Read() ? reader.GetValue(0) : null;
    }

    public new SQLiteDataReader ExecuteReader()
    {
      return ExecuteReader(CommandBehavior.Default);
    }

    public new SQLiteDataReader ExecuteReader(CommandBehavior behavior)
    {
      return new SQLiteDataReader(Bind().ExecuteReader(behavior), behavior);
    }

    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
    {
      return ExecuteReader(behavior);
    }

    private SqliteCommand Bind()
    {
      if (connection == null)
        throw new InvalidOperationException("The command has no connection.");
      if (inner == null || inner.Connection != connection.Inner)
      {
        if (inner != null)
          inner.Dispose();
        inner = connection.Inner.CreateCommand();
      }
      if (inner.CommandText != (commandText ?? string.Empty))
        inner.CommandText = commandText ?? string.Empty;
      inner.CommandTimeout = CommandTimeout;
      inner.CommandType = CommandType;
      SqliteTransaction own = transaction == null ? null : transaction.Inner;
      inner.Transaction = own != null && own.Connection != null ? own : connection.PendingTransaction;
      inner.Parameters.Clear();
      foreach (SQLiteParameter parameter in parameters)
        inner.Parameters.Add(parameter.ToInner());
      return inner;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && inner != null)
      {
        inner.Dispose();
        inner = null;
      }
      base.Dispose(disposing);
    }
  }
}
