/*
 * Installs a Windows CBT hook on the current thread and records each focus change as a pair: the
 * window gaining focus and the window losing it. Events go into a list capped at 100 entries, and
 * the oldest entry is dropped when the list is full. GetLastLoser searches that history backwards
 * to find the window that lost focus to a given receiver. Dispose, or the finalizer, releases the
 * hook.
 */
using System;
using System.Collections.Generic;

using Devart.Common;

namespace Devart.Shell.Common
{
	public class FocusTracker : IDisposable
	{
		private class Event
		{
			public Event(IntPtr hwnd, IntPtr hwndLose)
			{
				HWnd = hwnd;
				HWndLose = hwndLose;
			}

			public IntPtr HWnd { get; private set; }
			public IntPtr HWndLose { get; private set; }
		}

		public FocusTracker()
		{
			// The delegate stays in a field so it remains reachable for as long as native code
			// holds the hook pointer.
			hookHandler = new UnsafeNativeMethods.Hook(OnHook);
			Hook = UnsafeNativeMethods.SetWindowsHookEx(WH_CBT, hookHandler, IntPtr.Zero, UnsafeNativeMethods.GetCurrentThreadId());
		}

		int FindEvent(IntPtr hwnd)
		{
			// Start from the end and give preference to the last
			var result = -1;
			if (queue.Count > 0)
			{
				for (var i = queue.Count - 1; i >= 0; i--)
				{
					if (queue[i].HWnd == hwnd)
					{
						result = i;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// For a list of 5 events with the match at index 3, endIndex is 1, the number of events
		/// recorded after it; when there is no match, the result is IntPtr.Zero and endIndex is -1.
		/// </summary>
		public IntPtr GetLastLoser(IntPtr receiver, out int endIndex)
		{
			var result = IntPtr.Zero;
			endIndex = -1;
			var index = FindEvent(receiver);
			if (index >= 0)
			{
				result = queue[index].HWndLose;
				endIndex = queue.Count - 1 - index;
			}
			return result;
		}

		private void AddToQueue(Event @event)
		{
			// Limit event queue
			if (queue.Count == maxQueueLength)
				queue.RemoveAt(0);
			queue.Add(@event);
		}

		private int OnHook(int code, IntPtr wParam, IntPtr lParam)
		{
			if (code == HCBT_SETFOCUS)
				AddToQueue(new Event(wParam, lParam));
			return Hook.CallNextHook(code, wParam, lParam);
		}

		#region IDisposable Members

		~FocusTracker()
		{
			Dispose();
		}

		public void Dispose()
		{
			Hook.Dispose();
		}

		#endregion

		private const int WH_CBT = 5;
		private const int HCBT_SETFOCUS = 9;
		private const int maxQueueLength = 100;
		private List<Event> queue = new List<Event>(maxQueueLength);
		private UnsafeNativeMethods.Hook hookHandler;
		private UnsafeNativeMethods.SafeHookHandle Hook;
	}
}
