using System;

namespace Devart.SytaTor
{
  /// <summary>
  /// An open database connection as the parts use it (003-007, 010, 015-017, 020, 021): the provider, database,
  /// server, connection string, the connection it belongs to, its commands and scripts. The member forms are those of
  /// 017's ExplorerNodeConnection, which implements it.
  /// </summary>
  public partial interface IDataConnectionSupport
  {
    Guid Provider { get; }

    string Database { get; }

    string ConnectionString { get; }

    bool IsOpen { get; }

    IDataConnection DataConnection { get; }

    IServerInformation ServerInformation { get; }

    event EventHandler Closing;

    event EventHandler StateChange;

    Devart.SytaTor.Data.IDbCommandExtension CreateCommand(string commandText);

    Devart.SytaTor.Data.IDbScript CreateScript(string text);

    Devart.SytaTor.Data.IDbConnectionExtension LockIDbConnection(string database = null);

    void UnlockIDbConnection(System.Data.IDbConnection connection, bool flag, bool otherFlag);

    IDbObject FindDatabase(string name, Devart.SytaTor.Data.IDbCommandExtension command);

    string[] GetDatabaseNames(bool flag);

    object GetProperty(string name);
  }
}
