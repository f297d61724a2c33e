using System;
using System.Collections.Generic;
using ShellServices;
using Devart.Shell;

namespace CommandForwarding
{
  /// <summary>
  /// Queues commands instead of running them. FlushCommands replays the queue on the shell command
  /// service in the order received.
  /// </summary>
  internal class CommandForwarder : ICommandTarget
  {
    private List<CommandForwarder.PendingCommand> pendingCommands;

    /// <summary>
    /// A context selector used in keyboard shortcut definition.
    /// <para>This property indicates the context applicable for a keyboard shortcut. A keyboard shortcut defined for a command becomes active
    /// only in the scope of the context indicated by the <see cref="P:ShortcutContext" />. Typically, wizards allow
    /// a user to complete multi-step tasks with a series of dialog boxes. A dynamic group of commands sets corresponding to each step,
    /// including navigation buttons up to the last step, is implemented in wizards. The logic of a wizard implementation requires that the same
    /// keyboard shortcuts may be active at each step and is restricted to one specific step. Although assigning of different commands
    /// with the same shortcut is not allowed within the same context, the feasibility of multi-context assignment enables implementing
    /// the described scenario of wizards. This is accomplished by defining a unique step context for each step.</para>
    /// </summary>
    /// <value>The shortcut context.</value>
    public string ShortcutContext
    {
      get
      {
        return string.Empty;
      }
    }

    public void RegisterCommandHandlers(string commandName, string category, CommandHandler invokeHandler, CommandHandler updateHandler)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Invokes the specified command.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <param name="param">The parameter.</param>
    /// <returns>Execution status of the command.</returns>
    public CommandStatus InvokeCommand(ICommand command, object param)
    {
      // Returns the default status because the command has not run yet.
      this.pendingCommands.Add(new CommandForwarder.PendingCommand
      {
        Command = command,
        Argument = param
      });
      return default(CommandStatus);
    }

    /// <summary>
    /// Updates the specified command.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <param name="param">The parameter.</param>
    /// <returns>Execution status of the command.</returns>
    public CommandStatus UpdateCommand(ICommand command, object param)
    {
      return default(CommandStatus);
    }

    /// <summary>
    /// Executes the queue.
    /// </summary>
    public void FlushCommands()
    {
      ICommandService commandService = ServiceLocator.GetCommandService();
      foreach(CommandForwarder.PendingCommand pendingCommand in this.pendingCommands)
      {
        ((ICommandTarget)commandService).InvokeCommand(pendingCommand.Command, pendingCommand.Argument);
      }
      this.pendingCommands.Clear();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CommandForwarder" /> class.
    /// </summary>
    public CommandForwarder()
    {
      this.pendingCommands = new List<CommandForwarder.PendingCommand>();
    }

    private class PendingCommand
    {
      public ICommand Command;

      public object Argument;
    }
  }
}
