/*
 * Runs a database debugging session by pairing a target session, which prepares and executes the
 * statements, with a debug session that attaches to it, and relays their events and the breakpoint
 * manager's changes to this object's own events. Start marks all breakpoints Debugged, builds both
 * sessions through the abstract factories, wires their events, and runs DebuggerStartingOperation
 * as the asynchronous starting operation. When that operation completes, Started fires and the
 * debug session is started; a failure is reported through Error instead. Stop undoes the wiring,
 * resets the breakpoints to Active, and closes the debug session and then the target session
 * before raising Finished. On each break, the session's raw call stack becomes numbered stack
 * frames, and their depths address variables later.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using Devart;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Core;
using Devart.Shell.Core.Interfaces.Services.Debugger;
using Devart.Shell.Debugger;
using Devart.SytaTor.DbObjects;
using EventArgs = System.EventArgs;

namespace Devart.SytaTor.Debugger
{
    /// <summary>
    /// Subclasses supply the two sessions. Continue, CauseBreak and the variable members call
    /// debugSession without a null check, so they assume Start has created it.
    /// </summary>
    public abstract class Debugger : IDebugger, IDisposable
    {
        #region Nested types
        /// <summary>
        /// Carries a DebugErrorType out of the starting operation so that OnStartingFailed can
        /// report that type instead of Unknown.
        /// </summary>
        private class DebugAbortException : OperationCanceledException
        {
            public DebugAbortException(DebugErrorType errorType)
            {
                ErrorType = errorType;
            }

            public DebugErrorType ErrorType { get; private set; }
        }
        #endregion

        #region Fields

        /// <summary>
        /// Set by Start from the "DebugTimeout" option multiplied by 1000 (30 becomes 30000); this
        /// class does not read it again, so its use is left to subclasses.
        /// </summary>
        protected int timeout;
        protected DebugContext debugContext;
        private DebugUtils utils;
        protected ITargetSession targetSession;
        protected IDebugSession debugSession;
        /// <summary>
        /// One operation object is reused for every run. Start returns at once while it is not
        /// done, so a second Start during startup is ignored. Its handlers are attached in the
        /// constructor and removed in Dispose.
        /// </summary>
        private readonly DebugAsyncOperation starting;
        /// <summary>
        /// Holds the frames built by the latest OnBreak; it is replaced on every break.
        /// </summary>
        private IList<IStackFrame> callStack;

        #endregion

        #region Constructors

        public Debugger()
        {
            starting = new DebugAsyncOperation();
            UpdateStartingEventsSubscription(true);
        }

        #endregion

        #region Events

        public event EventHandler Starting;
        public event EventHandler Started;
        public event EventHandler ExecutionDone;
        public event EventHandler Finished;
        public event EventHandler<CancelEventArgs> PreparingExecution;
        public event EventHandler<BatchExecutedEventArgs> BatchExecutionCompleted;
        public event EventHandler<DebugBreakEventArgs> Break;
        public event EventHandler<DebugErrorEventArgs> Error;
        public event EventHandler<StackFramePushedEventArgs> StackFramePushed;

        #endregion

        #region Properties

        /// <summary>
        /// The first access builds the instance through the overridable CreateUtils, and later
        /// accesses return that same instance.
        /// </summary>
        protected DebugUtils Utils
        {
            get
            {
                if (utils == null)
                    utils = CreateUtils();
                return utils;
            }
        }

        #endregion

        #region Methods

        #region Abstract methods
        protected abstract ITargetSession CreateTargetSession(DebugContext context);
        protected abstract IDebugSession CreateDebugSession(DebugContext context);
        #endregion

        #region Assistant methods
        /// <summary>
        /// Returning true leaves the frame out of the list given to Break handlers; whether it
        /// still uses up a depth number depends on IncrementSkippedFrames.
        /// </summary>
        protected virtual bool SkipStackFrame(ProgramInfo programInfo)
        {
            return false;
        }

        protected virtual DebugUtils CreateUtils()
        {
            return new DebugUtils();
        }

        /// <summary>
        /// By default depths start at 0 and skipped frames use up no number; subclasses override
        /// this to match the numbering their debug session expects.
        /// </summary>
        protected virtual IncrementationKind DepthIncrementation { get { return IncrementationKind.ZeroBasedIndexing; } }

        /// <summary>
        /// Flags that may be combined; ZeroBasedIndexing is 0, so it simply means no flag is set.
        /// </summary>
        [Flags]
        protected enum IncrementationKind
        {
            ZeroBasedIndexing = default(int),
            OneBasedIndexing = 0x1,
            IncrementSkippedFrames = 0x2
        }

        /// <summary>
        /// Searches linearly through the frames built so far in the current pass and returns the
        /// first one whose info and depth both match, or null.
        /// </summary>
        private IStackFrame FindStackFrameByInfo(List<IStackFrame> exitingFrames, ProgramInfo info, int stackDepth)
        {
            foreach (IStackFrame frame in exitingFrames)
            {
                if (frame.Info.Equals(info.FrameInfo) && frame.StackDepth == stackDepth)
                    return frame;
            }
            return null;
        }

        /// <summary>
        /// The moniker comes from the frame info and the global debugger context, the editor
        /// factory from this run's context, and StatementRange carries the range of the current
        /// statement.
        /// </summary>
        private DocumentContext CreateDocumentContext(ProgramInfo info)
        {
            return new DocumentContext(DebugUtils.GenerateMoniker(info.FrameInfo, ServiceManager.Debugger.DebugContext), debugContext.EditorFactoryId)
            {
                StatementRange = info.Range
            };
        }

        /// <summary>
        /// Pops the stack until it is empty, so the caller's stack is consumed. Example with
        /// zero-based depths and entries popped as A, B, C: A gets 0, B gets 1 and C gets 2, and
        /// after Reverse the list is C, B, A. If B is skipped, C gets 2 when IncrementSkippedFrames
        /// is set and 1 when it is not. With OneBasedIndexing every depth is one higher.
        /// </summary>
        private IList<IStackFrame> ProcessCallStack(Stack<ProgramInfo> stack)
        {
            Tracer.WriteInfoLine(string.Format("Debuger -> ProcessCallStack: infoStackCount = {0}", stack.Count));
            List<IStackFrame> resultStack = new List<IStackFrame>();
            bool incDepth = (DepthIncrementation & IncrementationKind.OneBasedIndexing) == IncrementationKind.OneBasedIndexing;
            bool incSkippedFrames = (DepthIncrementation & IncrementationKind.IncrementSkippedFrames) == IncrementationKind.IncrementSkippedFrames;
            int stackDepth = incDepth ? 1 : 0;
            while (stack.Count > 0)
            {
                ProgramInfo programInfo = stack.Pop();
                bool skip = SkipStackFrame(programInfo);
                if (skip)
                {
                    if (incSkippedFrames)
                        stackDepth++;
                    continue;
                }
                IStackFrame frame = FindStackFrameByInfo(resultStack, programInfo, stackDepth);
                if (frame == null)
                    frame = new StackFrame(CreateDocumentContext(programInfo), programInfo.FrameInfo, stackDepth);
                stackDepth++;
                resultStack.Add(frame);
            }
            resultStack.Reverse();
            Tracer.WriteInfoLine(string.Format("Debuger -> ProcessCallStack: resultCount = {0}", resultStack.Count));
            return resultStack;
        }

        /// <summary>
        /// Every exception from the starting operation ends here. A DebugAbortException keeps its
        /// own type, and anything else, such as the DebugException for an unsupported context, is
        /// reported as Unknown.
        /// </summary>
        private void OnStartingFailed(object sender, AsyncExceptionEventArgs e)
        {
            DebugErrorType errorType = DebugErrorType.Unknown;
            DebugAbortException abortException = e.Exception as DebugAbortException;
            if (abortException != null)
                errorType = abortException.ErrorType;
            OnError(new DebugErrorEventArgs(errorType, e.Exception));
        }

        /// <summary>
        /// Started handlers run before the debug session is started.
        /// </summary>
        private void OnStartingSucceed(object sender, AsyncOperationEventArgs e)
        {
            EventUtils.Fire(Started, this);
            debugSession.Start();
        }

        private void OnPreparingExecution(object sender, CancelEventArgs e)
        {
            EventUtils.Fire(PreparingExecution, this, e);
        }

        /// <summary>
        /// Passes the prepared statements to the debug session before execution begins.
        /// </summary>
        private void OnExecutionPrepared(object sender, ExecutionPreparedEventArgs e)
        {
            debugSession.StatementsPrepared(e.Statements);
        }

        /// <summary>
        /// This and OnExpressionExecuted bracket each statement, so the debug session sees it both
        /// before and after it runs.
        /// </summary>
        private void OnExpressionExecuting(object sender, ExpressionExecuteEventArgs e)
        {
            debugSession.BeforeStatementExecute(e.StatementInfo);
        }

        private void OnExpressionExecuted(object sender, ExpressionExecuteEventArgs e)
        {
            debugSession.AfterStatementExecute(e.StatementInfo);
        }

        private void OnBatchExecutionCompleted(object sender, BatchExecutedEventArgs e)
        {
            EventUtils.Fire(BatchExecutionCompleted, this, e);
        }

        /// <summary>
        /// Exceptions thrown by ExecutionDone handlers are swallowed, so they never travel back
        /// into the target session that raised Finished.
        /// </summary>
        private void OnFinished(object sender, System.EventArgs e)
        {
            try
            {
                EventUtils.Fire(ExecutionDone, this, e);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Subscribed to the Error events of both sessions, so errors from either one share a
        /// single path.
        /// </summary>
        private void OnTargetError(object sender, DebugErrorEventArgs e)
        {
            OnError(e);
        }

        /// <summary>
        /// Stores the processed stack first, so the frames passed to Break handlers are those kept
        /// in callStack.
        /// </summary>
        private void OnBreak(object sender, DebugSessionBreakEventArgs e)
        {
            callStack = ProcessCallStack(e.CallStack);
            EventUtils.Fire(Break, this, new DebugBreakEventArgs(e.BreakReason, callStack));
        }

        private void OnStackFramePushed(object sender, StackFramePushedEventArgs e)
        {
            EventUtils.Fire(StackFramePushed, this, e);
        }

        private void OnBreakpointAdded(object sender, EventArgs<IBreakpoint> e)
        {
            debugSession.AddBreakpoint(e.Value);
        }

        private void OnBreakpointRemoved(object sender, EventArgs<IBreakpoint> e)
        {
            debugSession.RemoveBreakpoint(e.Value);
        }

        /// <summary>
        /// Enabling a breakpoint adds it to the debug session and disabling removes it.
        /// </summary>
        private void OnBreakpointEnabledChanged(object sender, ObjectChangedEventArgs<IBreakpoint, bool> e)
        {
            if (e.Item.Enabled)
                debugSession.AddBreakpoint(e.Item);
            else
                debugSession.RemoveBreakpoint(e.Item);
        }

        /// <summary>
        /// Only a breakpoint that leaves Active is removed; a breakpoint that becomes Active is not
        /// added here.
        /// </summary>
        private void OnBreakpointStatusChanged(object sender, ObjectChangedEventArgs<IBreakpoint, BreakpointStatus> e)
        {
            if (e.OldValue == BreakpointStatus.Active)
                debugSession.RemoveBreakpoint(e.Item);
        }

        /// <summary>
        /// Sets Status on every breakpoint the manager holds. Start calls this before it attaches
        /// the breakpoint handlers and Stop after it detaches them, so these changes do not reach
        /// OnBreakpointStatusChanged.
        /// </summary>
        private void EnumerateBreapoints(BreakpointStatus status)
        {
            ServiceManager.GetService<IBreakpointManager>().ProcessBreakpoints(bpoint => bpoint.Status = status);
        }

        /// <summary>
        /// The default accepts every context. An override returning false makes the starting
        /// operation throw a DebugException that carries errorMessage.
        /// </summary>
        protected virtual bool IsDebugSupported(DebugContext debugContext, out string errorMessage)
        {
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// By default the describer gets no options; subclasses can return their own.
        /// </summary>
        protected virtual IOptionGroup CreateDescribeOptions()
        {
            return null;
        }

        /// <summary>
        /// Describes the object being debugged without forcing a refresh, using the describer from
        /// the context's container.
        /// </summary>
        private void DescribeDebuggingObject(IDbObject dbObject)
        {
            var describer = debugContext.Container.Resolve<IDbObjectDescriber>();
            describer.ForceRefresh = false;
            describer.Options = CreateDescribeOptions();
            describer.DescribeSingleObject(dbObject);
        }

        /// <summary>
        /// Runs as the starting operation, and any exception here ends it through OnStartingFailed.
        /// The order matters: both sessions are initialized, the target is prepared, the debug
        /// session attaches to the target's session id, and only then does execution start, so the
        /// debug session is already attached when statements run. A false result from
        /// PrepareExecution aborts with ExecutionPrepare.
        /// </summary>
        private void DebuggerStartingOperation(IAsyncOperation operation)
        {
            if (!debugContext.ConnectionSupport.IsOpen)
                debugContext.ConnectionSupport.OpenFromAsyncOperation(operation);
            if (debugContext.TargetType == DebugTargetType.Object)
                DescribeDebuggingObject(debugContext.DbObject);
            string errorMessage;
            if(!IsDebugSupported(debugContext, out errorMessage))
                throw new DebugException(errorMessage);
            debugSession.Initialize();
            targetSession.Initialize();
            bool prepared = targetSession.PrepareExecution();
            if (!prepared)
                throw new DebugAbortException(DebugErrorType.ExecutionPrepare);
            object sessionId = targetSession.GetSessionId();
            debugSession.AttachTo(sessionId);
            targetSession.Execute();
        }

        /// <summary>
        /// Closes one session on its own thread and waits up to 20 seconds, aborting the thread if
        /// it has not finished by then. The parameter debugSession hides the field, hence
        /// this.debugSession inside.
        /// </summary>
        private void StopSessions(bool debugSession, bool cancel)
        {
            AutoResetEvent closed = new AutoResetEvent(false);
            Thread closeThread = new Thread(() =>
            {
                try
                {
                    if (debugSession)
                        this.debugSession.Close(cancel);
                    else
                        this.targetSession.Close(cancel);
                }
                catch (Exception ex)
                {
                    Tracer.WriteException(ex);
                }
                // Runs after the catch as well, so a Close that throws still releases the wait at
                // once.
                closed.Set();
            });
            closeThread.Start();
            if (!closed.WaitOne(new TimeSpan(0, 0, 20)))
                closeThread.Abort();
        }

        private void UpdateStartingEventsSubscription(bool subscribe)
        {
            if (subscribe)
            {
                starting.Failed += OnStartingFailed;
                starting.Completed += OnStartingSucceed;
            }
            else
            {
                starting.Failed -= OnStartingFailed;
                starting.Completed -= OnStartingSucceed;
            }
        }
        
        /// <summary>
        /// Both sessions must be non-null here. Stop calls this with false only when both exist,
        /// and every handler attached must also be detached to keep the two branches in step.
        /// </summary>
        private void UpdateSessionsEvensSubscription(bool subscribe)
        {
            if (subscribe)
            {
                this.targetSession.PreparingExecution += OnPreparingExecution;
                this.targetSession.ExecutionPrepared += OnExecutionPrepared;
                this.targetSession.ExpressionExecuting += OnExpressionExecuting;
                this.targetSession.ExpressionExecuted += OnExpressionExecuted;
                this.targetSession.BatchExecutionCompleted += OnBatchExecutionCompleted;
                this.targetSession.Error += OnTargetError;
                this.targetSession.Finished += OnFinished;
                this.debugSession.Error += OnTargetError;
                this.debugSession.Break += OnBreak;
                this.debugSession.StackFramePushed += OnStackFramePushed;
            }
            else
            {
                this.targetSession.PreparingExecution -= OnPreparingExecution;
                this.targetSession.ExecutionPrepared -= OnExecutionPrepared;
                this.targetSession.ExpressionExecuting -= OnExpressionExecuting;
                this.targetSession.ExpressionExecuted -= OnExpressionExecuted;
                this.targetSession.BatchExecutionCompleted -= OnBatchExecutionCompleted;
                this.targetSession.Error -= OnTargetError;
                this.targetSession.Finished -= OnFinished;
                this.debugSession.Error -= OnTargetError;
                this.debugSession.Break -= OnBreak;
                this.debugSession.StackFramePushed -= OnStackFramePushed;
            }
        }

        /// <summary>
        /// Fetches the breakpoint manager afresh on each call, and attaches or detaches the same
        /// four handlers in both branches.
        /// </summary>
        private void UpdateBreakpointEventsSubscription(bool subscribe)
        {
            var bpManager = ServiceManager.GetService<IBreakpointManager>();
            if (subscribe)
            {
                bpManager.BreakpointAdded += OnBreakpointAdded;
                bpManager.BreakpointRemoved += OnBreakpointRemoved;
                bpManager.EnabledChanged += OnBreakpointEnabledChanged;
                bpManager.StatusChanged += OnBreakpointStatusChanged;
            }
            else
            {
                bpManager.BreakpointAdded -= OnBreakpointAdded;
                bpManager.BreakpointRemoved -= OnBreakpointRemoved;
                bpManager.EnabledChanged -= OnBreakpointEnabledChanged;
                bpManager.StatusChanged -= OnBreakpointStatusChanged;
            }
        }
        #endregion

        #region IDebugger methods
        /// <summary>
        /// Failures during setup, such as a context that is not a DebugContext, are reported
        /// through OnError as Unknown instead of being thrown to the caller.
        /// </summary>
        public void Start(IDebugContext context)
        {
            if (!starting.IsDone)
                return;
            Guard.ArgumentNotNull(context, "context");
            try
            {
                timeout = (int)ServiceManager.Options.GetValue("Debugger", "DebugTimeout") * 1000;
                debugContext = (DebugContext)context;
                EnumerateBreapoints(BreakpointStatus.Debugged);
                debugSession = CreateDebugSession(debugContext);
                targetSession = CreateTargetSession(debugContext);
                UpdateSessionsEvensSubscription(true);
                UpdateBreakpointEventsSubscription(true);
                EventUtils.Fire(Starting, this);
                starting.Start(DebuggerStartingOperation);
            }
            catch (Exception error)
            {
                OnError(new DebugErrorEventArgs(DebugErrorType.Unknown, error));
            }
        }

        /// <summary>
        /// Detach and Closing run on the calling thread. If both sessions exist, a pool thread
        /// closes the debug session and then the target session, each allowed up to 20 seconds,
        /// passing terminate as the cancel flag, and then raises Finished synchronously on that
        /// thread. Otherwise Finished fires at once.
        /// </summary>
        public void Stop(bool terminate)
        {
            UpdateBreakpointEventsSubscription(false);
            EnumerateBreapoints(BreakpointStatus.Active);
            if (debugSession != null)
                debugSession.Detach();
            if(targetSession != null)
                targetSession.Closing(terminate);
            if (debugSession != null && targetSession != null)
            {
                UpdateSessionsEvensSubscription(false);
                ThreadPool.QueueUserWorkItem(
                    delegate(object state)
                    {
                        bool cancel = (bool) state;
                        StopSessions(true, cancel);
                        StopSessions(false, cancel);
                        EventUtils.FireSync(Finished, this);
                    }
                    , terminate);
            }
            else
                EventUtils.Fire(Finished, this, EventArgs.Empty);
        }

        public void Continue(StepKind stepKind)
        {
            debugSession.Continue(stepKind);
        }

        public void CauseBreak()
        {
            debugSession.CauseBreak();
        }

        /// <summary>
        /// The frame's StackDepth comes from ProcessCallStack, so DepthIncrementation must match
        /// the numbering the debug session uses.
        /// </summary>
        public DebugVariable GetVariable(string name, IStackFrame frame)
        {
            return debugSession.GetVariable(name, frame.StackDepth);
        }

        public IEnumerable<DebugVariable> GetVariables(IStackFrame frame)
        {
            return debugSession.GetVariables(frame.StackDepth);
        }

        public void SetVariable(DebugVariable variable, IStackFrame frame, string newValue)
        {
            debugSession.SetVariable(variable, frame.StackDepth, newValue);
        }

        /// <summary>
        /// Before any Start there is no session, so the position is returned unchanged.
        /// </summary>
        public Point ValidateBreakpointPosition(Point position, string documentMoniker)
        {
            if (debugSession == null)
                return position;
            return debugSession.ValidateBreakpointPosition(position, documentMoniker);
        }

        /// <summary>
        /// Removes only the starting handlers attached in the constructor; session and breakpoint
        /// handlers are removed by Stop.
        /// </summary>
        public void Dispose()
        {
            UpdateStartingEventsSubscription(false);
        }

        /// <summary>
        /// Raises Error asynchronously; subclasses may override it to handle errors themselves.
        /// </summary>
        protected virtual void OnError(DebugErrorEventArgs args)
        {
            EventUtils.FireAsync(Error, this, args);
        }
        #endregion

        #endregion

    }
}
