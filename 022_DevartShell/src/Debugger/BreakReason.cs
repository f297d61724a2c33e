namespace Devart.Shell.Debugger
{
    public enum BreakReason
    {
        StepComplete,
        Break,
        BreakpointHit,
        Exception,
        Finished
    }
}
