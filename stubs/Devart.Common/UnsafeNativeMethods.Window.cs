// Stand-in for Devart.Common (not served): the user32 call that enables a window, written from the data editor grid's
// horizontal scroll bar (DataGridHScroll). Win32 is called on Windows only; elsewhere the window is left as it is.
using System;
using System.Runtime.InteropServices;

namespace Devart.Common
{
  public static partial class UnsafeNativeMethods
  {
    /// <summary>Enables (non-zero) or disables (zero) the window's input; true when it was disabled before.</summary>
    public static bool EnableWindow(IntPtr hWnd, int enable) => IsWindows && WindowUser.EnableWindow(hWnd, enable != 0);

    private static class WindowUser
    {
      [DllImport("user32.dll")]
      public static extern bool EnableWindow(IntPtr hWnd, bool enable);
    }
  }
}
