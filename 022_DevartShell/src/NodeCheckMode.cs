namespace Devart.Shell;

public enum NodeCheckMode
{
    None,
    Recursive,
    SingleNode
}
