/*
 * Connects the find-invalid-objects tool window to the shell's command system for one provider.
 * InitializeCommands registers the command group and its five commands, and Attach binds handlers
 * for the two commands that open the window. UpdateCommand and InvokeCommand pass calls through to
 * the shared CommandTargetHelper, which runs the registered handlers. Invoking an open command
 * picks a connection, publishes a FindInvalidObjectsRequestedEvent carrying it, and brings the
 * tool window forward.
 */
using System;
using Devart.Shell;
using Devart.Shell.Common;

namespace Devart.SytaTor.FindInvalidObjects
{
	public abstract class FindInvalidObjectModule : ICommandTarget, IModule
	{
		private readonly CommandTargetHelper commandTargetHelper = new CommandTargetHelper();

		public FindInvalidObjectModule(Guid provider)
		{
			Provider = provider;
		}

		protected Guid Provider { get; private set; }

		public void Attach()
		{
			RegisterCommandHandlers("FindInvalidObjects", "FindInvalidObjects",
									CreateToolWindow_Invoke, CreateToolWindow_Update);
			// This command is registered with a null update handler, so only its invoke action is
			// supplied here.
			RegisterCommandHandlers("FindInvalidObjectsTool", "FindInvalidObjects", 
									CreateToolWindow_Invoke, null);
		}

		public void Detach()
		{
		}

		public void Setup()
		{
		}

		/// <summary>
		/// All five commands join the FindInvalidObjects group, which is registered first under
		/// this type's GUID; the Analyze and Script As commands get texts here but no handlers in
		/// this module.
		/// </summary>
		public void InitializeCommands()
		{
			var commands = ServiceManager.Commands;
			commands.RegisterCommandGroup("FindInvalidObjects", GetType().GUID);

			commands.AddCommand("FindInvalidObjects", "FindInvalidObjects",
								"FindInvalidObjects",
								FindInvalidObjectsSR.FindInvalidObjectsCommandText,
								FindInvalidObjectsSR.FindInvalidObjectsCommandToolTip, 1303);

			commands.AddCommand("FindInvalidObjectsTool", "FindInvalidObjects", null,
								FindInvalidObjectsSR.FindInvalidObjectsCommandText,
								FindInvalidObjectsSR.FindInvalidObjectsCommandToolTip, 1303);

			commands.AddCommand("FindInvalidObjectsAnalyze", "FindInvalidObjects", 
								"FindInvalidObjects",
								FindInvalidObjectsSR.FindInvalidObjectsViewAnalizeCommandText,
								FindInvalidObjectsSR.FindInvalidObjectsViewAnalizeCommandText, 4304);

			commands.AddCommand("FindInvalidObjectsScriptAsAlter", "FindInvalidObjects",
				"FindInvalidObjects",
				FindInvalidObjectsSR.FindInvalidObjectsViewScriptAsAlterCommandText,
				FindInvalidObjectsSR.FindInvalidObjectsViewScriptAsAlterCommandText, 4302);

			commands.AddCommand("FindInvalidObjectsScriptAsDrop", "FindInvalidObjects", 
								"FindInvalidObjects",
								FindInvalidObjectsSR.FindInvalidObjectsViewScriptAsDropCommandText,
								FindInvalidObjectsSR.FindInvalidObjectsViewScriptAsDropCommandText, 4303);
		}

		/// <summary>
		/// Same id as the tool window's ShortcutContext and the shortcut context attribute, so
		/// shortcuts defined for that context apply here.
		/// </summary>
		public string ShortcutContext
		{
			get { return "FindInvalidObjects"; }
		}

		public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
		{
			commandTargetHelper.RegisterCommandHandlers(commandName, commandGroup, invoke, update);
		}

		public CommandStatus UpdateCommand(ICommand command, object instance)
		{
			return commandTargetHelper.UpdateCommand(command, instance);
		}

		public CommandStatus InvokeCommand(ICommand command, object instance)
		{
			return commandTargetHelper.InvokeCommand(command, instance);
		}

		/// <summary>
		/// Reports the command as always visible and enabled.
		/// </summary>
		private void CreateToolWindow_Update(ICommand command, ref CommandStatus status, object instance)
		{
			command.Visible = true;
			command.Enabled = true;
			status = CommandStatus.Ok;
		}

		private void CreateToolWindow_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			var window = ServiceManager.Windows.FindToolWindow(ToolWindows.FindInvalidObjects);
			// The hosted control is cast directly, so the window found for
			// ToolWindows.FindInvalidObjects must host a FindInvalidObjectsToolWindow or the cast
			// throws.
			var toolWindow = (FindInvalidObjectsToolWindow)window.HostedControl;

			IDataConnection connection = SytaTorUtils.GetCurrentConnection(true);

			// With no current connection, the default connection for the tool window's IoC
			// container id is used instead.
			if (connection == null)
			{
				connection = ServiceManager.GetService<IDataConnectionService>().GetDefaultConnection(toolWindow.IocContainer.Id);
			}
			// The instance carries the selected database names when it is a string array;
			// otherwise the request's Databases is null.
			var selected = instance as string[];

			ServiceManager.Events.GetEvent<FindInvalidObjectsRequestedEvent>().Publish(new FindInvalidObjectsRequest { Connection = connection, Databases = selected });
            window.Activate();

			status = CommandStatus.Ok;
		}
	}
}
