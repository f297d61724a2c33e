using System;

namespace Devart.SytaTor
{
  /// <summary>
  /// The connections the program keeps (used by parts 003, 005, 010, 015, 020, fetched with
  /// ServiceManager.GetService): the default one of a provider, one found or created from a connection string,
  /// and the notice before one is removed. DataConnectionService, registered by the program at start.
  /// </summary>
  [System.Runtime.InteropServices.Guid("b5bfe6ee-e083-4c5a-bf92-3f5ba34376a7")]
  public partial interface IDataConnectionService
  {
    event EventHandler<ConnectionsCancelEventArgs> ConnectionRemoving;

    event EventHandler<IDataConnection> ConnectionRemoved;

    int Count { get; }

    IDataConnection GetDefaultConnection(Guid provider);

    IDataConnection FindConnection(Guid provider, string connectionString, string name);

    IDataConnection CreateConnection(Guid provider, string connectionString, string name, bool open, bool save);
  }
}
