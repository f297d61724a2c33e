// Stand-in for Devart.Data.SQLite (the maker's SQLite provider, not served): a transaction, handing on to
// Microsoft.Data.Sqlite's.
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace Devart.Data.SQLite
{
  public class SQLiteTransaction : DbTransaction
  {
    private readonly SQLiteConnection connection;

    internal SQLiteTransaction(SQLiteConnection connection, SqliteTransaction inner)
    {
      this.connection = connection;
      Inner = inner;
    }

    internal SqliteTransaction Inner { get; }

    public new SQLiteConnection Connection
    {
      get { return Inner.Connection == null ? null : connection; }
    }

    protected override DbConnection DbConnection
    {
      get { return Connection; }
    }

    public override IsolationLevel IsolationLevel
    {
      get { return Inner.IsolationLevel; }
    }

    public override void Commit()
    {
      Inner.Commit();
    }

    public override void Rollback()
    {
      Inner.Rollback();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        Inner.Dispose();
      base.Dispose(disposing);
    }
  }
}
