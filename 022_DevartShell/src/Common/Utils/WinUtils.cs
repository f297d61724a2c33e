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
  }
}
