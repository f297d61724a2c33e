// Stand-in for Devart.Common (not served): the user32/gdi32/comdlg32/shell32 calls that the shell
// controls (024) make, written from those callers. Win32 is called on Windows only; elsewhere each
// member does nothing and gives the neutral answer noted (no window, zero, not found).
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Devart.Common
{
  public static partial class UnsafeNativeMethods
  {
    public const int WH_CALLWNDPROC = 4;
    public const int WM_SETFOCUS = 0x0007;
    public const int WM_KEYDOWN = 0x0100;
    public const int WM_MOUSEACTIVATE = 0x0021;
    public const int GA_PARENT = 1;
    public const int SW_MINIMIZE = 6;
    public const uint E_OK = 0;
    public const uint E_CANCELLED = 0x800704C7;

    public delegate int WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    public delegate int OFNHookProcDelegate(IntPtr hdlg, int msg, IntPtr wParam, IntPtr lParam);

    public delegate int EnumFontExDelegate(ref NativeMethods.ENUMLOGFONT lpelf, IntPtr lpntm, int fontType, IntPtr lParam);

    public static IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
    {
      return IsWindows ? User.SendMessage(hWnd, msg, (IntPtr)wParam, (IntPtr)lParam) : IntPtr.Zero;
    }

    public static IntPtr SendMessage(IntPtr hWnd, int msg, uint wParam, uint lParam)
    {
      return IsWindows ? User.SendMessage(hWnd, msg, (IntPtr)(long)wParam, (IntPtr)(long)lParam) : IntPtr.Zero;
    }

    public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
    {
      return IsWindows ? User.SendMessage(hWnd, msg, wParam, lParam) : IntPtr.Zero;
    }

    public static IntPtr GetFocus() { return IsWindows ? User.GetFocus() : IntPtr.Zero; }
    public static IntPtr SetFocus(IntPtr hWnd) { return IsWindows ? User.SetFocus(hWnd) : IntPtr.Zero; }
    public static IntPtr GetActiveWindow() { return IsWindows ? User.GetActiveWindow() : IntPtr.Zero; }
    public static IntPtr GetForegroundWindow() { return IsWindows ? User.GetForegroundWindow() : IntPtr.Zero; }
    public static IntPtr GetDesktopWindow() { return IsWindows ? User.GetDesktopWindow() : IntPtr.Zero; }
    public static IntPtr GetParent(IntPtr hWnd) { return IsWindows ? User.GetParent(hWnd) : IntPtr.Zero; }
    public static IntPtr SetParent(IntPtr child, IntPtr parent) { return IsWindows ? User.SetParent(child, parent) : IntPtr.Zero; }
    public static IntPtr GetAncestor(IntPtr hWnd, int flags) { return IsWindows ? User.GetAncestor(hWnd, flags) : IntPtr.Zero; }
    public static IntPtr GetWindow(IntPtr hWnd, int cmd) { return IsWindows ? User.GetWindow(hWnd, cmd) : IntPtr.Zero; }
    public static IntPtr GetDlgItem(IntPtr hDlg, int id) { return IsWindows ? User.GetDlgItem(hDlg, id) : IntPtr.Zero; }
    public static bool IsWindowVisible(IntPtr hWnd) { return IsWindows && User.IsWindowVisible(hWnd); }
    /// <summary>
    /// Off Windows this gives true for any non-zero handle, unlike the neutral false the other
    /// members give; on Windows user32 reports whether that window takes input.
    /// </summary>
    public static bool IsWindowEnabled(IntPtr hWnd) { return IsWindows ? User.IsWindowEnabled(hWnd) : hWnd != IntPtr.Zero; }
    /// <summary>
    /// Off Windows every window reads as Unicode, whereas user32 answers for each window.
    /// </summary>
    public static bool IsWindowUnicode(IntPtr hWnd) { return IsWindows ? User.IsWindowUnicode(hWnd) : true; }
    /// <summary>
    /// In Win32 the result tells whether the window was visible before the call, not whether the
    /// call worked; off Windows it always reads as not visible.
    /// </summary>
    public static bool ShowWindow(IntPtr hWnd, int cmd) { return IsWindows && User.ShowWindow(hWnd, cmd); }
    public static bool DestroyCaret() { return IsWindows && User.DestroyCaret(); }
    /// <summary>
    /// user32 returns a signed SHORT and the cast keeps its bits, so a pressed key, whose high bit
    /// is set, gives 0x8000 or more here rather than a negative number, while the toggle state
    /// stays in bit 0; off Windows 0 means not pressed and not toggled.
    /// </summary>
    public static ushort GetKeyState(int key) { return IsWindows ? (ushort)User.GetKeyState(key) : (ushort)0; }

    public static int GetWindowThreadProcessId(IntPtr hWnd, out int processId)
    {
      if (IsWindows)
        return User.GetWindowThreadProcessId(hWnd, out processId);
      processId = 0;
      return 0;
    }

    public static bool GetWindowRect(IntPtr hWnd, ref NativeMethods.RECT rect) { return IsWindows && User.GetWindowRect(hWnd, ref rect); }
    public static bool ScreenToClient(IntPtr hWnd, ref System.Drawing.Point point) { return IsWindows && User.ScreenToClient(hWnd, ref point); }

    public static bool SetWindowPos(IntPtr hWnd, IntPtr insertAfter, int x, int y, int cx, int cy, uint flags)
    {
      return IsWindows && User.SetWindowPos(hWnd, insertAfter, x, y, cx, cy, flags);
    }

    public static bool GetWindowPlacement(IntPtr hWnd, ref NativeMethods.WINDOWPLACEMENT placement)
    {
      return IsWindows && User.GetWindowPlacement(hWnd, ref placement);
    }

    public static bool SetWindowPlacement(IntPtr hWnd, ref NativeMethods.WINDOWPLACEMENT placement)
    {
      return IsWindows && User.SetWindowPlacement(hWnd, ref placement);
    }

    public static int SetWindowLong(IntPtr hWnd, int index, int value) { return IsWindows ? User.SetWindowLongW(hWnd, index, value) : 0; }

    // Window procedure replacement (subclassing); elsewhere than on Windows there is no native procedure to replace.
    public static IntPtr SetWindowLongW(IntPtr hWnd, int index, WndProc proc) { return IsWindows ? User.SetWindowLongW(hWnd, index, proc) : IntPtr.Zero; }
    public static IntPtr SetWindowLongW(IntPtr hWnd, int index, int value) { return IsWindows ? (IntPtr)User.SetWindowLongW(hWnd, index, value) : IntPtr.Zero; }
    public static IntPtr SetWindowLongA(IntPtr hWnd, int index, WndProc proc) { return IsWindows ? User.SetWindowLongA(hWnd, index, proc) : IntPtr.Zero; }
    public static IntPtr SetWindowLongA(IntPtr hWnd, int index, int value) { return IsWindows ? (IntPtr)User.SetWindowLongA(hWnd, index, value) : IntPtr.Zero; }
    public static IntPtr SetWindowLongPtrW(IntPtr hWnd, int index, WndProc proc) { return IsWindows ? User.SetWindowLongPtrW(hWnd, index, proc) : IntPtr.Zero; }
    public static IntPtr SetWindowLongPtrW(IntPtr hWnd, int index, IntPtr value) { return IsWindows ? User.SetWindowLongPtrW(hWnd, index, value) : IntPtr.Zero; }
    public static IntPtr SetWindowLongPtrA(IntPtr hWnd, int index, WndProc proc) { return IsWindows ? User.SetWindowLongPtrA(hWnd, index, proc) : IntPtr.Zero; }
    public static IntPtr SetWindowLongPtrA(IntPtr hWnd, int index, IntPtr value) { return IsWindows ? User.SetWindowLongPtrA(hWnd, index, value) : IntPtr.Zero; }

    public static int CallWindowProc(IntPtr prevProc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
    {
      return IsWindows ? User.CallWindowProc(prevProc, hWnd, msg, wParam, lParam) : 0;
    }

    public static int EnumFontFamiliesEx(IntPtr hdc, ref NativeMethods.LogFont logFont, EnumFontExDelegate callback, int lParam, int flags)
    {
      return IsWindows ? Gdi.EnumFontFamiliesEx(hdc, logFont, callback, (IntPtr)lParam, flags) : 0;
    }

    public static bool GetOpenFileName(ref NativeMethods.OPENFILENAME ofn) { return IsWindows && ComDlg.GetOpenFileName(ref ofn); }
    public static bool GetSaveFileName(ref NativeMethods.OPENFILENAME ofn) { return IsWindows && ComDlg.GetSaveFileName(ref ofn); }
    /// <summary>
    /// Off Windows GetOpenFileName and GetSaveFileName give false and this gives 0, the pair with
    /// which Win32 reports a dialog the user cancelled, so callers see a cancel rather than an
    /// error.
    /// </summary>
    public static int CommDlgExtendedError() { return IsWindows ? ComDlg.CommDlgExtendedError() : 0; }

    public static IntPtr ILCreateFromPath(string path) { return IsWindows ? Shell32.ILCreateFromPath(path) : IntPtr.Zero; }
    public static void ILFree(IntPtr idl) { if (IsWindows && idl != IntPtr.Zero) Shell32.ILFree(idl); }

    /// <summary>Shell item functions.</summary>
    public static class Shell32
    {
      /// <summary>
      /// These imports are public and have no IsWindows check, so a direct call, such as
      /// SHCreateShellItem, goes to shell32 even where the wrappers above would give a neutral
      /// answer.
      /// </summary>
      [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
      public static extern IntPtr ILCreateFromPath(string path);

      [DllImport("shell32.dll")]
      public static extern void ILFree(IntPtr idl);

      [DllImport("shell32.dll")]
      public static extern uint SHCreateShellItem(IntPtr pidlParent, IntPtr psfParent, IntPtr pidl, out IShellItem item);
    }

    [ComImport, Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IShellItem
    {
      void BindToHandler(IntPtr pbc, [MarshalAs(UnmanagedType.LPStruct)] Guid bhid, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IntPtr ppv);
      void GetParent(out IShellItem ppsi);
      void GetDisplayName(NativeMethods.SIGDN sigdnName, [MarshalAs(UnmanagedType.LPWStr)] out string ppszName);
      void GetAttributes(uint sfgaoMask, out uint psfgaoAttribs);
      void Compare(IShellItem psi, uint hint, out int piOrder);
    }

    /// <summary>The shell's common open dialog; the members follow the COM vtable order of IFileDialog.</summary>
    [ComImport, Guid("D57C7288-D4AD-4768-BE02-9D969532D960"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFileOpenDialog
    {
      [PreserveSig] uint Show(IntPtr parent);
      void SetFileTypes(uint cFileTypes, IntPtr rgFilterSpec);
      void SetFileTypeIndex(uint iFileType);
      void GetFileTypeIndex(out uint piFileType);
      void Advise(IntPtr pfde, out uint pdwCookie);
      void Unadvise(uint dwCookie);
      void SetOptions(NativeMethods.FOS fos);
      void GetOptions(out NativeMethods.FOS pfos);
      void SetDefaultFolder(IShellItem psi);
      void SetFolder(IShellItem psi);
      void GetFolder(out IShellItem ppsi);
      void GetCurrentSelection(out IShellItem ppsi);
      void SetFileName([MarshalAs(UnmanagedType.LPWStr)] string pszName);
      void GetFileName([MarshalAs(UnmanagedType.LPWStr)] out string pszName);
      void SetTitle([MarshalAs(UnmanagedType.LPWStr)] string pszTitle);
      void SetOkButtonLabel([MarshalAs(UnmanagedType.LPWStr)] string pszText);
      void SetFileNameLabel([MarshalAs(UnmanagedType.LPWStr)] string pszLabel);
      void GetResult(ref IShellItem ppsi);
      void AddPlace(IShellItem psi, int fdap);
      void SetDefaultExtension([MarshalAs(UnmanagedType.LPWStr)] string pszDefaultExtension);
      void Close(int hr);
      void SetClientGuid([MarshalAs(UnmanagedType.LPStruct)] Guid guid);
      void ClearClientData();
      void SetFilter(IntPtr pFilter);
      void GetResults(out IntPtr ppenum);
      void GetSelectedItems(out IntPtr ppsai);
    }

    private static class User
    {
      [DllImport("user32.dll", CharSet = CharSet.Auto)]
      public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
      [DllImport("user32.dll")] public static extern IntPtr GetFocus();
      [DllImport("user32.dll")] public static extern IntPtr SetFocus(IntPtr hWnd);
      [DllImport("user32.dll")] public static extern IntPtr GetActiveWindow();
      [DllImport("user32.dll")] public static extern IntPtr GetForegroundWindow();
      [DllImport("user32.dll")] public static extern IntPtr GetDesktopWindow();
      [DllImport("user32.dll")] public static extern IntPtr GetParent(IntPtr hWnd);
      [DllImport("user32.dll")] public static extern IntPtr SetParent(IntPtr child, IntPtr parent);
      [DllImport("user32.dll")] public static extern IntPtr GetAncestor(IntPtr hWnd, int flags);
      [DllImport("user32.dll")] public static extern IntPtr GetWindow(IntPtr hWnd, int cmd);
      [DllImport("user32.dll")] public static extern IntPtr GetDlgItem(IntPtr hDlg, int id);
      [DllImport("user32.dll")] [return: MarshalAs(UnmanagedType.Bool)] public static extern bool IsWindowVisible(IntPtr hWnd);
      [DllImport("user32.dll")] [return: MarshalAs(UnmanagedType.Bool)] public static extern bool IsWindowEnabled(IntPtr hWnd);
      [DllImport("user32.dll")] [return: MarshalAs(UnmanagedType.Bool)] public static extern bool IsWindowUnicode(IntPtr hWnd);
      [DllImport("user32.dll")] [return: MarshalAs(UnmanagedType.Bool)] public static extern bool ShowWindow(IntPtr hWnd, int cmd);
      [DllImport("user32.dll")] [return: MarshalAs(UnmanagedType.Bool)] public static extern bool DestroyCaret();
      [DllImport("user32.dll")] public static extern short GetKeyState(int key);
      [DllImport("user32.dll")] public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int processId);
      [DllImport("user32.dll")] [return: MarshalAs(UnmanagedType.Bool)] public static extern bool GetWindowRect(IntPtr hWnd, ref NativeMethods.RECT rect);
      [DllImport("user32.dll")] [return: MarshalAs(UnmanagedType.Bool)] public static extern bool ScreenToClient(IntPtr hWnd, ref System.Drawing.Point point);
      [DllImport("user32.dll")] [return: MarshalAs(UnmanagedType.Bool)] public static extern bool SetWindowPos(IntPtr hWnd, IntPtr insertAfter, int x, int y, int cx, int cy, uint flags);
      [DllImport("user32.dll")] [return: MarshalAs(UnmanagedType.Bool)] public static extern bool GetWindowPlacement(IntPtr hWnd, ref NativeMethods.WINDOWPLACEMENT placement);
      [DllImport("user32.dll")] [return: MarshalAs(UnmanagedType.Bool)] public static extern bool SetWindowPlacement(IntPtr hWnd, ref NativeMethods.WINDOWPLACEMENT placement);
      [DllImport("user32.dll", EntryPoint = "SetWindowLongW")] public static extern int SetWindowLongW(IntPtr hWnd, int index, int value);
      [DllImport("user32.dll", EntryPoint = "SetWindowLongW")] public static extern IntPtr SetWindowLongW(IntPtr hWnd, int index, WndProc proc);
      [DllImport("user32.dll", EntryPoint = "SetWindowLongA")] public static extern int SetWindowLongA(IntPtr hWnd, int index, int value);
      [DllImport("user32.dll", EntryPoint = "SetWindowLongA")] public static extern IntPtr SetWindowLongA(IntPtr hWnd, int index, WndProc proc);
      [DllImport("user32.dll", EntryPoint = "SetWindowLongPtrW")] public static extern IntPtr SetWindowLongPtrW(IntPtr hWnd, int index, IntPtr value);
      [DllImport("user32.dll", EntryPoint = "SetWindowLongPtrW")] public static extern IntPtr SetWindowLongPtrW(IntPtr hWnd, int index, WndProc proc);
      [DllImport("user32.dll", EntryPoint = "SetWindowLongPtrA")] public static extern IntPtr SetWindowLongPtrA(IntPtr hWnd, int index, IntPtr value);
      [DllImport("user32.dll", EntryPoint = "SetWindowLongPtrA")] public static extern IntPtr SetWindowLongPtrA(IntPtr hWnd, int index, WndProc proc);
      [DllImport("user32.dll")] public static extern int CallWindowProc(IntPtr prevProc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    }

    private static class Gdi
    {
      [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
      public static extern int EnumFontFamiliesEx(IntPtr hdc, [In] NativeMethods.LogFont logFont, EnumFontExDelegate callback, IntPtr lParam, int flags);
    }

    private static class ComDlg
    {
      [DllImport("comdlg32.dll", CharSet = CharSet.Auto, SetLastError = true)]
      [return: MarshalAs(UnmanagedType.Bool)]
      public static extern bool GetOpenFileName(ref NativeMethods.OPENFILENAME ofn);

      [DllImport("comdlg32.dll", CharSet = CharSet.Auto, SetLastError = true)]
      [return: MarshalAs(UnmanagedType.Bool)]
      public static extern bool GetSaveFileName(ref NativeMethods.OPENFILENAME ofn);

      [DllImport("comdlg32.dll")]
      public static extern int CommDlgExtendedError();
    }
  }
}
