namespace Devart.Shell;

public enum NavigationStatus
{
    Success,
    Fail,
    AsyncNavigation,
    NavigableBusy,
    FailHandled,
    NotSupported,
    // Members the parts (015) use.
    Partial = 6
}
