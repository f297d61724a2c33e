/*
 * Creates a node for an object, and maps object type names to image indices.
 */
namespace Devart.Shell
{
    public interface INodeFactory
    {
        INode CreateNode(object instance);

        int GetNodeImageIndex(string objectType);
    }
}
