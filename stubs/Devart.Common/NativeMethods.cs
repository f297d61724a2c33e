// Stand-in for Devart.Common (not served): NativeMethods, the Win32 structures and constants the
// project's callers use, written from those callers.
using System;
using System.Runtime.InteropServices;

namespace Devart.Common
{
  public static partial class NativeMethods
  {
    [StructLayout(LayoutKind.Sequential)]
    public struct ICONINFO
    {
      public bool fIcon;
      public int xHotspot;
      public int yHotspot;
      public IntPtr hbmMask;
      public IntPtr hbmColor;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BITMAP
    {
      public int bmType;
      public int bmWidth;
      public int bmHeight;
      public int bmWidthBytes;
      public short bmPlanes;
      public short bmBitsPixel;
      public IntPtr bmBits;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SHFILEINFOW
    {
      public IntPtr hIcon;
      public int iIcon;
      public uint dwAttributes;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
      public string szDisplayName;
      [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
      public string szTypeName;
    }

    /// <summary>
    /// SHGetFileInfo flags.
    /// </summary>
    [Flags]
    public enum SHFI
    {
      /// <summary>
      /// Only four SHGetFileInfo flags are declared; LARGEICON is zero, as in Win32, so it is just
      /// the absence of SMALLICON.
      /// </summary>
      LARGEICON = 0x000000000,
      SMALLICON = 0x000000001,
      ICON = 0x000000100,
      USEFILEATTRIBUTES = 0x000000010
    }
  }
}
