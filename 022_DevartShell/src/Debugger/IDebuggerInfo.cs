/*
 * Capability flags of one debugger, identified by its Guid: compiling objects, own engine,
 * editable values, break support.
 */
using System;

namespace Devart.Shell.Debugger
{
    public interface IDebuggerInfo
    {
        Guid DebuggerId { get; }

        bool CompileObject { get; }

        bool CustomEngine { get; }

        bool EditVariableValue { get; }

        bool CanBreak { get; }
    }
}
