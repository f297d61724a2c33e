// Stand-in for SSMS's object explorer types (its VSIntegration assembly), which no registry serves: the members that
// 017's object explorer classes call (its drag, menus and node marks). In the host, SSMS gives the service and its nodes.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;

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

    /// <summary>The tree node that shows the item, held weakly (a WeakReference).</summary>
    object Tag { get; }
  }

  /// <summary>A tree node of the object explorer that may be dragged.</summary>
  public interface INodeWithDrag
  {
    bool CanDrag { get; }
  }

  /// <summary>An entry of a node's context menu: its status asked before the menu shows, run when chosen.</summary>
  public abstract class ToolsMenuItemBase : ICloneable
  {
    public virtual void UpdateMenuCommandStatus(MenuCommand command)
    {
    }

    protected abstract void Invoke();

    public abstract object Clone();
  }

  /// <summary>A menu entry that gives its own WinForms items.</summary>
  public interface IWinformsMenuHandler
  {
    ToolStripItem[] GetMenuItems();
  }

  /// <summary>The context menu of a node (its service IMenuHandler), to which entries are added.</summary>
  public interface IMenuHandler
  {
    void AddChild(string key, ToolsMenuItemBase item);
  }

  /// <summary>One server's tree of the object explorer; EndAsynchronousUpdate is raised when its nodes have loaded.</summary>
  public interface IExplorerHierarchy
  {
    TreeNode Root { get; }

    event EventHandler EndAsynchronousUpdate;
  }

  /// <summary>A node's item as the explorer's navigation sees it: its URN.</summary>
  public interface INavigationContext
  {
    string Context { get; }
  }

  public class NodesChangedEventArgs : EventArgs
  {
    public NodesChangedEventArgs(IList<INavigationContext> changedNodes) => ChangedNodes = changedNodes;

    public IList<INavigationContext> ChangedNodes { get; }
  }

  /// <summary>An event of the explorer's navigation, listened to through its Event.</summary>
  public interface INavigationEvent<TArgs> where TArgs : EventArgs
  {
    event EventHandler<TArgs> Event;
  }

  /// <summary>The explorer's navigation (the context service's ObjectExplorerContext): its nodes refreshed.</summary>
  public interface INavigationContextProvider
  {
    INavigationEvent<NodesChangedEventArgs> ItemsRefreshed { get; }
  }
}
