namespace Devart.Shell.Debugger;

public enum BreakpointStatus
{
    Bound,
    Pending,
    Invalid,
    // Members the parts (010, 011, 017) use: other names of the members above, then new ones.
    Valid = Bound,
    NotBound = Pending,
    Error = Invalid,
    Absent = 3,
    Accepted = 4,
    Active = 5,
    Debugged = 6,
    Enabled = 7,
    Good = 8,
    Inactive = 9,
    Threatened = 10,
    Unknown = 11,
    Warning = 12
}
