// Stand-in for Devart.Common (not served): the Win32 structures and constants that the shell
// controls (024) use, written from those callers.
using System;
using System.Runtime.InteropServices;

namespace Devart.Common
{
  public static partial class NativeMethods
  {
    public const int WM_SETREDRAW = 0x000B;
    public static readonly IntPtr HWND_TOP = IntPtr.Zero;

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
      public int left;
      public int top;
      public int right;
      public int bottom;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct CWPSTRUCT
    {
      public IntPtr lParam;
      public IntPtr wParam;
      public int message;
      public IntPtr hwnd;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
      public int length;
      public int flags;
      public int showCmd;
      public int ptMinPosition_x;
      public int ptMinPosition_y;
      public int ptMaxPosition_x;
      public int ptMaxPosition_y;
      public int rcNormalPosition_left;
      public int rcNormalPosition_top;
      public int rcNormalPosition_right;
      public int rcNormalPosition_bottom;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public class LogFont
    {
      public int lfHeight;
      public int lfWidth;
      public int lfEscapement;
      public int lfOrientation;
      public int lfWeight;
      public byte lfItalic;
      public byte lfUnderline;
      public byte lfStrikeOut;
      public byte lfCharSet;
      public byte lfOutPrecision;
      public byte lfClipPrecision;
      public byte lfQuality;
      public byte lfPitchAndFamily;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
      public string lfFaceName;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct LOGFONT
    {
      public int lfHeight;
      public int lfWidth;
      public int lfEscapement;
      public int lfOrientation;
      public int lfWeight;
      public byte lfItalic;
      public byte lfUnderline;
      public byte lfStrikeOut;
      public byte lfCharSet;
      public byte lfOutPrecision;
      public byte lfClipPrecision;
      public byte lfQuality;
      public byte lfPitchAndFamily;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
      public string lfFaceName;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct ENUMLOGFONT
    {
      public LOGFONT elfLogFont;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
      public string elfFullName;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
      public string elfStyle;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct OPENFILENAME
    {
      public int lStructSize;
      public IntPtr hwndOwner;
      public IntPtr hInstance;
      public string lpstrFilter;
      public IntPtr lpstrCustomFilter;
      public int nMaxCustFilter;
      public int nFilterIndex;
      public IntPtr lpstrFile;
      public int nMaxFile;
      public IntPtr lpstrFileTitle;
      public int nMaxFileTitle;
      public string lpstrInitialDir;
      public string lpstrTitle;
      public int Flags;
      public short nFileOffset;
      public short nFileExtension;
      public string lpstrDefExt;
      public IntPtr lCustData;
      public UnsafeNativeMethods.OFNHookProcDelegate lpfnHook;
      public string lpTemplateName;
      public IntPtr pvReserved;
      public int dwReserved;
      public int FlagsEx;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct OFNOTIFY
    {
      public IntPtr hdr_hwndFrom;
      public IntPtr hdr_idFrom;
      public int hdr_code;
      public IntPtr lpOFN;
      public IntPtr pszFile;
    }

    /// <summary>Options of the shell's file dialog (IFileDialog.SetOptions).</summary>
    [Flags]
    public enum FOS : uint
    {
      /// <summary>
      /// Only these two of the shell's file dialog options are declared; any other FOS option needs
      /// its Win32 value added here before SetOptions can be given it.
      /// </summary>
      FOS_PICKFOLDERS = 0x00000020,
      FOS_FORCEFILESYSTEM = 0x00000040
    }

    /// <summary>Forms of a shell item's name (IShellItem.GetDisplayName).</summary>
    public enum SIGDN : uint
    {
      /// <summary>
      /// Only the file system path form is declared; the shell's other SIGDN forms, which
      /// GetDisplayName also accepts in Win32, are not in this enum.
      /// </summary>
      SIGDN_FILESYSPATH = 0x80058000
    }
  }

  /// <summary>The shell's common item dialog (COM class); Windows only.</summary>
  [ComImport, Guid("DC1C5A9C-E88A-4DDE-A5A1-60F82A20AEF7")]
  public class FileOpenDialog
  {
  }
}
