using System.Collections.Generic;
using System.ComponentModel;

namespace Devart.SytaTor
{
  /// <summary>Raised by IDataConnectionService.ConnectionRemoving: the connections to be removed; Cancel keeps them.</summary>
  public class ConnectionsCancelEventArgs : CancelEventArgs
  {
    public ConnectionsCancelEventArgs(ICollection<IDataConnection> connections)
    {
      Connections = connections;
    }

    public ICollection<IDataConnection> Connections { get; }
  }
}
