using System;
using System.Collections.Generic;
using System.Data;
using Devart.SytaTor.Data;

namespace Devart.SytaTor.Utils
{
  /// <summary>
  /// Runs a query on a connection of a connection support, in the given database: the connection is locked for the
  /// query and unlocked after it, also when it fails. Written with the forms 016's searchers call; further forms go
  /// in partial files.
  /// </summary>
  public static partial class QueryHelper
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
  }
}
