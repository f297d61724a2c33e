/*
 * A breakpoint with a fixed kind, a settable location, status and enabled flag, and an untyped Tag
 * slot.
 */
namespace Devart.Shell.Debugger
{
    public interface IBreakpoint
    {
        BreakpointKind Kind { get; }

        BreakpointLocation Location { get; set; }

        BreakpointStatus Status { get; set; }

        bool Enabled { get; set; }

        object Tag { get; set; }
    }
}
