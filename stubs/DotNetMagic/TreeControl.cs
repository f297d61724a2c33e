// Stand-in for Crownwood DotNetMagic (not served): TreeControl and its view controllers, written from
// the callers. The tree is a WinForms TreeView showing the Node objects; selection, focus, expand,
// check state and label editing are kept on the Node objects and raised as the vendor's events.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
  /// <summary>
  /// The vendor's TreeControl paints its own nodes through the node and collection controllers.
  /// This stub derives from the WinForms TreeView instead, which paints natively. Draw,
  /// DrawBackground, DrawCheck and DrawExpandCollapseBox are never called here, and most appearance
  /// properties below are only stored. LineVisibility and CheckStates are the exceptions, since
  /// they map onto ShowLines and CheckBoxes.
  /// </summary>
  public class TreeControl : TreeView
  {
    private readonly Hashtable selected = new Hashtable();
    private Node focusNode;
    private Node editNode;
    private CheckStates checkStates;
    private bool syncing;
    protected VScrollBar _vBar = new VScrollBar();
    private DefaultNodeVC nodeVC;

    public TreeControl()
    {
      Nodes = new NodeCollection(this);
      Corner = new Panel();
      HideSelection = false;
      ImageGapLeft = 1; ImageGapRight = 1; CheckGapLeft = 1; CheckGapRight = 1;
      CanUserExpandCollapse = true;
      MouseWheelUnits = 3;
      SelectedBackColor = SystemColors.Highlight;
      SelectedForeColor = SystemColors.HighlightText;
      SelectedNoFocusBackColor = SystemColors.Control;
      CreateChildControls();
    }

    // --- appearance (kept for the node controllers, the TreeView draws itself) ---
    public new TreeBorderStyle BorderStyle { get; set; }
    public Color BorderColor { get; set; }
    public Control Corner { get; private set; }
    public DrawStyle BoxDrawStyle { get; set; }
    public LineBoxVisibility LineVisibility
    {
      get { return ShowLines ? LineBoxVisibility.Everywhere : LineBoxVisibility.Nowhere; }
      set { ShowLines = value != LineBoxVisibility.Nowhere; ShowRootLines = ShowLines; }
    }
    public Color SelectedBackColor { get; set; }
    public Color SelectedForeColor { get; set; }
    public Color SelectedNoFocusBackColor { get; set; }
    public Color HotForeColor { get; set; }
    public bool UseHotFontStyle { get; set; }
    public FontStyle HotFontStyle { get; set; }
    public bool UseSelectedFontStyle { get; set; }
    public FontStyle SelectedFontStyle { get; set; }
    public int ImageGapLeft { get; set; }
    public int ImageGapRight { get; set; }
    public int CheckGapLeft { get; set; }
    public int CheckGapRight { get; set; }
    public bool ExtendToRight { get; set; }
    public bool AutoEdit { get; set; }
    public bool IgnoreEnsureDisplayedH { get; set; }
    public bool ExpandOnDragHover { get; set; }
    public int MouseWheelUnits { get; set; }
    public bool CanUserExpandCollapse { get; set; }
    public SelectMode SelectMode { get; set; }
    public ClickExpandAction DoubleClickExpand { get; set; }

    public CheckStates CheckStates
    {
      get { return checkStates; }
      set { checkStates = value; CheckBoxes = value != CheckStates.None; }
    }

    /// <summary>The area the nodes are drawn in, in client coordinates.</summary>
    public Rectangle DrawRectangle { get { return ClientRectangle; } }

    public Point HotPoint { get { return IsHandleCreated ? PointToClient(Control.MousePosition) : new Point(-1, -1); } }

    public Node HotNode
    {
      get { Point p = HotPoint; return ClientRectangle.Contains(p) ? FromView(GetNodeAt(p.X, p.Y)) : null; }
    }

    public Node DragOverNode { get; protected set; }

    public Node LabelEditNode { get { return editNode; } }

    // --- nodes ---
    public new NodeCollection Nodes { get; private set; }

    internal TreeNodeCollection BaseNodes { get { return base.Nodes; } }

    private static Node FromView(TreeNode tn) { return tn == null ? null : tn.Tag as Node; }

    public new Node GetNodeAt(Point pt) { return FromView(base.GetNodeAt(pt)); }

    public Node GetNodeAt(int y) { return FromView(base.GetNodeAt(Math.Max(Indent, 1), y)); }

    public Node GetFirstNode()
    {
      foreach (Node n in Nodes)
        if (n.Visible) return n;
      return null;
    }

    public Point NodePointToClient(Point pt) { return pt; }

    public Point ClientToNodeSpace(Point pt) { return pt; }

    public Rectangle GetNodesClientRectangle() { return ClientRectangle; }

    public void EnsureDisplayed(Node node)
    {
      if (node == null || node.TreeControl != this) return;
      for (Node p = node.Parent; p != null; p = p.Parent) p.Expand();
      node.treeNode.EnsureVisible();
    }

    public void SetTopNode(Node node) { SetTopNode(node, false, false); }

    public void SetTopNode(Node node, bool expand, bool select)
    {
      if (node == null) return;
      if (expand) node.Expand();
      EnsureDisplayed(node);
      if (node.treeNode.TreeView == this) TopNode = node.treeNode;
      if (select) SelectNode(node, false, false);
    }

    public void InvalidateNodeDrawing()
    {
      Invalidate();
    }

    // --- selection and focus ---
    public new Node SelectedNode
    {
      get
      {
        if (focusNode != null && selected.ContainsKey(focusNode)) return focusNode;
        foreach (Node n in selected.Keys) return n;
        return null;
      }
      set
      {
        if (value == null) ClearSelection();
        else SelectNode(value, false, false);
      }
    }

    public SelectedNodeCollection SelectedNodes { get { return new SelectedNodeCollection(selected); } }

    public Node FocusNode
    {
      get { return focusNode; }
      set { focusNode = value; if (value != null && value.TreeControl == this) SyncViewSelection(value); }
    }

    /// <summary>After nodes went away: moves the focus to the first node when the focused one left the tree; select also selects it.</summary>
    public void SetFocusedNode(bool select)
    {
      if (focusNode == null || focusNode.TreeControl != this)
        focusNode = GetFirstNode();
      if (select && focusNode != null) SelectNode(focusNode, false, false);
    }

    public bool SelectNode(Node node) { return SelectNode(node, false, false); }

    internal bool IsNodeSelected(Node node) { return selected.ContainsKey(node); }

    /// <summary>Selects a node; with keepOthers in multiple select mode the current selection stays.</summary>
    public bool SelectNode(Node node, bool keepOthers, bool toggle)
    {
      if (node == null) return false;
      if (toggle && selected.ContainsKey(node))
      {
        selected.Remove(node);
        OnAfterDeselect(node);
        OnAfterSelectionChanged();
        return true;
      }
      var args = new CancelNodeEventArgs(node);
      BeforeSelect?.Invoke(this, args);
      if (args.Cancel) return false;
      if (!(keepOthers && SelectMode == SelectMode.Multiple) && !toggle)
        DeselectOthers(node);
      else if (SelectMode == SelectMode.Single)
        DeselectOthers(node);
      selected[node] = node;
      focusNode = node;
      // The TreeView can mark only one node as selected. In multiple select mode this stub keeps
      // the others in the selected table, but only this node is highlighted on screen, unlike the
      // vendor's tree, which highlights every selected node.
      SyncViewSelection(node);
      OnAfterSelect(node);
      OnAfterSelectionChanged();
      return true;
    }

    private void DeselectOthers(Node keep)
    {
      foreach (Node n in new ArrayList(selected.Keys))
      {
        if (n == keep) continue;
        selected.Remove(n);
        OnAfterDeselect(n);
      }
    }

    public void ClearSelection()
    {
      if (selected.Count == 0) return;
      DeselectOthers(null);
      OnAfterSelectionChanged();
    }

    public void DeselectAll() { ClearSelection(); }

    private void SyncViewSelection(Node node)
    {
      if (node.treeNode.TreeView != this) return;
      syncing = true;
      try { base.SelectedNode = node.treeNode; }
      finally { syncing = false; }
    }

    public virtual void OnAfterSelect(Node node) { AfterSelect?.Invoke(this, new NodeEventArgs(node)); }

    public virtual void OnAfterDeselect(Node node) { AfterDeselect?.Invoke(this, new NodeEventArgs(node)); }

    public virtual void OnAfterSelectionChanged() { AfterSelectionChanged?.Invoke(this, EventArgs.Empty); }

    public virtual bool OnBeforeExpand(Node node)
    {
      var args = new CancelNodeEventArgs(node);
      BeforeExpand?.Invoke(this, args);
      return !args.Cancel;
    }

    internal void NodeRemoved(Node node)
    {
      if (selected.ContainsKey(node)) { selected.Remove(node); OnAfterDeselect(node); }
      if (focusNode == node) focusNode = null;
    }

    // --- label editing ---
    internal void BeginEditNode(Node node)
    {
      if (!LabelEdit || node.treeNode.TreeView != this) return;
      var args = new LabelEditEventArgs(node, node.Text);
      BeforeLabelEdit?.Invoke(this, args);
      if (args.Cancel) return;
      editNode = node;
      node.treeNode.BeginEdit();
    }

    public Node GetEditingNode() { return editNode; }

    public void FinishEditNode(bool cancel)
    {
      if (editNode != null) editNode.treeNode.EndEdit(cancel);
    }

    protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
    {
      Node node = FromView(e.Node);
      editNode = null;
      if (node != null && e.Label != null)
      {
        var args = new LabelEditEventArgs(node, e.Label);
        AfterLabelEdit?.Invoke(this, args);
        if (args.Cancel) e.CancelEdit = true;
        else node.Text = args.Label;
      }
      base.OnAfterLabelEdit(e);
    }

    // --- the view's own events handed to the nodes ---
    protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
    {
      base.OnBeforeSelect(e);
      Node node = FromView(e.Node);
      if (syncing || node == null) return;
      if (!SelectNode(node, (Control.ModifierKeys & Keys.Control) != 0, (Control.ModifierKeys & Keys.Control) != 0 && SelectMode == SelectMode.Multiple))
        e.Cancel = true;
    }

    protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
    {
      base.OnBeforeExpand(e);
      Node node = FromView(e.Node);
      if (syncing || node == null || node.IsExpanded) return;
      if (!OnBeforeExpand(node)) { e.Cancel = true; return; }
      node.SetExpandedFromView(true);
      AfterExpand?.Invoke(this, new NodeEventArgs(node));
    }

    protected override void OnAfterCollapse(TreeViewEventArgs e)
    {
      base.OnAfterCollapse(e);
      Node node = FromView(e.Node);
      if (node == null || !node.IsExpanded) return;
      node.SetExpandedFromView(false);
      AfterCollapse?.Invoke(this, new NodeEventArgs(node));
    }

    protected override void OnAfterCheck(TreeViewEventArgs e)
    {
      base.OnAfterCheck(e);
      Node node = FromView(e.Node);
      if (syncing || node == null) return;
      node.Checked = e.Node.Checked;
    }

    protected override void OnItemDrag(ItemDragEventArgs e)
    {
      base.OnItemDrag(e);
      Node node = FromView(e.Item as TreeNode);
      if (node == null) return;
      var args = new StartDragEventArgs(node, null);
      NodeDrag?.Invoke(this, args);
      if (!args.Cancel) StartDrag(args);
    }

    protected override void OnDragOver(DragEventArgs e)
    {
      DragOverNode = FromView(base.GetNodeAt(PointToClient(new Point(e.X, e.Y))));
      if (ExpandOnDragHover && DragOverNode != null) DragOverNode.Expand();
      base.OnDragOver(e);
    }

    protected override void OnDragLeave(EventArgs e)
    {
      DragOverNode = null;
      base.OnDragLeave(e);
    }

    /// <summary>Starts dragging a node; the tree itself drags the node object.</summary>
    protected virtual void StartDrag(StartDragEventArgs args)
    {
      DoDragDrop(args.Object ?? args.Node, DragDropEffects.All);
    }

    internal bool RaiseBeforeCheck(Node node)
    {
      var args = new CancelNodeEventArgs(node);
      BeforeCheck?.Invoke(this, args);
      return !args.Cancel;
    }

    internal void RaiseAfterCheck(Node node) { AfterCheck?.Invoke(this, new NodeEventArgs(node)); }

    internal bool RaiseBeforeExpand(Node node) { return OnBeforeExpand(node); }

    internal void RaiseAfterExpand(Node node) { AfterExpand?.Invoke(this, new NodeEventArgs(node)); }

    internal void RaiseAfterCollapse(Node node) { AfterCollapse?.Invoke(this, new NodeEventArgs(node)); }

    internal void SyncCheck(Node node)
    {
      if (!CheckBoxes || node.treeNode.TreeView != this) return;
      syncing = true;
      try { node.treeNode.Checked = node.CheckState == CheckState.Checked; }
      finally { syncing = false; }
    }

    // --- layout hooks of the vendor control ---
    protected virtual void CreateChildControls()
    {
      _vBar.Visible = false;
    }

    /// <summary>Measures the nodes of a collection with the node controller and lays them out from topLeft.</summary>
    protected virtual Rectangle CalculateNodeCollection(Graphics g, NodeCollection nc, Point topLeft)
    {
      Rectangle all = new Rectangle(topLeft, Size.Empty);
      int y = topLeft.Y;
      foreach (Node node in nc)
      {
        if (!node.Visible) continue;
        Size size = DefaultNodeController.MeasureSize(this, node, g);
        node.Cache.Bounds = new Rectangle(topLeft.X, y, size.Width, size.Height);
        all = Rectangle.Union(all, node.Cache.Bounds);
        y += size.Height;
      }
      return all;
    }

    protected internal virtual DefaultCollectionVC CreateCollectionVC() { return new DefaultCollectionVC(); }

    protected internal virtual DefaultNodeVC CreateDefaultNodeVC() { return new DefaultNodeVC(); }

    public DefaultNodeVC DefaultNodeController { get { return nodeVC ?? (nodeVC = CreateDefaultNodeVC()); } }

    /// <summary>
    /// This stub lays out only the visible top-level nodes, stacked from the top-left corner with
    /// no indent, scrolling or children. So Node.Bounds need not match where the TreeView actually
    /// draws a node, unlike the vendor's tree, whose bounds are where the node is drawn.
    /// </summary>
    protected override void OnLayout(LayoutEventArgs levent)
    {
      base.OnLayout(levent);
      if (!IsHandleCreated) return;
      using (Graphics g = CreateGraphics())
        CalculateNodeCollection(g, Nodes, Point.Empty);
    }

    public new event CancelNodeEventHandler BeforeSelect;
    public new event NodeEventHandler AfterSelect;
    public event NodeEventHandler AfterDeselect;
    public event EventHandler AfterSelectionChanged;
    public new event CancelNodeEventHandler BeforeExpand;
    public new event NodeEventHandler AfterExpand;
    public new event NodeEventHandler AfterCollapse;
    public new event CancelNodeEventHandler BeforeCheck;
    public new event NodeEventHandler AfterCheck;
    public new event LabelEditEventHandler BeforeLabelEdit;
    public new event LabelEditEventHandler AfterLabelEdit;
    public event StartDragEventHandler NodeDrag;
  }

  /// <summary>Draws and measures one node.</summary>
  public class DefaultNodeVC
  {
    protected static StringFormat _format = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center };

    public virtual Size MeasureSize(TreeControl tc, Node node, Graphics g)
    {
      Size text = Size.Ceiling(g.MeasureString(node.Text, node.NodeFont));
      Size image = GetImageSize(tc, node);
      Size check = GetCheckSize(tc, node);
      int width = text.Width + 4;
      if (image != Size.Empty) width += tc.ImageGapLeft + image.Width + tc.ImageGapRight;
      if (check != Size.Empty) width += tc.CheckGapLeft + check.Width + tc.CheckGapRight;
      node.Cache.Size = new Size(width, Math.Max(text.Height, Math.Max(image.Height, check.Height)));
      return node.Cache.Size;
    }

    public virtual void Draw(TreeControl tc, Node node, Graphics g, Rectangle clipRectangle, int leftOffset, int rightOffset)
    {
      Rectangle rect = node.Bounds;
      rect.X += leftOffset;
      rect.Width -= leftOffset + rightOffset;
      Size check = GetCheckSize(tc, node);
      if (check != Size.Empty)
      {
        DrawCheck(tc, node, g, GetCheckRectangle(tc, check, rect));
        int indent = tc.CheckGapLeft + check.Width + tc.CheckGapRight;
        rect.X += indent; rect.Width -= indent;
      }
      Size image = GetImageSize(tc, node);
      if (image != Size.Empty)
      {
        DrawImage(tc, node, g, rect.X + tc.ImageGapLeft, rect.Y + (rect.Height - image.Height) / 2, image.Width, image.Height);
        int indent = tc.ImageGapLeft + image.Width + tc.ImageGapRight;
        rect.X += indent; rect.Width -= indent;
      }
      Color fore = node.IsSelected ? tc.SelectedForeColor : (node.ForeColor.IsEmpty ? tc.ForeColor : node.ForeColor);
      using (Brush b = new SolidBrush(fore))
        g.DrawString(node.Text, node.NodeFont, b, rect, _format);
      if (tc.ContainsFocus && tc.FocusNode == node) DrawFocusIndication(tc, node, g, node.Bounds);
    }

    /// <summary>Fills the node's background from left to the right of rect, in the selection colour when selected.</summary>
    public virtual void DrawBackground(TreeControl tc, Node node, Graphics g, Rectangle rect, int left)
    {
      if (!node.IsSelected) return;
      Color back = tc.ContainsFocus ? tc.SelectedBackColor : tc.SelectedNoFocusBackColor;
      using (Brush b = new SolidBrush(back))
        g.FillRectangle(b, Rectangle.FromLTRB(left, rect.Top, rect.Right, rect.Bottom));
    }

    public virtual void DrawCheck(TreeControl tc, Node node, Graphics g, Rectangle rect)
    {
      ButtonState state = node.CheckState == CheckState.Checked ? ButtonState.Checked : ButtonState.Normal;
      ControlPaint.DrawCheckBox(g, rect, state);
    }

    public virtual void DrawFocusIndication(TreeControl tc, Node node, Graphics g, Rectangle rect)
    {
      ControlPaint.DrawFocusRectangle(g, rect);
    }

    protected virtual void DrawImage(TreeControl tc, Node node, Graphics g, int x, int y, int width, int height)
    {
      Image image = NodeImage(tc, node);
      if (image != null) g.DrawImage(image, new Rectangle(x, y, width, height));
    }

    private static Image NodeImage(TreeControl tc, Node node)
    {
      if (node.IsSelected && node.SelectedImage != null) return node.SelectedImage;
      if (node.Image != null) return node.Image;
      int index = node.IsSelected && node.SelectedImageIndex >= 0 ? node.SelectedImageIndex : node.ImageIndex;
      if (tc.ImageList != null && index >= 0 && index < tc.ImageList.Images.Count) return tc.ImageList.Images[index];
      return null;
    }

    protected virtual Size GetImageSize(TreeControl tc, Node node)
    {
      Image image = NodeImage(tc, node);
      if (image == null) return Size.Empty;
      return tc.ImageList != null && node.Image == null && node.SelectedImage == null ? tc.ImageList.ImageSize : image.Size;
    }

    protected virtual Size GetCheckSize(TreeControl tc, Node node)
    {
      CheckStates mode = node.CheckStates == NodeCheckStates.Inherit ? tc.CheckStates : (CheckStates)(int)node.CheckStates;
      return mode == CheckStates.None ? Size.Empty : new Size(13, 13);
    }

    protected virtual Rectangle GetCheckRectangle(TreeControl tc, Size size, Rectangle rect)
    {
      return new Rectangle(rect.X + tc.CheckGapLeft, rect.Y + (rect.Height - size.Height) / 2, size.Width, size.Height);
    }
  }

  /// <summary>Draws the parts of a node collection (the expand boxes).</summary>
  public class DefaultCollectionVC
  {
    public virtual void DrawExpandCollapseBox(TreeControl tc, Node n, Graphics g, int x, int y)
    {
      Rectangle box = new Rectangle(x - 4, y - 4, 8, 8);
      using (Pen pen = new Pen(tc.LineColor.IsEmpty ? SystemColors.GrayText : tc.LineColor))
      {
        g.DrawRectangle(pen, box);
        g.DrawLine(pen, x - 2, y, x + 2, y);
        if (!n.IsExpanded) g.DrawLine(pen, x, y - 2, x, y + 2);
      }
    }
  }
}
