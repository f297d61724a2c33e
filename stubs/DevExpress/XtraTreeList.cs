// Stand-in for DevExpress WinForms (not served): DevExpress.XtraTreeList (a tree list on a WinForms TreeView),
// its nodes, columns, handler states and view info, written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Handler;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList
{
  public enum NodeChangeTypeEnum { Add, Remove, Expanded, Tag, CheckedState, ImageIndex, StateImageIndex, HasChildren, Value, User1, User2, User3 }
  public enum TreeListState { Regular, NodePressed, Editing, ColumnDragging, ColumnSizing, IncrementalSearch, Design }
  public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowOnlyInEditor }
  public enum LineStyle { None, Percent50, Solid, Dark, Light, Large }
  public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }

  public delegate void NodeEventHandler(object sender, NodeEventArgs e);

  public class NodeEventArgs : EventArgs
  {
    public NodeEventArgs(TreeListNode node) { Node = node; }
    public TreeListNode Node { get; }
  }

  public class CreateCustomNodeEventArgs : EventArgs
  {
    public CreateCustomNodeEventArgs(int nodeID, TreeListNodes owner, object tag) { NodeID = nodeID; Owner = owner; Tag = tag; }
    public int NodeID { get; }
    public TreeListNodes Owner { get; }
    public object Tag { get; }
    public TreeListNode Node { get; set; }
  }

  public delegate void CreateCustomNodeEventHandler(object sender, CreateCustomNodeEventArgs e);

  public class GetStateImageEventArgs : NodeEventArgs
  {
    public GetStateImageEventArgs(TreeListNode node) : base(node) { NodeImageIndex = node.StateImageIndex; }
    public int NodeImageIndex { get; set; }
  }

  public delegate void GetStateImageEventHandler(object sender, GetStateImageEventArgs e);

  public class BeforeExpandEventArgs : NodeEventArgs
  {
    public BeforeExpandEventArgs(TreeListNode node) : base(node) { }
    public bool CanExpand { get; set; } = true;
  }

  public delegate void BeforeExpandEventHandler(object sender, BeforeExpandEventArgs e);

  public class FocusedNodeChangedEventArgs : NodeEventArgs
  {
    public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) : base(node) { OldNode = oldNode; }
    public TreeListNode OldNode { get; }
  }

  public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

  public class CellValueChangedEventArgs : NodeEventArgs
  {
    public CellValueChangedEventArgs(TreeListColumn column, TreeListNode node, object value) : base(node) { Column = column; Value = value; }
    public TreeListColumn Column { get; }
    public object Value { get; }
  }

  public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

  public class CustomDrawNodeCellEventArgs : NodeEventArgs
  {
    public CustomDrawNodeCellEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListColumn column, TreeListNode node, BaseEditViewInfo editViewInfo)
      : base(node) { Cache = cache; Bounds = bounds; Appearance = appearance; Column = column; EditViewInfo = editViewInfo; CellText = editViewInfo?.DisplayText; }
    public GraphicsCache Cache { get; }
    public Graphics Graphics => Cache?.Graphics;
    public Rectangle Bounds { get; }
    public AppearanceObject Appearance { get; }
    public TreeListColumn Column { get; }
    public BaseEditViewInfo EditViewInfo { get; }
    public string CellText { get; set; }
    public bool Handled { get; set; }
  }

  public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);

  public class TreeListOptionsView
  {
    public bool ShowColumns { get; set; } = true;
    public bool ShowFocusedFrame { get; set; } = true;
    public bool ShowHorzLines { get; set; } = true;
    public bool ShowVertLines { get; set; } = true;
    public bool ShowIndicator { get; set; } = true;
    public DrawFocusRectStyle FocusRectStyle { get; set; } = DrawFocusRectStyle.CellFocus;
  }

  public class TreeListOptionsBehavior
  {
    public bool Editable { get; set; } = true;
    public bool AutoSelectAllInEditor { get; set; } = true;
  }

  public class TreeListOptionsSelection
  {
    public bool MultiSelect { get; set; }
    public bool InvertSelection { get; set; }
    public bool UseIndicatorForSelection { get; set; }
    public bool EnableAppearanceFocusedCell { get; set; } = true;
  }

  /// <summary>
  /// A tree of nodes with column values, shown as a WinForms TreeView: each node is a TreeNode whose text is the
  /// node's value in the first visible column.
  /// </summary>
  public class TreeList : TreeView, ISupportInitialize
  {
    private readonly TreeListNodes nodes;
    private TreeListNode focusedNode;
    private TreeListHandler handler;
    private int nextId;
    private int unboundLoad;

    public TreeList()
    {
      nodes = new TreeListNodes(this, null);
      Columns = new TreeListColumnCollection(this);
      HideSelection = false;
    }

    public event CreateCustomNodeEventHandler CreateCustomNode;
    public event GetStateImageEventHandler GetStateImage;
    public event BeforeExpandEventHandler BeforeExpand;
    public event FocusedNodeChangedEventHandler FocusedNodeChanged;
    public event NodeEventHandler AfterFocusNode;
    public event CellValueChangedEventHandler CellValueChanged;
    /// <summary>
    /// The TreeView paints the nodes itself, so this event is raised only when a subclass calls
    /// RaiseCustomDrawNodeCell. DevExpress raises it for each cell it paints.
    /// </summary>
    public event CustomDrawNodeCellEventHandler CustomDrawNodeCell;

    public new TreeListNodes Nodes => nodes;
    public TreeListColumnCollection Columns { get; }
    public List<TreeListColumn> VisibleColumns => Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
    /// <summary>
    /// These view, behavior and selection options are only stored in this stub: no column headers,
    /// grid lines, indicator or focus frame are drawn, and nodes are not edited in place.
    /// DevExpress applies each of them.
    /// </summary>
    public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
    public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
    public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
    public ShowButtonModeEnum ShowButtonMode { get; set; }
    /// <summary>
    /// Only on or off is kept here, so any style but None reads back as Percent50. DevExpress keeps
    /// the style that was set.
    /// </summary>
    public LineStyle TreeLineStyle { get => ShowLines ? LineStyle.Percent50 : LineStyle.None; set => ShowLines = value != LineStyle.None; }
    /// <summary>
    /// The state images also become the TreeView's ImageList, so they are drawn as the node image.
    /// DevExpress draws state images in a slot of their own, apart from the select images.
    /// </summary>
    public object StateImageList { get => StateImageList2; set { StateImageList2 = value; if (value is ImageList il) base.ImageList = il; } }
    private object StateImageList2;
    /// <summary>
    /// No editor is ever opened here, so ActiveEditor stays null. In DevExpress it is the in-place
    /// editor while a cell is edited.
    /// </summary>
    public BaseEdit ActiveEditor { get; private set; }
    public TreeListViewInfo ViewInfo => new TreeListViewInfo(this);
    /// <summary>
    /// Selection holds at most the focused node even with MultiSelect set, and a node's Selected
    /// follows its focus. DevExpress keeps a list of all selected nodes.
    /// </summary>
    public List<TreeListNode> Selection => focusedNode == null ? new List<TreeListNode>() : new List<TreeListNode> { focusedNode };
    public TreeListHandler Handler => handler ?? (handler = CreateHandler());

    protected virtual TreeListHandler CreateHandler() => new TreeListHandler(this);

    public TreeListNode FocusedNode
    {
      get => focusedNode;
      set
      {
        if (focusedNode == value) return;
        TreeListNode old = focusedNode;
        focusedNode = value;
        if (value?.ViewNode != null && SelectedNode != value.ViewNode) SelectedNode = value.ViewNode;
        FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, value));
        AfterFocusNode?.Invoke(this, new NodeEventArgs(value));
      }
    }

    protected RowInfo FocusedRow => focusedNode == null ? null : new RowInfo(focusedNode, focusedNode.ViewNode?.Bounds ?? Rectangle.Empty);

    /// <summary>The focused node's index among the rows shown (expanded nodes), -1 when none.</summary>
    protected int FocusedRowIndex
    {
      get => GetVisibleIndexByNode(focusedNode);
      set => FocusedNode = GetNodeByVisibleIndex(value);
    }

    protected int RowCount => VisibleNodes().Count();

    private IEnumerable<TreeListNode> VisibleNodes()
    {
      IEnumerable<TreeListNode> Walk(TreeListNodes list)
      {
        foreach (TreeListNode n in list)
        {
          yield return n;
          if (n.Expanded) foreach (TreeListNode c in Walk(n.Nodes)) yield return c;
        }
      }
      return Walk(nodes);
    }

    public TreeListNode GetNodeByVisibleIndex(int index) => index < 0 ? null : VisibleNodes().Skip(index).FirstOrDefault();

    public int GetVisibleIndexByNode(TreeListNode node)
    {
      int i = 0;
      foreach (TreeListNode n in VisibleNodes()) { if (n == node) return i; i++; }
      return -1;
    }

    public void BeginUnboundLoad() { unboundLoad++; BeginUpdate(); }
    public void EndUnboundLoad() { if (unboundLoad > 0) unboundLoad--; EndUpdate(); }
    public void BeginInit() { }
    public void EndInit() { }

    /// <summary>Adds a node with the column values (an object[] or a single value) under the parent.</summary>
    public TreeListNode AppendNode(object nodeData, TreeListNode parentNode) => AppendNode(nodeData, parentNode, null);

    public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, object tag)
    {
      TreeListNodes owner = parentNode?.Nodes ?? nodes;
      TreeListNode node = CreateNode(nextId++, owner, tag);
      if (node.Tag == null) node.Tag = tag;
      object[] values = nodeData as object[] ?? new[] { nodeData };
      for (int i = 0; i < values.Length; i++) node.SetValueCore(i, values[i]);
      owner.AddNode(node);
      return node;
    }

    public TreeListNode AppendNode(object nodeData, int parentNodeId, object tag) => AppendNode(nodeData, FindNodeByID(parentNodeId), tag);
    public void SetFocusedNode(TreeListNode node) => FocusedNode = node;

    public TreeListNode FindNodeByID(int id)
    {
      IEnumerable<TreeListNode> All(TreeListNodes list) => list.Cast<TreeListNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
      return All(nodes).FirstOrDefault(n => n.Id == id);
    }

    public void DeleteNode(TreeListNode node) => node?.Owner.Remove(node);

    protected virtual TreeListNode CreateNode(int nodeID, TreeListNodes owner, object tag)
    {
      CreateCustomNodeEventArgs args = new CreateCustomNodeEventArgs(nodeID, owner, tag);
      RaiseCreateCustomNode(args);
      return args.Node ?? new TreeListNode(nodeID, owner) { Tag = tag };
    }

    protected void RaiseCreateCustomNode(CreateCustomNodeEventArgs e) => CreateCustomNode?.Invoke(this, e);

    /// <summary>Keeps the shown TreeNode in step with a node change.</summary>
    protected internal virtual void InternalNodeChanged(TreeListNode node, NodeChangeTypeEnum changeType)
    {
      switch (changeType)
      {
        case NodeChangeTypeEnum.Add:
          TreeNodeCollection target = node.ParentNode?.ViewNode?.Nodes ?? base.Nodes;
          node.ViewNode = new TreeNode { Tag = node };
          UpdateViewNode(node);
          target.Add(node.ViewNode);
          break;
        case NodeChangeTypeEnum.Remove:
          if (focusedNode == node) FocusedNode = null;
          node.ViewNode?.Remove();
          break;
        case NodeChangeTypeEnum.Expanded:
          if (node.ViewNode != null && node.ViewNode.IsExpanded != node.Expanded)
          {
            if (node.Expanded) node.ViewNode.Expand(); else node.ViewNode.Collapse();
          }
          UpdateViewNode(node);
          break;
        default:
          UpdateViewNode(node);
          break;
      }
    }

    private void UpdateViewNode(TreeListNode node)
    {
      if (node.ViewNode == null) return;
      TreeListColumn first = VisibleColumns.FirstOrDefault();
      object value = first != null ? node.GetValue(first) : node.GetValueCore(0);
      node.ViewNode.Text = node.GetDisplayText(first != null ? first : 0);
      node.ViewNode.Checked = node.CheckState == CheckState.Checked;
      GetStateImageEventArgs args = new GetStateImageEventArgs(node);
      GetStateImage?.Invoke(this, args);
      node.ViewNode.ImageIndex = node.ViewNode.SelectedImageIndex = args.NodeImageIndex;
    }

    protected virtual void RaiseCustomDrawNodeCell(CustomDrawNodeCellEventArgs e) => CustomDrawNodeCell?.Invoke(this, e);
    protected virtual void RaiseCellValueChanged(CellValueChangedEventArgs e) => CellValueChanged?.Invoke(this, e);

    internal void OnNodeValueChanged(TreeListNode node, TreeListColumn column, object value)
    {
      InternalNodeChanged(node, NodeChangeTypeEnum.Value);
      if (column != null) RaiseCellValueChanged(new CellValueChangedEventArgs(column, node, value));
    }

    /// <summary>
    /// PostEditor does nothing in this stub. In DevExpress it saves the active editor's value to
    /// its cell.
    /// </summary>
    public void PostEditor() { }
    public void CloseEditor() => ActiveEditor = null;

    public void ExpandToRoot(TreeListNode node)
    {
      for (TreeListNode n = node?.ParentNode; n != null; n = n.ParentNode) n.Expanded = true;
    }

    protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
    {
      base.OnBeforeExpand(e);
      if (e.Node.Tag is TreeListNode node)
      {
        BeforeExpandEventArgs args = new BeforeExpandEventArgs(node);
        BeforeExpand?.Invoke(this, args);
        e.Cancel = !args.CanExpand;
      }
    }

    protected override void OnAfterExpand(TreeViewEventArgs e)
    {
      base.OnAfterExpand(e);
      if (e.Node.Tag is TreeListNode node) node.Expanded = true;
    }

    protected override void OnAfterCollapse(TreeViewEventArgs e)
    {
      base.OnAfterCollapse(e);
      if (e.Node.Tag is TreeListNode node) node.Expanded = false;
    }

    protected override void OnAfterSelect(TreeViewEventArgs e)
    {
      base.OnAfterSelect(e);
      FocusedNode = e.Node?.Tag as TreeListNode;
    }

    protected override void OnAfterCheck(TreeViewEventArgs e)
    {
      base.OnAfterCheck(e);
      if (e.Node.Tag is TreeListNode node) node.CheckState = e.Node.Checked ? CheckState.Checked : CheckState.Unchecked;
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      Handler.OnKeyDown(e);
      if (!e.Handled) base.OnKeyDown(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      Handler.OnMouseDown(e);
      base.OnMouseDown(e);
    }
  }
}

namespace DevExpress.XtraTreeList.Nodes
{
  /// <summary>A node: column values, children, expand and check state.</summary>
  public class TreeListNode
  {
    private readonly Dictionary<int, object> values = new Dictionary<int, object>();
    private bool expanded;
    private CheckState checkState;
    private object tag;

    public TreeListNode(int id, TreeListNodes owner)
    {
      Id = id;
      Owner = owner;
      Nodes = new TreeListNodes(owner?.TreeList, this);
    }

    public int Id { get; }
    public TreeListNodes Owner { get; }
    public TreeListNodes Nodes { get; }
    public TreeList TreeList => Owner?.TreeList;
    public TreeListNode ParentNode => Owner?.ParentNode;
    public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;
    /// <summary>
    /// Setting HasChildren is ignored here: it is true only when child nodes exist. So no expand
    /// button appears for children that BeforeExpand is to load later, which DevExpress shows when
    /// HasChildren is set.
    /// </summary>
    public bool HasChildren { get => Nodes.Count > 0; set { } }
    public int StateImageIndex { get; set; } = -1;
    public int ImageIndex { get; set; } = -1;
    public bool Focused => TreeList?.FocusedNode == this;
    public bool Selected { get => Focused; set { if (value && TreeList != null) TreeList.FocusedNode = this; } }
    /// <summary>
    /// Visible is only stored: the node's TreeNode stays shown, and the walk over visible rows
    /// still counts it. DevExpress hides the node. Only TreeListFilterHelper reads the flag here.
    /// </summary>
    public bool Visible { get; set; } = true;
    public int Index => Owner?.IndexOf(this) ?? -1;
    internal TreeNode ViewNode { get; set; }

    public object Tag { get => tag; set { tag = value; Changed(NodeChangeTypeEnum.Tag); } }

    public bool Expanded
    {
      get => expanded;
      set { if (expanded == value) return; expanded = value; Changed(NodeChangeTypeEnum.Expanded); }
    }

    public CheckState CheckState
    {
      get => checkState;
      set { if (checkState == value) return; checkState = value; Changed(NodeChangeTypeEnum.CheckedState); }
    }

    public bool Checked { get => CheckState == CheckState.Checked; set => CheckState = value ? CheckState.Checked : CheckState.Unchecked; }

    public object this[object columnId] { get => GetValue(columnId); set => SetValue(columnId, value); }

    private int ColumnIndex(object columnId) =>
      columnId is TreeListColumn c ? c.AbsoluteIndex : columnId is int i ? i : TreeList?.Columns.ColumnByFieldName(columnId?.ToString())?.AbsoluteIndex ?? -1;

    public object GetValue(object columnId) => GetValueCore(ColumnIndex(columnId));

    public void SetValue(object columnId, object value)
    {
      int index = ColumnIndex(columnId);
      SetValueCore(index, value);
      TreeList?.OnNodeValueChanged(this, columnId as TreeListColumn ?? (index >= 0 && TreeList != null && index < TreeList.Columns.Count ? TreeList.Columns[index] : null), value);
    }

    public virtual string GetDisplayText(object columnId) => GetValue(columnId)?.ToString() ?? string.Empty;

    internal object GetValueCore(int index) => values.TryGetValue(index, out object v) ? v : null;
    internal void SetValueCore(int index, object value) => values[index] = value;

    public void ExpandAll() { Expanded = true; foreach (TreeListNode n in Nodes) n.ExpandAll(); }
    public void CollapseAll() { Expanded = false; foreach (TreeListNode n in Nodes) n.CollapseAll(); }

    protected void Changed(NodeChangeTypeEnum changeType) => TreeList?.InternalNodeChanged(this, changeType);
  }

  /// <summary>The children of a node (or the roots of a tree list).</summary>
  public class TreeListNodes : IEnumerable
  {
    private readonly List<TreeListNode> list = new List<TreeListNode>();

    public TreeListNodes(TreeList treeList, TreeListNode parentNode) { TreeList = treeList; ParentNode = parentNode; }

    public TreeList TreeList { get; }
    public TreeListNode ParentNode { get; }
    public int Count => list.Count;
    public TreeListNode this[int index] => list[index];

    public TreeListNode Add(object nodeData) => TreeList?.AppendNode(nodeData, ParentNode);

    internal void AddNode(TreeListNode node)
    {
      list.Add(node);
      TreeList?.InternalNodeChanged(node, NodeChangeTypeEnum.Add);
    }

    public void Remove(TreeListNode node)
    {
      if (!list.Remove(node)) return;
      TreeList?.InternalNodeChanged(node, NodeChangeTypeEnum.Remove);
    }

    public void Clear() { foreach (TreeListNode n in list.ToList()) Remove(n); }
    public int IndexOf(TreeListNode node) => list.IndexOf(node);
    public IEnumerator GetEnumerator() => list.ToList().GetEnumerator();
  }
}

namespace DevExpress.XtraTreeList.Columns
{
  public class TreeListColumn
  {
    private bool visible = true;
    public TreeList TreeList { get; internal set; }
    public string Name { get; set; }
    public string FieldName { get; set; }
    public string Caption { get; set; }
    public int Width { get; set; } = 75;
    public int AbsoluteIndex => TreeList?.Columns.IndexOf(this) ?? -1;
    public int VisibleIndex { get; set; }
    public bool Visible { get => visible; set => visible = value; }
    public RepositoryItem ColumnEdit { get; set; }
  }

  public class TreeListOptionsColumn
  {
    public bool ReadOnly { get; set; }
  }

  public class TreeListColumnCollection : CollectionBase, IEnumerable<TreeListColumn>
  {
    private readonly TreeList treeList;
    public TreeListColumnCollection(TreeList treeList) { this.treeList = treeList; }
    public TreeListColumn this[int index] => (TreeListColumn)List[index];
    public TreeListColumn Add() { TreeListColumn c = new TreeListColumn(); Add(c); return c; }
    public int Add(TreeListColumn column) { column.TreeList = treeList; if (column.VisibleIndex == 0) column.VisibleIndex = Count; return List.Add(column); }
    public void AddRange(TreeListColumn[] columns) { foreach (TreeListColumn c in columns) Add(c); }
    public int IndexOf(TreeListColumn column) => List.IndexOf(column);
    public TreeListColumn ColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);
    public new IEnumerator<TreeListColumn> GetEnumerator() { foreach (object o in List) yield return (TreeListColumn)o; }
  }
}

namespace DevExpress.XtraTreeList.ViewInfo
{
  public class RowInfo
  {
    public RowInfo(TreeListNode node, Rectangle bounds) { Node = node; Bounds = bounds; }
    public TreeListNode Node { get; }
    public Rectangle Bounds { get; }
  }

  public class CellInfo
  {
    public CellInfo(TreeListColumn column, RowInfo row, BaseEditViewInfo editorViewInfo) { Column = column; Row = row; EditorViewInfo = editorViewInfo; }
    public TreeListColumn Column { get; }
    public RowInfo Row { get; }
    public BaseEditViewInfo EditorViewInfo { get; }
    /// <summary>
    /// A cell's bounds are the whole row's node bounds here, not the column's part of the row as in
    /// DevExpress.
    /// </summary>
    public Rectangle Bounds => Row.Bounds;
  }

  public class TreeListViewInfo
  {
    public TreeListViewInfo(TreeList treeList) { TreeList = treeList; }
    public TreeList TreeList { get; }
    public int VisibleRowCount => TreeList.VisibleCount;
  }

  /// <summary>What lies under a point of the tree list.</summary>
  public class TreeListHitTest
  {
    public Point MousePoint { get; set; }
    public RowInfo RowInfo { get; set; }
    public CellInfo CellInfo { get; set; }
  }
}

namespace DevExpress.XtraTreeList.Internal
{
  public static class TreeListFilterHelper
  {
    /// <summary>True when the node has a visible child (any child, with includeHidden).</summary>
    public static bool HasVisibleChildren(TreeListNode node, bool includeHidden) =>
      node != null && node.Nodes.Cast<TreeListNode>().Any(n => includeHidden || n.Visible);
  }
}

namespace DevExpress.XtraTreeList.Handler
{
  public class TreeListHandlerData
  {
    public TreeListHitTest DownHitTest { get; internal set; } = new TreeListHitTest();
  }

  /// <summary>Turns keyboard and mouse input into tree actions through a state per mode.</summary>
  public class TreeListHandler
  {
    private readonly Dictionary<TreeListState, TreeListControlState> states = new Dictionary<TreeListState, TreeListControlState>();

    public TreeListHandler(TreeList treeList) { TreeList = treeList; }

    public TreeList TreeList { get; }
    public TreeListHandlerData Data { get; } = new TreeListHandlerData();

    /// <summary>
    /// Each TreeListState other than NodePressed gets a RegularState here. DevExpress has a state
    /// of its own for modes such as editing and column sizing.
    /// </summary>
    protected virtual TreeListControlState CreateState(TreeListState state) =>
      state == TreeListState.NodePressed ? new NodePressedState(this) : new RegularState(this);

    private TreeListControlState GetState(TreeListState state)
    {
      if (!states.TryGetValue(state, out TreeListControlState s)) states[state] = s = CreateState(state);
      return s;
    }

    internal void OnKeyDown(KeyEventArgs e) => GetState(TreeListState.Regular).KeyDown(e);

    internal void OnMouseDown(MouseEventArgs e)
    {
      TreeNode viewNode = TreeList.GetNodeAt(e.Location);
      TreeListNode node = viewNode?.Tag as TreeListNode;
      RowInfo row = node == null ? null : new RowInfo(node, viewNode.Bounds);
      // The hit test always takes the first visible column, wherever the click falls. DevExpress
      // reports the column under the point.
      TreeListColumn column = TreeList.VisibleColumns.FirstOrDefault();
      BaseEditViewInfo editInfo = column?.ColumnEdit?.CreateViewInfo();
      if (editInfo != null && node != null) { editInfo.EditValue = node.GetValue(column); editInfo.Bounds = viewNode.Bounds; editInfo.CalcViewInfo(null); }
      Data.DownHitTest = new TreeListHitTest { MousePoint = e.Location, RowInfo = row, CellInfo = row == null ? null : new CellInfo(column, row, editInfo) };
      if (row != null) GetState(TreeListState.NodePressed).Init();
    }

    public abstract class TreeListControlState
    {
      protected TreeListControlState(TreeListHandler handler) { Handler = handler; }
      public TreeListHandler Handler { get; }
      public TreeList TreeList => Handler.TreeList;
      public TreeListHandlerData Data => Handler.Data;
      public virtual void Init() { }
      internal virtual void KeyDown(KeyEventArgs e) { }
      protected void ChangeSelection(RowInfo row) => TreeList.FocusedNode = row?.Node;
    }

    /// <summary>The normal state: arrow keys move the focused node.</summary>
    public class RegularState : TreeListControlState
    {
      public RegularState(TreeListHandler handler) : base(handler) { }

      private bool defaultNavigation;

      /// <summary>Keys the state navigates itself are not passed on to the TreeView.</summary>
      internal override void KeyDown(KeyEventArgs e)
      {
        defaultNavigation = false;
        NavigateControl(e);
        if (!defaultNavigation && IsNavigationKey(e.KeyCode)) { e.Handled = true; e.SuppressKeyPress = true; }
      }

      private static bool IsNavigationKey(Keys key) =>
        key == Keys.Left || key == Keys.Right || key == Keys.Up || key == Keys.Down || key == Keys.PageUp || key == Keys.PageDown || key == Keys.Home || key == Keys.End;

      /// <summary>Leaves the key to the TreeView's own navigation.</summary>
      protected virtual void NavigateControl(KeyEventArgs e) => defaultNavigation = true;
    }

    /// <summary>The state after a node is pressed: focuses it.</summary>
    public class NodePressedState : TreeListControlState
    {
      public NodePressedState(TreeListHandler handler) : base(handler) { }
      public override void Init() => ChangeSelection(Data.DownHitTest.RowInfo);
    }
  }
}
