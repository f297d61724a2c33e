using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using ActivationRequests2;
using ActivationUI;
using App.Bootstrap;
using App.Launcher;
using App.Products;
using Components;
using Devart.LicensingService;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.Trial;
using dg;
using LicenseActivation;
using LicenseFiles;
using Licensing.Events;
using Licensing.Products;
using ManualActivationUI;
using Xunit;

namespace App.Tests
{
  /// <summary>
  /// Behind the licence check, as StartTests: the shell with this product's info, its licensing
  /// services registered by the program, and the licence server stand-in at the configured address.
  /// </summary>
  public class ActivationTests
  {
    // Activate is enabled from 50 characters on.
    private static readonly string Key = new string('K', 50);

    /// <summary>
    /// An expired evaluation asks for activation: the dialog the registry gives opens with the key panel.
    /// </summary>
    [Fact]
    public void ActivationDialogSendsKeyAndBuildsManualRequest()
    {
      RunWithShell(product =>
      {
        bool done = false;
        OnDialog<IPromoComponent>(dialog =>
        {
          ActivationControl keyPanel = dialog.Controls.OfType<ActivationControl>().Single();
          ManualActivationControl manualPanel = dialog.Controls.OfType<ManualActivationControl>().Single();
          Button activate = FindButton(dialog, "&Activate");
          Assert.True(keyPanel.Visible);
          Assert.False(manualPanel.Visible);

          // A key of blanks is trimmed to nothing: the view model keeps Activate disabled.
          keyPanel.LicenseNumber.Text = "   ";
          Assert.False(activate.Enabled);

          // The key reaches the server, which refuses it; the refusal is shown on the key.
          keyPanel.LicenseNumber.Text = Key;
          Assert.True(activate.Enabled);
          activate.PerformClick();
          Label error = dialog.Controls.OfType<Label>().First(l => l.Text.StartsWith(TrialRes.ErrorControl_lbErrorTitle_Text));
          WaitFor(() => error.Visible);
          Assert.EndsWith("The licence key is not valid.", error.Text);
          Assert.Equal("The licence key is not valid.", keyPanel.LicenseNumber.ErrorText);

          // Offline, the manual panel builds the request from the key and this computer's hardware ID.
          FindButton(dialog, "Activate &Manually").PerformClick();
          Assert.True(manualPanel.Visible);
          ActivationRequest request = manualPanel.GetViewModel().GetRequestData();
          Assert.Equal(Key, request.ActivationKey);
          Assert.Equal(ProductLicense.HardwareId, request.HardwareId);
          Assert.Contains(ProductLicense.HardwareId, manualPanel.GetViewModel().ActivationRequest);
          done = true;
        });
        ((ILicenseInfo)product).ValidateLicense(true);
        failure?.Throw();
        Assert.True(done);
      });
    }

    /// <summary>
    /// A licence file opened in the activation dialog's manual panel that doesn't verify (no key material of this
    /// build verifies one) is refused with the dialog's own message, and the product stays unlicensed.
    /// </summary>
    [Fact]
    public void ActivationDialogRefusesALicenceFileThatDoesNotVerify()
    {
      RunWithShell(product =>
      {
        string file = Path.Combine(Path.GetTempPath(), "licence-" + Guid.NewGuid().ToString("N") + ".key");
        File.WriteAllBytes(file, new byte[] { 4, 0, 0, 0, 1, 2, 3, 4, 65, 0 });
        bool done = false;
        OnDialog<IPromoComponent>(dialog =>
        {
          FindButton(dialog, "Activate &Manually").PerformClick();
          dialog.Controls.OfType<ManualActivationControl>().Single().GetViewModel().FileName = file;
          Label error = dialog.Controls.OfType<Label>().First(l => l.Text.StartsWith(TrialRes.ErrorControl_lbErrorTitle_Text));
          WaitFor(() => error.Visible);
          Assert.EndsWith("The product is not activated.", error.Text);
          done = true;
        });
        try
        {
          ((ILicenseInfo)product).ValidateLicense(true);
        }
        finally
        {
          File.Delete(file);
        }
        failure?.Throw();
        Assert.True(done);
        Assert.False(ProductLicense.Licensed);
      });
    }

    [Fact]
    public void DeactivationGetsServerRefusal()
    {
      RunWithShell(product =>
      {
        string license = WriteLicense(product);
        IProductContext result = ProductLicense.GetLicenseController().DeactivateLicense(product, CancellationToken.None).Single();
        Assert.Equal(cy.LicenseErrorKind.Unknown, result.ErrorCode);
        Assert.Equal("The licence server refused the request.", result.ErrorMessage);
        Assert.False(File.Exists(license));
      });
    }

    /// <summary>
    /// The trial's Deactivate command opens the deactivation dialog; its button deactivates and closes it.
    /// </summary>
    [Fact]
    public void DeactivationDialogRemovesLicence()
    {
      RunWithShell(product =>
      {
        string license = WriteLicense(product);
        bool done = false;
        OnDialog<ProductDeactivation.DeactivationForm>(dialog =>
        {
          Assert.Equal(TrialRes.DeactivationForm_lbTitle_Text, dialog.Text);
          FindButton(dialog, "&Deactivate").PerformClick();
          WaitFor(() => !dialog.Visible);
          done = true;
        });
        EventAggregation.EventAggregatorProvider.GetInstance().GetEvent<cr.DeactivateProductEvent>().Publish(product);
        failure?.Throw();
        Assert.True(done);
        Assert.False(File.Exists(license));
      });
    }

    /// <summary>
    /// This program's "Shell" option group looks for updates at start.
    /// </summary>
    [Fact]
    public void ShellOptionsCheckUpdatesOnStartup()
    {
      RunWithShell(product => Assert.Equal(true, ServiceManager.Options.GetValue(ShellOptionGroups.Shell, ShellOptions.CheckUpdatesOnStartup)));
    }

    /// <summary>
    /// A licence file the server issued for a computer, under the name the program saves it with.
    /// </summary>
    private static string WriteLicense(IProductInfo product)
    {
      string license = LicenseFileHelper.GetLicenseFilePath(product, "0000-0000-0000-0000-0000-0000");
      Directory.CreateDirectory(Path.GetDirectoryName(license));
      File.WriteAllBytes(license, new byte[1]);
      return license;
    }

    /// <summary>
    /// The status check asks the server; a status it can't get counts as valid, and is told to subscribers.
    /// </summary>
    [Fact]
    public void StatusCheckAsksServer()
    {
      RunWithShell(product =>
      {
        ILicenseStatusNotifier checker = ComponentRegistry.Resolve<ILicenseStatusNotifier>();
        f.StatusChangedEventArgs changed = null;
        EventHandler<f.StatusChangedEventArgs> handler = (s, e) => changed = e;
        checker.StatusChanged += handler;
        try
        {
          checker.Refresh();
          LicenseManager2 settings = ProductLicense.GetActivationSettings();
          Assert.Equal(LisenseStatus.Valid, checker.GetLicenseStatusAsync(settings, product, Key, ProductLicense.HardwareId).Result);
          Assert.Same(product, changed.Product);
        }
        finally
        {
          checker.StatusChanged -= handler;
        }
      });
    }

    private static void RunWithShell(Action<IProductInfo> test)
    {
      string data = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
      string url = ConfigurationManager.OpenExeConfiguration(typeof(Program).Assembly.Location).AppSettings.Settings["activationService"].Value;
      SqlCompleteProductInfo product = new SqlCompleteProductInfo();
      CommandLine commandLine = new CommandLine('/', ':');
      commandLine.Parse("App.exe");
      TextWriter stdout = Console.Out;
      try
      {
        using (new LicensingServerHost(new Uri(url)))
        using (CommandLineApp shell = new CommandLineApp(new ShellInitParameters(product) { CommandLine = commandLine }))
        {
          Console.SetOut(TextWriter.Null);
          shell.Start();
          Console.SetOut(stdout);
          test(product);
        }
      }
      finally
      {
        Console.SetOut(stdout);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
        if (Directory.Exists(data))
          Directory.Delete(data, true);
      }
    }

    /// <summary>
    /// Runs the steps on the modal dialog of type T once it is open, then closes it; a failed step
    /// fails the test after the dialog has returned.
    /// </summary>
    private static void OnDialog<T>(Action<T> steps) where T : Form
    {
      System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
      timer.Tick += (s, e) =>
      {
        T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
        if (dialog == null)
          return;
        timer.Dispose();
        try
        {
          steps(dialog);
        }
        catch (Exception ex)
        {
          failure = ExceptionDispatchInfo.Capture(ex);
        }
        dialog.Close();
      };
      failure = null;
      timer.Start();
    }

    private static ExceptionDispatchInfo failure;

    private static Button FindButton(Control parent, string text)
    {
      return parent.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<Button>()).Single(b => b.Text == text);
    }

    private static void WaitFor(Func<bool> condition)
    {
      DateTime end = DateTime.Now.AddSeconds(30);
      while (!condition())
      {
        Assert.True(DateTime.Now < end, "Timed out.");
        Application.DoEvents();
        Thread.Sleep(10);
      }
    }
  }
}
