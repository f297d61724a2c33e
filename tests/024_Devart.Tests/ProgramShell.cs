using System;
using System.IO;
using App.Launcher;
using App.Products;

namespace Devart.Shell.Tests
{
  /// <summary>
  /// The program's shell with its product, started on an empty command line as 027's tests start it, with the
  /// user's settings folder in a fresh temporary folder, and the host's stand-in (stubs/Ssms). Disposing stops
  /// the shell and removes the folder. The tests of the host's features start the add-in instead (017's tests, AddIn).
  /// </summary>
  internal sealed class ProgramShell : IDisposable
  {
    private readonly string folder;
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter stdout = Console.Out;
    private CommandLineApp shell;

    public ProgramShell()
    {
      folder = Path.Combine(Path.GetTempPath(), "shell-tests-" + Guid.NewGuid().ToString("N"));
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
      Console.SetOut(output);
      Start();
    }

    /// <summary>
    /// What the shell has written to the console.
    /// </summary>
    public string Output => output.ToString();

    /// <summary>
    /// Stops the shell and starts it again, so each service is created anew.
    /// </summary>
    public void Restart()
    {
      shell.Dispose();
      Start();
    }

    private void Start()
    {
      CommandLine commandLine = new CommandLine('/', ':');
      commandLine.Parse("App.exe");
      shell = new CommandLineApp(new ShellInitParameters(new SqlCompleteProductInfo()) { CommandLine = commandLine });
      shell.Start();
      Ssms.SsmsHost.Register();
    }

    public void Dispose()
    {
      shell.Dispose();
      Console.SetOut(stdout);
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
      if (Directory.Exists(folder))
        Directory.Delete(folder, true);
    }
  }
}
