using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Devart.Shell;
using Devart.SytaTor.Tests;
using Devart.SytaTor.Controls;
using Devart.SytaTor.FindInvalidObjects.Beaker.ViewModel;
using Devart.SytaTor.FindInvalidObjects.View;
using Devart.SytaTor.SqlServer;
using Xunit;

namespace Devart.SytaTor.FindInvalidObjects.Tests
{
  /// <summary>
  /// The tool window that the module's command opens, with its view, presenter, parameters, SQL preview and progress.
  /// </summary>
  public class WindowTests
  {
    private const string DeadServer = "Data Source=127.0.0.1,1;Connect Timeout=2;User ID=sa;Password=none";

    [Fact]
    public void WithNoDatabaseChosenTheWindowAsksForOneAndAnalyzeDoesNothing()
    {
      using (new AddIn())
      {
        // No connection is open: the command hands on the current one, else the provider's default one, and there is none.
        IToolWindow window = Open();
        var view = All(window.HostedControl).OfType<FindInvalidObjectsView>().Single();
        Control information = Field<Control>(view, "lbInformation");
        Until(() => information.Text == FindInvalidObjectsSR.FeatureManual);

        Assert.Equal(FindInvalidObjectsSR.FeatureManual, information.Text);
        Assert.False(Command(window, "FindInvalidObjectsAnalyze"));
        Assert.False(Command(window, "FindInvalidObjectsScriptAsAlter"));
        // Analyze, pressed anyway, starts no search: no progress is shown and the message stays.
        Invoke(window, "FindInvalidObjectsAnalyze");
        Assert.Empty(All(view).OfType<ProgressControl>());
        Assert.Equal(FindInvalidObjectsSR.FeatureManual, information.Text);
        Assert.True(Field<Control>(view, "mainPanel").Enabled);
      }
    }

    [Fact]
    public void SearchOfAServerThatDoesNotAnswerShowsItsErrorAndLeavesTheWindowReady()
    {
      using (var addIn = new AddIn())
      {
        // The program keeps a connection that the provider's container makes (one asked to open, that doesn't, is not
        // kept, and its error is shown); the command hands it on as the default one.
        var connections = ServiceManager.GetService<IDataConnectionService>();
        addIn.Answer("OK");
        Assert.Null(connections.CreateConnection(Constants.SqlProviderId, DeadServer, null, true, true));
        Assert.NotNull(addIn.Message);
        var connection = (SqlDataConnection)connections.CreateConnection(Constants.SqlProviderId, DeadServer, null, false, true);
        Assert.Same(connection, connections.FindConnection(Constants.SqlProviderId, DeadServer, null));
        Assert.Equal(1, connections.Count);
        IToolWindow window = Open();
        var view = All(window.HostedControl).OfType<FindInvalidObjectsView>().Single();
        object presenter = Field<object>(view, "viewModel");
        var parameters = (ViewModel.FindInvalidObjectsSearchParametersViewModel)presenter.GetType().GetProperty("Settings").GetValue(presenter);
        var results = (Interfaces.IInvalidObjectResultViewModel)presenter.GetType().GetProperty("ResultViewModel").GetValue(presenter);

        // The connection the command hands on does not open: it is not chosen and Analyze stays off.
        Until(() => !connection.IsOpen && parameters.SelectedConnection == null && !Command(window, "FindInvalidObjectsAnalyze"));
        Assert.Null(parameters.SelectedConnection);
        Assert.False(Command(window, "FindInvalidObjectsAnalyze"));

        // As when the server stops answering once its databases were listed and one was checked: Analyze runs the search.
        typeof(ViewModel.FindInvalidObjectsSearchParametersViewModel).GetField("_connection", BindingFlags.Instance | BindingFlags.NonPublic)
          .SetValue(parameters, connection);
        parameters.ConnectionsViewModel.ConnectionDatabases.Add(new ConnectionDatabase("Sales", true));
        presenter.GetType().GetMethod("Analyze").Invoke(presenter, null);

        // The database's row ends in the provider's error, and the progress waits for OK.
        ProgressControl progress = null;
        Until(() => (progress = All(view).OfType<ProgressControl>().FirstOrDefault()) != null && progress.OkVisible);
        Assert.True(progress.OkVisible);
        TaskViewModel task = progress.Presenter.DataSource.Cast<TaskViewModel>().Single();
        Assert.Equal("Sales", task.Description);
        Assert.Equal(TaskState.Error, task.Status);
        Assert.NotEmpty(task.ProgressDescription);
        Assert.False(Field<Control>(view, "mainPanel").Enabled);

        // OK closes the progress: the window is ready again and says that nothing was found.
        All(progress).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
        Assert.Empty(All(view).OfType<ProgressControl>());
        Assert.True(Field<Control>(view, "mainPanel").Enabled);
        Assert.Equal(FindInvalidObjectsSR.NoneInvalidObjectsFound, Field<Control>(view, "lbInformation").Text);
        Assert.Empty(results.Items);
        Assert.False(Command(window, "FindInvalidObjectsScriptAsAlter"));
      }
    }

    /// <summary>Runs the module's FindInvalidObjects command as the program does, and gives the window it opens.</summary>
    private static IToolWindow Open()
    {
      Assert.Equal(CommandStatus.Ok, ServiceManager.Commands.InvokeCommand("FindInvalidObjects", "FindInvalidObjects", null));
      return ServiceManager.Windows.FindToolWindow(ToolWindows.FindInvalidObjects);
    }

    /// <summary>Whether the window enables the command, as the host asks it.</summary>
    private static bool Command(IToolWindow window, string name)
    {
      ICommand command = ServiceManager.Commands.FindCommand(name, "FindInvalidObjects");
      ((ICommandTarget)window.HostedControl).UpdateCommand(command, null);
      return command.Enabled;
    }

    private static void Invoke(IToolWindow window, string name)
    {
      ((ICommandTarget)window.HostedControl).InvokeCommand(ServiceManager.Commands.FindCommand(name, "FindInvalidObjects"), null);
      Application.DoEvents();
    }

    private static void Until(Func<bool> condition)
    {
      for (var watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < 20000 && !condition();)
      {
        Application.DoEvents();
        System.Threading.Thread.Sleep(20);
      }
    }

    private static T Field<T>(object owner, string name)
    {
      return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    private static IEnumerable<Control> All(Control control)
    {
      return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(All(child)));
    }
  }
}
