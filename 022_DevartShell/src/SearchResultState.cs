namespace Devart.Shell;

public enum SearchResultState
{
    //Results is correct.
    Exists = 0,
    //Results changed.
    LinePoint = 1,
    //Item deleted.
    Deleted = 2
}
