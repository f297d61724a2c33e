using Devart.Shell;
using Xunit;

// The tests share the shell's static service manager: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Devart.SytaTor.Tests
{
  /// <summary>The host's query editor, as far as the execution listener hears of it.</summary>
  internal static class QueryEditor
  {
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
  }
}
