// Stand-in for Devart.Common (not served): the user32 calls with which the add-in's result grid takes over the
// grid window's position messages (Ssms/Dev10AddInEditorNonScrollArea). Win32 is called on Windows only; elsewhere
// there is no native procedure to replace (zero), the client rectangle is left empty and no point is mapped.
using System;
using System.Runtime.InteropServices;

namespace Devart.Common
{
  public static partial class UnsafeNativeMethods
  {
    private const int GWL_WNDPROC = -4;

    /// <summary>Sets the window's procedure; gives the one it replaces.</summary>
    public static IntPtr SetWndProc(IntPtr hWnd, WndProc proc)
    {
      return IntPtr.Size == 8 ? SetWindowLongPtrW(hWnd, GWL_WNDPROC, proc) : SetWindowLongW(hWnd, GWL_WNDPROC, proc);
    }

    public static IntPtr SetWndProc(IntPtr hWnd, IntPtr proc)
    {
      return IntPtr.Size == 8 ? SetWindowLongPtrW(hWnd, GWL_WNDPROC, proc) : SetWindowLongW(hWnd, GWL_WNDPROC, proc.ToInt32());
    }

    public static bool GetClientRect(IntPtr hWnd, ref NativeMethods.RECT rect) => IsWindows && WindowProcUser.GetClientRect(hWnd, ref rect);

    public static int MapWindowPoints(HandleRef from, HandleRef to, ref NativeMethods.RECT rect, int points)
    {
      return IsWindows ? WindowProcUser.MapWindowPoints(from, to, ref rect, points) : 0;
    }

    private static class WindowProcUser
    {
      [DllImport("user32.dll")]
      public static extern bool GetClientRect(IntPtr hWnd, ref NativeMethods.RECT rect);

      [DllImport("user32.dll")]
      public static extern int MapWindowPoints(HandleRef from, HandleRef to, ref NativeMethods.RECT rect, int points);
    }
  }
}
