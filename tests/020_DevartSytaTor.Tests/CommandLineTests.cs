using System;
using System.IO;
using App.Launcher;
using App.Products;
using Devart.Shell;
using Xunit;

namespace Devart.SytaTor.SchemaTools.Tests
{
  public class CommandLineTests
  {
    /// <summary>
    /// The `execute` and `script` providers need the SchemaExportCmd feature, which this edition does not register:
    /// the shell answers them as unknown arguments, with its help and the usage exit code.
    /// </summary>
    [Fact]
    public void ExecuteAndScriptAnswerWithHelpWithoutTheirFeature()
    {
      foreach (string argument in new[] { "/execute /inputfile:none.sql", "/script /database:db" })
      {
        CommandLine commandLine = new CommandLine('/', ':');
        commandLine.Parse("App.exe " + argument);
        StringWriter output = new StringWriter();
        TextWriter stdout = Console.Out, stderr = Console.Error;
        Console.SetOut(output);
        Console.SetError(output);
        int exitCode;
        try
        {
          using (CommandLineApp shell = new CommandLineApp(new ShellInitParameters(new SqlCompleteProductInfo()) { CommandLine = commandLine }))
            exitCode = shell.Start();
        }
        finally
        {
          Console.SetOut(stdout);
          Console.SetError(stderr);
        }
        Assert.Equal(CommandLineExitCodes.UsageError, exitCode);
        Assert.Contains("Unknown argument", output.ToString());
        Assert.Contains("Arguments:", output.ToString());
      }
    }
  }
}
