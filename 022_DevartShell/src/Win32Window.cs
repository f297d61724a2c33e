/*
 * Wraps a raw window handle as IWin32Window; ServiceManager falls back to a zero handle.
 */
using System;
using System.Windows.Forms;

namespace Devart.Shell
{
  public class Win32Window : IWin32Window
  {
    private IntPtr handle;

    public Win32Window(IntPtr windowHandle)
    {
      this.handle = windowHandle;
    }

    public IntPtr Handle => handle;
  }
}
