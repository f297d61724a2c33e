using System;
using Devart.Shell;

namespace Devart.SytaTor.Debugger
{
	/// <summary>
	/// Raises the debugger's events: Fire on the caller's thread, FireSync and FireAsync through the
	/// shell's dispatcher (waiting for the handlers, or not) when the caller is off its thread.
	/// A null handler (no subscribers) raises nothing.
	/// </summary>
	public static class EventUtils
	{
		public static void Fire(EventHandler handler, object sender)
		{
			Fire(handler, sender, EventArgs.Empty);
		}

		public static void Fire(EventHandler handler, object sender, EventArgs e)
		{
			handler?.Invoke(sender, e);
		}

		public static void Fire<T>(EventHandler<T> handler, object sender, T e)
		{
			handler?.Invoke(sender, e);
		}

		public static void FireSync(EventHandler handler, object sender)
		{
			FireSync(handler, sender, EventArgs.Empty);
		}

		public static void FireSync(EventHandler handler, object sender, EventArgs e)
		{
			Dispatch(handler, sender, e, true);
		}

		public static void FireSync<T>(EventHandler<T> handler, object sender, T e)
		{
			Dispatch(handler, sender, e, true);
		}

		public static void FireAsync<T>(EventHandler<T> handler, object sender, T e)
		{
			Dispatch(handler, sender, e, false);
		}

		private static void Dispatch(Delegate handler, object sender, object e, bool synchronously)
		{
			if (handler == null)
				return;
			IDispatcher dispatcher = ServiceManager.SyncInvoke;
			if (dispatcher == null || !dispatcher.InvokeRequired)
				handler.DynamicInvoke(sender, e);
			else if (synchronously)
				dispatcher.Invoke(handler, new[] { sender, e });
			else
				dispatcher.BeginInvoke(handler, new[] { sender, e });
		}
	}
}
