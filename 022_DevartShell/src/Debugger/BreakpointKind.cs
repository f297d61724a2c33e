namespace Devart.Shell.Debugger;

public enum BreakpointKind
{
    General,
    Virtual,
    // Members the parts (010, 017) use: other names of the members above, then new ones.
    Normal = General,
    Breakpoint = 2,
    Line = 3,
    Location = 4
}
