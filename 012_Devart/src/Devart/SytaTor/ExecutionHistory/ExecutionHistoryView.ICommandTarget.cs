/*
 * Routes shell commands for the history view. Find and OpenExecutedQuery are handled by the view
 * itself. Other commands go to the SQL text editor only while it holds focus; otherwise they are
 * reported as unprocessed.
 */
using Devart.Shell;

namespace Devart.SytaTor.ExecutionHistory
{
  partial class ExecutionHistoryView : ICommandTarget
  {
    public string ShortcutContext
    {
      get
      {
        // While the query text editor has focus, its own shortcut context applies, so editor
        // shortcuts work inside the view.
        if (!textEditorControl.ContainsFocus)
          return "ExecutionHistory";
        return textEditor.ShortcutContext;
      }
    }

    /// <summary>
    /// Handled cases return early. For unlisted commands the default branch falls through to the
    /// text editor's handler only if the editor contains focus.
    /// </summary>
    public CommandStatus InvokeCommand(ICommand command, object instance)
    {
      switch (command.Name)
      {
        case "Find":
          edSearch.Focus();
          Shell.ServiceManager.Analytics.TrackFeature("ExecutionHistory.Find");
          return CommandStatus.Processed;
        case "OpenExecutedQuery":
          // Opens the focused row's query using the text currently shown in the editor. The item
          // is null when a group row or no row is focused.
          viewModel.OpenQuery(FocusedDataItem, textEditor.Text);
          Shell.ServiceManager.Analytics.TrackFeature("ExecutionHistory.OpenExecutedQuery");
          return CommandStatus.Processed;

        default:
          if (!textEditorControl.ContainsFocus)
            return CommandStatus.Unprocessed;
          break;
      }

      return textEditor.InvokeCommand(command, instance);
    }

    public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
    {
    }
    /// <summary>
    /// The status half of InvokeCommand follows the same pattern. It hides code completion and
    /// shows OpenExecutedQuery only when the Edit Query menu item is enabled, which SetState
    /// decides.
    /// </summary>
    public CommandStatus UpdateCommand(ICommand command, object instance)
    {
      switch (command.Name)
      {
        case "Find":
          command.Enabled = edSearch.Enabled && !edSearch.ReadOnly;
          return CommandStatus.Processed;
        case "CodeCompletionInDocument":
          command.Visible = false;
          return CommandStatus.Processed;
        case "OpenExecutedQuery":
          command.Visible = miEditQuery.Enabled;
          return CommandStatus.Processed;


        default:
          if (!textEditorControl.ContainsFocus)
            return CommandStatus.Unprocessed;
          break;
      }

      return textEditor.UpdateCommand(command, instance);
    }
  }
}
