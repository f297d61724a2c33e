using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// The host's object explorer (the add-in's ExplorerService registers it in the host): its tree window, whose selected nodes
  /// the schema tools start from, and the connection of its selected node.
  /// </summary>
  public interface IExplorerService
  {
    IHierarchyWindow HierarchyWindow { get; }

    IDataConnection CurrentConnection { get; }
  }
}
