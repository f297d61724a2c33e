namespace Devart.Shell;

public enum NavigationStatus
{
    Success,
    Fail,
    AsyncNavigation,
    NavigableBusy,
    FailHandled,
    NotSupported
}
