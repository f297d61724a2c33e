// Stand-in for Devart.Common (not served): the FPU reset that the add-in's text highlighter calls before WPF
// draws. Win32 (msvcrt) on Windows only; elsewhere nothing is reset.
using System.Runtime.InteropServices;

namespace Devart.Common
{
  public static partial class UnsafeNativeMethods
  {
    /// <summary>Resets the floating-point unit (which a native host may leave changed) when asked.</summary>
    public static void FixFPU(bool reset)
    {
      if (reset && IsWindows)
        _fpreset();
    }

    [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern void _fpreset();
  }
}
