// Stand-in for Devart.Common (the maker's common core of its data providers, not served): the events a
// connection raises when it breaks or reports an error, written from the callers in 011 and 025.
using System;

namespace Devart.Common
{
  public class ConnectionLostEventArgs : EventArgs
  {
    public ConnectionLostEventArgs(Exception exception)
    {
      Exception = exception;
    }

    /// <summary>The error that broke the connection.</summary>
    public Exception Exception { get; }
  }

  public delegate void ConnectionLostEventHandler(object sender, ConnectionLostEventArgs e);

  public class DbConnectionErrorEventArgs : EventArgs
  {
    public DbConnectionErrorEventArgs(Exception exception)
    {
      Exception = exception;
    }

    public Exception Exception { get; }
  }

  public delegate void DbConnectionErrorEventHandler(object sender, DbConnectionErrorEventArgs e);
}
