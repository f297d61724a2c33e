namespace Devart.Shell.Common.Utils;

public enum IconSize
{
    Large,
    Small,
    // Members the shell controls (024) use.
    SmallSize = Small
}
