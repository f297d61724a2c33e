// Stand-in for Devart.Data.SQLite (the maker's SQLite provider, not served): a data reader, handing every call
// on to Microsoft.Data.Sqlite's reader.
using System.Data;
using Devart.Common;
using Microsoft.Data.Sqlite;

namespace Devart.Data.SQLite
{
  public class SQLiteDataReader : DbDataReaderWrapper
  {
    internal SQLiteDataReader(SqliteDataReader inner, CommandBehavior behavior)
      : base(inner, behavior)
    {
    }
  }
}
