using System.Data;
using Devart.SytaTor.Data;

namespace Devart.SytaTor.Utils
{
  /// <summary>Reads the rows of a query (021's Generate Script reads the session's isolation level).</summary>
  public delegate void ReaderReadDelegate(IDataReader reader);

  public static partial class QueryHelper
  {
    /// <summary>Runs the command's query on its connection, opened when it is closed, and hands its reader to read.</summary>
    public static void ExecuteReader(IDbConnectionExtension connection, IDbCommandExtension command, ReaderReadDelegate read)
    {
      if (connection.State != ConnectionState.Open)
        connection.Open();
      using (IDataReader reader = command.ExecuteReader())
        read(reader);
    }
  }
}
