/*
 * Declares part of a partial interface for an open connection. It covers read-only state such as
 * the provider, database and open flag, and the Closing and StateChange events. It also has
 * factories for commands, scripts, data tables, objects and raw connections, plus opening,
 * pinging, killing and database switching on those raw connections.
 */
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

    /// <summary>
    /// The database argument defaults to null. The result is the extension type, while
    /// UnlockIDbConnection below takes the plain System.Data.IDbConnection.
    /// </summary>
    Devart.SytaTor.Data.IDbConnectionExtension LockIDbConnection(string database = null);

    void UnlockIDbConnection(System.Data.IDbConnection connection, bool flag, bool otherFlag);

    IDbObject FindDatabase(string name, Devart.SytaTor.Data.IDbCommandExtension command);

    string[] GetDatabaseNames(bool flag);

    object GetProperty(string name);

    /// <summary>
    /// This is the only property declared here with a setter; every other property is read-only.
    /// </summary>
    SchemaType SchemaType { get; set; }

    bool SupportKillIDbConnection { get; }

    bool PromptForPassword { get; }

    Devart.Shell.IHierarchy Hierarchy { get; }

    void Open();

    /// <summary>
    /// This is the one opening method that takes a CancellationToken and returns a Task.
    /// </summary>
    System.Threading.Tasks.Task OpenAsync(System.Threading.CancellationToken cancellationToken);

    void OpenFromAsyncOperation(Devart.Shell.IAsyncOperation operation);

    void Ping();

    bool IsFatalError(Exception exception);

    bool LoginEquivalentTo(string connectionString);

    string GetDefaultName();

    System.Collections.Generic.Dictionary<string, string> GetSecurityInfo();

    void ChangeDatabase(System.Data.IDbConnection connection, string database);

    Devart.SytaTor.Data.IDbConnectionExtension CreateIDbConnection();

    void RemoveIDbConnection(System.Data.IDbConnection connection);

    void KillIDbConnection(System.Data.IDbConnection connection);

    /// <summary>
    /// The method returns void; its callback takes an object array, the same type as args.
    /// </summary>
    void KillIDbConnectionAsync(System.Data.IDbConnection connection, Action<object[]> callback, object[] args);

    Devart.SytaTor.Data.IDbDataTable CreateDataTable();

    /// <summary>
    /// Because types is a params array, callers may pass zero or more type strings after name.
    /// </summary>
    IDbObject CreateObjectByType(string typeName, bool isReferenceCreate, bool withPropWarn, bool throwExceptions, string name, params string[] types);
  }
}
