/*
 * Service holding the call stack frames and the selected frame, both settable, with events for
 * changes to either.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Devart.Shell.Debugger;

[Guid("3367BB9A-FF9C-4747-A3B0-82783DC56742")]
public interface ICallStackManager : IService
{
    IList<IStackFrame> CallStack { get; set; }

    IStackFrame CurrentFrame { get; set; }

    event EventHandler CallStackChanged;

    event EventHandler<FrameChangedEventArgs> CurrentFrameChanged;
}
