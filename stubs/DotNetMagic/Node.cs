// Stand-in for Crownwood DotNetMagic (not served): the tree node classes that the copy in
// 024_Devart/src/Crownwood lacks. Written from the callers; compiled into 024's assembly because the
// copied part and these classes use each other. Each Node is shown as a TreeNode of TreeControl.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Common
{
  /// <summary>A collection base that raises events around its changes.</summary>
  public class CollectionWithEvents : CollectionBase
  {
    public event CollectionClear Clearing;
    public event CollectionClear Cleared;
    public event CollectionChange Inserted;
    public event CollectionChange Removed;

    protected override void OnClear() { Clearing?.Invoke(); }
    protected override void OnClearComplete() { Cleared?.Invoke(); }
    protected override void OnInsertComplete(int index, object value) { Inserted?.Invoke(index, value); }
    protected override void OnRemoveComplete(int index, object value) { Removed?.Invoke(index, value); }
  }
}

namespace Crownwood.DotNetMagic.Controls
{
  /// <summary>Layout figures a tree keeps per node.</summary>
  public class NodeCache
  {
    public Rectangle Bounds;
    public Rectangle MaxBounds;
    public Size Size;
    public int[] ColumnsWidths;
  }

  /// <summary>A node of a TreeControl.</summary>
  public class Node : IDisposable
  {
    private string text = string.Empty;
    private CheckState checkState;
    private bool visible = true;
    private bool expanded;
    private Font nodeFont;
    private Image image, selectedImage;
    private int imageIndex = -1, selectedImageIndex = -1;
    internal readonly TreeNode treeNode;

    public Node() : this(string.Empty) { }

    public Node(string text)
    {
      treeNode = new TreeNode(text) { Tag = this };
      this.text = text ?? string.Empty;
      Nodes = new NodeCollection(this);
      Cache = new NodeCache();
      CheckStates = NodeCheckStates.Inherit;
      ForeColor = Color.Empty;
    }

    public string Text
    {
      get { return text; }
      set { text = value ?? string.Empty; treeNode.Text = text; }
    }

    public object Tag { get; set; }
    /// <summary>
    /// The text goes to TreeNode.ToolTipText, which the WinForms TreeView shows only when
    /// ShowNodeToolTips is set, and nothing in this stub sets it, so the tooltip stays hidden where
    /// the vendor's tree shows it.
    /// </summary>
    public string Tooltip { get { return treeNode.ToolTipText; } set { treeNode.ToolTipText = value; } }
    public NodeCollection Nodes { get; private set; }
    public NodeCache Cache { get; private set; }
    /// <summary>
    /// This stub fills Cache.Bounds only in TreeControl.OnLayout, and only for visible top-level
    /// nodes, so child nodes keep an empty rectangle; the vendor's tree gives every displayed node
    /// its drawn bounds.
    /// </summary>
    public Rectangle Bounds { get { return Cache.Bounds; } }
    /// <summary>
    /// Only DefaultNodeVC.GetCheckSize reads this. In this stub the TreeView shows check boxes on
    /// every node or on none, following TreeControl.CheckStates, so a node's own setting changes
    /// nothing on screen, unlike in the vendor's tree.
    /// </summary>
    public NodeCheckStates CheckStates { get; set; }
    public object VC { get; set; }
    public Color ForeColor { get { return treeNode.ForeColor; } set { treeNode.ForeColor = value; } }

    /// <summary>The collection holding this node, or null.</summary>
    public NodeCollection ParentNodes { get; internal set; }

    public Node Parent { get { return ParentNodes == null ? null : ParentNodes.ParentNode; } }

    public TreeControl TreeControl { get { return ParentNodes == null ? null : ParentNodes.TreeControl; } }

    public int Index { get { return ParentNodes == null ? -1 : ParentNodes.IndexOf(this); } }

    public Font NodeFont
    {
      get { return nodeFont ?? (TreeControl != null ? TreeControl.Font : Control.DefaultFont); }
      set { nodeFont = value; treeNode.NodeFont = value; }
    }

    public bool Visible
    {
      get { return visible; }
      set
      {
        if (visible == value) return;
        visible = value;
        if (ParentNodes != null) ParentNodes.SyncVisibility(this);
      }
    }

    public CheckState CheckState
    {
      get { return checkState; }
      set
      {
        if (checkState == value) return;
        var tc = TreeControl;
        if (tc != null && !tc.RaiseBeforeCheck(this)) return;
        checkState = value;
        tc?.SyncCheck(this);
        tc?.RaiseAfterCheck(this);
      }
    }

    public bool Checked
    {
      get { return checkState == CheckState.Checked; }
      set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
    }

    public bool IsExpanded { get { return expanded; } }

    public bool IsSelected { get { var tc = TreeControl; return tc != null && tc.IsNodeSelected(this); } }

    /// <summary>
    /// Image and SelectedImage are only stored in this stub. The TreeView shows just the ImageIndex
    /// and SelectedImageIndex pictures from the tree's ImageList, while the vendor's tree also
    /// draws these images.
    /// </summary>
    public Image Image { get { return image; } set { image = value; } }
    public Image SelectedImage { get { return selectedImage; } set { selectedImage = value; } }
    public int ImageIndex { get { return imageIndex; } set { imageIndex = value; treeNode.ImageIndex = value; } }
    public int SelectedImageIndex { get { return selectedImageIndex; } set { selectedImageIndex = value; treeNode.SelectedImageIndex = value; } }
    public void ResetImage() { image = null; ImageIndex = -1; }
    public void ResetSelectedImage() { selectedImage = null; SelectedImageIndex = -1; }

    public void Expand()
    {
      if (expanded) return;
      var tc = TreeControl;
      if (tc != null && !tc.RaiseBeforeExpand(this)) return;
      expanded = true;
      treeNode.Expand();
      tc?.RaiseAfterExpand(this);
    }

    public void Collapse()
    {
      if (!expanded) return;
      var tc = TreeControl;
      expanded = false;
      treeNode.Collapse(true);
      tc?.RaiseAfterCollapse(this);
    }

    public void Toggle()
    {
      if (expanded) Collapse(); else Expand();
    }

    public void Select()
    {
      TreeControl?.SelectNode(this, false, false);
    }

    public void BeginEdit()
    {
      TreeControl?.BeginEditNode(this);
    }

    public void Remove()
    {
      ParentNodes?.Remove(this);
    }

    /// <summary>The next sibling, or null.</summary>
    public Node NextNode
    {
      get
      {
        var c = ParentNodes;
        int i = Index;
        return c != null && i >= 0 && i + 1 < c.Count ? c[i + 1] : null;
      }
    }

    /// <summary>The next node shown when walking the visible tree downwards.</summary>
    public Node NextDisplayedNode
    {
      get
      {
        if (expanded)
          foreach (Node child in Nodes)
            if (child.Visible) return child;
        for (Node n = this; n != null; n = n.Parent)
        {
          var c = n.ParentNodes;
          if (c == null) return null;
          for (int i = n.Index + 1; i < c.Count; i++)
            if (c[i].Visible) return c[i];
        }
        return null;
      }
    }

    /// <summary>The node shown just above this one.</summary>
    public Node PreviousDisplayedNode
    {
      get
      {
        var c = ParentNodes;
        if (c == null) return null;
        for (int i = Index - 1; i >= 0; i--)
        {
          if (!c[i].Visible) continue;
          Node n = c[i];
          while (n.expanded && n.Nodes.VisibleCount > 0)
          {
            Node last = null;
            foreach (Node child in n.Nodes)
              if (child.Visible) last = child;
            n = last;
          }
          return n;
        }
        return Parent;
      }
    }

    internal void SetExpandedFromView(bool value) { expanded = value; }

    public void Dispose()
    {
      foreach (Node child in Nodes) child.Dispose();
    }

    public override string ToString() { return text; }
  }

  /// <summary>The child nodes of a node or of a tree.</summary>
  public class NodeCollection : Crownwood.DotNetMagic.Common.CollectionWithEvents
  {
    public NodeCollection() { }

    internal NodeCollection(Node parent) { ParentNode = parent; }

    internal NodeCollection(TreeControl tree) { ownerTree = tree; }

    private readonly TreeControl ownerTree;

    public Node ParentNode { get; private set; }

    public TreeControl TreeControl { get { return ownerTree ?? (ParentNode == null ? null : ParentNode.TreeControl); } }

    private TreeNodeCollection ViewNodes
    {
      get
      {
        if (ParentNode != null) return ParentNode.treeNode.Nodes;
        return ownerTree == null ? null : ownerTree.BaseNodes;
      }
    }

    public Node this[int index] { get { return (Node)List[index]; } }

    public int VisibleCount
    {
      get
      {
        int n = 0;
        foreach (Node node in List) if (node.Visible) n++;
        return n;
      }
    }

    /// <summary>Index of the last visible node, or -1.</summary>
    public int LastVisibleIndex
    {
      get
      {
        for (int i = List.Count - 1; i >= 0; i--)
          if (((Node)List[i]).Visible) return i;
        return -1;
      }
    }

    public Node Add(Node value) { List.Add(value); return value; }
    public void Insert(int index, Node value) { List.Insert(index, value); }
    public void Remove(Node value) { List.Remove(value); }
    public bool Contains(Node value) { return List.Contains(value); }
    public int IndexOf(Node value) { return List.IndexOf(value); }

    protected override void OnInsertComplete(int index, object value)
    {
      Node node = (Node)value;
      node.ParentNodes = this;
      SyncVisibility(node);
      base.OnInsertComplete(index, value);
    }

    protected override void OnRemoveComplete(int index, object value)
    {
      Node node = (Node)value;
      var tc = TreeControl;
      node.treeNode.Remove();
      node.ParentNodes = null;
      tc?.NodeRemoved(node);
      base.OnRemoveComplete(index, value);
    }

    protected override void OnClear()
    {
      var tc = TreeControl;
      foreach (Node node in List)
      {
        node.treeNode.Remove();
        node.ParentNodes = null;
        tc?.NodeRemoved(node);
      }
      base.OnClear();
    }

    /// <summary>Puts the node's TreeNode in the view at its place among the visible siblings, or takes it out.</summary>
    internal void SyncVisibility(Node node)
    {
      var view = ViewNodes;
      if (view == null) return;
      node.treeNode.Remove();
      if (!node.Visible || !List.Contains(node)) return;
      int pos = 0;
      foreach (Node n in List)
      {
        if (n == node) break;
        if (n.Visible) pos++;
      }
      view.Insert(pos, node.treeNode);
      if (node.IsExpanded) node.treeNode.Expand();
      TreeControl?.SyncCheck(node);
    }

    /// <summary>Re-adds the view nodes of this collection and below (after the collection got its tree).</summary>
    internal void SyncAll()
    {
      foreach (Node node in List)
      {
        SyncVisibility(node);
        node.Nodes.SyncAll();
      }
    }
  }

  public class NodeEventArgs : EventArgs
  {
    public NodeEventArgs(Node node) { Node = node; }
    public Node Node { get; private set; }
  }

  public class CancelNodeEventArgs : System.ComponentModel.CancelEventArgs
  {
    public CancelNodeEventArgs(Node node) { Node = node; }
    public Node Node { get; private set; }
  }

  public class StartDragEventArgs : System.ComponentModel.CancelEventArgs
  {
    public StartDragEventArgs(Node node, object obj) { Node = node; Object = obj; }
    public Node Node { get; private set; }
    public object Object { get; set; }
  }

  public class LabelEditEventArgs : System.ComponentModel.CancelEventArgs
  {
    public LabelEditEventArgs(Node node, string label) { Node = node; Label = label; }
    public Node Node { get; private set; }
    public string Label { get; set; }
  }

  public class LabelControlEventArgs : EventArgs
  {
    public LabelControlEventArgs(Node node, Control control) { Node = node; Control = control; }
    public Node Node { get; private set; }
    public Control Control { get; private set; }
  }
}
