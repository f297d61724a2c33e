using System.Data;
using Devart.SytaTor.Data;

namespace Devart.SytaTor.Utils
{
  /// <summary>The forms of QueryHelper that the Generate Script export (020) calls, on a command it holds.</summary>
  public static partial class QueryHelper
  {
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
  }
}
