using System;
using System.Collections;
using System.Collections.Generic;
using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// The connections the program keeps (IDataConnectionService), registered by the program at start. A connection is
  /// made by its provider's container (ServiceManager.GetContainer(provider)) from its connection string and name,
  /// opened and kept when asked; a provider's default connection is the last one of that provider kept.
  /// </summary>
  public class DataConnectionService : IDataConnectionService
  {
    private readonly List<IDataConnection> connections = new List<IDataConnection>();

    public event EventHandler<ConnectionsCancelEventArgs> ConnectionRemoving;

    public event EventHandler<IDataConnection> ConnectionRemoved;

    public int Count => connections.Count;

    /// <summary>The provider's last kept connection (null: none is kept).</summary>
    public IDataConnection GetDefaultConnection(Guid provider)
    {
      return connections.FindLast(connection => connection.Provider == provider);
    }

    /// <summary>
    /// The kept connection of the provider with this connection string (its own or the one it shows), and this name
    /// when one is given; null when none is kept.
    /// </summary>
    public IDataConnection FindConnection(Guid provider, string connectionString, string name)
    {
      return connections.Find(connection => connection.Provider == provider
        && (connection.ConnectionSupport.ConnectionString == connectionString || connection.DisplayConnectionString == connectionString)
        && (string.IsNullOrEmpty(name) || connection.Name == name));
    }

    /// <summary>
    /// A new connection of the provider; with <paramref name="open"/> it is opened, and when it does not open the
    /// error is shown and null given back; with <paramref name="save"/> it is kept.
    /// </summary>
    public IDataConnection CreateConnection(Guid provider, string connectionString, string name, bool open, bool save)
    {
      var connectionSupport = (IDataConnectionSupport)ServiceManager.GetContainer(provider)
        .Resolve(typeof(IDataConnectionSupport), new object[] { connectionString, name });
      IDataConnection connection = connectionSupport.DataConnection;
      if (open)
      {
        try
        {
          connection.Open();
        }
        catch (Exception exception)
        {
          ServiceManager.Messages.ShowError(null, exception);
          return null;
        }
      }
      if (save)
        connections.Add(connection);
      return connection;
    }

    public IEnumerator<IDataConnection> GetEnumerator()
    {
      return connections.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
