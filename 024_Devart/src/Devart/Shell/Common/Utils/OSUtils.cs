using System;
using System.Runtime.InteropServices;

namespace Devart.Shell.Common.Utils
{
  /// <summary>Operating system calls of the editors; Windows only, elsewhere no device context exists.</summary>
  public static class OSUtils
  {
    private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

    public static IntPtr GetWindowDC(IntPtr hWnd) { return IsWindows ? NativeGetWindowDC(hWnd) : IntPtr.Zero; }

    public static int ReleaseDC(IntPtr hWnd, IntPtr hdc) { return IsWindows && hdc != IntPtr.Zero ? NativeReleaseDC(hWnd, hdc) : 0; }

    [DllImport("user32.dll", EntryPoint = "GetWindowDC")]
    private static extern IntPtr NativeGetWindowDC(IntPtr hWnd);

    [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
    private static extern int NativeReleaseDC(IntPtr hWnd, IntPtr hdc);
  }
}
