/*
 * Tests for the program's start-up and its command-line shell. The first test runs the private
 * entry point and expects a licence refusal. The second redirects the per-user data folder to a
 * fresh temp directory and then drives the shell through `Run`. `Run` captures console output and
 * returns the exit code together with a substring match on that output.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Reflection;
using App.Bootstrap;
using App.Launcher;
using App.Products;
using Devart.LicensingService;
using Devart.Shell;
using Xunit;

namespace App.Tests
{
  public class StartTests
  {
    [Fact]
    public void StartRefusesWithoutLicence()
    {
      MethodInfo main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
      // `Main` is invoked through reflection, so any exception it throws arrives wrapped in
      // `TargetInvocationException`; the next line unwraps it.
      TargetInvocationException ex = Assert.Throws<TargetInvocationException>(() => main.Invoke(null, new object[] { new string[0] }));
      Assert.IsType<LicenseException>(ex.InnerException);
    }

    /// <summary>
    /// Behind the licence check: the shell with this product's info, run on a command line.
    /// </summary>
    [Fact]
    public void ShellRunsCommandLine()
    {
      string data = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
      // On Unix-like systems, .NET derives `LocalApplicationData` from `XDG_DATA_HOME`, so the
      // licence folder built below lands inside this temp directory.
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
      try
      {
        // Each malformed command line must fail with `UsageError`, and its output must mention the
        // given text, for example `/activate` when no arguments are given.
        Assert.Equal((CommandLineExitCodes.UsageError, true), Run("", "/activate"));
        Assert.Equal((CommandLineExitCodes.UsageError, true), Run("/nosuch", "/deactivate"));
        Assert.Equal((CommandLineExitCodes.UsageError, true), Run("/activate", "/key"));

        // The program's client asks the licence server stand-in at the configured address; it refuses.
        string url = ConfigurationManager.OpenExeConfiguration(typeof(Program).Assembly.Location).AppSettings.Settings["activationService"].Value;
        // The host listens only until this block is disposed, so both server calls must stay
        // inside it.
        using (new LicensingServerHost(new Uri(url)))
        {
          // The refusal's code (InvalidLicenseNumber) gives the provider's message.
          Assert.Equal((CommandLineExitCodes.Failed, true), Run("/activate /key:X", "The licence key is not valid."));

          // With a licence on this computer, deactivation asks the server; the refusal's reason is shown.
          string licenses = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Fabrikam", "Licenses");
          Directory.CreateDirectory(licenses);
          // The file's content is a single zero byte; only its name, built for this product, is
          // checked for here.
          File.WriteAllBytes(Path.Combine(licenses, LicenseFiles.LicenseFileHelper.BuildLicenseFileName(new SqlCompleteProductInfo(), "0000-0000-0000-0000-0000-0000")), new byte[1]);
          Assert.Equal((CommandLineExitCodes.Failed, true), Run("/deactivate", "The licence server refused the request."));
        }
      }
      finally
      {
        // Runs even if an assertion fails, so later tests see the normal environment and no
        // leftover folder.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
        if (Directory.Exists(data))
          Directory.Delete(data, true);
      }
    }

    /// <summary>
    /// Returns the shell's exit code and whether the captured stdout and stderr contain
    /// `expectedOutput`.
    /// </summary>
    private static (int, bool) Run(string arguments, string expectedOutput)
    {
      // The option prefix is `/` and the value separator is `:`, so `/key:X` is parsed as option
      // `key` with value `X`.
      CommandLine commandLine = new CommandLine('/', ':');
      commandLine.Parse("App.exe " + arguments);
      StringWriter output = new StringWriter();
      TextWriter stdout = Console.Out, stderr = Console.Error;
      Console.SetOut(output);
      Console.SetError(output);
      try
      {
        using (CommandLineApp shell = new CommandLineApp(new ShellInitParameters(new SqlCompleteProductInfo()) { CommandLine = commandLine }))
          return (shell.Start(), output.ToString().Contains(expectedOutput));
      }
      finally
      {
        // Restored in `finally`, so the console is reset even when `Start` or the shell's disposal
        // throws.
        Console.SetOut(stdout);
        Console.SetError(stderr);
      }
    }
  }
}
