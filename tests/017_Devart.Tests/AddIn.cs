using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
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
    private Timer answer;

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

    /// <summary>What the add-in has written to the console.</summary>
    public string Output => output.ToString();

    /// <summary>The text of the message last answered (see Answer); null while none has been shown.</summary>
    public string Message { get; private set; }

    /// <summary>
    /// Answers the message boxes the add-in shows from now on as the user does, pressing their button of that text, and
    /// keeps the last message's text in Message.
    /// </summary>
    public void Answer(string button)
    {
      answer?.Dispose();
      Message = null;
      answer = new Timer { Interval = 50 };
      answer.Tick += (sender, e) =>
      {
        Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageForm" && f.Visible);
        if (form == null)
          return;
        Message = Controls(form).OfType<Label>().Single().Text;
        Controls(form).OfType<Button>().Single(b => b.Text == button).PerformClick();
      };
      answer.Start();
    }

    /// <summary>The controls in the parent, at any depth.</summary>
    internal static IEnumerable<Control> Controls(Control parent)
    {
      return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
    }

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
      // The host closes its windows in between: the document history's backups queued by then (one at a time, in
      // order) have ended before the add-in's services go.
      Type service = Type.GetType("Devart.Shell.DocumentHistory.IDocumentSessionService, Devart.Shell.DocumentHistory", true);
      object sessions = ServiceManager.TryGetService(service.GUID);
      ((TaskFactory)sessions?.GetType().GetField("factory", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sessions))?.StartNew(() => { }).Wait();
      Module.Close();
    }

    public void Dispose()
    {
      answer?.Dispose();
      Close();
      Console.SetOut(stdout);
      Console.SetError(stderr);
      Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
      if (Directory.Exists(folder))
        Directory.Delete(folder, true);
    }
  }
}
