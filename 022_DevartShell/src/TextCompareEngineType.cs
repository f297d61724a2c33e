namespace Devart.Shell;

public enum TextCompareEngineType
{
    Internal,
    Araxis,
    Custom,
    // Members the parts (003) use.
    StringSyntaxHighlighting = 3
}
