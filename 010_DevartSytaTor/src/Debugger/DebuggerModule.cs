/*
 * Plugs the debugger into the shell: Setup registers the debugger, breakpoint, call stack and
 * watch services, InitializeCommands creates the "Debugger" command group and its commands, and
 * Attach binds their handlers to this module, creating a DebugMarkerManager only in Devenv, which
 * Detach releases.
 */
using System;
using System.Runtime.InteropServices;
using Devart.Common;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger
{
	[Guid("33AF1542-2A3D-4687-BD6E-3BD5DAE9066D")]
	[Module("33AF1542-2A3D-4687-BD6E-3BD5DAE9066D", false, Feature = "Debugger")]
	public class DebuggerModule : CommandTargetHelper, IModule
	{
		public void Attach()
		{
			if (ServiceManager.Shell.IdeType == IdeType.Devenv)
			{
				textMarkerManager = new DebugMarkerManager();
			}
			DebuggerCommands.RegisterCommandHandlers(this);
		}

		public void Detach()
		{
			textMarkerManager = null;
		}

		public void Setup()
		{
			ServiceManager.RegisterService<IDebuggerService, DebuggerService>();
			ServiceManager.RegisterService<IBreakpointManager, BreakpointManager>();
			ServiceManager.RegisterService<ICallStackManager, CallStackManager>();
			ServiceManager.RegisterService<IWatchManager, Internal.WatchManager>();
		}

		public void InitializeCommands()
		{
			// GetType().GUID returns the value of the Guid attribute on this class, so the command
			// group is keyed by the module's own identifier.
			ServiceManager.Commands.RegisterCommandGroup("Debugger", this.GetType().GUID);
			DebuggerCommands.AddCommands();
		}

		DebugMarkerManager textMarkerManager;
	}
}
