// Stand-in for Devart.Data.SqlServer (the maker's SQL Server provider, not served): a command, written from the
// callers in 007 and 011. Each run hands the text, the parameters and the connection's pending transaction on
// to a System.Data.SqlClient command, and copies output parameter values back after it.
using System;
using System.Data;
using System.Data.Common;
using Client = System.Data.SqlClient;

namespace Devart.Data.SqlServer
{
  public class SqlCommand : DbCommand
  {
    private readonly Client.SqlCommand inner = new Client.SqlCommand();
    private readonly SqlParameterCollection parameters = new SqlParameterCollection();
    private SqlConnection connection;
    private SqlTransaction transaction;

    public SqlCommand()
    {
    }

    public SqlCommand(string commandText)
      : this(commandText, null)
    {
    }

    public SqlCommand(string commandText, SqlConnection connection)
    {
      CommandText = commandText;
      this.connection = connection;
    }

    /// <summary>Raised as each statement of the text completes, with the rows it affected.</summary>
    public event StatementCompletedEventHandler StatementCompleted
    {
      add { inner.StatementCompleted += value; }
      remove { inner.StatementCompleted -= value; }
    }

    /// <summary>
    /// Asks the provider to check the parameters against the text; SqlClient checks them itself when the
    /// command runs, so this only keeps the setting.
    /// </summary>
    public bool ParameterCheck { get; set; }

    public override string CommandText
    {
      get { return inner.CommandText; }
      set { inner.CommandText = value; }
    }

    public override int CommandTimeout
    {
      get { return inner.CommandTimeout; }
      set { inner.CommandTimeout = value; }
    }

    public override CommandType CommandType
    {
      get { return inner.CommandType; }
      set { inner.CommandType = value; }
    }

    public override bool DesignTimeVisible { get; set; }

    public override UpdateRowSource UpdatedRowSource
    {
      get { return inner.UpdatedRowSource; }
      set { inner.UpdatedRowSource = value; }
    }

    public new SqlConnection Connection
    {
      get { return connection; }
      set { connection = value; }
    }

    protected override DbConnection DbConnection
    {
      get { return connection; }
      set { connection = (SqlConnection)value; }
    }

    public new SqlTransaction Transaction
    {
      get { return transaction; }
      set { transaction = value; }
    }

    protected override DbTransaction DbTransaction
    {
      get { return transaction; }
      set { transaction = (SqlTransaction)value; }
    }

    public new SqlParameterCollection Parameters => parameters;
    protected override DbParameterCollection DbParameterCollection => parameters;

    public new SqlParameter CreateParameter() => new SqlParameter();
    protected override DbParameter CreateDbParameter() => CreateParameter();

    public override void Cancel() => inner.Cancel();

    public override void Prepare()
    {
      Run(c => { c.Prepare(); return 0; });
    }

    public override int ExecuteNonQuery()
    {
      return Run(c => c.ExecuteNonQuery());
    }

    public override object ExecuteScalar()
    {
      return Run(c => c.ExecuteScalar());
    }

    public new SqlDataReader ExecuteReader()
    {
      return ExecuteReader(CommandBehavior.Default);
    }

    public new SqlDataReader ExecuteReader(CommandBehavior behavior)
    {
      return Run(c => new SqlDataReader(c.ExecuteReader(behavior), behavior));
    }

    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
    {
      return ExecuteReader(behavior);
    }

    /// <summary>The client command bound to this command's connection, transaction and parameters.</summary>
    internal Client.SqlCommand Bind()
    {
      if (connection == null)
        throw new InvalidOperationException("The command has no connection.");
      inner.Connection = connection.Inner;
      SqlTransaction pending = transaction ?? connection.PendingTransaction;
      inner.Transaction = pending == null ? null : pending.Inner;
      inner.Parameters.Clear();
      foreach (SqlParameter parameter in parameters)
        inner.Parameters.Add(parameter.Inner);
      return inner;
    }

    private T Run<T>(Func<Client.SqlCommand, T> action)
    {
      try
      {
        return action(Bind());
      }
      catch (Client.SqlException e)
      {
        throw connection.Failed(e);
      }
      finally
      {
        // The client's parameters are this command's own; they leave the client command so that another
        // command may take them.
        inner.Parameters.Clear();
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        inner.Dispose();
      base.Dispose(disposing);
    }
  }

  public static class SqlCommandBuilder
  {
    /// <summary>Fills the parameters of a stored-procedure command from the server's description of it.</summary>
    public static void DeriveParameters(SqlCommand command)
    {
      Client.SqlCommand bound = command.Bind();
      bound.Parameters.Clear();
      try
      {
        Client.SqlCommandBuilder.DeriveParameters(bound);
      }
      catch (Client.SqlException e)
      {
        throw command.Connection.Failed(e);
      }
      command.Parameters.Clear();
      foreach (Client.SqlParameter parameter in bound.Parameters)
        command.Parameters.Add(new SqlParameter(parameter));
      bound.Parameters.Clear();
    }
  }
}
