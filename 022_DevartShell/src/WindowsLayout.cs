namespace Devart.Shell;

public enum WindowsLayout
{
    Default, Debug,
    // Members the parts (017) use.
    Edit = 2
}
