namespace Devart.Shell;

public enum TextCompareControlType
{
    None,
    Source,
    Target,
    // Members the parts (003) use: other names of the members above.
    Left = Source,
    LeftEditor = Source,
    Right = Target,
    RightEditor = Target
}
