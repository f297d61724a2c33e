/*
 * Abstract base for a procedure debug session. Its public variable methods wrap abstract Internal*
 * hooks with an ObjectValueCache keyed by stack depth. Continue clears that cache before resuming,
 * so values read at one break are never reused at the next. Breakpoints from the shell's
 * breakpoint manager are passed to the derived class's AddBreakpoint and RemoveBreakpoint. Derived
 * classes report breaks, errors and pushed frames through the protected On* helpers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Debugger;
using Devart.Shell.Core.Interfaces.Services.Debugger;

namespace Devart.SytaTor.Debugger
{
	public abstract class DebugSession : ConnectableSession, IDebugSession
	{
		protected IList<DebugStatementInfo> statements;
		protected DebugStatementInfo currentStatement;

		public event EventHandler<DebugSessionBreakEventArgs> Break;
		public event EventHandler<DebugErrorEventArgs> Error;
		public event EventHandler<StackFramePushedEventArgs> StackFramePushed;


		public DebugSession(IDataConnectionSupport connectionSupport, DebugUtils debugUtils) : base(connectionSupport, true, debugUtils, "Debug Session")
		{
		}


		public virtual void Initialize() { Connect(); }
		public virtual void Start() { }
		public void Continue(StepKind stepKind)
		{
			// Values cached at the previous break are stale once execution resumes.
			objectValueCache.ClearCache();
			InternalContinue(stepKind);
		}
		
		public virtual void Close(bool terminate) { Disconnect(); }

		public DebugVariable GetVariable(string name, int stackDepth)
		{
			DebugVariable variable = null;

			// The derived class is queried only on a cache miss, and only if this depth has not
			// already been marked as failed.
			if (!objectValueCache.TryGetValue(stackDepth, name, out variable) &&
			    !objectValueCache.HasStackDepthError(stackDepth))
			{
				variable = InternalGetVariable(name, stackDepth);
				// A found value is cached only if the depth was not marked failed in the meantime.
				// A null result is recorded through NegativeCaching instead.
				if (variable != null && !objectValueCache.HasStackDepthError(stackDepth))
				{
					objectValueCache.AddValue(stackDepth, variable);
				}
				else if (variable == null)
				{
					objectValueCache.NegativeCaching(stackDepth, name);
				}
			}

			return variable;
		}

		public IEnumerable<DebugVariable> GetVariables(int stackDepth)
		{
			IEnumerable<DebugVariable> variables = null;
			// If InternalGetVariables returns null, the whole depth is marked failed. Later
			// GetVariable and GetVariables calls at that depth then skip the derived-class query.
			if (!objectValueCache.TryGetValues(stackDepth, out variables) &&
			    !objectValueCache.HasStackDepthError(stackDepth))
			{
				variables = InternalGetVariables(stackDepth);
				if (variables != null)
				{
					objectValueCache.AddValues(stackDepth, variables);
				}
				else
				{
					objectValueCache.SetError(stackDepth);
				}
			}

			return variables;
		}

		public void SetVariable(DebugVariable variable, int stackDepth, string newValue)
		{
			// The cached error entry for this variable is removed before the write is handed to
			// the derived class.
			objectValueCache.RemoveErrorCache(stackDepth, variable.Name);
			InternalSetVariable(variable, stackDepth, newValue);
		}

		public void StatementsPrepared(IList<DebugStatementInfo> statements)
		{
			this.statements = statements;
		}

		/// <summary>
		/// currentStatement holds the executing statement only between BeforeStatementExecute and
		/// AfterStatementExecute.
		/// </summary>
		public virtual void AfterStatementExecute(DebugStatementInfo statement)
		{
			currentStatement = null;
		}

		public virtual void BeforeStatementExecute(DebugStatementInfo statement)
		{
			currentStatement = statement;
		}

		/// <summary>
		/// By default any position is accepted unchanged; derived classes may move or reject it.
		/// </summary>
		public virtual Point ValidateBreakpointPosition(Point position, string documentMoniker)
		{
			return position;
		}

		private ObjectValueCache objectValueCache = new ObjectValueCache();

		protected abstract void InternalContinue(StepKind stepKind);
		protected abstract DebugVariable InternalGetVariable(string name, int stackDepth);
		protected abstract IEnumerable<DebugVariable> InternalGetVariables(int stackDepth);
		protected abstract void InternalSetVariable(DebugVariable variable, int stackDepth, string newValue);


		public abstract void AttachTo(object sessionId);
		public abstract void CauseBreak();
		public abstract void Detach();

		public abstract void AddBreakpoint(IBreakpoint bpoint);
		public abstract void RemoveBreakpoint(IBreakpoint bpoint);


		protected void OnBreak(BreakReason breakReason, Stack<ProgramInfo> callStack)
		{
			OnBreak(new DebugSessionBreakEventArgs(breakReason, callStack));
		}

		protected void OnBreak(DebugSessionBreakEventArgs args)
		{
			// Break is raised through FireAsync, while Error and StackFramePushed use Fire.
			EventUtils.FireAsync(Break, this, args);
		}

		protected void OnError(DebugErrorType errorType, Exception exception)
		{
			// Errors raised through this overload are always tagged SessionType.ProcDebug.
			OnError(new DebugErrorEventArgs(errorType, SessionType.ProcDebug, exception));
		}

		protected void OnError(DebugErrorEventArgs args)
		{
			EventUtils.Fire(Error, this, args);
		}

		protected void OnStackFramePushed(StackFramePushedEventArgs args)
		{
			EventUtils.Fire(StackFramePushed, this, args);
		}

		protected void AttachBreakpoints()
		{
			ServiceManager.GetService<IBreakpointManager>().ProcessBreakpoints(
				delegate (IBreakpoint bpoint)
				{
					// Only enabled breakpoints with Valid status are sent to AddBreakpoint.
					if (bpoint.Enabled && bpoint.Status == BreakpointStatus.Valid)
					{
						AddBreakpoint(bpoint);
					}
				});
		}

		protected void DetachBreakpoints()
		{
			ServiceManager.GetService<IBreakpointManager>().ProcessBreakpoints(
				delegate (IBreakpoint bpoint)
				{
					// Only enabled breakpoints whose status is BreakpointStatus.Enabled are sent
					// to RemoveBreakpoint.
					if (bpoint.Enabled && bpoint.Status == BreakpointStatus.Enabled)
					{
						RemoveBreakpoint(bpoint);
					}
				});
		}

		protected FrameInfo CreateFrameInfo(string unit, string module, string owner, UnitType type, NameSpace nameSpace)
		{
			// A null or empty owner gives a null owners array rather than one holding an empty
			// string; for example, "" gives null and "HR" gives { "HR" }.
			string[] owners = String.IsNullOrEmpty(owner) ? null : new string[] { owner };

			return new FrameInfo(unit, module, owners, type, nameSpace);
		}
	}
}
