/*
 * Shell-level debugger service. It exposes the run Status and its IDebugContext, and starts a run
 * from a DebugTarget. It steps, breaks, runs to a cursor point in a document, restarts and
 * terminates, and it looks up debugger capabilities by Guid. Variables are read or set per
 * IStackFrame. Events cover start, resume, break, pushed frames, variable changes and termination,
 * where Terminating carries DebugCancelEventArgs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Devart.Shell.Debugger
{
    [Guid("C7B76517-6978-4A0B-8D38-57B7F7223EDB")]
    public interface IDebuggerService : IService
    {
        DebugStatus Status { get; }

        IDebugContext DebugContext { get; }

        bool IsDocumentDebugging(string moniker);

        void StartDebug(DebugTarget debugTarget);

        void Continue(StepKind stepKind);

        void CauseBreak();

        void RunToCursor(IDebugDocument document, Point cursorPosition);

        /// <summary>
        /// Returns a bool, so the caller learns whether termination went ahead.
        /// </summary>
        bool TerminateDebug(bool askUser);

        void Restart();

        IDebuggerInfo GetDebuggerInfo(Guid debuggerId);

        DebugVariable GetVariable(string name, IStackFrame frame);

        // ReSharper disable once UnusedMember.Global
        IEnumerable<DebugVariable> GetVariables(IStackFrame frame);

        // ReSharper disable once UnusedMember.Global
        void SetVariable(DebugVariable variable, IStackFrame frame, string newValue);

        Point ValidateBreakpointPosition(Point position, string documentMoniker);

        event EventHandler<DebugStartingEventArgs> Starting;

        event EventHandler<DebugEventArgs> Started;

        event EventHandler<DebugEventArgs> Resuming;

        event EventHandler<DebugBreakEventArgs> Break;

        /// <summary>
        /// Fully qualified to the Core.Interfaces.Services.Debugger type, which makes plain which
        /// StackFramePushedEventArgs is meant.
        /// </summary>
        event EventHandler<Devart.Shell.Core.Interfaces.Services.Debugger.StackFramePushedEventArgs> StackFramePushed;

        event EventHandler<EventArgs<DebugVariable>> VariableChanged;

        event EventHandler<DebugCancelEventArgs> Terminating;

        event EventHandler BeforeTerminate;

        event EventHandler AfterTerminate;
    }
}
