using System;
using System.IO;
using Devart.Shell;
using Devart.SytaTor.Integration;
using Devart.SytaTor.Integration.Interfaces;

namespace Devart.SytaTor.Tests
{
  /// <summary>
  /// The add-in as the package starts it where no host runs: the integration module (the add-in's shell) with the
  /// user's settings in a fresh temporary folder, the host's stand-in (stubs/Ssms) for its services, then the end of
  /// the start. Disposing closes the module and removes the folder.
  /// </summary>
  internal sealed class AddIn : IDisposable
  {
    private readonly string folder = Path.Combine(Path.GetTempPath(), "addin-tests-" + Guid.NewGuid().ToString("N"));
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter stdout = Console.Out, stderr = Console.Error;

    public AddIn()
    {
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
      Console.SetOut(output);
      Console.SetError(output);
      Module = IntegrationModuleLoader.Load(IntegrationUtil.CreateLog(), null, () =>
      {
        Ssms.SsmsHost.Register();
        SqlLanguageService.SqlLanguageServiceHost.Register();
      });
      Module.FinishStartup();
    }

    public IIntegrationModule Module { get; }

    /// <summary>What the add-in has written to the console (the messages it shows).</summary>
    public string Output => output.ToString();

    public void Dispose()
    {
      Module.BeginClose();
      Module.Close();
      Console.SetOut(stdout);
      Console.SetError(stderr);
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
      if (Directory.Exists(folder))
        Directory.Delete(folder, true);
    }
  }
}
