/*
 * Installs a Windows message hook on the thread that creates the object and watches the messages
 * sent to window procedures on that thread. The constructor registers HookProc, which copies each
 * message struct out of native memory and passes it to PreFilterMessage. When the message id is 7,
 * PreFilterMessage raises FocusChanged. Every message is then handed on to the next hook. The hook
 * stays active until Dispose releases the handle.
 */
namespace Devart.Shell {
  using System;
  using System.Runtime.InteropServices;
  using System.Runtime.Versioning;
  using System.Windows.Forms;
  using Devart.Common;
  using Common.Utils;

  sealed class ActivationHookManager: IDisposable {

    #region Hook stuff
    UnsafeNativeMethods.SafeHookHandle hookHandle;
    UnsafeNativeMethods.Hook hookProc;

    [ResourceExposure(ResourceScope.None)]
    [ResourceConsumption(ResourceScope.Machine, ResourceScope.Machine)]
    public ActivationHookManager() {
      // The delegate is kept in a field so the garbage collector cannot reclaim it while native
      // code still holds a pointer to it.
      hookProc = new UnsafeNativeMethods.Hook(this.HookProc);

      hookHandle = UnsafeNativeMethods.SetWindowsHookEx(UnsafeNativeMethods.WH_CALLWNDPROC, hookProc, IntPtr.Zero, UnsafeNativeMethods.GetCurrentThreadId());
    }

    /// <summary>
    /// Guards against re-entry: if a FocusChanged handler causes more messages, the nested calls
    /// skip filtering and go straight to the next hook.
    /// </summary>
    bool inHook;

    private int HookProc(int ncode, IntPtr wParam, IntPtr lParam) {
      int returnValue = 0;

      bool callNext = true;
      if (ncode == 0 && !inHook && lParam != IntPtr.Zero) {
        try {
          inHook = true;
          NativeMethods.CWPSTRUCT hookStr = (NativeMethods.CWPSTRUCT)Marshal.PtrToStructure(lParam, typeof(NativeMethods.CWPSTRUCT));
          
          // Filter the hook string here
          callNext = !PreFilterMessage(hookStr);
          
        }
        catch (Exception ex) {
          ServiceManager.HandleException(this, ex);
          // An exception in a handler is reported, and the message is not passed on, so HookProc
          // returns -1.
          callNext = false;
        }
        finally {
          inHook = false;
        }
      }

      if (callNext)
        hookHandle.CallNextHook(ncode, wParam, lParam);
      else
        returnValue = -1;

      return returnValue;
    }

    private bool PreFilterMessage(NativeMethods.CWPSTRUCT hookStr) {
      // Always returns false, so callNext stays true unless a handler throws.
      if (hookStr.message == 7) OnFocusChanged();
      return false;
    }

    void OnFocusChanged() {
      if (FocusChanged != null) FocusChanged(this, EventArgs.Empty);
    }
    #endregion

    public event EventHandler FocusChanged;

    #region IDisposable Pattern Members

    bool isDisposed;

    public void Dispose() {
      // Repeated calls do nothing after the first, because the handle is nulled and the flag is
      // set.
      if (!isDisposed) {
        hookHandle.Dispose();
        hookHandle = null;
        isDisposed = true;
      }
    }

    #endregion
  }
}
