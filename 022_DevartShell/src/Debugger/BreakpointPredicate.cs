/*
 * Breakpoint filter that returns whether a breakpoint matches; setting the ref breakSearch flag
 * asks the caller to stop scanning.
 */
namespace Devart.Shell.Debugger;

public delegate bool BreakpointPredicate(IBreakpoint breakpoint, ref bool breakSearch);
