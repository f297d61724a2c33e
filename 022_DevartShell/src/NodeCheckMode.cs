namespace Devart.Shell;

public enum NodeCheckMode
{
    None,
    Recursive,
    SingleNode,
    // Members the shell controls (024) use.
    NoCheck = None,
    CheckChildren = Recursive,
    OnlyCheckOne = SingleNode,
    // Members the parts (020) use: other names of the members above, then new ones.
    SingleCheck = SingleNode,
    Checkboxes = 6
}
