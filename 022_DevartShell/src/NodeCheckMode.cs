namespace Devart.Shell;

public enum NodeCheckMode
{
    None,
    Recursive,
    SingleNode,
    // Members the shell controls (024) use.
    NoCheck = None,
    CheckChildren = Recursive,
    OnlyCheckOne = SingleNode
}
