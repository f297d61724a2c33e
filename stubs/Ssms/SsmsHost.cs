// Stand-in for the host (SSMS): registers the host's services for runs and tests here, as 017's
// PackageIntegration.Register registers its own inside SSMS.
using Devart.Shell;
using Devart.SytaTor.Integration.Interfaces;

namespace Ssms
{
  public static class SsmsHost
  {
    /// <summary>
    /// Registers the windows, documents, command bars, error list and tool window manager; each is
    /// made on its first request.
    /// </summary>
    public static void Register()
    {
      ServiceManager.RegisterService<IWindowService, WindowService>();
      ServiceManager.RegisterService<IDocumentService, DocumentService>();
      ServiceManager.RegisterService<ICommandBarService, CommandBarService>();
      ServiceManager.RegisterService<IErrorListService, ErrorListService>();
      ServiceManager.RegisterService<IToolWindowManager, ToolWindowManager>();
    }
  }
}
