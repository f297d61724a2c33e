/*
 * Holds a debugger's id, fixed at construction, plus settable capability flags; DebugService reads
 * CustomEngine and CompileObject to decide whether to deploy an engine and compile first.
 */
using System;
using Devart.Shell.Debugger;

namespace Devart.SytaTor.Debugger
{
    public class DebuggerInfo : IDebuggerInfo
    {
        public DebuggerInfo(Guid debuggerId)
        {
            DebuggerId = debuggerId;
        }

        public Guid DebuggerId { get; private set; }
        public string Type { get; set; }

        public bool CustomEngine { get; set; }
        public bool CompileObject { get; set; }
        public bool EditVariableValue { get; set; }
        public bool CanBreak { get; set; }
    }
}
