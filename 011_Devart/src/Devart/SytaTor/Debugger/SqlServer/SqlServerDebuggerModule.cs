/*
 * Shell module that adds the SQL Server Debug command. InitializeCommands removes CompileObject
 * and CompileObjectDebug from the Debugger group, registers a DebuggerSql group under this class's
 * GUID and adds the CodeDebugger command to it. Attach then binds that command to its invoke and
 * update handlers. Invoking the command opens a SqlServerDebugWizard built on the SQL provider's
 * IoC container.
 */
using System;
using System.Runtime.InteropServices;

using Devart.SytaTor.Debugger;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Wizards;
using Devart.Shell.Debugger;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor;

namespace Devart.SytaTor.Debugger.SqlServer
{
	[ModuleAttribute("5DD219EE-7B14-4807-9A5E-6BB306527FC2", false, Feature = "Debugger")]
	[Guid("5DD219EE-7B14-4807-9A5E-6BB306527FC2")]
	public class SqlServerDebuggerModule : CommandTargetHelper, IModule
	{
		public void Attach()
		{
			RegisterCommandHandlers(
				"CodeDebugger",
				"DebuggerSql",
				CodeDebugger_Invoke,
				CodeDebugger_Update);
		}

		public void Detach()
		{
		}

		public void Setup(){}

		public void InitializeCommands()
		{
			ICommandService cmdServ = ServiceManager.Commands;
			ICommand command;

			command = cmdServ.FindCommand("CompileObject", "Debugger");
			cmdServ.RemoveCommand(command);
			command = cmdServ.FindCommand("CompileObjectDebug", "Debugger");
			cmdServ.RemoveCommand(command);

			// GetType().GUID comes from the Guid attribute, which matches the module id given in
			// ModuleAttribute.
			ServiceManager.Commands.RegisterCommandGroup("DebuggerSql", GetType().GUID);
			cmdServ.AddCommand("CodeDebugger", "DebuggerSql", "Debug",
				DebuggerSR.CodeDebuggerCmdText, DebuggerSR.CodeDebuggerCmdToolTip, 718, CommandBehaviour.Persistent);
		}

		private static void CodeDebugger_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			// A new wizard is created on each invocation, so no wizard state carries over between
			// runs.
			var wizard = new SqlServerDebugWizard(ServiceManager.GetContainer(Constants.SqlProviderId));
			wizard.Execute();
		}

		private static void CodeDebugger_Update(ICommand command, ref CommandStatus status, object instance)
		{
			// The command is made visible and enabled unconditionally on every update.
			command.Visible = command.Enabled = true;
		}
	}
}
