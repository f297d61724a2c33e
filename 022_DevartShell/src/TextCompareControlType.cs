namespace Devart.Shell;

public enum TextCompareControlType
{
    None,
    Source,
    Target
}
