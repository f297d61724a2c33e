// Stand-in for SSMS's object explorer types (its VSIntegration assembly), which no registry serves: the members that
// 017's object explorer classes call. In the host, SSMS gives the service and its nodes.
namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
  /// <summary>The object explorer: its selected nodes, and a node found by its URN path.</summary>
  public interface IObjectExplorerService
  {
    void GetSelectedNodes(out int arraySize, out INodeInformation[] nodes);

    INodeInformation FindNode(string urnPath);
  }

  /// <summary>A node of the object explorer: its name, its URN (Context), the path of its kind, its parent.</summary>
  public interface INodeInformation
  {
    string Name { get; }

    string Context { get; }

    string UrnPath { get; }

    INodeInformation Parent { get; }
  }

  /// <summary>The item that a tree node of the object explorer holds.</summary>
  public interface INavigableItem
  {
    INodeInformation Context { get; }
  }

  /// <summary>A tree node of the object explorer that may be dragged.</summary>
  public interface INodeWithDrag
  {
    bool CanDrag { get; }
  }
}
