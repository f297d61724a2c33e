namespace Devart.Shell;

public enum WindowsLayout
{
    Default, Debug,
    // Members the parts (017) use: the layout of editing, which the debugger restores as Default.
    Edit = Default
}
