// Stand-in for Devart.Common (not served): window style, message and command constants of
// user32 that the shell controls (024) use.
namespace Devart.Common
{
  public static class User32
  {
    public const int WS_EX_DLGMODALFRAME = 0x00000001;
    public const int WS_EX_APPWINDOW = 0x00040000;
    public const int WM_SETICON = 0x0080;
    public const int WM_SYSCOMMAND = 0x0112;
    public const int WM_ACTIVATEAPP = 0x001C;
    public const int ICON_SMALL = 0;
    public const int ICON_BIG = 1;
    public const int SC_MINIMIZE = 0xF020;
    public const int SC_CONTEXTHELP = 0xF180;
    public const int GW_OWNER = 4;
    public const int SW_HIDE = 0;
    public const int SW_SHOW = 5;
    public const int SW_MINIMIZE = 6;
    public const int SW_PARENTCLOSING = 1;
    public const int WM_DESTROY = 0x0002;
    public const int WM_SHOWWINDOW = 0x0018;
  }
}
