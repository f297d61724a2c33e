using System;
using System.Data;

namespace Devart.SytaTor
{
  /// <summary>Runs queries on a connection of the program.</summary>
  public static partial class QueryHelper
  {
    /// <summary>Runs the query on the connection and hands its reader to <paramref name="read"/>.</summary>
    public static void ExecuteReader(IDataConnectionSupport connectionSupport, string query, Action<IDataReader> read)
    {
      using (IDbCommand command = connectionSupport.CreateCommand(query))
      using (IDataReader reader = command.ExecuteReader())
        read(reader);
    }
  }
}
