/*
 * Declares the debugger's shell commands and the handlers behind them. AddCommands adds each
 * command to the "Debugger" group with its text, tooltip and behaviour flags, and
 * RegisterCommandHandlers binds handlers to those names on a command target; DebuggerModule calls
 * the first from InitializeCommands and the second from Attach. Execute handlers forward to the
 * debugger service, and status handlers set Visible and Enabled from the debugger's status, the
 * active document or the active editor.
 */
using System;
using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger
{
	/// <summary>
	/// Holds no instance state: every member is static, and all shared state lives in the services
	/// reached through ServiceManager.
	/// </summary>
	internal sealed class DebuggerCommands
	{
		/// <summary>
		/// Win32 GetWindowLong index for the window style and the style bit for a window with a
		/// system menu; IsHostedInSeparateWindow uses the pair to find the nearest framed ancestor
		/// window.
		/// </summary>
		const int GWL_STYLE = -16;
		const int WS_SYSMENU = 0x80000;

		/// <summary>
		/// Reads ServiceManager.Debugger on every access instead of caching it, so each handler
		/// call goes to whichever service is registered at that moment.
		/// </summary>
		static IDebuggerService Debugger
		{
			get
			{
				return ServiceManager.Debugger;
			}
		}

		internal static void AddCommands()
		{
			// The group name "Debugger" here must match the group passed in
			// RegisterCommandHandlers, since handlers are bound by command name and group.
			ICommandService commands = ServiceManager.Commands;
			commands.AddCommand("Run", "Debugger", "Debug", DebuggerSR.DebugRunCmdText, DebuggerSR.DebugRunCmdToolTip, 700, CommandBehaviour.KeyboardEnabled | CommandBehaviour.RecentlyUsed | CommandBehaviour.NoBoldText);
			commands.AddCommand("Break", "Debugger", "Debug", DebuggerSR.DebugBreakCmdText, DebuggerSR.DebugBreakCmdToolTip, 701, CommandBehaviour.KeyboardEnabled | CommandBehaviour.NoBoldText);
			commands.AddCommand("Stop", "Debugger", "Debug", DebuggerSR.DebugStopCmdText, DebuggerSR.DebugStopCmdToolTip, 703, CommandBehaviour.KeyboardEnabled | CommandBehaviour.RecentlyUsed | CommandBehaviour.NoBoldText);
			commands.AddCommand("Restart", "Debugger", "Debug", DebuggerSR.DebugRestartCmdText, DebuggerSR.DebugRestartCmdToolTip, 702, CommandBehaviour.KeyboardEnabled | CommandBehaviour.NoBoldText);
			commands.AddCommand("StepInto", "Debugger", "Debug", DebuggerSR.DebugStepIntoCmdText, DebuggerSR.DebugStepIntoCmdToolTip, 704, CommandBehaviour.KeyboardEnabled | CommandBehaviour.NoBoldText);
			commands.AddCommand("StepOver", "Debugger", "Debug", DebuggerSR.DebugStepOverCmdText, DebuggerSR.DebugStepOverCmdToolTip, 705, CommandBehaviour.KeyboardEnabled | CommandBehaviour.NoBoldText);
			commands.AddCommand("StepOut", "Debugger", "Debug", DebuggerSR.DebugStepOutCmdText, DebuggerSR.DebugStepOutCmdToolTip, 706, CommandBehaviour.KeyboardEnabled | CommandBehaviour.NoBoldText);
			commands.AddCommand("ShowCallStack", "Debugger", "Debug", DebuggerSR.DebugCallStackCmdText, DebuggerSR.DebugCallStackCmdToolTip, 905, CommandBehaviour.KeyboardEnabled | CommandBehaviour.NoBoldText);
			// ShowBreakpoints is added with no behaviour flags and gets a null status handler
			// below, so nothing here updates its visibility or enabled state.
			commands.AddCommand("ShowBreakpoints", "Debugger", "Debug", DebuggerSR.DebugBreakpointsCmdText, DebuggerSR.DebugBreakpointsCmdToolTip, 907, 0);
			commands.AddCommand("ShowWatches", "Debugger", "Debug", DebuggerSR.DebugWatchesCmdText, DebuggerSR.DebugWatchesCmdToolTip, 906, CommandBehaviour.KeyboardEnabled | CommandBehaviour.NoBoldText);
			// ToggleBreakpoint, InsertBreakpoint, RunToCursor, CompileObject and
			// CompileObjectDebug are added here, but RegisterCommandHandlers binds none of them.
			commands.AddCommand("ToggleBreakpoint", "Debugger", "Debug", DebuggerSR.DebugToggleBreakpointCmdText, DebuggerSR.DebugToggleBreakpointCmdToolTip, -1, CommandBehaviour.NoBoldText);
			commands.AddCommand("DeleteBreakpoints", "Debugger", "Debug", DebuggerSR.DebugDeleteBreakpointsCmdText, DebuggerSR.DebugDeleteBreakpointsCmdTooltip, 716, CommandBehaviour.NoBoldText);
			commands.AddCommand("AddWatch", "Debugger", "Debug", DebuggerSR.AddWatchCmdText, DebuggerSR.AddWatchCmdToolTip, 906, CommandBehaviour.KeyboardEnabled | CommandBehaviour.NoBoldText);
			commands.AddCommand("InsertBreakpoint", "Debugger", "Debug", DebuggerSR.InsertBreakpointCmdText, DebuggerSR.InsertBreakpointCmdToolTip, 712, CommandBehaviour.KeyboardEnabled| CommandBehaviour.RecentlyUsed | CommandBehaviour.NoBoldText);
			commands.AddCommand("RunToCursor", "Debugger", "Debug", DebuggerSR.RunToCursorCmdText, DebuggerSR.RunToCursorCmdToolTip, 707, CommandBehaviour.KeyboardEnabled | CommandBehaviour.NoBoldText);
			commands.AddCommand("CompileObject", "Debugger", "Debug", DbStringsRes.CompileObjectCmdText, DbStringsRes.CompileObjectCmdToolTip, 719, CommandBehaviour.KeyboardEnabled | CommandBehaviour.RecentlyUsed | CommandBehaviour.NoBoldText);
			commands.AddCommand("CompileObjectDebug", "Debugger", "Debug", DbStringsRes.CompileDebugCmdText, DbStringsRes.CompileDebugCmdToolTip, 720, CommandBehaviour.KeyboardEnabled | CommandBehaviour.RecentlyUsed | CommandBehaviour.NoBoldText);
		}

		/// <summary>
		/// Most handlers are registered only in Devenv, or in the SytaTor IDE when the debugger is
		/// not an IAddinDebuggerService. Restart is registered in every case.
		/// </summary>
		internal static void RegisterCommandHandlers(ICommandTarget target)
		{
			if (ServiceManager.Shell.IdeType == IdeType.Devenv || 
				(ServiceManager.Shell.IdeType == IdeType.SytaTorIDE && !(ServiceManager.Debugger is IAddinDebuggerService)))
			{
				// Run, StepInto and StepOver share OnContinue and OnContinueStatus; those handlers
				// tell the three apart by command.Name.
				target.RegisterCommandHandlers("Break", "Debugger", new CommandHandler(OnBreak), new CommandHandler(OnBreakStatus));
				target.RegisterCommandHandlers("Run", "Debugger", new CommandHandler(OnContinue), new CommandHandler(OnContinueStatus));
				target.RegisterCommandHandlers("StepInto", "Debugger", new CommandHandler(OnContinue), new CommandHandler(OnContinueStatus));
				target.RegisterCommandHandlers("StepOver", "Debugger", new CommandHandler(OnContinue), new CommandHandler(OnContinueStatus));
				target.RegisterCommandHandlers("StepOut", "Debugger", new CommandHandler(OnStepOut), new CommandHandler(OnStepOutStatus));
				target.RegisterCommandHandlers("Stop", "Debugger", new CommandHandler(OnStop), new CommandHandler(OnStopStatus));
				target.RegisterCommandHandlers("ShowCallStack", "Debugger", new CommandHandler(OnShowCallStack), new CommandHandler(OnDebugWindowStatus));
				target.RegisterCommandHandlers("ShowBreakpoints", "Debugger", new CommandHandler(OnShowBreakpoints), null);
				target.RegisterCommandHandlers("ShowWatches", "Debugger", new CommandHandler(OnShowWatches), new CommandHandler(OnDebugWindowStatus));
				target.RegisterCommandHandlers("DeleteBreakpoints", "Debugger", new CommandHandler(OnDeleteBreakpoints), new CommandHandler(OnDeleteBreakpointsStatus));
				target.RegisterCommandHandlers("AddWatch", "Debugger", new CommandHandler(OnAddWatch), new CommandHandler(OnAddWatchStatus));
			}
			// Restart is bound outside the condition and reuses OnStopStatus, so it is shown and
			// enabled under the same rule as Stop.
			target.RegisterCommandHandlers("Restart", "Debugger", new CommandHandler(OnRestart), new CommandHandler(OnStopStatus));
		}

		static void OnBreak(ICommand command, ref CommandStatus status, object parameter)
		{
			Debugger.CauseBreak();
		}

		static void OnBreakStatus(ICommand command, ref CommandStatus status, object parameter)
		{
			// Break is offered only while the debugger is Running and the debugger behind the
			// current debug context reports CanBreak; GetDebuggerInfo is queried only in the
			// Running state.
			bool canBreak = Debugger.Status == DebugStatus.Running;
			if (canBreak)
				canBreak = Debugger.GetDebuggerInfo(Debugger.DebugContext.DebuggerId).CanBreak;
			command.Visible = command.Enabled = canBreak;
		}

		static void OnContinue(ICommand command, ref CommandStatus status, object parameter)
		{
			IDebuggerService debugger = Debugger;
			if (debugger.IsDebugging())
			{
				// Run, and any other name routed here, maps to StepKind.Breakpoint; only StepInto
				// and StepOver choose their own kinds.
				StepKind stepKind = StepKind.Breakpoint;
				if (command.Name == "StepInto")
					stepKind = StepKind.Into;
				else if (command.Name == "StepOver")
					stepKind = StepKind.Over;

				debugger.Continue(stepKind);
			}
			else
			{
				// With no session, nothing is continued and Unsupported is reported back through
				// the ref status.
				status = CommandStatus.Unsupported;
			}
		}

		static void OnContinueStatus(ICommand command, ref CommandStatus status, object parameter)
		{
			IDebuggerService debugger = Debugger;
			// With no active session the command and status are left untouched; during a session
			// the command is usable only in the Stopped state, and Run is relabelled with the
			// Continue text.
			if (debugger.IsDebugging())
			{
				command.Visible = command.Enabled = debugger.Status == DebugStatus.Stopped;
				if (command.Name == "Run")
				{
					command.Text = DebuggerSR.DebugContinueCmdText;
					command.ToolTip = DebuggerSR.DebugContinueCmdToolTip;
				}
			}
		}

		static void OnStepOut(ICommand command, ref CommandStatus status, object parameter)
		{
			// Unlike OnContinue this does not check IsDebugging; OnStepOutStatus enables the
			// command only while the status is Stopped.
			Debugger.Continue(StepKind.Out);
		}

		static void OnStepOutStatus(ICommand command, ref CommandStatus status, object parameter)
		{
			command.Visible = command.Enabled = Debugger.Status == DebugStatus.Stopped;
		}

		static void OnStop(ICommand command, ref CommandStatus status, object parameter)
		{
			IDebuggerService debugger = Debugger;
			if (debugger.IsDebugging())
				debugger.TerminateDebug(false);
			else
				status = CommandStatus.Unsupported;
		}

		static void OnStopStatus(ICommand command, ref CommandStatus status, object parameter)
		{
			// Status starts as Unsupported and becomes Supported only when there is no active
			// database object document, it is not running, or a session is on; for example, a
			// running object document with no session keeps Unsupported and leaves Visible and
			// Enabled as they were.
			status = CommandStatus.Unsupported;
			IDbObjectDocument document = ServiceManager.Documents.ActiveDocument as IDbObjectDocument;
			if (document == null || !document.IsRunning || Debugger.IsDebugging())
			{
				if (command.Name == "Stop")
				{
					command.Text = DebuggerSR.DebugStopCmdText;
					command.ToolTip = DebuggerSR.DebugStopCmdToolTip;
				}
				// Even when Supported, the command is usable only when a session exists and the
				// status is not Inactive.
				command.Visible = command.Enabled = Debugger.IsDebugging() && Debugger.Status != DebugStatus.Inactive;
				status = CommandStatus.Supported;
			}
		}

		static void OnRestart(ICommand command, ref CommandStatus status, object parameter)
		{
			Debugger.Restart();
		}

		static void OnDebugWindowStatus(ICommand command, ref CommandStatus status, object parameter)
		{
			// The debug windows are usable in the Running, Evaluating and Stopped states and
			// hidden in every other status.
			command.Visible = command.Enabled = Debugger.Status.IsOneOf(DebugStatus.Running, DebugStatus.Evaluating, DebugStatus.Stopped);
		}

		static void OnShowCallStack(ICommand command, ref CommandStatus status, object parameter)
		{
			// The SytaTor IDE uses its own call stack window, and other hosts use the standard
			// one.
			ServiceManager.Windows.FindToolWindow(ServiceManager.Shell.IdeType == IdeType.SytaTorIDE
				? ToolWindows.CallStackExt : ToolWindows.CallStack).Activate();
		}

		static void OnShowBreakpoints(ICommand command, ref CommandStatus status, object parameter)
		{
			ServiceManager.Windows.FindToolWindow(ToolWindows.Breakpoints).Activate();
		}

		static void OnShowWatches(ICommand command, ref CommandStatus status, object parameter)
		{
			ServiceManager.Windows.FindToolWindow(ToolWindows.Watches).Activate();
		}

		static void OnDeleteBreakpoints(ICommand command, ref CommandStatus status, object parameter)
		{
			// Deletion happens only when the dialog returns 0, the index of the Yes entry in the
			// button array; any other result leaves breakpoints in place.
			if (ServiceManager.Messages.ShowMessage(ServiceManager.MainWindow, DbStringsRes.DeleteAllBreakpointsQuestion,
				DebuggerSR.DebugDeleteBreakpointsCmdTooltip, new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton }, 0, 1,
				MessageIcon.Question | MessageIcon.ButtonFirst) == 0)
			{
				// The predicate matches only BreakpointKind.Breakpoint items, so breakpoints of
				// other kinds are kept, and it never sets breakSearch.
				ServiceManager.GetService<IBreakpointManager>().RemoveBreakpoints((IBreakpoint bpoint, ref bool breakSearch) => bpoint.Kind == BreakpointKind.Breakpoint);
			}
		}

		static void OnDeleteBreakpointsStatus(ICommand command, ref CommandStatus status, object parameter)
		{
			// Only Enabled is set, true when at least one BreakpointKind.Breakpoint exists;
			// Visible is left as it is.
			command.Enabled = ServiceManager.GetService<IBreakpointManager>().GetBreakpointsCount(BreakpointKind.Breakpoint) > 0;
		}

		static void OnAddWatch(ICommand command, ref CommandStatus status, object parameter)
		{
			ITextEditor editor = ServiceManager.TextEditors.ActiveEditor;
			string expression = string.Empty;
			// A selection wins over the word at the caret; a whitespace-only result, such as a
			// selection of three spaces, trims to empty and returns without adding a watch or
			// opening the Watches window.
			if (editor.SelectedText == string.Empty)
				expression = editor.CurrentWord;
			else
				expression = editor.SelectedText;

			if (expression.Trim() == string.Empty)
				return;

			ServiceManager.GetService<IWatchManager>().AddWatch(expression);
			ServiceManager.Windows.FindToolWindow(ToolWindows.Watches).Activate();
		}

		static void OnAddWatchStatus(ICommand command, ref CommandStatus status, object parameter)
		{
			bool enabled = false;
			IDebuggerService debugger = Debugger;
			if (debugger.IsDebugging())
			{
				ICodeEditor editor = ServiceManager.TextEditors.ActiveEditor as ICodeEditor;
				// AddWatch is offered only during a session, in a code editor whose document and
				// source are set, whose document moniker is being debugged, and which does not sit
				// in a separate framed window.
				enabled = editor != null && editor.Document != null && editor.Source != null && debugger.IsDocumentDebugging(editor.Document.Moniker)
					&& !IsHostedInSeparateWindow(editor);
			}
			command.Visible = command.Enabled = enabled;
		}

		/// <summary>
		/// Walks from the editor control's own window up through GetParent to the first window
		/// whose style has WS_SYSMENU, and returns true if that window is not the main window.
		/// Editors that are not Windows Forms controls, or that have no such ancestor, give false.
		/// Reading control.Handle creates the window handle if it does not exist yet.
		/// </summary>
		static bool IsHostedInSeparateWindow(ITextEditor editor)
		{
			System.Windows.Forms.Control control = editor as System.Windows.Forms.Control;
			if (control != null)
			{
				for (IntPtr handle = control.Handle; handle != IntPtr.Zero; handle = Devart.Common.UnsafeNativeMethods.GetParent(handle))
				{
					if ((Devart.Common.UnsafeNativeMethods.GetWindowLong(handle, GWL_STYLE) & WS_SYSMENU) != 0)
						return handle != ServiceManager.MainWindow.Handle;
				}
			}
			return false;
		}
	}
}
