// An example of the host's part (SSMS), for runs here: starts the add-in (017) as its package does in the host
// (SqlVsPackage.InitializeAsync and OnShellInitialized), with the stand-ins (stubs/Ssms, stubs/SsmsDocumentHistory,
// stubs/SqlLanguageService) registering the host's services, runs the host commands named on the command line as the
// host's menus would, shows the windows until the last one is closed, then closes the add-in as the host does.
using System;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;
using Devart.SytaTor.Integration;
using Devart.SytaTor.Integration.Interfaces;

namespace Ssms
{
  internal static class Program
  {
    /// <param name="args">The host's commands to run, as its command table names them: Group.Name.</param>
    /// <returns>0 when the add-in closed; 1 when a command was not run or the add-in kept the host open.</returns>
    [STAThread]
    private static int Main(string[] args)
    {
      int exitCode = 0;
      // The package's start: the integration module, then, once the host's shell is initialized, the end of the start
      // (the global settings protector that scopes it is registered in the host alone).
      IIntegrationModule module = IntegrationModuleLoader.Load(IntegrationUtil.CreateLog(), null, () =>
      {
        SsmsHost.Register();
        QueryDocumentHost.Register();
        SqlLanguageService.SqlLanguageServiceHost.Register();
      });
      module.FinishStartup();

      // The host's menus: a command shown and enabled after its update is run.
      foreach (string name in args)
      {
        int dot = name.LastIndexOf('.');
        string group = dot < 0 ? null : name.Substring(0, dot), command = name.Substring(dot + 1);
        ICommand found = ServiceManager.Commands.FindCommand(command, group);
        if (found == null || ServiceManager.Commands.UpdateCommand(found, null, null) == CommandStatus.UnknownGroup
          || !found.Visible || !found.Enabled || ServiceManager.Commands.InvokeCommand(found, null, null) != CommandStatus.Handled)
        {
          Console.Error.WriteLine("The host's command " + name + " was not run.");
          exitCode = 1;
        }
      }

      // The windows are shown until none is: a tool window hides as it closes, a document window or a wizard goes.
      bool Shown() => Application.OpenForms.Cast<Form>().Any(form => form.Visible);
      if (Shown())
      {
        ApplicationContext context = new ApplicationContext();
        using (Timer timer = new Timer { Interval = 200 })
        {
          timer.Tick += (sender, e) =>
          {
            if (!Shown())
              context.ExitThread();
          };
          timer.Start();
          Application.Run(context);
        }
      }

      // The host's close: the add-in may keep the host open; else its package begins closing and is disposed.
      module.QueryClose(out bool canClose);
      if (!canClose)
        return 1;
      module.BeginClose();
      module.Close();
      return exitCode;
    }
  }
}
