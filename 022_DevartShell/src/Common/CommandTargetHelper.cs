using System;
using System.Collections;
using System.Collections.Generic;

namespace Devart.Shell.Common
{
	/// <summary>
	/// CommandTargetHelper class realizing the default implementation of reaction on application actions.
	/// </summary>
	/// <remarks>
	/// This class accepts information about command handlers. Update handlers
	/// change the state of the command, invoke handlers run the action associated with a command. Calls to these
	/// handlers, are produced from GS, through ICommandTarget interface implementation.
	/// </remarks>
	public class CommandTargetHelper : ICommandTarget, IFilterCommands
	{
		/// <summary>
		/// Pairs the invoke and update handlers registered for one command; either may be null, in
		/// which case the command still reports Handled without a call.
		/// </summary>
		private class CommandHandlerContainer
		{
			public CommandHandler Invoke;
			public CommandHandler Update;
			public CommandHandlerContainer(CommandHandler invoke, CommandHandler update)
			{
				Invoke = invoke;
				Update = update;
			}
		}
		#region private fields
		/// <summary>
		/// Two levels keyed by hash codes: group name hash to a Hashtable of command name hash to
		/// container. Two names with equal hash codes share one slot.
		/// </summary>
		private Hashtable commandHandlers = null;
		/// <summary>
		/// Null when no filters are present; RemoveCommandsFilter resets it to null once the last
		/// filter is removed.
		/// </summary>
		private ArrayList commandsFilters = null;
		#endregion
		#region properties
		/// <summary>
		/// Gets the name of the command that defines the state and is shortcut context.
		/// </summary>
		/// <remarks>By default returns empty string.</remarks>
		public string ShortcutContext
		{
			get { return String.Empty; }
		}
		#endregion
		#region ctors
		#endregion
		#region methods
		#region Events handling for filters support
		/// <summary>
		/// Adds the commands filter.
		/// </summary>
		/// <param name="filter">The InvokeFilter.</param>
		public void AddCommandsFilter( ICommandTarget filter )
		{
			if( commandsFilters == null )
			{
				commandsFilters = new ArrayList();
			}
			// Inserted at the front so the most recently added filter is asked first and can take
			// a command before older filters and the own handlers.
			commandsFilters.Insert( 0, filter );
		}
		/// <summary>
		/// Removes the commands filter.
		/// </summary>
		/// <param name="filter">The filter.</param>
		public void RemoveCommandsFilter( ICommandTarget filter )
		{
			if( commandsFilters != null )
			{
				commandsFilters.Remove( filter );
				if( commandsFilters.Count == 0 )
				{
					commandsFilters = null;
				} 
			}
		}
		#endregion
		/// <summary>
		/// Gets ICommandTarget depending on the selected nodes
		/// </summary>
		/// <returns>ICommandTarget, equal for all nodes in the nodes parameter</returns>
		public static ICommandTarget FindPrimaryCommandTarget(IEnumerable<INode> nodes)
		{
			ICommandTarget res = null;
			// Returns null as soon as two nodes map to different providers; an empty sequence also
			// gives null.
			foreach (INode node in nodes)
			{
                // Lookup is by the runtime type of the node's parent hierarchy, so nodes under
                // hierarchies of the same type share one provider.
                ICommandTarget provider = ServiceManager.CommandBars.GetPopupProvider(node.ParentHierarchy.GetType());
				if (res == null) res = provider;
				else
					if (provider != res)
						return null;
			}
			return res;
		}
		/// <summary>
		/// Registers command handlers in current instance of command target.
		/// </summary>
		/// <param name="commandName">The command name.</param>
		/// <param name="commandGroup">The command group.</param>
		/// <param name="invoke">Command handler responsible for command invocation.</param>
		/// <param name="update">Command handler responsible for changing the command state.</param>
		public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
		{
			if (commandHandlers == null) commandHandlers = new Hashtable();
			// Strings are keyed by GetHashCode, not by value; a null group or name throws here.
			int groupHash = commandGroup.GetHashCode();
			Hashtable handlers = commandHandlers[groupHash] as Hashtable;
			if (handlers == null)
			{
				handlers = new Hashtable();
				commandHandlers[groupHash] = handlers;
			}
			// Hashtable.Add throws ArgumentException if the same name is registered twice in one
			// group, so unregister first to replace handlers.
			handlers.Add(commandName.GetHashCode(), new CommandHandlerContainer(invoke, update));
		}
		/// <summary>
		/// Unregister previously registered commands handlers.
		/// </summary>
		/// <param name="commandName">
		/// The command name.
		/// </param>
		/// <param name="commandGroup">
		/// The command group.
		/// </param>
		public void UnregisterCommandHandlers(string commandName, string commandGroup)
		{
			if (commandHandlers == null) return;
			int groupHash = commandGroup.GetHashCode();
			Hashtable handlers = commandHandlers[groupHash] as Hashtable;
			if (handlers == null) return;
			// Removing an unknown name does nothing; an emptied group table is kept.
			handlers.Remove(commandName.GetHashCode());
		}
		/// <summary>
		/// Updates the command, checks whether it is possible to invoke it, updates the state of underlying UI element, 
		/// changes the button status etc. The command handler updates the object based on the state of the application.
		/// </summary>
		/// <param name="command">Command that will be updated.</param>
		/// <param name="instance">The handler parameters</param>
		/// <return> Returns the updated command status.</return>
		public virtual CommandStatus UpdateCommand(ICommand command, object instance)
		{
			// UnknownGroup is returned when no filter handled the command and no table exists for
			// its group.
			CommandStatus res = CommandStatus.UnknownGroup;
			if (commandsFilters != null)
			{
				foreach (ICommandTarget filter in commandsFilters)
				{
					res = filter.UpdateCommand(command, instance);
					// A filter's non-Handled result is kept in res and returned if no own handler
					// table exists for the group.
					if (res == CommandStatus.Handled) return res;
				}
			}

			if (commandHandlers != null)
			{
				Hashtable handlers = commandHandlers[command.Group.GetHashCode()] as Hashtable;
				if (handlers != null)
				{
					CommandHandlerContainer commandHandlers = handlers[command.Name.GetHashCode()] as CommandHandlerContainer;
					if (commandHandlers != null)
					{
						// Set to Handled before the call; the update handler can change it through
						// the ref parameter.
						res = CommandStatus.Handled;
						if (commandHandlers.Update != null)
							commandHandlers.Update(command, ref res, instance);
					}
					else res = CommandStatus.Unhandled;
				}
			}
			return res;
		}

		/// <summary>
		/// Invokes the command. For example, opens the new file.
		/// </summary>
		/// <param name="command">Command that will be invoked.</param>
		/// <param name="instance">The handler parameters</param>
		/// <returns>
		/// Returns the result status of the command that was invokes. Returns the Handled, if command was invoked, 
		/// in other cases returns the Unhandled status.
		/// </returns>
		public virtual CommandStatus InvokeCommand(ICommand command, object instance)
		{
			CommandStatus res = CommandStatus.UnknownGroup;
			if (commandsFilters != null)
			{
				foreach (ICommandTarget filter in commandsFilters)
				{
					res = filter.InvokeCommand(command, instance);
					if (res == CommandStatus.Handled) return res;
				}
			}

			if (commandHandlers != null)
			{
				Hashtable handlers = commandHandlers[command.Group.GetHashCode()] as Hashtable;
				if (handlers != null)
				{
					CommandHandlerContainer commandHandlers = handlers[command.Name.GetHashCode()] as CommandHandlerContainer;
					if (commandHandlers != null)
					{
						// As in UpdateCommand, Handled is the default the invoke handler may
						// overwrite by ref.
						res = CommandStatus.Handled;
						if (commandHandlers.Invoke != null)
							commandHandlers.Invoke(command, ref res, instance);
					}
					else res = CommandStatus.Unhandled;
				}
			}
			return res;
		}
		/// <summary>
		/// Releases the resources
		/// </summary>
		public virtual void Dispose()
		{
			// Dropping the tables makes later Update and Invoke calls fall through to
			// UnknownGroup.
			commandHandlers = null;
			commandsFilters = null;
		}
		#endregion
	}
}
