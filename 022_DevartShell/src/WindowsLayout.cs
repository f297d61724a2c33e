namespace Devart.Shell;

public enum WindowsLayout
{
    Default, Debug
}
