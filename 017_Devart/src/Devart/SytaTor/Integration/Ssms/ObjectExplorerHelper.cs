/*
 * Wraps the SSMS Object Explorer service so the rest of the program can work with selected or
 * found nodes as IDbExplorerNode values, classify WinForms tree nodes by their URN path, and
 * derive a data connection from the current selection. The service is resolved once in the
 * constructor, and the lookup methods return null when it is absent. Tree nodes are linked to
 * their node information, and the explorer TreeView is obtained, by reading members through
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Integration;
using Devart.SytaTor.Integration.Interfaces;
using Devart.Shell;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;

namespace Devart.SytaTor.Integration.Ssms
{
  internal class ObjectExplorerHelper : IObjectExplorerHelper, IExplorerService
  {
    private IObjectExplorerService objectExplorerService;

    public event DataObjectCreatedEventHandler DataObjectCreated;

    public event ConnectionEventHandler CurrentConnectionChanged;

    /// <summary>
    /// Resolved once per instance; it may be null, which GetSelectedNode and FindNode check before
    /// use.
    /// </summary>
    public ObjectExplorerHelper() => objectExplorerService = ServiceManager.GetService<IPackageIntegration>().GetService<IObjectExplorerService>();

    public IDbExplorerNode GetSelectedNode()
    {
      if (objectExplorerService == null)
        return null;
      DbExplorerNode dbExplorerNode = null;
      objectExplorerService.GetSelectedNodes(out int count, out INodeInformation[] nodes);
      // Only the first selected node is used: with several selected the rest are ignored, and with
      // none the method returns null.
      if (count >= 1)
        dbExplorerNode = DbExplorerNodeProvider.GetDbExplorerNode(nodes[0]);
      return dbExplorerNode;
    }

    public IDbExplorerNode FindNode(string urnPath)
    {
      if (objectExplorerService == null)
        return null;
      INodeInformation nodeInformation = objectExplorerService.FindNode(urnPath);
      return nodeInformation == null ? (IDbExplorerNode) null : DbExplorerNodeProvider.GetDbExplorerNode(nodeInformation);
    }

    public IDbExplorerNode DbExplorerNodeFromTreeNode(TreeNode treeNode)
    {
      INodeInformation nodeInformation = GetNodeInformation(treeNode);
      return nodeInformation == null ? (IDbExplorerNode) null : DbExplorerNodeProvider.GetDbExplorerNode(nodeInformation);
    }

    public NodeType NodeTypeFromTreeNode(TreeNode treeNode)
    {
      INodeInformation nodeInformation = GetNodeInformation(treeNode);
      if (nodeInformation == null)
        return NodeType.UNKNOWN;
      // Lower-casing makes the match case-insensitive, and only whole type paths match, so
      // "Server/Database/Table" gives TABLE while any other path, deeper or not, gives UNKNOWN.
      string lower = nodeInformation.UrnPath.ToLower();
      if (lower == "server")
        return NodeType.SERVER;
      if (lower == "server/databasesfolder")
        return NodeType.DATABASES;
      if (lower == "server/systemdatabasesfolder")
        return NodeType.SYSTEM_DATABASES;
      if (lower == "server/database")
        return NodeType.DATABASE;
      if (lower == "server/database/usertablesfolder")
        return NodeType.TABLES;
      if (lower == "server/database/table")
        return NodeType.TABLE;
      if (lower == "server/database/table/column")
        return NodeType.COLUMN;
      if (lower == "server/database/viewsfolder")
        return NodeType.VIEWS;
      if (lower == "server/database/view")
        return NodeType.VIEW;
      if (lower == "server/database/usrdbfunctionsfolder")
        return NodeType.UDFS;
      if (lower == "server/database/userdefinedfunction")
        return NodeType.UDF;
      if (lower == "server/database/storedproceduresfolder")
        return NodeType.PROCEDURES;
      if (lower == "server/database/storedprocedure")
        return NodeType.PROCEDURE;
      if (lower == "server/database/user")
        return NodeType.USER;
      return lower == "server/database/role" ? NodeType.ROLE : NodeType.UNKNOWN;
    }

    public IDataConnection CurrentConnection
    {
      get
      {
        // Recomputed from the live selection on every read, so it follows whatever node is
        // selected at that moment.
        IDbExplorerNode selectedNode = GetSelectedNode();
        return selectedNode == null ? null : GetConnection(selectedNode);
      }
      set => throw new NotImplementedException();
    }

    /// <summary>
    /// The service's Tree member is read by reflection and cast, so a value that is not a TreeView
    /// throws here rather than returning null.
    /// </summary>
    public TreeView GetObjectExplorerTree() => (TreeView) Devart.SytaTor.ReflectionUtils.Get<object>(objectExplorerService, "Tree");

    public IHierarchyWindow HierarchyWindow => throw new NotImplementedException();

    public IWindow Window => null;

    public void RefreshNodes(IDataConnectionSupport connection, IEnumerable<string> names) => throw new NotImplementedException();

    /// <summary>
    /// A connection already registered for the node's connection string under the SQL provider id
    /// is preferred; if the connection service is missing or finds nothing, the node is wrapped in
    /// a new ExplorerNodeConnection.
    /// </summary>
    private IDataConnection GetConnection(IDbExplorerNode node) => ServiceManager.TryGetService<IDataConnectionService>()?.FindConnection(Constants.SqlProviderId, node.ConnectionString, string.Empty) ?? new ExplorerNodeConnection(node);

    private void OnDataObjectCreated(IHierarchy hierarchy, INode node, System.Windows.Forms.IDataObject dataObject)
    {
      // The handler is copied to a local so an unsubscribe after the null check cannot leave a
      // null delegate to invoke.
      DataObjectCreatedEventHandler objectCreated = DataObjectCreated;
      if (objectCreated == null)
        return;
      objectCreated(hierarchy, new DataObjectCreatedArgs(node, dataObject));
    }

    private void OnCurrentConnectionChanged(IDataConnection connection)
    {
      ConnectionEventHandler connectionChanged = CurrentConnectionChanged;
      if (connectionChanged == null)
        return;
      connectionChanged(this, connection);
    }

    private INodeInformation GetNodeInformation(TreeNode treeNode)
    {
      try
      {
        // ContainedItem is read by reflection; a tree node without it raises
        // MissingMemberException, and a null item yields null through the conditional access, so
        // both map to UNKNOWN or a null node for callers.
        return Devart.Shell.Common.Utils.Accessor.Get<INavigableItem>(treeNode, "ContainedItem")?.Context;
      }
      catch (System.MissingMemberException)
      {
        return null;
      }
    }
  }
}
