namespace Devart.Shell;

public enum TextCompareEngineType
{
    Internal,
    Araxis,
    Custom
}
