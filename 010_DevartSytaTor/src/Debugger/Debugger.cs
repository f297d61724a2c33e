/*
 * Runs a SQL document's asynchronous operation under a debugger. Start subscribes to the
 * operation's Done and StatementExecuting events and to new-breakpoint notices, and leaves active
 * only this document's breakpoints. It pushes a first stack frame and starts execution.
 * StatementExecuting weighs each statement against the current step kind and the matching
 * breakpoints; on a break it takes the statement's monitor lock and raises Break with a copy of
 * the frame list. Continue stores the next step kind and releases that lock. Stop unsubscribes,
 * cancels the main operation if it is still running, clears the frames and releases the lock.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading;
using Devart.Shell.Debugger;
using Devart.Shell.Common.Utils;
using Devart.Shell.Core.Interfaces.Services.Debugger;
using StringComparer = System.StringComparer;
using System.Drawing;
using System.ComponentModel;

namespace Devart.SytaTor.Debugger
{
    using ISqlDocument = SytaTor.ISqlDocument;
    using global::Devart.Shell;

    [DebuggerAttribute("E2E18DBA-84BC-4AB0-A192-A3C8A40DCAE7")]
	[System.Runtime.InteropServices.Guid("E2E18DBA-84BC-4AB0-A192-A3C8A40DCAE7")]
	internal class Debugger : IDebugger
	{
		/// <summary>
		/// Frames reported on Break; new frames go in at index 0, so the frame added by Start sinks
		/// to the end.
		/// </summary>
		private List<StackFrame> _stackframe = new List<StackFrame>();
		/// <summary>
		/// Operations whose monitor this debugger holds, each listed once, so one Monitor.Exit
		/// releases it.
		/// </summary>
		private List<IAsyncSqlOperation> breakpointPresumer = new List<IAsyncSqlOperation>();

        private IDebugContext context;
        private ISqlDocument document;

        /// <summary>
        /// The document's own operation; only its Done ends the run with ExecutionDone, while Done
        /// from any other operation just drops that operation's frame.
        /// </summary>
        private IAsyncSqlOperation asyncSqlOperation;

        /// <summary>
        /// Frame of the statement stopped at last; Continue and Stop release its statement's lock.
        /// </summary>
        private StackFrame mainStackFrame;
        /// <summary>
        /// Set by Start, Continue and CauseBreak, and read on every StatementExecuting to decide
        /// whether to break.
        /// </summary>
        private StepKind stepKind;

        /// <summary>
        /// Throws for stored-procedure and user targets; Start catches this and reports it through
        /// Error.
        /// </summary>
        private void CheckDebugTrgetType(DebugTargetType targetType)
		{
            if (targetType == DebugTargetType.StoredProcedure || 
                targetType == DebugTargetType.User)
            {
                throw new NotImplementedException();
            }
        }

		/// <summary>
		/// Both branches must stay symmetric so Stop removes exactly what Start added;
		/// asyncSqlOperation must already be set.
		/// </summary>
		private void RegisterListeners(bool register)
		{
			if (register)
			{
				this.asyncSqlOperation.Done += AsyncOperationDone;
				this.asyncSqlOperation.StatementExecuting += StatementExecuting;
                ServiceManager.GetService<IBreakpointManager>().BreakpointAdded += OnBreakpointAdded;
            }
			else
			{
				this.asyncSqlOperation.Done -= AsyncOperationDone;
				this.asyncSqlOperation.StatementExecuting -= StatementExecuting;
                ServiceManager.GetService<IBreakpointManager>().BreakpointAdded -= OnBreakpointAdded;
            }
		}

		/// <summary>
		/// Other operations get their moniker blanked and unsubscribe themselves here, as they were
		/// subscribed when their frame was pushed.
		/// </summary>
		private void AsyncOperationDone(object sender, Devart.Shell.AsyncOperationEventArgs e)
		{
			IAsyncSqlOperation ispec = (IAsyncSqlOperation)sender;
			StackFrame sf = GetStackFrame(ispec);
			if (sf != null)
			{
				if (!ReferenceEquals(ispec, this.asyncSqlOperation))
					ispec.Moniker = string.Empty;
				_stackframe.Remove(sf);
			}

			if (ReferenceEquals(ispec, this.asyncSqlOperation))
			{
				ProcessBreakpoints(BreakpointStatus.Active);
				EventUtils.Fire(ExecutionDone, this);
			}
			else
            {
                ispec.Done -= AsyncOperationDone;
			}
        }

		/// <summary>
		/// Frame info is left empty; the statement range is filled in only when a break happens.
		/// </summary>
		private StackFrame CreateStackFrame(string docMoniker, Guid editorFactoryId, IAsyncSqlOperation ispec, int rowNumber )
		{
			var docCtx = new DocumentContext(docMoniker, editorFactoryId);
			var fInfo = new FrameInfo(string.Empty, string.Empty, null, (UnitType)(-1), (NameSpace)(int.MaxValue >> 24));

			return new StackFrame(docCtx, fInfo, ispec, rowNumber);
		}

		/// <summary>
		/// Into breaks on every statement. Over breaks on the main statement, or on another
		/// operation that already has a frame or whose text covers a breakpoint. Out breaks as a
		/// step on another framed operation, otherwise only at a breakpoint. ByBreakpoint breaks
		/// only at a breakpoint.
		/// </summary>
		private void StatementExecuting(object sender, Devart.SytaTor.StatementExecutingEventArgs e)
		{
			var ispec = (IAsyncSqlOperation)sender;

			var breakReason = BreakReason.Other;
			StackFrame sf = null;
			// The main statement counts as framed only while its frame is still listed, since
			// AsyncOperationDone may already have removed it.
			if (ReferenceEquals(ispec, this.mainStackFrame.GetStatement()))
			{
				if (this._stackframe.Contains(this.mainStackFrame))
					sf = this.mainStackFrame;
			}
			else
			{
				sf = GetStackFrame(ispec);
			}

			StepKind stepKind = this.stepKind;
			switch (stepKind)
			{
			case StepKind.Into:
				breakReason = BreakReason.Step;
				break;

			case StepKind.Over:
				if (!ReferenceEquals(ispec, this.mainStackFrame.GetStatement()))
				{
					if (sf != null || breakPointFineding(ispec, e))
					{
						breakReason = BreakReason.Breakpoint;
					}
				}
				else
				{
					breakReason = BreakReason.Step;
				}
				break;

			case StepKind.Out:
				if (!ReferenceEquals(ispec, this.mainStackFrame.GetStatement()) && sf != null)
				{
					breakReason = BreakReason.Step;
					break;
				}
				else if (breakPointFineding(ispec, e))
				{
					breakReason = BreakReason.Breakpoint;
				}
				break;

			case StepKind.ByBreakpoint:
				if (breakPointFineding(ispec, e))
				{
					breakReason = BreakReason.Breakpoint;
				}
				break;
			}

			// No break: release any lock still held on this operation from an earlier stop; if
			// none is held this does nothing.
			if (breakReason == BreakReason.Other)
			{
				InvokeBreakpoint(ispec);
				return;
			}
			else
			{
				// Reuse the operation's frame, or push a new one at the front and subscribe to
				// Done so the frame is dropped when the operation finishes.
				if (sf != null)
				{
					this.mainStackFrame = sf;
				}
				else
				{
					this.mainStackFrame = CreateStackFrame( ispec.Moniker, ispec.ConnectionSupport.Factory.EditorFactoryId, ispec, 0);
					ispec.Done += AsyncOperationDone;
					this._stackframe.Insert(0, this.mainStackFrame);
				}

				((DocumentContext)this.mainStackFrame.DocumentContext).StatementRange = 
					new System.Drawing.Rectangle( new System.Drawing.Point(e.LinePosition, e.LineNumber), GetSpan(e.Text, e.Offset + e.Length, e.LinePosition) );

                // StatementRange now holds the start as (column, line) and a size from GetSpan;
                // the lock is recorded before Break fires so Continue can find and release it.
                LockInvokeStatement(ispec);
                OnBreak(breakReason);
            }
		}

        /// <summary>
        /// A breakpoint added in another document, compared as plain strings, becomes Invalid; in
        /// this document any status except Accepted becomes Active.
        /// </summary>
        private void OnBreakpointAdded(object sender, EventArgs<IBreakpoint> e)
        {
            if (e.Value.GetDocumentMoniker() != this.document.Moniker)
            {
                e.Value.Status = BreakpointStatus.Invalid;
            }
            else
            {
                if (e.Value.Status != BreakpointStatus.Accepted)
                {
                    e.Value.Status = BreakpointStatus.Active;
                }
            }
        }

        /// <summary>
        /// Monitor.Enter is re-entrant, so the list check keeps one entry per statement;
        /// Monitor.Exit throws unless called on the thread that entered, so the release must come
        /// from that thread.
        /// </summary>
        private void LockInvokeStatement(IAsyncSqlOperation statement)
		{
			if (breakpointPresumer.IndexOf(statement) < 0)
			{
                Monitor.Enter(statement);
				breakpointPresumer.Add(statement);
            }
		}

		/// <summary>
		/// Releases and unlists the statement if held; a statement that is not held is left alone.
		/// </summary>
		private void InvokeBreakpoint(IAsyncSqlOperation statement)
        {
            int index = breakpointPresumer.IndexOf(statement);
            if (index >= 0)
			{
                Monitor.Exit(statement);
                breakpointPresumer.RemoveAt(index);
            }
        }

        /// <summary>
        /// Linear search by reference; returns null when the operation has no frame.
        /// </summary>
        private StackFrame GetStackFrame(IAsyncSqlOperation statement)
        {
            for (int i = 0; i < _stackframe.Count; i++)
            {
                var frame = _stackframe[i];

                if (ReferenceEquals(frame.GetStatement(), statement))
                {
                    return frame;
                }
            }

            return null;
        }

        /// <summary>
        /// Height counts newlines in text[0..offset); width is the distance from the characters
        /// after the last newline to startColumn. Example: "ab\ncde", offset 6, startColumn 1 gives
        /// one newline and 3 trailing characters, so Size(2, 1). The offset is clamped to the text
        /// length, and null text gives Size(startColumn, 0).
        /// </summary>
        private Size GetSpan(string text, int offset, int startColumn)
        {
            text = text ?? string.Empty;

            int num = 0;
            int num2 = 0;
            if (offset > text.Length)
            {
                offset = text.Length;
            }

            for (int i = 0; i < offset; i++)
            {
                if (text[i] == '\n')
                {
                    num++;
                    num2 = 0;
                }
                else
                {
                    num2++;
                }
            }

            return new Size(Math.Abs(num2 - startColumn), num);
        }

        private bool breakPointFineding(IAsyncSqlOperation statement, Devart.SytaTor.StatementExecutingEventArgs e)
		{
			var endPosition = GetSpan(e.Text, e.Offset + e.Length, e.LinePosition);
			var end_ColumnNumber = e.LinePosition + endPosition.Width;
			var end_LineNumber = e.LineNumber + endPosition.Height;

			var breakpoints = ServiceManager.GetService<IBreakpointManager>().GetBreakpoints(
				(IBreakpoint bpoint, ref bool breakSeach) =>
				{
					Point start = bpoint.GetSpan().Location;

					// The match result is also written into the ref flag.
					return breakSeach = bpoint.Enabled 
							&& bpoint.Status == BreakpointStatus.Active
							&& MiscUtils.CompareMonikers(bpoint.GetDocumentMoniker(), statement.Moniker)
							&& ((start.Y > e.LineNumber) || ((start.Y == e.LineNumber) && (start.X >= e.LinePosition)))
							&& ((start.Y < end_LineNumber) || ((start.Y == end_LineNumber) && (start.X <= end_ColumnNumber)));
				});

			return (breakpoints != null) && (breakpoints.Count > 0);
		}

		/// <summary>
		/// Sets every breakpoint to the given status.
		/// </summary>
		private void ProcessBreakpoints(BreakpointStatus bpStatus)
		{
            ServiceManager.GetService<IBreakpointManager>().ProcessBreakpoints(bpoint => bpoint.Status = bpStatus);
        }

        /// <summary>
        /// Activates only breakpoints whose moniker equals fileName exactly.
        /// </summary>
        private void ValidateBreakpoints(string fileName)
        {
            ServiceManager.GetService<IBreakpointManager>().ProcessBreakpoints(delegate (IBreakpoint bpoint)
            {
                if (bpoint.GetDocumentMoniker() == fileName)
                {
                    bpoint.Status = BreakpointStatus.Active;
                }
            });
        }

        private void OnError(Devart.Shell.Debugger.DebugErrorEventArgs e)
		{
            EventUtils.Fire(Error, this, e);
		}

        /// <summary>
        /// Handlers get a copy, so later frame pushes or removals do not change the list they hold.
        /// </summary>
        private void OnBreak(BreakReason reason)
        {
            List<IStackFrame> list = new List<IStackFrame>(this._stackframe.Count);
            for (int i = 0; i < _stackframe.Count; i++)
            {
                list.Add(_stackframe[i]);
            }

            EventUtils.Fire(Break, this, new Devart.Shell.Debugger.DebugBreakEventArgs(reason, list));
        }

        public event System.EventHandler<Devart.Shell.Debugger.DebugBreakEventArgs> Break;

        public event System.EventHandler<Devart.Shell.Debugger.DebugErrorEventArgs> Error;

        public event System.EventHandler ExecutionDone;

        public event System.EventHandler Finished;

        public event System.EventHandler Started;

        public event System.EventHandler Starting;

        /// <summary>
        /// These three events drop every handler, so they can never be raised.
        /// </summary>
        public event System.EventHandler<CancelEventArgs> PreparingExecution
        {
            add { }
            remove { }
        }

        public event System.EventHandler<BatchExecutedEventArgs> BatchExecutionCompleted
        {
            add { }
            remove { }
        }

        public event System.EventHandler<StackFramePushedEventArgs> StackFramePushed
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Nothing stops at once; the step kind takes effect at the next executing statement.
        /// </summary>
        public void CauseBreak()
        {
            stepKind = StepKind.Into;
        }

        /// <summary>
        /// The step kind must be stored before the lock is released so the next StatementExecuting
        /// already sees it.
        /// </summary>
        public void Continue(StepKind step)
		{
			stepKind = step;
            InvokeBreakpoint(mainStackFrame.GetStatement());
        }

        /// <summary>
        /// Returns null when the operation has no value for the name.
        /// </summary>
        public DebugVariable GetVariable(string variableName, IStackFrame sf)
        {
            var value = ((StackFrame)sf).GetStatement().GetValue(variableName);
            if (value == null)
                return null;
            return new DebugVariable(variableName, value.ToString(), null, value, false);
        }

        /// <summary>
        /// One variable per parameter of the frame's operation, with the value turned to text by
        /// Convert.ToString.
        /// </summary>
        public IEnumerable<DebugVariable> GetVariables(IStackFrame stackFrame)
        {
            var list = new List<DebugVariable>();
            foreach (DbParameter param in ((StackFrame)stackFrame).GetStatement().Parameters)
            {
                list.Add(new DebugVariable(param.ParameterName, Convert.ToString(param.Value), null, param.Value, false));
            }
            return list;
        }

        /// <summary>
        /// The expression text goes to the operation unevaluated.
        /// </summary>
        public void SetVariable(DebugVariable variable, IStackFrame sf, string expression)
        {
            ((StackFrame)sf).GetStatement().SetValue(variable.Name, expression);
        }

        /// <summary>
        /// Any failure inside the try, including an unsupported target type or a document that is
        /// not an ISqlDocument, is reported through Error, and Started is then not raised.
        /// </summary>
        public void Start(IDebugContext context)
        {
            Devart.Guard.ArgumentNotNull(context, "context");

            try
            {
                CheckDebugTrgetType(context.TargetType);
                global::Devart.SytaTor.EventUtils.Fire(Starting, this);

                this.context = context;
                this.stepKind = context.InitialStep;

                this.document = (ISqlDocument)context.Document;
                this.asyncSqlOperation = this.document.AsyncSqlOperation;

                // Listeners must be attached before StartExecution so the first executing
                // statement is seen.
                RegisterListeners(true);

                // Invalidates all breakpoints, then reactivates only this document's, leaving
                // breakpoints in other documents inactive.
                ProcessBreakpoints(BreakpointStatus.Invalid);

                this.mainStackFrame = this.CreateStackFrame( this.document.Moniker,this.document.EditorFactoryId, this.asyncSqlOperation, 0);
                this._stackframe.Add(this.mainStackFrame);

                ValidateBreakpoints(this.document.Moniker);

                this.document.StartExecution();
                EventUtils.Fire(Started, this);
            }
            catch (Exception ex)
            {
                OnError(new Devart.Shell.Debugger.DebugErrorEventArgs(DebugErrorType.Unknown, ex));
            }
        }

		/// <summary>
		/// With terminate, monikers are blanked on every frame but the last, and on the first too
		/// when its document is no longer open.
		/// </summary>
		public void Stop(bool terminate)
		{
			RegisterListeners(false);

			if (terminate)
			{
                for (int i = 0; i < _stackframe.Count - 1; i++)
                {
                    _stackframe[i].GetStatement().Moniker = string.Empty;
                }

                if (_stackframe.Count > 0 && ServiceManager.Documents.FindDocument(_stackframe[0].DocumentContext.Document) == null)
                {
                    _stackframe[0].GetStatement().Moniker = string.Empty;
                }
            }

            // A main statement neither cancelled nor done is cancelled, and Finished is deferred
            // to astHandleDone.
            var isAbort = !this.mainStackFrame.GetStatement().CancelRequested && !this.mainStackFrame.GetStatement().IsDone;
            if (isAbort)
            {
                this.mainStackFrame.GetStatement().Done += astHandleDone;
                this.mainStackFrame.GetStatement().Cancel();
            }

            for (int i = 0; i < _stackframe.Count; i++)
			{
                _stackframe[i].GetStatement().Done -= AsyncOperationDone;
            }

            _stackframe.Clear();
            // Releasing the held lock lets a stopped statement run on, so the requested cancel can
            // complete.
            InvokeBreakpoint(this.mainStackFrame.GetStatement());
            if (!isAbort)
            {
                EventUtils.Fire(Finished, this);
            }
        }

		/// <summary>
		/// Raises Finished once, then unsubscribes itself from the main statement.
		/// </summary>
		private void astHandleDone(object sender, EventArgs e)
		{
			EventUtils.Fire(Finished, this);
			this.mainStackFrame.GetStatement().Done -= astHandleDone;
		}

        /// <summary>
        /// Every position is accepted unchanged.
        /// </summary>
        public System.Drawing.Point ValidateBreakpointPosition(System.Drawing.Point location, string fileName)
        {
            return location;
        }
    }
}
