/*
 * Hosts WPF content in a Windows Forms control that sizes itself to its form's client area. It
 * forces the window to refresh after every resize and draws no background or content of its own.
 */
using System;
using System.Windows.Forms.Integration;

namespace Devart.Shell.Controls
{
  public class ResizebleElementHost : ElementHost
  {
    [System.Runtime.InteropServices.DllImport("User32.dll")]
    private static extern int SendMessage(IntPtr hwnd, uint wMsg, int wParam, int lParam);

    [System.Runtime.InteropServices.DllImport("User32.dll")]
    private static extern bool SetWindowPos(IntPtr wnd, IntPtr after, int left, int top, int width, int height, uint flags);

    public ResizebleElementHost()
    {
      AutoSize = true;
    }
    
    public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
    {
      // With AutoSize on, the preferred size is always the parent form's client size, regardless
      // of proposedSize.
      return FindForm().ClientSize;
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      // Sends the same message twice, first with wParam 0 and then with 1. It then calls
      // SetWindowPos with zero position and size, leaving the flags to decide which of those
      // arguments are ignored.
      SendMessage(Handle, 0xB, 0, 0);
      SendMessage(Handle, 0xB, 1, 0);
      SetWindowPos(Handle, IntPtr.Zero, 0, 0, 0, 0, 0x0001 | 0x0004 | 0x0002 | 0x0010 | 0x0040);
    }

    /// <summary>
    /// Both painting overrides are empty, so the control itself paints nothing over the hosted
    /// content.
    /// </summary>
    protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent)
    {
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
    }
  }
}
