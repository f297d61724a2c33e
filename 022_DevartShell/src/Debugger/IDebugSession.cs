/*
 * Per-session debugger contract. It covers setup, attaching by an untyped id or starting,
 * stepping, breaking, detaching and closing. Variables are read and written per stack depth. It
 * also tracks breakpoints, validates breakpoint positions, and is told about prepared statements
 * and about single statements before and after they execute.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Devart.Shell.Core.Interfaces.Services.Debugger;

namespace Devart.Shell.Debugger
{
    public interface IDebugSession
    {
        void Initialize();
        
        void AttachTo(object sessionId);

        void Start();

        void Continue(StepKind stepKind);

        void CauseBreak();

        void Detach();

        void Close(bool terminate);

        /// <summary>
        /// Frames are picked here by an int stack depth, while IDebugger picks them by IStackFrame,
        /// which exposes that depth as StackDepth.
        /// </summary>
        DebugVariable GetVariable(string name, int stackDepth);

        IEnumerable<DebugVariable> GetVariables(int stackDepth);

        /// <summary>
        /// The new value arrives as text, and converting it to the variable's type is left to the
        /// implementation.
        /// </summary>
        void SetVariable(DebugVariable variable, int stackDepth, string newValue);

        void AddBreakpoint(IBreakpoint bpoint);

        void RemoveBreakpoint(IBreakpoint bpoint);

        Point ValidateBreakpointPosition(Point position, string documentMoniker);

        void StatementsPrepared(IList<DebugStatementInfo> statements);

        void BeforeStatementExecute(DebugStatementInfo statement);

        void AfterStatementExecute(DebugStatementInfo statement);

        event EventHandler<DebugSessionBreakEventArgs> Break;

        event EventHandler<DebugErrorEventArgs> Error;

        event EventHandler<StackFramePushedEventArgs> StackFramePushed;
    }
}
