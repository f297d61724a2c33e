namespace Devart.Shell.Common.Utils;

public enum SearchStatus
{
    Normal,
    EndReached,
    NoMatches
}
