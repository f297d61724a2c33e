// Stand-in for Crownwood DotNetMagic (not served): the window call and the Office 2007 colours that the
// copied drop-indicator window (024_Devart/src/Crownwood) uses, written from that caller.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Win32
{
  internal enum ShowWindowStyles : short
  {
    SW_SHOWNOACTIVATE = 4
  }

  internal static class User32
  {
    private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

    /// <summary>Shows the window in the given way; elsewhere than on Windows the control of the handle is made visible.</summary>
    public static bool ShowWindow(IntPtr handle, short cmdShow)
    {
      if (IsWindows)
        return NativeShowWindow(handle, cmdShow);
      Control control = Control.FromHandle(handle);
      if (control == null)
        return false;
      control.Visible = true;
      return true;
    }

    [DllImport("user32.dll", EntryPoint = "ShowWindow")]
    private static extern bool NativeShowWindow(IntPtr handle, short cmdShow);
  }
}

namespace Crownwood.DotNetMagic.Common
{
  /// <summary>Colours of the Office 2007 styles: plain system colours in this stand-in, the same for each style.</summary>
  internal static class Office2007ColorTable
  {
    /// <summary>The colour of a drop indicator under the mouse.</summary>
    public static Color IndicatorsActive(VisualStyle style) => SystemColors.Highlight;

    /// <summary>The colour of the other drop indicators.</summary>
    public static Color IndicatorsInactive(VisualStyle style) => SystemColors.ControlLight;
  }
}
