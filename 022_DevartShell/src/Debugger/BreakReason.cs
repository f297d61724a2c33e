namespace Devart.Shell.Debugger
{
    public enum BreakReason
    {
        StepComplete,
        Break,
        BreakpointHit,
        Exception,
        Finished,
        // Members the parts (010, 011) use: other names of the members above, then new ones.
        Breakpoint = BreakpointHit,
        Step = StepComplete,
        Created = 5,
        EntryPoint = 6,
        Other = 7
    }
}
