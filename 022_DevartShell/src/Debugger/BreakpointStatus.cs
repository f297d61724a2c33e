namespace Devart.Shell.Debugger;

public enum BreakpointStatus
{
    Bound,
    Pending,
    Invalid
}
