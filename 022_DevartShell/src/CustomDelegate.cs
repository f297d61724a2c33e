/*
 * Defines two event-argument types: one pairs a hierarchy with one of its nodes, and the other
 * reports a node's new check state together with a list of checked nodes.
 */
using System;


namespace Devart.Shell
{
  public class NodeEventArgs : EventArgs
  {
    private IHierarchy hierarchy;
    private INode node;

    public NodeEventArgs(IHierarchy hierarchy, INode node)
    {
      this.hierarchy = hierarchy;
      this.node = node;
    }

    #region Properties
    public IHierarchy Hierarchy
    {
      get { return this.hierarchy; }
    }

    public INode Node
    {
      get { return this.node; }
    }
    #endregion
  }
  
  
  public class NodeStateChangeEventArgs : EventArgs
  {
    private INode node;
    private System.Windows.Forms.CheckState checkState;
    private System.Collections.Generic.IList<INode> checkedNodes;

    /// <summary>
    /// No argument is checked, so any of them may be null.
    /// </summary>
    public NodeStateChangeEventArgs(INode node, System.Windows.Forms.CheckState checkState, System.Collections.Generic.IList<INode> checkedNodes)
    {
      this.node = node;
      this.checkState = checkState;
      this.checkedNodes = checkedNodes;
    }

    #region Properties
    public INode Node
    {
      get { return this.node; }
    }

    public System.Windows.Forms.CheckState CheckState
    {
      get { return this.checkState; }
    }

    /// <summary>
    /// Returns the same list instance that was given to the constructor, so changes made through it
    /// are visible to whoever holds that list.
    /// </summary>
    public System.Collections.Generic.IList<INode> CheckedNode
    {
      get { return this.checkedNodes; }
    }
    #endregion
  }
}
