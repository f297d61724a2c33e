using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Devart.Shell
{
  /// <summary>
  /// The operations running in the background, by name, and the dispatcher that marshals their calls to the
  /// thread that loaded the service (the program's UI thread).
  /// </summary>
  public sealed class AsyncOperationService : IAsyncOperationService
  {
    private readonly List<IAsyncOperation> operations = new List<IAsyncOperation>();
    private ControlDispatcher target;

    public event EventHandler<AsyncOperationEventArgs> OperationRegistered;

    public event EventHandler<AsyncOperationEventArgs> OperationUnregistered;

    public IDispatcher Target => target;

    public IAsyncOperation this[string name]
    {
      get
      {
        lock (operations)
          return operations.FirstOrDefault(o => o.Name == name);
      }
    }

    public bool IsRunning(string operationName) => this[operationName] != null;

    public void RegisterOperation(IAsyncOperation operation)
    {
      lock (operations)
        operations.Add(operation);
      OperationRegistered?.Invoke(this, new AsyncOperationEventArgs(operation));
    }

    public void UnregisterOperation(IAsyncOperation operation)
    {
      bool removed;
      lock (operations)
        removed = operations.Remove(operation);
      if (removed)
        OperationUnregistered?.Invoke(this, new AsyncOperationEventArgs(operation));
    }

    public void Load()
    {
      target = new ControlDispatcher();
    }

    /// <summary>
    /// Cancels what still runs, then drops the dispatcher.
    /// </summary>
    public void Unload()
    {
      IAsyncOperation[] running;
      lock (operations)
        running = operations.ToArray();
      foreach (IAsyncOperation operation in running)
        operation.Cancel();
      target?.Dispose();
    }

    private sealed class ControlDispatcher : Control, IDispatcher
    {
      public ControlDispatcher()
      {
        CreateHandle();
      }
    }
  }
}
