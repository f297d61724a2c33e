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
    /// The command line's edition with the SchemaExportCmd feature, the one the `execute` and `script` providers ask for,
    /// which neither the command line's nor the host's edition registers.
    /// </summary>
    private sealed class SchemaExportCmdApp : CommandLineApp
    {
      public SchemaExportCmdApp(ShellInitParameters parameters) : base(parameters)
      {
      }

      protected override void InitializeFeatures(IFeaturesContainer c)
      {
        base.InitializeFeatures(c);
        c.AddFeature("SchemaExportCmd");
      }
    }

    private static int Run(string argument, bool schemaExportCmd, out string text)
    {
      CommandLine commandLine = new CommandLine('/', ':');
      commandLine.Parse("App.exe " + argument);
      StringWriter output = new StringWriter();
      TextWriter stdout = Console.Out, stderr = Console.Error;
      Console.SetOut(output);
      Console.SetError(output);
      try
      {
        ShellInitParameters parameters = new ShellInitParameters(new SqlCompleteProductInfo()) { CommandLine = commandLine };
        using (CommandLineApp shell = schemaExportCmd ? new SchemaExportCmdApp(parameters) : new CommandLineApp(parameters))
          return shell.Start();
      }
      finally
      {
        Console.SetOut(stdout);
        Console.SetError(stderr);
        text = output.ToString();
      }
    }

    /// <summary>
    /// Runs the shell as on a machine without a display: in a domain of its own (whose window system is not yet
    /// started), with no DISPLAY.
    /// </summary>
    private static int RunWithoutDisplay(string argument, out string text)
    {
      string display = Environment.GetEnvironmentVariable("DISPLAY");
      AppDomain domain = AppDomain.CreateDomain("no display", null, AppDomain.CurrentDomain.SetupInformation);
      Environment.SetEnvironmentVariable("DISPLAY", null);
      try
      {
        domain.SetData("argument", argument);
        domain.DoCallBack(() =>
        {
          AppDomain current = AppDomain.CurrentDomain;
          current.SetData("code", Run((string)current.GetData("argument"), true, out string output));
          current.SetData("output", output);
        });
        text = (string)domain.GetData("output");
        return (int)domain.GetData("code");
      }
      finally
      {
        // The domain stays: Mono's runtime doesn't take the unloading of one that ran the shell.
        Environment.SetEnvironmentVariable("DISPLAY", display);
      }
    }

    /// <summary>
    /// The `execute` and `script` providers need the SchemaExportCmd feature, which this edition does not register:
    /// the shell answers them as unknown arguments, with its help and the usage exit code.
    /// </summary>
    [Fact]
    public void ExecuteAndScriptAnswerWithHelpWithoutTheirFeature()
    {
      foreach (string argument in new[] { "/execute /inputfile:none.sql", "/script /database:db" })
      {
        Assert.Equal(CommandLineExitCodes.UsageError, Run(argument, false, out string output));
        Assert.Contains("Unknown argument", output);
        Assert.Contains("Arguments:", output);
      }
    }

    /// <summary>
    /// With the feature, `execute` is found and reads its options: the script file and the connection are required,
    /// and an option given twice (under its long or short name) is refused before any work starts.
    /// </summary>
    [Fact]
    public void ExecuteRefusesMissingAndRepeatedOptions()
    {
      Assert.Equal(CommandLineExitCodes.UsageError, Run("/execute /connection:\"Data Source=127.0.0.1,1\"", true, out string output));
      Assert.Contains("/inputfile", output);
      Assert.Contains("Usage:", output);
      Assert.DoesNotContain("Unknown argument", output);

      Assert.Equal(CommandLineExitCodes.UsageError, Run("/execute /inputfile:a.sql", true, out output));
      Assert.Contains("/connection", output);

      Assert.Equal(CommandLineExitCodes.IllegalArgumentDuplication, Run("/execute /inputfile:a.sql /encoding:65001 /e:1252 /connection:x", true, out output));
      Assert.Contains("/encoding", output);
    }

    /// <summary>
    /// With the feature, `execute` runs through the SQL Server restore that 021 registers, on a machine without a display
    /// too (the restore's operation needs no window): a script file that isn't there is refused with the provider's own
    /// exit code (105) and message, before any connection is made.
    /// </summary>
    [Fact]
    public void ExecuteRefusesAMissingScriptFileWithoutADisplay()
    {
      string file = Path.Combine(Path.GetTempPath(), "020-tests-no-such-script.sql");
      int code = RunWithoutDisplay("/execute /inputfile:\"" + file + "\" /connection:\"Data Source=127.0.0.1,1;Connect Timeout=1\"", out string output);
      Assert.True(code == 105, output);
      Assert.Contains(file, output);
    }

    /// <summary>
    /// With the feature, `script` opens its connection (to check the server's version) before it exports: a server
    /// that doesn't answer (a closed port) ends the run with the connection's own message, which the shell reports
    /// with its unhandled-error exit code.
    /// </summary>
    [Fact]
    public void ScriptReportsAServerThatDoesNotAnswer()
    {
      const string connectionString = "Data Source=127.0.0.1,1;Initial Catalog=db;Connect Timeout=1";
      string expected;
      using (var connection = new System.Data.SqlClient.SqlConnection(connectionString))
        expected = Assert.ThrowsAny<Exception>(() => connection.Open()).Message;
      string file = Path.Combine(Path.GetTempPath(), "020-tests-script.sql");
      int code = Run("/script /connection:\"" + connectionString + "\" /outputfile:\"" + file + "\"", true, out string output);
      Assert.True(code == CommandLineExitCodes.UnhandledException, code + ": " + output);
      Assert.Contains(expected, output);
      Assert.False(File.Exists(file));
    }
  }
}
