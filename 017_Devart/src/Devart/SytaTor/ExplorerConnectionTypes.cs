using System;
using System.Data;

// Types that the host's connection (Ssms/ExplorerNodeConnection) declares on members that no part calls.
namespace Devart.SytaTor.Data
{
  /// <summary>A data adapter of a connection of the program's model.</summary>
  public interface IDbDataAdapterExtension : IDbDataAdapter
  {
  }
}

namespace Devart.SytaTor
{
  /// <summary>The texts (object definitions) that a connection keeps while it reads a schema's objects.</summary>
  public interface ITextCache
  {
  }

  /// <summary>A connection could not be opened: the error, handed to the connection's listeners instead of thrown.</summary>
  public class OpeningErrorEventArgs : EventArgs
  {
    public OpeningErrorEventArgs(Exception exception)
    {
      Exception = exception;
    }

    public Exception Exception { get; }
  }
}
