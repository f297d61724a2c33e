// Stand-in for Devart.Common (not served): the window-style call the debugger's commands (010) make, written from
// that caller. Win32 is called on Windows only; elsewhere a window has no styles (0).
using System;
using System.Runtime.InteropServices;

namespace Devart.Common
{
  public static partial class UnsafeNativeMethods
  {
    public static int GetWindowLong(IntPtr hWnd, int index) { return IsWindows ? GetWindowLongNative(hWnd, index) : 0; }

    [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
    private static extern int GetWindowLongNative(IntPtr hWnd, int index);
  }
}
