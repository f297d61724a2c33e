using System;
using System.Data;

namespace Devart.SytaTor.Utils
{
  public static partial class QueryHelper
  {
    /// <summary>
    /// Runs the query in the connection's own database and hands its reader to <paramref name="read"/> (the form the
    /// data editor's table adapter, 003, calls).
    /// </summary>
    public static void ExecuteReader(IDataConnectionSupport connectionSupport, string sql, Action<IDataReader> read)
    {
      ExecuteReader(connectionSupport, sql, null, read, null);
    }
  }
}
