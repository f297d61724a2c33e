using System;
using System.Collections.Generic;
using System.Data;
using Devart.SytaTor.Data;

namespace Devart.SytaTor.Utils
{
  /// <summary>
  /// Runs a query on a connection of a connection support, in the given database: the connection is locked for the
  /// query and unlocked after it, also when it fails.
  /// </summary>
  public static class QueryHelper
  {
    /// <summary>
    /// Runs the query and hands its reader to <paramref name="read"/>; parameters are given by name.
    /// </summary>
    public static void ExecuteReader(IDataConnectionSupport connectionSupport, string sql, IDictionary<string, object> parameters,
      Action<IDataReader> read, string database)
    {
      Execute(connectionSupport, sql, parameters, database, command =>
      {
        using (IDataReader reader = command.ExecuteReader())
          read(reader);
        return null;
      });
    }

    /// <summary>
    /// Runs the query and answers the first column of its first row.
    /// </summary>
    public static object ExecuteScalar(IDataConnectionSupport connectionSupport, string sql, string database)
    {
      return Execute(connectionSupport, sql, null, database, command => command.ExecuteScalar());
    }

    private static object Execute(IDataConnectionSupport connectionSupport, string sql, IDictionary<string, object> parameters,
      string database, Func<IDbCommand, object> run)
    {
      IDbConnectionExtension connection = connectionSupport.LockIDbConnection(database);
      try
      {
        using (IDbCommand command = connection.CreateCommand())
        {
          command.CommandText = sql;
          if (parameters != null)
          {
            foreach (KeyValuePair<string, object> value in parameters)
            {
              IDbDataParameter parameter = command.CreateParameter();
              parameter.ParameterName = value.Key;
              parameter.Value = value.Value ?? DBNull.Value;
              command.Parameters.Add(parameter);
            }
          }
          return run(command);
        }
      }
      finally
      {
        connectionSupport.UnlockIDbConnection(connection, false, false);
      }
    }

    /// <summary>
    /// Runs the query in the connection's own database and hands its reader to <paramref name="read"/> (the form the
    /// data editor's table adapter calls).
    /// </summary>
    public static void ExecuteReader(IDataConnectionSupport connectionSupport, string sql, Action<IDataReader> read)
    {
      ExecuteReader(connectionSupport, sql, null, read, null);
    }

    /// <summary>
    /// Runs a script (statements split the provider's way) on a connection already locked by the caller.
    /// </summary>
    public static void ExecuteScript(IDataConnectionSupport connectionSupport, string text, IDbConnectionExtension connection)
    {
      IDbScript script = connectionSupport.CreateScript(text);
      script.Connection = connection;
      script.Execute();
    }

    // The forms of QueryHelper that the Generate Script export calls, on a command it holds.
    public static int ExecuteNonQuery(IDbCommandExtension command, string sql)
    {
      command.CommandText = sql;
      return command.ExecuteNonQuery();
    }

    /// <summary>Runs the query on the command and answers its reader; the server's information is the caller's.</summary>
    public static IDataReader ExecuteReader(IDbCommandExtension command, string sql, IServerInformation serverInformation)
    {
      command.CommandText = sql;
      return command.ExecuteReader();
    }

    /// <summary>Runs the command's query on its connection, opened when it is closed, and hands its reader to read.</summary>
    public static void ExecuteReader(IDbConnectionExtension connection, IDbCommandExtension command, ReaderReadDelegate read)
    {
      if (connection.State != ConnectionState.Open)
        connection.Open();
      using (IDataReader reader = command.ExecuteReader())
        read(reader);
    }
  }

  /// <summary>Reads the rows of a query (Generate Script reads the session's isolation level).</summary>
  public delegate void ReaderReadDelegate(IDataReader reader);
}
