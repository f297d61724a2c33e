namespace Devart.Shell.Common.Utils;

public enum IconSize
{
    Large,
    Small
}
