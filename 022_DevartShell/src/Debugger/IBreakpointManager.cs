/*
 * Service contract that owns breakpoints. AddBreakpoint builds one from a location, a kind and a
 * status and returns it. Removal and lookups filter through a BreakpointPredicate, and
 * ProcessBreakpoints hands breakpoints to an action. Events report additions and removals, along
 * with changes of status, enabled state and location.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Devart.Shell.Debugger
{
    /// <summary>
    /// This Guid becomes the interface's Type.GUID.
    /// </summary>
    [Guid("661CE5B0-2DAD-4EBF-B060-C08542ECAF7E")]
    public interface IBreakpointManager : IService
    {
        IBreakpoint AddBreakpoint(BreakpointLocation location, BreakpointKind kind, BreakpointStatus status);

        void RemoveBreakpoints(BreakpointPredicate predicate);

        void ProcessBreakpoints(Action<IBreakpoint> action);

        IList<IBreakpoint> GetBreakpoints(BreakpointPredicate predicate);

        int GetBreakpointsCount(BreakpointKind kind);

        event EventHandler<EventArgs<IBreakpoint>> BreakpointAdded;

        event EventHandler<EventArgs<IBreakpoint>> BreakpointRemoved;

        event EventHandler<ObjectChangedEventArgs<IBreakpoint, BreakpointStatus>> StatusChanged;

        event EventHandler<ObjectChangedEventArgs<IBreakpoint, bool>> EnabledChanged;

        event EventHandler<ObjectChangedEventArgs<IBreakpoint, BreakpointLocation>> LocationChanged;
    }
}
