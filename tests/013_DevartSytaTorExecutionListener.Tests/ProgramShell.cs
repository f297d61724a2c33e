using System;
using System.IO;
using App.Launcher;
using App.Products;
using Devart.Shell;
using Devart.Shell.Tests;
using Devart.SytaTor;
using Xunit;

// The tests share the shell's static service manager: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Devart.SytaTor.Tests
{
  /// <summary>
  /// The program's shell with its product, started on an empty command line as 027's tests start it, with the
  /// user's folders in a fresh temporary folder and the features given added to the edition's, as the host adds its
  /// own. Disposing stops the shell and removes the folder.
  /// </summary>
  internal sealed class ProgramShell : IDisposable
  {
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter stdout = Console.Out, stderr = Console.Error;
    private readonly CommandLineApp shell;

    public ProgramShell(params string[] features)
    {
      Folder = Path.Combine(Path.GetTempPath(), "execution-tests-" + Guid.NewGuid().ToString("N"));
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
      Console.SetOut(output);
      Console.SetError(output);
      CommandLine commandLine = new CommandLine('/', ':');
      commandLine.Parse("App.exe");
      shell = new FeaturesApp(new ShellInitParameters(new SqlCompleteProductInfo()) { CommandLine = commandLine }, features);
      shell.Start();
    }

    public string Folder { get; }

    /// <summary>
    /// What the shell has written to the console (the messages it shows).
    /// </summary>
    public string Output => output.ToString();

    /// <summary>
    /// Tells the program a script of the SQL Server provider is about to run, as the editor does, and gives back
    /// the event's arguments (CancelExecution set when the user was warned and didn't go ahead).
    /// </summary>
    public static BeforeScriptExecuteEventArgs BeforeExecute(string script)
    {
      var args = new BeforeScriptExecuteEventArgs { Text = script, ProviderId = Constants.SqlProviderId, Server = "127.0.0.1", Database = "Sales" };
      ServiceManager.Events.GetEvent<BeforeScriptExecuteEvent>().Publish(null, args);
      return args;
    }

    public void Dispose()
    {
      shell.Dispose();
      Console.SetOut(stdout);
      Console.SetError(stderr);
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
      if (Directory.Exists(Folder))
        Directory.Delete(Folder, true);
    }
  }
}
