/*
 * Interaction-source names held as string consts, each set through nameof to its own identifier,
 * so RSS is "RSS" and renaming a member changes its value; consts are copied into callers when
 * those callers compile.
 */
namespace Devart.Shell.Common;

public static class UtmInteractionSource
{
    public const string Features = nameof(Features);
    public const string Help = nameof(Help);
    public const string RSS = nameof(RSS);
    public const string Logo = nameof(Logo);
    public const string Install = nameof(Install);
    public const string Uninstall = nameof(Uninstall);
    public const string InApp = nameof(InApp);
    public const string PopUp = nameof(PopUp);
    public const string Activate = nameof(Activate);
    public const string TrialExpired = nameof(TrialExpired);
    public const string TrialExpires = nameof(TrialExpires);
    public const string LicenseExpires = nameof(LicenseExpires);
}
