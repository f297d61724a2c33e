/*
 * Extension helpers over IDispatcher. The plain Invoke and BeginInvoke forms pass null arguments,
 * and the InvokeIfRequired variants marshal through the dispatcher only when InvokeRequired is
 * true; otherwise they call the delegate directly on the current thread.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Devart.Shell
{
  public static class DispatcherExtensions
  {
    public static void Invoke(this IDispatcher dispatcher, Action action)
    {
      dispatcher.Invoke(action, null);
    }

    public static T Invoke<T>(this IDispatcher dispatcher, Func<T> action)
    {
      // Casts the object returned by the dispatcher's Invoke to T.
      return (T)dispatcher.Invoke(action, null);
    }

    public static IAsyncResult BeginInvoke(this IDispatcher dispatcher, Action action)
    {
      return dispatcher.BeginInvoke(action, null);
    }

    /// <summary>
    /// With synchronously false, a required marshal is queued through BeginInvoke and the method
    /// returns without waiting; the direct path always runs at once.
    /// </summary>
    public static void InvokeIfRequired(this IDispatcher dispatcher, Action action, bool synchronously = true)
    {
      if (dispatcher.InvokeRequired)
      {
        if (synchronously)
          Invoke(dispatcher, action);
        else
          BeginInvoke(dispatcher, action);
      }
      else
        action();
    }

    public static T InvokeIfRequired<T>(this IDispatcher dispatcher, Func<T> action)
    {
      if (dispatcher.InvokeRequired)
        return Invoke<T>(dispatcher, action);
      return action();
    }

    public static void InvokeIfRequired<T>(this IDispatcher dispatcher, EventHandler<T> method, object sender, T args, bool synchronously = true)
    {
      // A null handler, as with an event that has no subscribers, is skipped.
      if (method == null)
        return;
      if (dispatcher.InvokeRequired)
      {
        // Sender and args travel as the argument array for the handler's two parameters.
        if (synchronously)
          dispatcher.Invoke(method, new object[] { sender, args });
        else
          dispatcher.BeginInvoke(method, new object[] { sender, args });
      }
      else
        method(sender, args);
    }

    public static void InvokeIfRequired(this IDispatcher dispatcher, EventHandler method, object sender, EventArgs args, bool synchronously = true)
    {
      if (method == null)
        return;
      if (dispatcher.InvokeRequired)
      {
        if (synchronously)
          dispatcher.Invoke(method, new object[] { sender, args });
        else
          dispatcher.BeginInvoke(method, new object[] { sender, args });
      }
      else
        method(sender, args);
    }
  }
}
