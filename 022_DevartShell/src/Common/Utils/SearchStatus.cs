namespace Devart.Shell.Common.Utils;

public enum SearchStatus
{
    Normal,
    EndReached,
    NoMatches,
    // Members the shell controls (024) use.
    Found = Normal,
    PassedEnd = EndReached,
    NotFound = NoMatches,
    BoundPassed
}
