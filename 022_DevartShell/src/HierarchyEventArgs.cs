using System;

namespace Devart.Shell
{
  /// <summary>
  /// A node was added to (or moved within) a hierarchy, below ParentNode after PreviousSiblingNode.
  /// </summary>
  public class NodeAddedEventArgs : NodeEventArgs
  {
    private readonly INode parentNode;
    private readonly INode previousSiblingNode;

    public NodeAddedEventArgs(IHierarchy hierarchy, INode parentNode, INode previousSiblingNode, INode newNode)
      : base(hierarchy, newNode)
    {
      this.parentNode = parentNode;
      this.previousSiblingNode = previousSiblingNode;
    }

    public INode ParentNode
    {
      get { return this.parentNode; }
    }

    /// <summary>
    /// Null when the node is the first child.
    /// </summary>
    public INode PreviousSiblingNode
    {
      get { return this.previousSiblingNode; }
    }

    public INode NewNode
    {
      get { return Node; }
    }
  }

  /// <summary>
  /// An asynchronous operation of a hierarchy failed; handlers choose what the hierarchy does next
  /// by setting ErrorAction. With no handler setting it the operation is aborted.
  /// </summary>
  public class HierarchyAsyncErrorEventArgs : AsyncExceptionEventArgs
  {
    private readonly bool canContinue;
    private readonly bool abortedByUser;
    private readonly INode node;
    private HierarchyErrorAction errorAction = HierarchyErrorAction.Abort;

    public HierarchyAsyncErrorEventArgs(IAsyncOperation asyncOperation, Exception exception, bool canContinue, bool abortedByUser, INode node)
      : base(asyncOperation, exception)
    {
      this.canContinue = canContinue;
      this.abortedByUser = abortedByUser;
      this.node = node;
    }

    /// <summary>
    /// Whether the operation can go on past the failed node.
    /// </summary>
    public bool CanContinue
    {
      get { return this.canContinue; }
    }

    public bool AbortedByUser
    {
      get { return this.abortedByUser; }
    }

    /// <summary>
    /// The node whose operation failed; may be null.
    /// </summary>
    public INode Node
    {
      get { return this.node; }
    }

    public HierarchyErrorAction ErrorAction
    {
      get { return this.errorAction; }
      set { this.errorAction = value; }
    }
  }
}
