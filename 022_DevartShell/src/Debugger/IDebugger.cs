/*
 * Debugger engine contract. Start takes an IDebugContext, and Stop takes a terminate flag.
 * Continue steps by StepKind and CauseBreak requests a break. Variables are read and set per
 * IStackFrame, and breakpoint positions are validated per document moniker. Events report
 * starting, finishing, batches, breaks, errors and pushed frames.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Devart.Shell.Core.Interfaces.Services.Debugger;

namespace Devart.Shell.Debugger
{
    public interface IDebugger
    {
        void Start(IDebugContext context);

        void Stop(bool terminate);

        void Continue(StepKind stepKind);

        void CauseBreak();

        DebugVariable GetVariable(string name, IStackFrame frame);

        IEnumerable<DebugVariable> GetVariables(IStackFrame frame);

        void SetVariable(DebugVariable variable, IStackFrame frame, string newValue);

        Point ValidateBreakpointPosition(Point position, string documentMoniker);

        // ReSharper disable once EventNeverSubscribedTo.Global
        event EventHandler Starting;

        // ReSharper disable once EventNeverSubscribedTo.Global
        event EventHandler Started;

        // ReSharper disable once EventNeverSubscribedTo.Global
        event EventHandler ExecutionDone;

        event EventHandler Finished;

        /// <summary>
        /// Carries CancelEventArgs, so a handler can set Cancel; whether the run then stops depends
        /// on the implementation.
        /// </summary>
        event EventHandler<CancelEventArgs> PreparingExecution;

        event EventHandler<BatchExecutedEventArgs> BatchExecutionCompleted;

        event EventHandler<DebugBreakEventArgs> Break;

        event EventHandler<DebugErrorEventArgs> Error;

        event EventHandler<StackFramePushedEventArgs> StackFramePushed;
    }
}
