/*
 * Links one object to the INode instances that show it. Up to two nodes are kept in a small array,
 * and the third node moves storage to an ArrayList. nodeCount is the live count in either mode,
 * and the indexer and RemoveNode read whichever store is active.
 */
using Devart.Shell.Common;
using System.Collections;

namespace Devart.Shell.Common.Hierarchy
{
  public class NodeSite
  {
    private object nodeObject;
    /// <summary>
    /// Starts with one slot and grows to two on the second AddNode. It is set to null once nodeList
    /// takes over.
    /// </summary>
    private INode[] nodes = new INode[1];
    private ArrayList nodeList;
    private int nodeCount;

    /// <summary>
    /// Initializes a new instance of the <see cref="NodeSite"/> class.
    /// </summary>
    /// <param name="nodeObject">The node object.</param>
    /// <param name="node">The node.</param>
    public NodeSite(object nodeObject, INode node)
    {
      this.nodeObject = nodeObject;
      this.nodes[0] = node;
      
      // A null node still occupies slot 0, but the count stays 0.
      if (node != null)
        nodeCount = 1;
    }

    public object NodeObject
    {
      get { return nodeObject; }
    }

    public INode this[int index]
    {
      get 
      {
        if (index >= nodeCount)
          throw new System.ArgumentOutOfRangeException("index");

        if (nodeList == null)
          return nodes[index];
        else
          return (INode)nodeList[index];
      }
    }

    public int NodeCount
    {
      get { return nodeCount; }
    }

    /// <summary>
    /// Trace: count 0 writes slot 0. Count 1 grows the array to two slots and writes slot 1. Count
    /// 2 copies both array entries into a new ArrayList and appends the node. After that, storage
    /// stays in list mode.
    /// </summary>
    public void AddNode(INode node)
    {
      if (nodeList == null)
      {
        if (nodeCount < 2)
        {
          if (nodeCount == nodes.Length)
          {
            INode tmpNode = nodes[0];
            nodes = new INode[2];
            nodes[0] = tmpNode;
          }
          
          nodes[nodeCount] = node;
        }
        else
        {
          nodeList = new ArrayList(nodes);
          nodes = null;
          nodeList.Add(node);
        }
      }
      else
        nodeList.Add(node);

      nodeCount++;
    }

    /// <summary>
    /// A node that is not present is ignored. In array mode with two nodes, removing slot 0 shifts
    /// slot 1 down so the indexer still reads from 0.
    /// </summary>
    public void RemoveNode(INode node)
    {
      if (nodeList == null)
      {
        if (nodeCount == 1)
        {
          if (nodes[0] == node)
          {
            nodes[0] = null;
            nodeCount--;
          }
        }
        else if (nodeCount == 2)
        {
          if (nodes[0] == node)
          {
            nodes[0] = nodes[1];
            nodes[1] = null;
            nodeCount--;
          }
          else if (nodes[1] == node)
          {
            nodes[1] = null;
            nodeCount--;
          }
        }
      }
      else
      {
        int nodeIndex = nodeList.IndexOf(node);
        if (nodeIndex >= 0)
        {
          nodeList.RemoveAt(nodeIndex);
          nodeCount--;
        }
      }
    }
  }
}
