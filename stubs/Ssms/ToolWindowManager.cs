// Stand-in for the host (SSMS): its tool window manager, for runs and tests here. The window is a plain
// form of WindowService hosting a control of the given type.
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell;
using Devart.SytaTor.Integration.Interfaces;

namespace Ssms
{
  /// <summary>
  /// Makes one tool window; later calls give back the first, as the host's manager does.
  /// </summary>
  public sealed class ToolWindowManager : IToolWindowManager
  {
    private SsmsToolWindow toolWindow;

    public ISsmsToolWindow Create(Type type, string guid, string title, Bitmap image)
    {
      if (toolWindow != null)
        return toolWindow;
      Control pane = (Control)Activator.CreateInstance(type);
      WindowService windows = (WindowService)ServiceManager.Windows;
      ToolWindow window = new ToolWindow(windows, new Guid(guid), title, pane);
      windows.Add(window);
      if (image != null)
        window.Icon = Icon.FromHandle(image.GetHicon());
      window.Show();
      return toolWindow = new SsmsToolWindow(window, pane);
    }

    private sealed class SsmsToolWindow : ISsmsToolWindow
    {
      private readonly ToolWindow window;
      private readonly Control pane;

      public SsmsToolWindow(ToolWindow window, Control pane)
      {
        this.window = window;
        this.pane = pane;
      }

      public void Activate() => window.Activate();

      public IAddinView GetView() => (IAddinView)pane;
    }
  }
}
