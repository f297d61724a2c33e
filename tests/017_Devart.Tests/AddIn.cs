using System;
using System.IO;
using Devart.Shell;
using Devart.SytaTor.Integration;
using Devart.SytaTor.Integration.Interfaces;

namespace Devart.SytaTor.Tests
{
  /// <summary>
  /// The add-in as the package starts it where no host runs: the integration module (the add-in's shell with the host
  /// edition's features) with the user's settings and documents in a fresh temporary folder, the host's stand-in
  /// (stubs/Ssms) and the SQL language service's for its services, then the end of the start. Disposing closes the
  /// module and removes the folder.
  /// </summary>
  internal sealed class AddIn : IDisposable
  {
    private readonly string folder = Path.Combine(Path.GetTempPath(), "addin-tests-" + Guid.NewGuid().ToString("N"));
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter stdout = Console.Out, stderr = Console.Error;
    private readonly Action registerHost;

    /// <param name="host">What the test's host sets up besides the stand-ins, as they are registered.</param>
    public AddIn(Action host = null)
    {
      registerHost = () =>
      {
        // The user's documents (the document history's sessions) are kept there too.
        ServiceManager.Shell.InitParameters.ConfigFolderName = ServiceManager.Shell.GetDirectory(ShellDirectoryType.ApplicationData);
        Ssms.SsmsHost.Register();
        SqlLanguageService.SqlLanguageServiceHost.Register();
        host?.Invoke();
      };
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
      Console.SetOut(output);
      Console.SetError(output);
      Start();
    }

    public IIntegrationModule Module { get; private set; }

    /// <summary>What the add-in has written to the console (the messages it shows).</summary>
    public string Output => output.ToString();

    private void Start()
    {
      Module = IntegrationModuleLoader.Load(IntegrationUtil.CreateLog(), null, registerHost);
      Module.FinishStartup();
    }

    /// <summary>Closes the add-in and starts it again, as the host does on its next start: each service is made anew.</summary>
    public void Restart()
    {
      Close();
      Start();
    }

    private void Close()
    {
      Module.BeginClose();
      Module.Close();
    }

    public void Dispose()
    {
      Close();
      Console.SetOut(stdout);
      Console.SetError(stderr);
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
      if (Directory.Exists(folder))
        Directory.Delete(folder, true);
    }
  }
}
