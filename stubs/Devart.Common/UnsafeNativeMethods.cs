// Stand-in for Devart.Common (not served): UnsafeNativeMethods, written from the project's callers.
// Win32 is called on Windows only; on other platforms each member gives the portable answer noted.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Devart.Common
{
  public static partial class UnsafeNativeMethods
  {
    private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

    public delegate int Hook(int code, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// Handle of an installed windows hook; Dispose removes the hook.
    /// </summary>
    public sealed class SafeHookHandle : SafeHandle
    {
      public SafeHookHandle() : base(IntPtr.Zero, true)
      {
      }

      public override bool IsInvalid
      {
        get { return handle == IntPtr.Zero; }
      }

      /// <summary>
      /// Passes the hook event on to the next hook in the chain (0 when no hook is installed).
      /// </summary>
      public int CallNextHook(int code, IntPtr wParam, IntPtr lParam)
      {
        return IsInvalid ? 0 : Win32.CallNextHookEx(this, code, wParam, lParam);
      }

      protected override bool ReleaseHandle()
      {
        return Win32.UnhookWindowsHookEx(handle);
      }
    }

    /// <summary>
    /// Installs a hook; elsewhere than on Windows no hook exists and an invalid handle comes back.
    /// </summary>
    public static SafeHookHandle SetWindowsHookEx(int hookType, Hook callback, IntPtr module, int threadId)
    {
      return IsWindows ? Win32.SetWindowsHookEx(hookType, callback, module, threadId) : new SafeHookHandle();
    }

    public static int GetCurrentThreadId()
    {
      return IsWindows ? Win32.GetCurrentThreadId() : Environment.CurrentManagedThreadId;
    }

    /// <summary>
    /// The console window of the process; IntPtr.Zero where there is none (always elsewhere than on Windows).
    /// </summary>
    public static IntPtr GetConsoleWindow()
    {
      return IsWindows ? Win32.GetConsoleWindow() : IntPtr.Zero;
    }

    /// <summary>
    /// Whether the handle names an existing window; elsewhere than on Windows any non-zero handle does.
    /// </summary>
    public static bool IsWindow(IntPtr hWnd)
    {
      return IsWindows ? Win32.IsWindow(hWnd) : hWnd != IntPtr.Zero;
    }

    /// <summary>
    /// Ticks per second of the high-resolution counter; returns non-zero on success.
    /// </summary>
    public static int QueryPerformanceFrequency(ref long frequency)
    {
      frequency = Stopwatch.Frequency;
      return Stopwatch.IsHighResolution ? 1 : 0;
    }

    public static int QueryPerformanceCounter(ref long count)
    {
      count = Stopwatch.GetTimestamp();
      return Stopwatch.IsHighResolution ? 1 : 0;
    }

    public static bool GetIconInfo(IntPtr hIcon, ref NativeMethods.ICONINFO iconInfo)
    {
      return IsWindows && Win32.GetIconInfo(hIcon, ref iconInfo);
    }

    public static int GetObject(IntPtr hObject, int size, ref NativeMethods.BITMAP bitmap)
    {
      return IsWindows ? Win32.GetObject(hObject, size, ref bitmap) : 0;
    }

    public static bool DeleteObject(IntPtr hObject)
    {
      return IsWindows && Win32.DeleteObject(hObject);
    }

    /// <summary>
    /// Shell information about a file; returns -1 elsewhere than on Windows (no icon).
    /// </summary>
    public static int SHGetFileInfoW(string path, int fileAttributes, ref NativeMethods.SHFILEINFOW info, int size, int flags)
    {
      return IsWindows ? Win32.SHGetFileInfoW(path, fileAttributes, ref info, size, flags).ToInt32() : -1;
    }

    /// <summary>
    /// Ids of the running processes; arraySizeReturned is in bytes (4 per id).
    /// Elsewhere than on Windows the ids come from the process list.
    /// </summary>
    public static bool EnumProcesses(uint[] processIds, int arraySize, out uint arraySizeReturned)
    {
      if (IsWindows)
        return Win32.EnumProcesses(processIds, arraySize, out arraySizeReturned);

      Process[] processes = Process.GetProcesses();
      int count = Math.Min(Math.Min(processes.Length, processIds.Length), arraySize / 4);
      for (int i = 0; i < count; i++)
        processIds[i] = (uint)processes[i].Id;
      arraySizeReturned = (uint)(count * 4);
      return true;
    }

    private static class Win32
    {
      [DllImport("user32.dll", SetLastError = true)]
      public static extern SafeHookHandle SetWindowsHookEx(int hookType, Hook callback, IntPtr module, int threadId);

      [DllImport("user32.dll")]
      public static extern int CallNextHookEx(SafeHookHandle hook, int code, IntPtr wParam, IntPtr lParam);

      [DllImport("user32.dll")]
      [return: MarshalAs(UnmanagedType.Bool)]
      public static extern bool UnhookWindowsHookEx(IntPtr hook);

      [DllImport("kernel32.dll")]
      public static extern int GetCurrentThreadId();

      [DllImport("kernel32.dll")]
      public static extern IntPtr GetConsoleWindow();

      [DllImport("user32.dll")]
      [return: MarshalAs(UnmanagedType.Bool)]
      public static extern bool IsWindow(IntPtr hWnd);

      [DllImport("user32.dll")]
      [return: MarshalAs(UnmanagedType.Bool)]
      public static extern bool GetIconInfo(IntPtr hIcon, ref NativeMethods.ICONINFO iconInfo);

      [DllImport("gdi32.dll")]
      public static extern int GetObject(IntPtr hObject, int size, ref NativeMethods.BITMAP bitmap);

      [DllImport("gdi32.dll")]
      [return: MarshalAs(UnmanagedType.Bool)]
      public static extern bool DeleteObject(IntPtr hObject);

      [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
      public static extern IntPtr SHGetFileInfoW(string path, int fileAttributes, ref NativeMethods.SHFILEINFOW info, int size, int flags);

      [DllImport("psapi.dll", SetLastError = true)]
      [return: MarshalAs(UnmanagedType.Bool)]
      public static extern bool EnumProcesses([MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4)] uint[] processIds, int arraySize, out uint arraySizeReturned);
    }
  }
}
