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
    private ThreadDispatcher target;

    public event EventHandler<AsyncOperationEventArgs> OperationRegistered;

    public event EventHandler<AsyncOperationEventArgs> OperationUnregistered;

    public IDispatcher Target => target?.Get();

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

    /// <summary>
    /// Takes the loading thread as the one that the calls go to; its window is made when a call needs one, so a command
    /// line makes none.
    /// </summary>
    public void Load()
    {
      target = new ThreadDispatcher();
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

    /// <summary>
    /// Runs calls on the thread that made it, through a window of that thread: the window is made there when the thread
    /// hands the dispatcher out while it runs windows, or when it asks to post a call itself. Without one (a command
    /// line) a call runs where it is made.
    /// </summary>
    private sealed class ThreadDispatcher : IDispatcher
    {
      private readonly System.Threading.Thread thread = System.Threading.Thread.CurrentThread;
      private ControlDispatcher window;

      public bool IsDisposed { get; private set; }

      public bool InvokeRequired => System.Threading.Thread.CurrentThread != thread;

      private bool HasWindow
      {
        get
        {
          if (window == null && !InvokeRequired)
            window = new ControlDispatcher();
          return window != null;
        }
      }

      public ThreadDispatcher Get()
      {
        if (System.Threading.SynchronizationContext.Current is WindowsFormsSynchronizationContext)
          _ = HasWindow;
        return this;
      }

      public IAsyncResult BeginInvoke(Delegate method, object[] args) =>
        HasWindow ? window.BeginInvoke(method, args) : System.Threading.Tasks.Task.FromResult(method.DynamicInvoke(args));

      public object EndInvoke(IAsyncResult result) =>
        result is System.Threading.Tasks.Task<object> done ? done.Result : window.EndInvoke(result);

      public object Invoke(Delegate method, object[] args) =>
        InvokeRequired && window != null ? window.Invoke(method, args) : method.DynamicInvoke(args);

      public void Dispose()
      {
        IsDisposed = true;
        window?.Dispose();
      }
    }

    private sealed class ControlDispatcher : Control
    {
      public ControlDispatcher()
      {
        CreateHandle();
      }
    }
  }
}
