/*
 * Installs a call-window-procedure hook on the creating thread and raises FocusChanged whenever a
 * WM_SETFOCUS message passes through it. The callback copies each message's CWPSTRUCT, hands it to
 * ProcessMessage and then passes the message on down the hook chain.
 */
using System;
using System.Runtime.InteropServices;
using Devart.Common;
using Devart.Shell;

namespace Devart.Shell.Editors
{
	internal sealed class FocusHook : IDisposable
	{
		private const int WH_CALLWNDPROC = 4;
		private const int HC_ACTION = 0;
		private const int WM_SETFOCUS = 0x0007;

		public FocusHook()
		{
			// The delegate is held in a field so it stays reachable while native code may still
			// call it; a temporary delegate could be garbage collected.
			m_hookFunction = new UnsafeNativeMethods.Hook(HookCallback);
			m_hook = UnsafeNativeMethods.SetWindowsHookEx(WH_CALLWNDPROC,
				m_hookFunction, IntPtr.Zero, UnsafeNativeMethods.GetCurrentThreadId());
		}

		public void Dispose()
		{
			if (!m_disposed)
			{
				m_hook.Dispose();
				m_hook = null;
				m_disposed = true;
			}
		}

		private int HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
		{
			int returnValue = 0;
			bool isOk = true;
			// m_handling skips nested calls, such as a WM_SETFOCUS caused by a FocusChanged
			// handler, so handlers are not re-entered.
			if (nCode == HC_ACTION && !m_handling && lParam != IntPtr.Zero)
			{
				try
				{
					m_handling = true;
					NativeMethods.CWPSTRUCT msg = (NativeMethods.CWPSTRUCT)Marshal.PtrToStructure(lParam, typeof(NativeMethods.CWPSTRUCT));
					isOk = !ProcessMessage(msg);
				}
				catch (Exception e)
				{
					ServiceManager.HandleException(this, e);
					isOk = false;
				}
				finally
				{
					m_handling = false;
				}
			}
			// If processing threw, the exception has been reported; -1 is returned and the next
			// hook is not called.
			if (isOk)
				m_hook.CallNextHook(nCode, wParam, lParam);
			else
				returnValue = -1;
			return returnValue;
		}

		private bool ProcessMessage(NativeMethods.CWPSTRUCT msg)
		{
			bool returnValue = false;
			if (msg.message == WM_SETFOCUS)
				OnFocusChanged();

			return returnValue;
		}

		private void OnFocusChanged()
		{
			if (FocusChanged != null)
				FocusChanged(this, EventArgs.Empty);
		}

		#region Events
		public event EventHandler FocusChanged;
		#endregion

		#region Fields
		private Devart.Common.UnsafeNativeMethods.SafeHookHandle m_hook;
		private Devart.Common.UnsafeNativeMethods.Hook m_hookFunction;
		private bool m_handling;
		private bool m_disposed;
		#endregion
	}
}
