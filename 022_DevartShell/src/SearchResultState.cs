namespace Devart.Shell;

public enum SearchResultState
{
    //Results is correct.
    Exists = 0,
    //Results changed.
    LinePoint = 1,
    //Item deleted.
    Deleted = 2,
    // Members the shell controls (024) use.
    Found = Exists,
    Partially = 3
}
