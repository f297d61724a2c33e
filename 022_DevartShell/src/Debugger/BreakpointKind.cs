namespace Devart.Shell.Debugger;

public enum BreakpointKind
{
    General,
    Virtual
}
