using System;

namespace Devart.SytaTor
{
  /// <summary>
  /// An open database connection as the parts use it (003-007, 010, 015-017, 020, 021): the provider, database,
  /// server, connection string and the connection it belongs to.
  /// </summary>
  public partial interface IDataConnectionSupport
  {
    Guid Provider { get; }

    string Database { get; }

    string ConnectionString { get; }

    bool IsOpen { get; }

    IDataConnection DataConnection { get; }

    IServerInformation ServerInformation { get; }
  }
}
