using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Devart.Shell.Common.Utils
{
  /// <summary>
  /// Windows helpers of the shell: DPI scaling, HRESULT codes and the FPU state.
  /// </summary>
  public static class WinUtils
  {
    private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
    private static float? scaleFactor;

    /// <summary>
    /// Screen DPI divided by 96 (1 at 100%, 1.5 at 150%).
    /// </summary>
    public static float ScaleFactor
    {
      get
      {
        if (scaleFactor == null)
        {
          float dpi = 96f;
          try
          {
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
              dpi = g.DpiX;
          }
          catch (Exception)
          {
            // No screen to ask (e.g. without a display): 100%.
          }
          scaleFactor = dpi / 96f;
        }
        return scaleFactor.Value;
      }
    }

    /// <summary>
    /// A size in pixels at 100% scaled for the screen, e.g. 16 gives 24 at 150%.
    /// </summary>
    public static int Scale(int value)
    {
      return (int)Math.Round(value * ScaleFactor);
    }

    /// <summary>
    /// The code part (low 16 bits) of an HRESULT, e.g. 32 for a sharing violation.
    /// </summary>
    public static int GetHResultCode(int hresult)
    {
      return hresult & 0xFFFF;
    }

    /// <summary>
    /// Resets the floating point unit, which some native components leave in a state in which
    /// creating fonts fails. Only needed (and only done) on Windows.
    /// </summary>
    public static void FixFPU()
    {
      if (IsWindows)
        _fpreset();
    }

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void _fpreset();

    // Members the shell controls (024) use.

    /// <summary>The visual style of the applications: classic, or Windows themes.</summary>
    public enum AppStyleType
    {
      CLASSIC,
      XPTHEMES
    }

    /// <summary>Windows themes are on when visual styles are enabled for the application.</summary>
    public static AppStyleType GetWinCurrentTheme()
    {
      return System.Windows.Forms.Application.RenderWithVisualStyles ? AppStyleType.XPTHEMES : AppStyleType.CLASSIC;
    }

    /// <summary>True for a 32-bit process on a 64-bit system.</summary>
    public static bool IsWow64()
    {
      return Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess;
    }

    /// <summary>True when the screen uses more than 96 DPI.</summary>
    public static bool SystemHasLargeFonts
    {
      get { return ScaleFactor > 1f; }
    }

    /// <summary>The window's bounds in screen coordinates.</summary>
    public static Rectangle GetWindowRect(IntPtr handle)
    {
      if (IsWindows)
      {
        Devart.Common.NativeMethods.RECT rect = new Devart.Common.NativeMethods.RECT();
        Devart.Common.UnsafeNativeMethods.GetWindowRect(handle, ref rect);
        return Rectangle.FromLTRB(rect.left, rect.top, rect.right, rect.bottom);
      }
      System.Windows.Forms.Control control = System.Windows.Forms.Control.FromHandle(handle);
      return control == null ? Rectangle.Empty : control.RectangleToScreen(new Rectangle(Point.Empty, control.Size));
    }

    /// <summary>The shell's icon of a drive (null where the shell gives none: elsewhere than on Windows).</summary>
    public static Icon GetDriveIcon(string drive, IconSize size)
    {
      return GetShellIcon(drive, 0, size == IconSize.Small ? SHGFI_SMALLICON : 0);
    }

    /// <summary>The shell's icon of a folder, open or closed.</summary>
    public static Icon GetFolderIcon(string path, IconSize size, bool open)
    {
      return GetShellIcon(path, FILE_ATTRIBUTE_DIRECTORY, SHGFI_USEFILEATTRIBUTES | (size == IconSize.Small ? SHGFI_SMALLICON : 0) | (open ? SHGFI_OPENICON : 0));
    }

    /// <summary>The shell's icon of a file by its name, with the shortcut overlay when asked.</summary>
    public static Icon GetFileIcon(string name, IconSize size, bool linkOverlay)
    {
      return GetShellIcon(name, FILE_ATTRIBUTE_NORMAL, SHGFI_USEFILEATTRIBUTES | (size == IconSize.Small ? SHGFI_SMALLICON : 0) | (linkOverlay ? SHGFI_LINKOVERLAY : 0));
    }

    private const int SHGFI_ICON = 0x100, SHGFI_SMALLICON = 0x1, SHGFI_OPENICON = 0x2, SHGFI_USEFILEATTRIBUTES = 0x10, SHGFI_LINKOVERLAY = 0x8000;
    private const int FILE_ATTRIBUTE_DIRECTORY = 0x10, FILE_ATTRIBUTE_NORMAL = 0x80;

    private static Icon GetShellIcon(string path, int attributes, int flags)
    {
      Devart.Common.NativeMethods.SHFILEINFOW info = new Devart.Common.NativeMethods.SHFILEINFOW();
      if (Devart.Common.UnsafeNativeMethods.SHGetFileInfoW(path, attributes, ref info, Marshal.SizeOf(typeof(Devart.Common.NativeMethods.SHFILEINFOW)), flags | SHGFI_ICON) < 0 || info.hIcon == IntPtr.Zero)
        return null;
      return Icon.FromHandle(info.hIcon);
    }
  }
}
