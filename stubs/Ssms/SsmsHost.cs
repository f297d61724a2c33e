// Stand-in for the host (SSMS): registers the host's services for runs and tests here, as 017's
// PackageIntegration.Register registers its own inside SSMS.
using System.Windows.Forms;
using Devart.Shell;
using Devart.SytaTor.Integration.Interfaces;

namespace Ssms
{
  public static class SsmsHost
  {
    /// <summary>
    /// Registers the windows, documents, command bars, error list and tool window manager; each is
    /// made on its first request. The calling thread is the host's UI thread: ServiceManager.SyncInvoke
    /// runs work on it.
    /// </summary>
    public static void Register()
    {
      ServiceManager.SyncInvoke = new UIThreadDispatcher();
      ServiceManager.RegisterService<IWindowService, WindowService>();
      ServiceManager.RegisterService<IDocumentService, DocumentService>();
      ServiceManager.RegisterService<ICommandBarService, CommandBarService>();
      ServiceManager.RegisterService<IErrorListService, ErrorListService>();
      ServiceManager.RegisterService<IToolWindowManager, ToolWindowManager>();
      StandardCommands.Add();
    }

    private sealed class UIThreadDispatcher : Control, IDispatcher
    {
      public UIThreadDispatcher()
      {
        CreateHandle();
      }
    }
  }
}
