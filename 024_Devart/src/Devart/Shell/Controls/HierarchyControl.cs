/*
 * Shows one or more IHierarchy data sources as a tree and keeps each INode paired with a tree node
 * through nodeLink_ and hierarchyRoots_. Children load lazily. An unloaded node carries a single
 * placeholder child; expanding it asks the hierarchy to refresh, and the hierarchy's Refreshed
 * event later performs the real expansion. While any hierarchy is refreshing, the control is
 * locked. Node events raised by hierarchies during that time are queued in internalOperations_ and
 * replayed in arrival order once the last refresh ends or fails. On this base sit three-state
 * check propagation, child filters keyed by display-text paths, a bounded back/forward navigation
 * history, typed-prefix search, drag and drop handed to the hierarchies, and command routing to
 * the shell's command bars.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CheckState = System.Windows.Forms.CheckState;
using TreeControl = Crownwood.DotNetMagic.Controls.TreeControl;
using Devart.Shell.Common;
using Devart.Shell.Common.Hierarchy;
using Devart.Shell.Common.Utils;

namespace Devart.Shell.Controls {
  /// <summary>
  /// Acts as both IHierarchyWindow and ICommandTarget. Callers work with INode objects, and the
  /// tree nodes stay internal. Each real tree node's Tag holds its INode, while placeholder nodes
  /// have a null Tag.
  /// </summary>
  public class HierarchyControl : CustomTreeView, IHierarchyWindow, ICommandTarget {
    #region Events definition
    /// <summary>
    /// Raised only for user-driven selections of nodes that carry an INode, after the control's own
    /// lock checks. The control's decision is passed in as the starting Cancel value, and a handler
    /// may override it either way.
    /// </summary>
    public event Crownwood.DotNetMagic.Controls.CancelNodeEventHandler BeforeNodeSelected;
    public event EventHandler RefreshInvoked;
    public event EventHandler Lock;
    public event EventHandler<UnlockEventArgs> Unlock;
    public event EventHandler AfterPaint;
    public event EventHandler HierarchyAdded;
    public event EventHandler HierarchyRemoved;
    /// <summary>
    /// Raised before the node's own OnDoubleClick action runs, both for the Enter key and for a
    /// mouse double-click handled by this control.
    /// </summary>
    public event EventHandler<NodeEventArgs> NodeDoubleClick;
    /// <summary>
    /// Raised after a check operation. It carries the node that started the operation (null when
    /// all roots were affected), the requested state, and every INode the check covers, including
    /// descendants gathered from the hierarchies.
    /// </summary>
    public event EventHandler<NodeStateChangeEventArgs> NodeStateChanged;
    /// <summary>
    /// For code-driven selection it is raised at once. With NavigationWait on, a user selection
    /// raises it only when clickNavigationTimer_ fires.
    /// </summary>
    public event EventHandler SelectionChanged;
    public event EventHandler CanNavigateChanged;
    public event EventHandler<HierarchyUnfoldingEventArgs> HierarchyUnfolding;
    /// <summary>
    /// When any handler is attached, a continuable async error passed to it is treated as handled,
    /// and no exception message is shown for it.
    /// </summary>
    public event EventHandler<HierarchyAsyncErrorEventArgs> HierarchyError;
    public event DataObjectCreatedEventHandler DataObjectCreated;
    public event MouseEventHandler BeforeMouseDown;
    public event MouseEventHandler AfterMouseDown;
    #endregion Events definition

    /// <summary>
    /// Separates display texts in node paths. For example, Server, Db and Tables become one string
    /// with Delimiter between each pair. Such paths are navigation history entries and keys of
    /// nodesFilters_, so changing this character changes every stored key.
    /// </summary>
    private const char Delimiter = '\u0001';
    /// <summary>
    /// Text of the placeholder child that gives an unloaded node its expand button. IsFakeNode also
    /// requires a null Tag, so a real node that happens to have this text is not taken for a
    /// placeholder.
    /// </summary>
    private const string FakeNodeText = "_FakeNodeText_";
    /// <summary>
    /// Upper bound used when SetNodeNavigatedTo appends an entry. When the bound is reached, the
    /// oldest entry is dropped first.
    /// </summary>
    private const int MAX_NAV_HISTORY_SIZE = 50;

    private IContainer components;
    /// <summary>
    /// Set by TreeControl_AfterLabelEdit before the new text is given to the node, so that the
    /// NodeChanged event that follows can rename filter keys in UpdateNodesNames. That method then
    /// clears both fields.
    /// </summary>
    private string prevDisplayedText_;
    private INode currentNode_;
    private NodeCheckMode checkMode_;
    private bool multipleSelect_;
    /// <summary>
    /// When true, selections made by keyboard or mouse are recorded in history and announced
    /// through SelectionChanged only after clickNavigationTimer_ fires. Each newer selection
    /// restarts that wait.
    /// </summary>
    private bool navigationWait_;
    private bool allowHasNoSelection_;
    /// <summary>
    /// The node whose children are loading and the hierarchy loading them. BeginRefreshNode sets
    /// both, and they are cleared when that hierarchy reports Refreshed.
    /// </summary>
    private INode refreshNode_;
    private IHierarchy refreshedHierarchy_;
    private bool shiftKeyHandled_;
    /// <summary>
    /// Snapshot of the selected node's parent, index and text, taken when a refresh starts. The
    /// Refreshed handler uses it to choose a node to reselect after the rebuild. An index of -1
    /// means there is no usable snapshot.
    /// </summary>
    private Crownwood.DotNetMagic.Controls.Node lastSelectedNodeParent_;
    private int lastSelectedNodeIndex_;
    private string lastSelectedNodeText_;
    /// <summary>
    /// Set only while a drag started by this control is running. SelectedNodes returns them, so
    /// selection changes made by OnDragOver do not alter the dragged set.
    /// </summary>
    private Crownwood.DotNetMagic.Controls.Node draggedNode_;
    private IList<INode> dragNodes_;
    /// <summary>
    /// Started when a load begins and stopped when children arrive or an error ends the load. If it
    /// fires first, the loading node's text gets a loading suffix.
    /// </summary>
    private System.Windows.Forms.Timer refreshTextOpTimer_;
    /// <summary>
    /// Marks a user click on a Mixed node, so TreeControl_AfterCheck makes that node Checked
    /// instead of keeping the base control's toggle result.
    /// </summary>
    private bool checkCheckedBeforeCheck_;
    /// <summary>
    /// True while the control sets check states itself. BeforeCheck and AfterCheck then ignore the
    /// change instead of treating it as a user click.
    /// </summary>
    private bool setCheckedLock_;
    /// <summary>
    /// Target of a SelectNode call. While the control is locked, BeforeSelect lets exactly this
    /// node through, and every BeforeSelect call clears the field.
    /// </summary>
    private Crownwood.DotNetMagic.Controls.Node nodeToSelect_;
    private HierarchyNavigationTimer clickNavigationTimer_;
    /// <summary>
    /// True during NavigateBack and NavigateForward, so the selections they make are not recorded
    /// as new history entries.
    /// </summary>
    private bool navigating_;
    /// <summary>
    /// True while ProcessDialogKey runs the base key handling. SetNodeNavigatedTo records nothing
    /// during that time.
    /// </summary>
    private bool keyNavigation_;
    private System.Windows.Forms.Timer multiKeyNavigationTimer_;
    /// <summary>
    /// Three-valued flag for a check that waits on hierarchies. True means descendants must still
    /// load before checks are applied; false means the check was applied or did not need to wait;
    /// null means an error or a cancel reset it.
    /// </summary>
    private bool? attachedToCheckedNodeRetrieving_;
    /// <summary>
    /// Node whose check operation is running; null stands for all roots. While it is set,
    /// BeforeCheck cancels user clicks on check boxes.
    /// </summary>
    private INode checkNode_;
    /// <summary>
    /// Set while the control expands a node itself after loading. BeforeExpand then lets the
    /// expansion through instead of cancelling it, and AfterExpand applies filters to the new
    /// children.
    /// </summary>
    private bool nodesListLoading_;
    /// <summary>
    /// Set around expansions of nodes whose children are already in the tree, so BeforeExpand skips
    /// the load logic completely.
    /// </summary>
    private bool expandingNode_;
    /// <summary>
    /// Marks selection changes made by code. BeforeSelect always accepts them, and OnAfterSelected
    /// records history at once instead of waiting for the timer.
    /// </summary>
    private bool clickNavigation_;
    /// <summary>
    /// True while tree nodes are being removed. BeforeSelect cancels user-driven selection changes
    /// that happen during that time.
    /// </summary>
    private bool removingTreeNode_;
    private bool isReadOnly_;
    /// <summary>
    /// True while the base key or mouse handling runs. BeforeSelect accepts a selection only when
    /// this flag or clickNavigation_ is set.
    /// </summary>
    private bool onDoNavigation_;
    /// <summary>
    /// Between BeginUpdateCommand and EndUpdateCommand, command updates are forwarded to the
    /// command bars even when no popup or shortcut is active.
    /// </summary>
    private bool enableUpdateCommands_;
    /// <summary>
    /// Set during OnHierarchyNodeChildrenRemoved. It makes HasPendingOperations true, so node
    /// events raised while children are being removed are queued.
    /// </summary>
    private bool removingChildren_;
    /// <summary>
    /// Nesting counter for BeginLock and EndLock. Any value above zero counts as Locked.
    /// </summary>
    private int lockIndex_;
    /// <summary>
    /// Nodes reported as failed by continuable load errors. DoSetTreeNodeChecked leaves their check
    /// marks unchanged, and SetNodeChecked empties the list when it finishes.
    /// </summary>
    private IList<INode> loadingErrorNodes_;
    /// <summary>
    /// Re-entrancy guard for command handling. A nested update or invoke gets NotSupported instead
    /// of recursing through the command bars.
    /// </summary>
    private bool inCommandHandler_;
    private bool inContextShortcut_;
    private IImageRepository imageRepository_;
    /// <summary>
    /// Created once in the constructor and kept, so SubscribeHierarchyEvents and
    /// UnsubscribeHierarchyEvents add and remove the same delegate instances.
    /// </summary>
    private EventHandler<NodeAddedEventArgs> onNodeAddedE_;
    private EventHandler<NodeAddedEventArgs> onNodeInsertedE_;
    private EventHandler<NodeEventArgs> onNodeChangedE_;
    private EventHandler<NodeEventArgs> onNodeChildrenInvalidatedE_;
    private EventHandler<NodeEventArgs> onNodeDeletedE_;
    private EventHandler<HierarchyAsyncErrorEventArgs> onIHierarchyAsyncError_;
    private EventHandler<NodeEventArgs> onNodeChildrenRemovedE_;
    private EventHandler<NodeEventArgs> onHierarchyRefreshStartedE_;
    private EventHandler onHierarchyRefreshed_;
    private EventHandler onHierarchyCanceled_;
    private SolidBrush showLoadingBrush_ = new SolidBrush(SystemColors.GrayText);
    private bool allowShowNodesCount_;
    /// <summary>
    /// Maps each INode to its tree node, and every INode lookup goes through GetNode here.
    /// AddNodeHandler adds entries as its last step, and DeleteTreeNode removes them.
    /// </summary>
    private Hashtable nodeLink_ = new Hashtable();
    /// <summary>
    /// Maps each attached hierarchy to the INode it hangs under: null for top-level hierarchies and
    /// the owning node for nested ones.
    /// </summary>
    private Hashtable hierarchyRoots_ = new Hashtable();
    /// <summary>
    /// Filters keyed by the path from GetNodePath, so a filter survives collapse and reload of its
    /// node. UpdateNodesNames rewrites keys after a rename, and FilterNames drops them after a
    /// deletion.
    /// </summary>
    private IDictionary<string, INodesFilter> nodesFilters_ = new Dictionary<string, INodesFilter>();
    private bool allowDefaultAction_ = true;
    private bool allowPopupMenu_ = true;
    /// <summary>
    /// First-in, first-out queue of hierarchy node events received while HasPendingOperations is
    /// true. ProcessPendingOperations replays the events by name.
    /// </summary>
    private List<Devart.Shell.Common.Hierarchy.InternalOperation> internalOperations_ = new List<Devart.Shell.Common.Hierarchy.InternalOperation>();
    private List<HierarchyNavigationHistoryItem> navHistory_ = new List<HierarchyNavigationHistoryItem>();
    /// <summary>
    /// Index of the current entry in navHistory_; -1 means the history is empty.
    /// </summary>
    private int navHistoryIndex_ = -1;
    /// <summary>
    /// Hierarchies between RefreshStarted and Refreshed or an error. While the list is not empty,
    /// the control is Locked.
    /// </summary>
    private List<IHierarchy> refreshingHierarchies_ = new List<IHierarchy>();
    /// <summary>
    /// Every attached hierarchy, nested ones included, in attach order. A Refresh command on an
    /// empty tree re-adds the first one.
    /// </summary>
    private ArrayList hierarchies_ = new ArrayList();
    /// <summary>
    /// Characters typed since multiKeyNavigationTimer_ last cleared the buffer. FindByText uses
    /// them as a search prefix.
    /// </summary>
    private StringBuilder key_ = new StringBuilder(10);
    /// <summary>
    /// Hierarchies a pending check is waiting on. CheckOperationResetStatus applies the check once
    /// this list is empty.
    /// </summary>
    private List<IHierarchy> failedToRefreshHierarchies_ = new List<IHierarchy>();

    /// <summary>
    /// Takes its image list from the shell's image repository when one is registered. Then it
    /// creates the hierarchy event delegates that SubscribeHierarchyEvents attaches.
    /// </summary>
    public HierarchyControl() {
      InitializeComponent();
      if (ServiceManager.Images != null) {
        imageRepository_ = ServiceManager.Images;
        ImageList = imageRepository_.Images.Images as ImageList;
      }
      ExtendToRight = true;
      onNodeAddedE_ = new EventHandler<NodeAddedEventArgs>(HierarchyNodeMoved);
      onNodeInsertedE_ = new EventHandler<NodeAddedEventArgs>(onHierarchyNodeAdded);
      onNodeChangedE_ = new EventHandler<NodeEventArgs>(hierarchy_OnNodeChanged);
      onNodeChildrenInvalidatedE_ = new EventHandler<NodeEventArgs>(hierarchy_OnNodeChildrenInvalidated);
      onNodeDeletedE_ = new EventHandler<NodeEventArgs>(hierarchy_OnNodeDeleted);
      onIHierarchyAsyncError_ = new EventHandler<HierarchyAsyncErrorEventArgs>(HierarchyControl_OnHierarchyAsyncError);
      onNodeChildrenRemovedE_ = new EventHandler<NodeEventArgs>(hierarchy_OnNodeChildrenRemoved);
      this.onHierarchyRefreshStartedE_ = new EventHandler<NodeEventArgs>(this.hierarchy_OnHierarchyRefreshStarted);
      this.onHierarchyRefreshed_ = new EventHandler(this.hierarchy_OnHierarchyRefreshed);
      this.onHierarchyCanceled_ = new EventHandler(this.hierarchy_OnHierarchyCanceled);
    }

    /// <summary>
    /// Detaches from every hierarchy in hierarchies_ before the tree is disposed, so those
    /// hierarchies no longer hold handlers that point at this control.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        foreach (IHierarchy h in hierarchies_) {
          UnsubscribeHierarchyEvents(h);
        }
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// True while a hierarchy is refreshing, children are being removed, or BeginLock calls
    /// outnumber EndLock calls. While locked, the control swallows dialog keys and ignores key
    /// presses, mouse presses, label edits and RefreshNode.
    /// </summary>
    public bool Locked {
      get { return HasPendingOperations || lockIndex_ > 0; }
    }

    /// <summary>
    /// Decides whether hierarchy node events are queued instead of applied. Unlike Locked, it
    /// ignores lockIndex_.
    /// </summary>
    private bool HasPendingOperations {
      get { return refreshingHierarchies_.Count > 0 || removingChildren_; }
    }

    public bool AllowShowNodesCount {
      get { return allowShowNodesCount_;}
      set { allowShowNodesCount_ = value; }
    }

    public bool ReadOnly {
      get { return isReadOnly_;}
      set { isReadOnly_ = value; }
    }

    public bool AllowPopupMenu {
      get { return allowPopupMenu_; }
      set { allowPopupMenu_ = value; }
    }

    public bool RemovingTreeNode {
      get { return removingTreeNode_; }
      set { removingTreeNode_ = value; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    new public Crownwood.DotNetMagic.Controls.Node SelectedNode {
      get {
        throw new NotSupportedException("SelectedNode");
      }
      set {
        throw new NotSupportedException("SelectedNode");
      }
    }

    /// <summary>
    /// Assigning an INode that is not in the tree clears the focus, because GetNode returns null
    /// for it.
    /// </summary>
    public INode FocusedNode {
      get {
        Crownwood.DotNetMagic.Controls.Node node = FocusNode;
        if (node == null) {
          return null;
        }
        return node.Tag as INode;
      }
      set {
        FocusNode = GetNode(value);
      }
    }

    public bool AllowHasNoSelection {
      get { return allowHasNoSelection_; }
      set { allowHasNoSelection_ = value; }
    }

    public INode EditNode {
      get {
        if (GetEditingNode() != null) {
          return GetEditingNode().Tag as INode;
        }
        return null;
      }
    }

    public bool HasHierarchies {
      get { return hierarchies_.Count > 0; }
    }

    /// <summary>
    /// Any mode other than NoCheck turns on three-state checks for the whole tree. The setter then
    /// reapplies the matching per-node style to every existing node except placeholders.
    /// </summary>
    public NodeCheckMode NodeCheckMode {
      get {
        return checkMode_;
      }
      set {
        checkMode_ = value;
        CheckStates = checkMode_ == NodeCheckMode.NoCheck ? Crownwood.DotNetMagic.Controls.CheckStates.None : Crownwood.DotNetMagic.Controls.CheckStates.ThreeStateCheck;
        Crownwood.DotNetMagic.Controls.NodeCheckStates state = (CheckStates == Crownwood.DotNetMagic.Controls.CheckStates.ThreeStateCheck) ? Crownwood.DotNetMagic.Controls.NodeCheckStates.ThreeStateCheck : Crownwood.DotNetMagic.Controls.NodeCheckStates.None;
        SetCheckedNodesBatch(Nodes, state);
      }
    }

    public bool MultipleSelect {
      get { return multipleSelect_; }
      set { 
        multipleSelect_ = value;
        SelectMode = multipleSelect_ ? Crownwood.DotNetMagic.Controls.SelectMode.Multiple : Crownwood.DotNetMagic.Controls.SelectMode.Single;
      }
    }

    /// <summary>
    /// When true, the base control toggles expansion on double-click. When false, the OnDoubleClick
    /// event handler runs the node's own action instead.
    /// </summary>
    public bool AllowDefaultAction {
      get { return allowDefaultAction_; }
      set { 
        allowDefaultAction_ = value;
        DoubleClickExpand = allowDefaultAction_ ? Crownwood.DotNetMagic.Controls.ClickExpandAction.Toggle : Crownwood.DotNetMagic.Controls.ClickExpandAction.None;
      }
    }

    /// <summary>
    /// Returns nodes in tree order. A drag in progress takes priority. Otherwise the base selection
    /// is sorted with NodesIndexesCompare, so the result does not depend on the order of clicks.
    /// </summary>
    public IList<INode> SelectedNodes {
      get {
        if (dragNodes_ != null) {
          return dragNodes_;
        } else if (draggedNode_ != null) {
          return new List<INode>(new INode[] { (INode)draggedNode_.Tag });
        } else {
          Crownwood.DotNetMagic.Controls.SelectedNodeCollection allNodes = base.SelectedNodes;
          // Keys are index paths listed leaf first; a node at index 2 under root 0 gives [2, 0].
          // The comparer reads them from the root end, and it never returns zero, so Add never
          // sees two equal keys.
          SortedList<IList<int>, Crownwood.DotNetMagic.Controls.Node> list = new SortedList<IList<int>, Crownwood.DotNetMagic.Controls.Node>(allNodes.Count, new NodesIndexesCompare());
          foreach (Crownwood.DotNetMagic.Controls.Node node in allNodes) {
            list.Add(NodesIndexesCompare.GetNodeIndexes(node), node);
          }
          List<INode> result = new List<INode>(allNodes.Count);
          for (int i = 0; i < allNodes.Count; i++) {
            result.Add((INode)list.Values[i].Tag);
          }
          return result;
        }
      }
    }

    /// <summary>
    /// Calls nest and must be paired. Locked sees a lock only while the count is above zero.
    /// </summary>
    public void BeginLock() {
      lockIndex_++;
    }
    public void EndLock() {
      lockIndex_--;
    }
    public override void OnAfterDeselect(Crownwood.DotNetMagic.Controls.Node n) {
      base.OnAfterDeselect(n);
    }
    public override void OnAfterSelect(Crownwood.DotNetMagic.Controls.Node node) {
      base.OnAfterSelect(node);
    }
    /// <summary>
    /// Code-driven changes, and every change when NavigationWait is off, raise SelectionChanged at
    /// once. A user change under NavigationWait starts the click timer unless it is already
    /// running; the timer then raises the event when it fires.
    /// </summary>
    public override void OnAfterSelectionChanged() {
      base.OnAfterSelectionChanged();
      if (!navigationWait_ || clickNavigation_) {
        OnSelectionChanged();
      } else if (!navigating_ && !(clickNavigationTimer_.Enabled) && navigationWait_ && !clickNavigation_) {
        clickNavigationTimer_.SetNode(HierarchyNavigationHistoryItem.Empty);
        clickNavigationTimer_.Start();
      }
    }

    /// <summary>
    /// A node marked IsAlwaysLeaf never expands, even if the tree gave it children.
    /// </summary>
    public override bool OnBeforeExpand(Crownwood.DotNetMagic.Controls.Node n) {
      INode node = (n == null) ? null : n.Tag as INode;
      if (node != null && node.IsAlwaysLeaf) {
        return false;
      }
      return base.OnBeforeExpand(n);
    }

    /// <summary>
    /// Attaches a top-level hierarchy (its root node is null) and starts loading its children into
    /// Nodes. When AllowHasNoSelection is false and nothing is selected, the first root is then
    /// selected; DoSelectNode ignores a null node.
    /// </summary>
    public void AddHierarchy(IHierarchy hierarchy) {
      AddHierAfterRefresh(hierarchy, null);
      Crownwood.DotNetMagic.Controls.Node selectedNode = null;
      if (!allowHasNoSelection_ && SelectedNodes.Count == 0 && Nodes.Count > 0) {
        selectedNode = Nodes[0];
      }
      DoSelectNode(selectedNode, true);
    }

    public void RemoveHierarchy(IHierarchy hierarchy) {
      if (hierarchy == null) {
        return;
      }
      HierarchyRemoveHandler(hierarchy);
    }

    public void ExpandNode(INode node) {
      Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(node);
      if (treeNode != null) {
        treeNode.Expand();
      }
    }

    public void CollapseNode(INode node) {
      Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(node);
      if (treeNode != null) {
        treeNode.Collapse();
      }
    }

    /// <summary>
    /// Selects the node, ends any edit in progress, and starts editing only when the node allows
    /// text edits and is present in the tree.
    /// </summary>
    public void EditNodeText(INode node) {
      SelectNode(node, true);
      CleanEditNodes();
      if (node != null  && node.CanEditText) {
        Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(node);
        if (treeNode != null) {
          treeNode.BeginEdit();
        }
      }
    }

    public bool IsNodeExpanded(INode node) {
      Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(node);
      return (treeNode != null && treeNode.IsExpanded);
    }

    public bool IsNodeSelected(INode node) {
      Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(node);
      return (treeNode != null && treeNode.IsSelected);
    }

    public bool IsNodeChecked(INode node) {
      Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(node);
      return (treeNode != null) && treeNode.Checked;
    }
    /// <summary>
    /// A null node with clearCurrent clears the whole selection; a null node without it does
    /// nothing. A node hidden by an ancestor's filter triggers a warning and selects that ancestor
    /// instead.
    /// </summary>
    public void SelectNode(INode node, bool clearCurrent) {
      if (node == null && clearCurrent) {
        DeselectAll();
        return;
      }
      // With the index at -1, a later Refreshed handler does not look up the old selection by text
      // or index, so this explicit choice is not overridden.
      lastSelectedNodeText_ = null;
      lastSelectedNodeParent_ = null;
      lastSelectedNodeIndex_ = -1;

      nodeToSelect_ = GetNode(node);
      if (nodeToSelect_ == null) {
        return;
      }
      Crownwood.DotNetMagic.Controls.Node collapsedParent = FindCollapsedParent(nodeToSelect_);
      if (collapsedParent != null) {
        ServiceManager.Messages.ShowWarning(this, ControlsSR.CantSelectNodeMessage, node.DisplayText);
        DoSelectNode(collapsedParent, clearCurrent);
        return;
      }
      // A node hidden for another reason than a filter is left unselected, and no message is
      // shown.
      if (nodeToSelect_.Visible) {
        DoSelectNode(nodeToSelect_, clearCurrent);
      }
    }

    /// <summary>
    /// Clears the selection only when this exact node is the base control's selected node.
    /// </summary>
    public void DeselectNode(INode node) {
      Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(node);
      if (treeNode != null && treeNode == base.SelectedNode) {
        base.SelectedNode = null;
      }
    }

    /// <summary>
    /// In OnlyCheckOne mode the check may first wait for hierarchies to load descendants (see
    /// DoSetNodeChecked), and Indeterminate is rejected. In other modes the tree marks are set at
    /// once. checkNode_ is set throughout, so BeforeCheck rejects user clicks, and load-error nodes
    /// gathered meanwhile are dropped at the end.
    /// </summary>
    public void SetNodeChecked(INode node, CheckState checkState) {
      if (checkMode_ != NodeCheckMode.NoCheck) {
        checkNode_ = node;
        try {
          if (checkMode_ == NodeCheckMode.OnlyCheckOne) {
            if (checkState == CheckState.Indeterminate) {
              throw new ArgumentException();
            }
            DoSetNodeChecked(node, checkState);
          } else {
            HandleTreeNodesChecked(checkState);
          }
        }
        finally {
          if (loadingErrorNodes_ != null) {
            loadingErrorNodes_.Clear();
            loadingErrorNodes_ = null;
          }
          checkNode_ = null;
        }
      }
    }

    /// <summary>
    /// Follows Parent links up to the root tree node and returns its INode, or null when the node
    /// is not in the tree.
    /// </summary>
    public INode GetTopLevelNode(INode node) {
      Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(node);
      if (treeNode != null) {
        for (; treeNode.Parent != null; treeNode = treeNode.Parent) {
        }
      }
      if (treeNode == null) {
        return null;
      }
      return (INode)treeNode.Tag;
    }

    /// <summary>
    /// Does nothing unless the node allows deletion and the user confirms. The shell's wait
    /// indicator runs for the whole deletion, and keyboard focus returns to the tree if it had it
    /// before.
    /// </summary>
    public void DeleteNode(INode node) {
      if (node != null) {
        try {
          if (node.CanDeleteNode) {
            if (node.ConfirmDeleteNode()) {
              ServiceManager.Wait.Start();
              Crownwood.DotNetMagic.Controls.Node parentNode = null;
              bool treeFocused = Focused;
              try {
                Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(node);
                // The parent is remembered only when the node is its parent's only child, so that
                // it can be selected once the node is gone.
                if (treeNode != null && treeNode.Parent != null && treeNode.ParentNodes.Count == 1) {
                  parentNode = treeNode.Parent;
                }
                // The hierarchy raises NodeDeleted, which removes the tree node or queues the
                // removal while the control is locked. The finally block selects the parent only
                // if GetNode shows the removal has already happened.
                node.ParentHierarchy.DeleteNode(node);
              } finally {
                if (parentNode != null && GetNode(node) == null) {
                  clickNavigation_ = true;
                  try {
                    SelectNode(parentNode, false, false);
                  }
                  finally {
                    clickNavigation_ = false;
                  }
                }
                if (treeFocused) {
                  Focus();
                }
                ServiceManager.Wait.Stop();
              }
            }
          }
        }
        finally {
          // Any label edit is ended even when deletion was refused or failed.
          CleanEditNodes();
        }
      }
    }

    /// <summary>
    /// Returns an empty string for a node that is not in the tree.
    /// </summary>
    public string GetNodePath(INode node) {
      Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(node);
      if (treeNode == null) {
        return string.Empty;
      }
      return GetNodePath(treeNode);
    }

    /// <summary>
    /// Collects display texts from the node up to its root, then joins them root first. A node
    /// Tables under Db under Server gives Server, Db and Tables with Delimiter between each pair.
    /// </summary>
    private static string GetNodePath(Crownwood.DotNetMagic.Controls.Node node) {
      List<string> path = new List<string>();
      do {
        path.Add(((INode)node.Tag).DisplayText);
        node = node.Parent;
      }
      while (node != null);
      StringBuilder nodePath = new StringBuilder();
      for (int i = path.Count - 1; i >= 0; i--) {
        nodePath.Append(path[i]).Append(Delimiter);
      }
      // Drops the delimiter added after the last segment. The loop runs at least once, so the
      // builder is never empty at this point.
      nodePath.Remove(nodePath.Length - 1, 1);
      return nodePath.ToString();
    }

    /// <summary>
    /// Walks up one level at a time and returns the first ancestor that has a filter while the
    /// child just below it is hidden, meaning that filter hides the path. Returns null at the root
    /// when no such pair is found.
    /// </summary>
    private Crownwood.DotNetMagic.Controls.Node FindCollapsedParent(Crownwood.DotNetMagic.Controls.Node node) {
      bool isVisible = node.Visible;
      node = node.Parent;
      if (node == null) {
        return null;
      }
      if (IsNodeHasFilter(node) && !isVisible) {
        return node;
      }
      return FindCollapsedParent(node);
    }

    #region ICommandTarget Members
    public virtual string ShortcutContext {
      get {
        return String.Empty;
      }
    }
    public void BeginUpdateCommand() {
      enableUpdateCommands_ = true;
    }
    public void EndUpdateCommand() {
      enableUpdateCommands_ = false;
    }

    /// <summary>
    /// Handlers cannot be registered on this target; commands reach the control only through
    /// UpdateCommand and InvokeCommand.
    /// </summary>
    public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update) {
      throw new InvalidOperationException();
    }

    /// <summary>
    /// The status stays Current unless UpdateCommandHandler decides it.
    /// </summary>
    public CommandStatus UpdateCommand(ICommand command, object instance) {
      CommandStatus result = CommandStatus.Current;
      UpdateCommandHandler(command, ref result, instance);
      return result;
    }

    /// <summary>
    /// The status stays Current unless InvokeCommandHandler decides it.
    /// </summary>
    public CommandStatus InvokeCommand(ICommand command, object instance) {
      CommandStatus result = CommandStatus.Current;
      InvokeCommandHandler(command, ref result, instance);
      return result;
    }
    #endregion ICommandTarget Members

    /// <summary>
    /// Going back needs an entry before the current one, that is, an index of at least 1.
    /// </summary>
    public bool CanNavigateBack {
      get { return (navHistory_.Count > 0) && (navHistoryIndex_ > 0); }
    }

    /// <summary>
    /// Going forward needs an entry after the current one. With 3 entries and index 1, entry 2
    /// exists, so forward is possible.
    /// </summary>
    public bool CanNavigateForward {
      get { return (navHistory_.Count > 0) && (navHistoryIndex_ + 1 < navHistory_.Count); }
    }

    public bool NavigationWait {
      get { return this.navigationWait_; }
      set { this.navigationWait_ = value; }
    }

    public IDictionary<string, INodesFilter> NodesFilters {
      get { return nodesFilters_; }
    }

    public bool Contains(INode node) {
      return GetNode(node) != null;
    }

    /// <summary>
    /// Returns the filter stored under this node's path, or null when the node is not in the tree
    /// or has no filter.
    /// </summary>
    public INodesFilter GetNodesFilter(INode node) {
      if (node == null) {
        return null;
      }
      Crownwood.DotNetMagic.Controls.Node treeNode = (Crownwood.DotNetMagic.Controls.Node)nodeLink_[node];
      if (treeNode == null) {
        return null;
      }
      INodesFilter filter;
      IsNodeHasFilter(treeNode, out filter);
      return filter;
    }

    /// <summary>
    /// Stores the filter under the node's path, replacing any earlier one. Loaded children are
    /// hidden or shown at once, and the node text gets the filtered marker. Children loaded later
    /// are filtered in TreeControl_AfterExpand and FilterNode.
    /// </summary>
    public void ApplyFilter(INode node, INodesFilter filter) {
      if (node == null) {
        throw new ArgumentNullException("node");
      }
      if (filter == null) {
        throw new ArgumentNullException("filter");
      }
      if (node.IsAlwaysLeaf || !node.AllowFilterChildren)
        throw new ArgumentException("The node can not be filtered.");
      Crownwood.DotNetMagic.Controls.Node treeNode = (Crownwood.DotNetMagic.Controls.Node)nodeLink_[node];
      if (treeNode == null) {
        throw new InvalidOperationException("The node was not found in the tree view.");
      }
      nodesFilters_[GetNodePath(treeNode)] = filter;
      // The children are filtered now only if they are loaded; a lone placeholder means there is
      // nothing to filter yet.
      if (IsNodeExpanded(node, treeNode)) {
        FilterNodeChildren(treeNode, node, filter);
      }
      UpdateNodeText(treeNode, node, true);
    }

    /// <summary>
    /// Removes the stored filter and makes every loaded child visible again, including children
    /// hidden by other means.
    /// </summary>
    public void RemoveFilter(INode node) {
      if (node == null) {
        throw new ArgumentNullException("node");
      }
      Crownwood.DotNetMagic.Controls.Node treeNode = (Crownwood.DotNetMagic.Controls.Node)nodeLink_[node];
      if (treeNode == null) {
        throw new InvalidOperationException("The node was not found in the tree view.");
      }
      nodesFilters_.Remove(GetNodePath(treeNode));
      if (IsNodeExpanded(node, treeNode)) {
        Crownwood.DotNetMagic.Controls.NodeCollection childNodes = treeNode.Nodes;
        for (int i = 0; i < childNodes.Count; i++) {
          childNodes[i].Visible = true;
        }
      }
      UpdateNodeText(treeNode, node, false);
    }

    /// <summary>
    /// Recomputes the text, count suffix and tooltip of each node reached from the first node
    /// through NextNode.
    /// </summary>
    public void UpdateNodesText() {
      Crownwood.DotNetMagic.Controls.Node treeNode = this.GetFirstNode();
      while ((treeNode != null)) {
        INode node = treeNode.Tag as INode;
        if (node != null) {
          this.UpdateNodeText(treeNode, node, false);
        }
        treeNode = treeNode.NextNode;
      }
    }

    public void NavigateBack() {
      NavigateTo(false);
    }

    public void NavigateForward() {
      NavigateTo(true);
    }

    /// <summary>
    /// Ignored while locked or when nothing is selected or focused. Otherwise the selected node's
    /// hierarchy restarts loading from that node.
    /// </summary>
    public void RefreshNode() {
      Crownwood.DotNetMagic.Controls.Node treeNode = GetFocusedOrSelectedNode();
      if (treeNode == null || Locked) {
        return;
      }
      INode selectedNode = (INode)treeNode.Tag;
      if (selectedNode == null) {
        return;
      }
      selectedNode.ParentHierarchy.StartRefresh(selectedNode);
    }

    /// <summary>
    /// Stops every running refresh. The node being loaded is collapsed and gets its placeholder
    /// back, so expanding it again starts a new load.
    /// </summary>
    public void CancelOperation() {
      for (int i = 0; i < refreshingHierarchies_.Count; i++) {
        refreshingHierarchies_[i].StopRefresh();
      }
      CollapseProcessedNode();
      AddTempNode(GetNode(refreshNode_));
    }

    /// <summary>
    /// Unsubscribes from every hierarchy and empties the maps, the tree and the navigation history,
    /// leaving the control as it was before the first AddHierarchy.
    /// </summary>
    public void ClearHierarchies() {
      foreach (IHierarchy h in hierarchyRoots_.Keys) {
        UnsubscribeHierarchyEvents(h);
      }
      // Each table is cleared under its SyncRoot, the same lock taken where entries are added and
      // removed.
      lock (nodeLink_.SyncRoot) {
        nodeLink_.Clear();
      }
      lock (hierarchyRoots_.SyncRoot) {
        hierarchyRoots_.Clear();
      }
      lock (hierarchies_.SyncRoot) {
        hierarchies_.Clear();
      }
      Nodes.Clear();
      SetFocusedNode(false);
      navHistory_.Clear();
      navHistoryIndex_ = -1;
      OnCanNavigateChanged();
    }
    public void SetTopNode(INode node) {
      Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(node);
      if (treeNode != null) {
        SetTopNode(treeNode, false, true);
      }
    }

    public void SetNodeVisible(INode node, bool visible) {
      Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(node);
      if (treeNode != null) {
        treeNode.Visible = visible;
      }
    }

    /// <summary>
    /// Sets check marks directly, without updating parents or raising NodeStateChanged.
    /// setCheckedLock_ keeps BeforeCheck and AfterCheck from treating these changes as clicks; a
    /// null node applies the change to every root.
    /// </summary>
    public void SetTreeNodesChecked(INode node, CheckState checkState) {
      setCheckedLock_ = true;
      if (node == null) {
        foreach (Crownwood.DotNetMagic.Controls.Node treeNode in Nodes) {
          this.DoSetTreeNodeChecked(treeNode, checkState, false);
        }
      } else {
        Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(node);
        if (treeNode != null) {
          this.DoSetTreeNodeChecked(treeNode, checkState, false);
        }
      }
      setCheckedLock_ = false;
    }

    /// <summary>
    /// Prefers the base selection and falls back to the focused node, as GetFocusedOrSelectedNode
    /// does.
    /// </summary>
    public INode GetSelectedNode() {
      Crownwood.DotNetMagic.Controls.Node node = GetFocusedOrSelectedNode();
      if (node != null) {
        return (INode)node.Tag;
      }
      return null;
    }

    /// <summary>
    /// DataObjectCreated subscribers may replace the node's data object. The result is converted to
    /// an OLE data object when the container has an IDataObjectConverter.
    /// </summary>
    public object CreateDataObject(INode node) {
      IDataObject obj = node.CreateDataObject();
      RetrieveNodeDataObject(node, ref obj);
      if (ServiceManager.Container.IsRegistered<IDataObjectConverter>()) {
        return ServiceManager.Container.Resolve<IDataObjectConverter>().ConvertToOleDataObject(obj);
      } 
      return obj;
    }
    /// <summary>
    /// The count check skips building the node's path when no filters exist.
    /// </summary>
    private bool IsNodeHasFilter(Crownwood.DotNetMagic.Controls.Node node) {
      if (nodesFilters_.Count == 0) {
        return false;
      }
      return nodesFilters_.ContainsKey(GetNodePath(node));
    }
    private bool IsNodeHasFilter(Crownwood.DotNetMagic.Controls.Node node, out INodesFilter filter) {
      if (nodesFilters_.Count == 0) {
        filter = null;
        return false;
      }
      return nodesFilters_.TryGetValue(GetNodePath(node), out filter);
    }

    /// <summary>
    /// Applies the parent's filter to a single new or changed child. A parent that does not allow
    /// filtering, or has no filter, leaves the child's visibility unchanged.
    /// </summary>
    private void FilterNode(Crownwood.DotNetMagic.Controls.Node treeNode, Crownwood.DotNetMagic.Controls.Node parentTreeNode, INode parentNode) {
      INodesFilter filter;
      if (parentNode != null && parentNode.AllowFilterChildren && IsNodeHasFilter(parentTreeNode, out filter)) {
        treeNode.Visible = filter.Match(treeNode.Tag);
      }
    }

    /// <summary>
    /// Sets each child's visibility from the filter, showing the matches and hiding the rest.
    /// </summary>
    private void FilterNodeChildren(Crownwood.DotNetMagic.Controls.Node treeNode, INode node, INodesFilter filter) {
      foreach (Crownwood.DotNetMagic.Controls.Node childNode in treeNode.Nodes) {
        childNode.Visible = filter.Match(childNode.Tag);
      }
    }

    /// <summary>
    /// Counts only the leading run of children whose NodeObject is an ICollection and subtracts it
    /// from the visible count. Five visible children whose first two are collections give 3.
    /// </summary>
    private int GetNodeChildrenCount(Crownwood.DotNetMagic.Controls.Node treeNode) {
      int nodesWithSubnodesCount = 0;
      int i = 0;
      while (i < treeNode.Nodes.VisibleCount && ((INode)treeNode.Nodes[i].Tag).NodeObject is ICollection) {
        i++;
        nodesWithSubnodesCount++;
      }
      return treeNode.Nodes.VisibleCount - nodesWithSubnodesCount;
    }

    /// <summary>
    /// Drops every filter whose path has a segment equal to the deleted node's display text.
    /// Deleting Db removes the keys for Db and for Db's Tables. Matching is ordinal, so a different
    /// letter case keeps the filter.
    /// </summary>
    void FilterNames(INode node) {
      if (nodesFilters_.Count > 0) {
        string displayText = node.DisplayText;
        string[] names = nodesFilters_.Keys.ToArray();
        for (int i = 0; i < names.Length; i++) {
          string[] subNodes = names[i].Split(Delimiter);
          for (int j = 0; j < subNodes.Length; j++) {
            if (string.Equals(subNodes[j], displayText, StringComparison.Ordinal)) {
              nodesFilters_.Remove(names[i]);
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// After a rename, replaces the first segment equal to the old text in each filter key and
    /// re-stores the filter under the new key. Renaming Old to New turns the key Server, Old,
    /// Tables into Server, New, Tables. Both rename fields are cleared afterwards, even when no
    /// filters exist.
    /// </summary>
    private void UpdateNodesNames(INode node) {
      if (node == null || currentNode_ == null) {
        return;
      }
      if (nodesFilters_.Count > 0) {
        string[] names = nodesFilters_.Keys.ToArray();
        for (int i = 0; i < names.Length; i++) {
          string[] namesAery = names[i].Split(Delimiter);
          for (int j = 0; j < namesAery.Length; j++) {
            if (string.Equals(namesAery[j], prevDisplayedText_, StringComparison.Ordinal)) {
              namesAery[j] = currentNode_.DisplayText;
              INodesFilter filter = nodesFilters_[names[i]];
              nodesFilters_.Remove(names[i]);
              nodesFilters_[string.Join(Delimiter.ToString(), namesAery)] = filter;
              break;
            }
          }
        }
      }
      currentNode_ = null;
      prevDisplayedText_ = null;
    }

    /// <summary>
    /// Builds the shown text from the display text, an optional filtered marker and an optional
    /// child count. A filtered node with three counted children shows the display text followed by
    /// the filtered marker and 3 in parentheses.
    /// </summary>
    private void UpdateNodeText(Crownwood.DotNetMagic.Controls.Node treeNode, INode node, bool filterApplied) {
      bool nodeHasFilter = filterApplied || ((node.AllowFilterChildren) && IsNodeHasFilter(treeNode));
      // Counts appear only when they are enabled for both the control and the node, and only once
      // the children are loaded, meaning no lone placeholder remains.
      bool allowShowNodesCount = this.AllowShowNodesCount && (node.AllowCountChildren && this.GetHiddenNodeFromTreeNode(treeNode) == null);
      int expandedChildrenCount = 0;
      if (allowShowNodesCount) {
        expandedChildrenCount = GetNodeChildrenCount(treeNode);
        // Without a filter a zero count is not shown, so an empty loaded node keeps its plain
        // text.
        allowShowNodesCount = (nodeHasFilter || expandedChildrenCount > 0);
      }
      if (nodeHasFilter && allowShowNodesCount) {
        treeNode.Text = string.Format(CultureInfo.CurrentCulture, "{0} ({1}: {2})",
                                      node.DisplayText, ControlsSR.NodeFiltered, expandedChildrenCount);
      }
      else if (nodeHasFilter) {
        treeNode.Text = string.Format(CultureInfo.CurrentCulture, "{0} ({1})",
                                      node.DisplayText, ControlsSR.NodeFiltered);
      }
      else if (allowShowNodesCount) {
        treeNode.Text = string.Format(CultureInfo.CurrentCulture, "{0} ({1})", node.DisplayText, expandedChildrenCount);
      }
      else {
        treeNode.Text = node.DisplayText;
      }
      // The tooltip is cleared when it would only repeat the display text.
      treeNode.Tooltip = node.ToolTip == node.DisplayText ? null : node.ToolTip;
    }

    /// <summary>
    /// Builds one compound data object for several nodes. It returns null if any node has no data
    /// object, or if creating one throws (the exception is reported). Otherwise the non-null
    /// objects are stored as a list under the CF_DATA_OBJECTS format and converted when a converter
    /// is registered.
    /// </summary>
    private object GetDataObject(ICollection<INode> nodes) {
      foreach (INode node in nodes) {
        if (!node.HasDataObject) {
          return null;
        }
      }
      List<IDataObject> dataObjects = new List<IDataObject>(nodes.Count);
      foreach (INode node in nodes) {
        IDataObject dataObject = null;
        try {
          dataObject = node.CreateDataObject();
        }
        catch (Exception exception) {
          ServiceManager.HandleException(this, exception);
          return null;
        }
        if (dataObject != null) {
          dataObjects.Add(dataObject);
        }
      }
      DataObject compoundDataObject = new DataObject(DataFormats.GetFormat("CF_DATA_OBJECTS").Name, dataObjects);
      if (ServiceManager.Container.IsRegistered<IDataObjectConverter>()) {
        return ServiceManager.Container.Resolve<IDataObjectConverter>().ConvertToOleDataObject(compoundDataObject);
      }
      return compoundDataObject;
    }

    /// <summary>
    /// With several nodes selected, every node must have a data object; then only their
    /// CF_DATA_OBJECT_ID values go to the clipboard as a list. With a single node, its full data
    /// object goes to the clipboard, or its display text when it has no data object.
    /// </summary>
    public void CopyNodes() {
      IList<INode> selectedNodes = this.SelectedNodes;
      if (selectedNodes.Count == 0) {
        return;
      }
      if (selectedNodes.Count > 1) {
        foreach (INode selectedNode in selectedNodes) {
          if (!selectedNode.HasDataObject) {
            return;
          }
        }
        List<string> ids = new List<string>(selectedNodes.Count);
        foreach (INode selectedNode in selectedNodes) {
          IDataObject nodeData = selectedNode.CreateDataObject();
          if (nodeData != null) {
            object customIdentified = nodeData.GetData("CF_DATA_OBJECT_ID");
            if (customIdentified != null) {
              ids.Add((string)customIdentified);
            }
          }
        }
        MiscUtils.SetDataToClipboard(ids, DataFormats.GetFormat("CF_DATA_OBJECT_IDS").Name);
      } else {
        INode node = selectedNodes[0];
        object dataObject = string.Empty;
        if (node != null) {
          if (node.HasDataObject) {
            object nodeData = this.CreateDataObject(node);
            if (nodeData != null) {
              dataObject = nodeData;
            }
          } else {
            dataObject = node.DisplayText;
          }
        }
        if (dataObject != null) {
          MiscUtils.SetDataToClipboard(dataObject, true);
        }
      }
    }
    #region  Key events handling
    /// <summary>
    /// Swallows every dialog key while locked, and swallows Escape when it ended a label edit.
    /// Other keys reach the base control with the navigation flags set.
    /// </summary>
    protected override bool ProcessDialogKey(Keys keyData) {
      if (Locked || ((keyData == Keys.Escape) && CleanEditNodes())) {
        return true;
      }
      shiftKeyHandled_ = ((keyData & Keys.Shift) > 0);
      if (Nodes.Count > 0) {
        Crownwood.DotNetMagic.Controls.Node lastVisibleNode = Nodes[Nodes.LastVisibleIndex];
        // With Shift held and focus on the last visible root node, that node's check mark is
        // flipped before the base control handles the key.
        if ((shiftKeyHandled_) && (GetFocusedOrSelectedNode() == lastVisibleNode)) {
          lastVisibleNode.Checked = !lastVisibleNode.Checked;
        }
      }
      // These flags let BeforeSelect accept the key-driven selection and stop SetNodeNavigatedTo
      // from recording history during it. The finally block resets them even if the base call
      // throws.
      onDoNavigation_ = true;
      keyNavigation_ = true;
      try {
        return base.ProcessDialogKey(keyData);
      } finally {
        onDoNavigation_ = false;
        keyNavigation_ = false;
      }
    }

    /// <summary>
    /// In check modes, a space typed as the first character is swallowed, because Space toggles
    /// checks in OnKeyDown. Any other character is added to the search prefix, and the one-second
    /// reset timer restarts.
    /// </summary>
    protected override void OnKeyPress(KeyPressEventArgs e) {
      if (Locked || (checkMode_ != NodeCheckMode.NoCheck && key_.Length == 0 && char.IsWhiteSpace(e.KeyChar))) {
        return;
      }
      base.OnKeyPress(e);
      key_.Append(e.KeyChar);
      if (multiKeyNavigationTimer_.Enabled) {
        multiKeyNavigationTimer_.Stop();
        multiKeyNavigationTimer_.Start();
      } else {
        multiKeyNavigationTimer_.Start();
      }
      FindByText();
    }

    /// <summary>
    /// Every character counts as input, so all of them reach OnKeyPress for prefix search.
    /// </summary>
    protected override bool IsInputChar(char charCode) {
      return true;
    }

    /// <summary>
    /// Ignored while locked. The selection is captured before the base handler moves it, so
    /// CheckNodes can apply a Shift-click range between the old node and the clicked one.
    /// BeforeMouseDown and AfterMouseDown wrap the whole handling.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e) {
      shiftKeyHandled_ = false;
      if (!Locked) {
        Crownwood.DotNetMagic.Controls.Node oldSelectedNode = base.SelectedNode;
        this.OnBeforeMouseDown(e);
        onDoNavigation_ = true;
        try {
          base.OnMouseDown(e);

          Crownwood.DotNetMagic.Controls.Node mouseDownNode = this.GetNodeAt(e.Y);
          if (mouseDownNode != null) {
            this.CheckNodes(this, oldSelectedNode, mouseDownNode);
          }
        }
        finally {
          onDoNavigation_ = false;
          this.OnAfterMouseDown(e);
        }
      }
    }

    protected void OnBeforeMouseDown(MouseEventArgs e) {
      if (this.BeforeMouseDown != null) {
        this.BeforeMouseDown(this, e);
      }
    }

    protected void OnAfterMouseDown(MouseEventArgs e) {
      if (this.AfterMouseDown != null) {
        this.AfterMouseDown(this, e);
      }
    }

    /// <summary>
    /// AutoEdit is switched off when the control gets focus and switched back on after each mouse
    /// release.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e) {
      base.OnMouseUp(e);
      AutoEdit = true;
    }
    
    /// <summary>
    /// onDoNavigation_ is cleared during the base focus handling, so BeforeSelect cancels any
    /// selection the base control makes on focus. The flag's previous value is then restored.
    /// </summary>
    protected override void OnGotFocus(EventArgs e) {
      AutoEdit = false;
      bool lastOnDoNavigation = onDoNavigation_;
      onDoNavigation_ = false;
      base.OnGotFocus(e);
      onDoNavigation_ = lastOnDoNavigation;
    }

    /// <summary>
    /// Ends a label edit before the view scrolls.
    /// </summary>
    protected override void OnMouseWheel(MouseEventArgs e) {
      CleanEditNodes();
      base.OnMouseWheel(e);
    }

    /// <summary>
    /// While the control is locked with no nodes, it repaints, so the loading message drawn by
    /// OnPaint follows the new size.
    /// </summary>
    protected override void OnResize(EventArgs e) {
      base.OnResize(e);
      if (Locked && (Nodes.Count == 0)) {
        Refresh();
      }
    }

    /// <summary>
    /// The shell's Delete command gets the first chance. The control deletes the node itself only
    /// when that command does not report Handled.
    /// </summary>
    protected void DoDelete(INode node) {
      if (ServiceManager.Commands.InvokeCommand("Delete", "Standard", null) != CommandStatus.Handled) {
        DeleteNode(node);
      }
    }

    /// <summary>
    /// Space toggles the selected node's check mark in check modes. Enter raises NodeDoubleClick
    /// and then runs the node's action, toggling expansion when the action declines. Delete, F2 and
    /// F5 work only without modifiers and when treeFocused is true.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e) {
      Form parentForm = this.FindForm();
      // treeFocused is true only when the hosting form is shown modally.
      bool treeFocused = (parentForm != null) && parentForm.Modal;
      INode selectedNode = GetSelectedNode();
      switch (e.KeyCode) {
        // The numpad multiply key is marked handled, so the base control does not act on it.
        case Keys.Multiply:
          e.Handled = true;
          break;
        case Keys.Space:
          if ((e.Modifiers == Keys.None) && (checkMode_ != NodeCheckMode.NoCheck) && (base.SelectedNode != null)) {
            base.SelectedNode.Checked = !base.SelectedNode.Checked;
            return;
          }
          break;
        case Keys.Delete:
          if (treeFocused && !isReadOnly_ && e.Modifiers == Keys.None) {
            DoDelete(selectedNode);
          }
          break; 
        case Keys.Enter:
          if (selectedNode != null) {
            RaiseOnDoubleClick(selectedNode.ParentHierarchy, selectedNode);
            if (e.Modifiers == Keys.None && !selectedNode.OnDoubleClick()) {
              Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(selectedNode);
              if (treeNode != null) {
                treeNode.Toggle();
              }
            }
          }
          break;
        case Keys.F2:
          if (treeFocused && (selectedNode != null) && (e.Modifiers == Keys.None)) {
            EditNodeText(selectedNode);
          }
          break;
        case Keys.F5:
          if (treeFocused && (e.Modifiers == Keys.None)) {
            RefreshNode();
          }
          break;
      }
    }
    /// <summary>
    /// The Apps key, or Shift+F10, opens the context menu below the middle of the focused node. A
    /// node with left 10, width 100 and bottom 40 gives the point (60, 40) in node coordinates,
    /// which is then converted to screen coordinates.
    /// </summary>
    protected override void OnKeyUp(KeyEventArgs e) {
      if (((e.KeyCode == Keys.Apps) && (e.Modifiers == Keys.None)) ||
        ((e.KeyCode == Keys.F10) && (e.Modifiers == Keys.Shift))) {
        if (GetSelectedNode() != null) {

          Crownwood.DotNetMagic.Controls.Node popupNode = GetFocusedOrSelectedNode();
          Point popupPoint = new Point(
            popupNode.Bounds.Left + popupNode.Bounds.Width / 2,
            popupNode.Bounds.Bottom);
          DoShowPopupMenu(PointToScreen(NodePointToClient(popupPoint)));
          e.Handled = true;
        }
      }
      // Releasing Shift clears the flag that ProcessDialogKey set.
      if ((e.KeyCode == Keys.ShiftKey) && shiftKeyHandled_) {
        shiftKeyHandled_ = false;
      }
      base.OnKeyUp(e);
    }
    
    /// <summary>
    /// While the control is locked and the tree is empty, a loading message is drawn over the node
    /// area. AfterPaint is raised after every paint.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e) {
      base.OnPaint(e);
      if (Locked && (Nodes.Count == 0)) {
        e.Graphics.DrawString(StringsRes.TreeNodeLoading + "...", this.Font, showLoadingBrush_, GetNodesClientRectangle());
      }
      if (this.AfterPaint != null) {
        this.AfterPaint(this, EventArgs.Empty);
      }
    }
    #endregion

    protected internal override Crownwood.DotNetMagic.Controls.DefaultNodeVC CreateDefaultNodeVC() {
      return new NodesController();
    }

    protected virtual void OnSelectionChanged() {
      if (this.SelectionChanged != null) {
        this.SelectionChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// True when the node reports itself expanded, or when its children are anything other than a
    /// lone placeholder, which here means the children are loaded. A node with no children at all
    /// also counts as expanded.
    /// </summary>
    private bool IsNodeExpanded(INode node, Crownwood.DotNetMagic.Controls.Node treeNode) {
      return node.IsExpanded || ((treeNode.Nodes.Count != 1) || !IsFakeNode(treeNode.Nodes[0]));
    }

    /// <summary>
    /// Case-insensitive prefix search through displayed nodes. When started from a given node, it
    /// wraps once to the first node after reaching the end. When started from null, it begins at
    /// the first node and does not wrap.
    /// </summary>
    private Crownwood.DotNetMagic.Controls.Node FindMatchingNode(Crownwood.DotNetMagic.Controls.Node node, string text) {
      bool checkStart = false;
      if (node == null) {
        checkStart = true;
        node = GetFirstNode();
      }
      while (node != null) {
        // Nodes whose text is shorter than the prefix are skipped before the prefix is compared.
        if (((node.Text != null) ? node.Text.Length : 0) >= text.Length && String.Compare(node.Text, 0, text, 0, text.Length, true) == 0) {
          return node;
        }
        node = node.NextDisplayedNode;
        if (!checkStart && (node == null)) {
          checkStart = true;
          node = GetFirstNode();
        }
      }
      return null;
    }
    /// <summary>
    /// Ignores null and already selected nodes. clickNavigation_ makes BeforeSelect accept the
    /// change and makes OnAfterSelected record history at once.
    /// </summary>
    private void DoSelectNode(Crownwood.DotNetMagic.Controls.Node node, bool clearCurrent) {
      if ((node == null) || node.IsSelected) {
        return;
      }
      clickNavigation_ = true;
      try {
        SelectNode(node, false, !clearCurrent);
      }
      finally {
        clickNavigation_ = false;
      }
    }

    /// <summary>
    /// Like the NodeAdded, NodeDeleted, NodeChanged and NodeChildrenRemoved handlers below, it
    /// queues the event while HasPendingOperations is true and otherwise applies it at once. The
    /// operation name must match a case in ProcessPendingOperations, or the queued event is dropped
    /// without effect.
    /// </summary>
    private void HierarchyNodeMoved(object sender, NodeAddedEventArgs e) {
      if (HasPendingOperations) {
        internalOperations_.Add(new Devart.Shell.Common.Hierarchy.InternalOperation("NodeMovedOperation", e));
      }
      else {
        onHierarchyNodeMoved(e);
      }
    }

    private void onHierarchyNodeAdded(object sender, NodeAddedEventArgs e) {
      if (HasPendingOperations) {
        internalOperations_.Add(new Devart.Shell.Common.Hierarchy.InternalOperation("NodeAdded", e));
        return;
      }
      OnHierarchyNodeAdded(e);
    }
    private void hierarchy_OnNodeDeleted(object sender, NodeEventArgs e) {
      if (HasPendingOperations) {
        internalOperations_.Add(new Devart.Shell.Common.Hierarchy.InternalOperation("NodeDeleted", e));
        return;
      }
      OnHierarchyNodeDeleted(e);
    }
    private void hierarchy_OnNodeChanged(object sender, NodeEventArgs e) {
      if (HasPendingOperations) {
        internalOperations_.Add(new Devart.Shell.Common.Hierarchy.InternalOperation("NodeChanged", e));
        return;
      }
      OnHierarchyNodeChanged(e);
    }

    private void hierarchy_OnNodeChildrenRemoved(object sender, NodeEventArgs e) {
      if(HasPendingOperations) {
        internalOperations_.Add(new Devart.Shell.Common.Hierarchy.InternalOperation("NodeChildrenRemoved", e));
        return;
      }
      OnHierarchyNodeChildrenRemoved(e);
    }

    /// <summary>
    /// Applied at once even during a refresh, unlike the other node events. It also stops the
    /// loading-text timer.
    /// </summary>
    private void hierarchy_OnNodeChildrenInvalidated(object sender, NodeEventArgs e) {
      refreshTextOpTimer_.Stop();
      OnHierarchyNodeChildrenInvalidated(e.Hierarchy, e.Node);
    }
    /// <summary>
    /// A continuable error is first offered to HierarchyError subscribers. Unless they choose
    /// Abort, the failing node is recorded and loading continues. Otherwise the load is wound back:
    /// the message is shown or traced, queued events for this hierarchy are dropped, the loading
    /// node gets its placeholder back, and the control unlocks.
    /// </summary>
    private void HierarchyControl_OnHierarchyAsyncError(object sender, HierarchyAsyncErrorEventArgs e) {
      bool showHierarchyExceptionMessage = true;
      if (e.CanContinue) {
        showHierarchyExceptionMessage = !DoHierarchyError(e);
        // Any action other than Abort keeps the refresh running, so the control stays locked and
        // nothing is undone here.
        if (e.ErrorAction != HierarchyErrorAction.Abort) {
          if (e.Node != null) {
            if (loadingErrorNodes_ == null) {
              loadingErrorNodes_ = new List<INode>();
            }
            loadingErrorNodes_.Add(e.Node);
          }
          return;
        }
      } else {
        DoHierarchyError(e);
      }
      refreshTextOpTimer_.Stop();
      // The message box appears only when no subscriber handled the error and the user did not
      // abort; otherwise the exception is only traced.
      if (showHierarchyExceptionMessage && !e.AbortedByUser) {
        ServiceManager.HandleException(this, e.Exception);
      } else {
        Tracer.WriteException(e.Exception);
      }
      IHierarchy hierarchy = (IHierarchy)sender;
      // Queued events from the failed hierarchy are discarded rather than replayed on a
      // half-loaded tree.
      ClearPendingOpsForHier(hierarchy);
      if (hierarchy == refreshedHierarchy_) {
        // The node being loaded is collapsed, its loading suffix is removed, and its placeholder
        // is restored, so it can be expanded again.
        CollapseProcessedNode();
        Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(refreshNode_);
        if (treeNode != null) {
          treeNode.Text = refreshNode_.DisplayText;
          AddTempNode(treeNode);
        }
      }
      if (failedToRefreshHierarchies_.Contains(hierarchy))
        failedToRefreshHierarchies_.Remove(hierarchy);
      attachedToCheckedNodeRetrieving_ = null;
      UnlockControl(hierarchy, true);
      // Covers the case where the list was already empty on entry, in which UnlockControl returns
      // without replaying the queue.
      if (refreshingHierarchies_.Count == 0) {
        ProcessPendingOperations();
      }
    }

    /// <summary>
    /// Takes the selection snapshot before the hierarchy rebuilds nodes, then locks the control for
    /// this hierarchy.
    /// </summary>
    private void hierarchy_OnHierarchyRefreshStarted(object sender, NodeEventArgs e) {
      Crownwood.DotNetMagic.Controls.Node selectedNode = GetFocusedOrSelectedNode();
      lastSelectedNodeText_ = string.Empty;
      if (selectedNode != null) {
        lastSelectedNodeIndex_ = selectedNode.Index;
        lastSelectedNodeParent_ = selectedNode.Parent;
        lastSelectedNodeText_ = selectedNode.Text;
      }
      LockControl(e.Hierarchy);
    }

    /// <summary>
    /// Finishes a load in three steps. It replays queued events if this was the last running
    /// refresh, expands the loaded node or restores the old selection, and finally unlocks. The
    /// whole update runs between BeginUpdate and EndUpdate.
    /// </summary>
    private void hierarchy_OnHierarchyRefreshed(object sender, EventArgs e) {
      // The count still includes this hierarchy, so 1 or less means no other refresh is running.
      bool lastRefresh = refreshingHierarchies_.Count <= 1;
      Crownwood.DotNetMagic.Controls.Node oldSelectedNode_ = null;

      this.BeginUpdate();
      try {
        if (lastRefresh) {
          ProcessPendingOperations();
        }
        IHierarchy h = (IHierarchy)sender;

        // Lets a check that was waiting for this load apply itself. In CheckChildren mode the
        // checked-node target then ends with this refresh.
        if (NodeCheckMode != NodeCheckMode.NoCheck) {
          CheckOperationResetStatus(h);
          if (NodeCheckMode == NodeCheckMode.CheckChildren) {
            checkNode_ = null;
          }
        }

        if (refreshedHierarchy_ == h) {
          Crownwood.DotNetMagic.Controls.Node treeNode = this.GetNode(refreshNode_);
          if (treeNode != null) {
            // Expands only when no lone placeholder remains. nodesListLoading_ makes BeforeExpand
            // accept this expansion instead of cancelling it.
            if (GetHiddenNodeFromTreeNode(treeNode) == null) {
              nodesListLoading_ = true;
              try {
                treeNode.Expand();
              }
              finally {
                nodesListLoading_ = false;
              }
            }
            // Rewriting the text also removes any loading suffix added by
            // OnRefreshTextOpTimerTick.
            UpdateNodeText(treeNode, refreshNode_, false);
          }
          refreshNode_ = null;
          refreshedHierarchy_ = null;
          if (FocusNode != null) {
            oldSelectedNode_ = FocusNode;
          }
        }
        else {
          // A snapshot parent whose TreeControl or VC is null cannot be used, so the first root is
          // selected instead. The finally block still unlocks.
          if (lastSelectedNodeParent_ != null) {
            if (lastSelectedNodeParent_.TreeControl == null || lastSelectedNodeParent_.VC == null) {
              if (Nodes.Count > 0) {
                this.DoSelectNode(Nodes[0], true);
              }
              return;
            }
          }
          // Looks for the old node among the visible siblings, first by text, then by index, then
          // the last sibling, then the parent. For example, if Orders was at index 3 and three
          // visible siblings remain without an Orders, index 3 is out of range and the last
          // sibling (index 2) is chosen.
          if (lastSelectedNodeParent_ == null || lastSelectedNodeParent_.IsExpanded) {
            List<Crownwood.DotNetMagic.Controls.Node> nodesCollection = new List<Crownwood.DotNetMagic.Controls.Node>();
            foreach (Crownwood.DotNetMagic.Controls.Node snode in (lastSelectedNodeParent_ == null ? Nodes : lastSelectedNodeParent_.Nodes)) {
              nodesCollection.Add(snode);
            }
            for (int i = 0; i < nodesCollection.Count; i++) {
              if (!nodesCollection[i].Visible) {
                nodesCollection.RemoveAt(i);
                i--;
              }
            }
            if ((lastSelectedNodeIndex_ >= 0)) {
              foreach (Crownwood.DotNetMagic.Controls.Node node in nodesCollection) {
                if (node.Text == lastSelectedNodeText_) {
                  oldSelectedNode_ = node;
                  break;
                }
              }
              if (oldSelectedNode_ == null) {
                int nodesCollectionCount = nodesCollection.Count;
                if (lastSelectedNodeIndex_ < nodesCollectionCount) {
                  oldSelectedNode_ = nodesCollection[lastSelectedNodeIndex_];
                }
                else if ((nodesCollectionCount > 0)) {
                  oldSelectedNode_ = nodesCollection[nodesCollectionCount - 1];
                }
                else {
                  oldSelectedNode_ = lastSelectedNodeParent_;
                }
              }
            }
          } else if (!lastSelectedNodeParent_.IsExpanded) {
            oldSelectedNode_ = lastSelectedNodeParent_;
          }
          lastSelectedNodeIndex_ = -1;
          lastSelectedNodeText_ = string.Empty;
        }
        // When a selection is required and nothing else was chosen after the last refresh, the
        // first root is selected.
        if ((!allowHasNoSelection_ && lastRefresh && oldSelectedNode_ == null && SelectedNodes.Count == 0 && Nodes.Count > 0) ) {
          oldSelectedNode_ = Nodes[0];
        }
        this.DoSelectNode(oldSelectedNode_, true);
      }
      finally {
        UnlockControl((IHierarchy)sender, false);
        this.EndUpdate();
      }
    }

    /// <summary>
    /// A canceled refresh abandons any check that was waiting on hierarchies.
    /// </summary>
    private void hierarchy_OnHierarchyCanceled(object sender, EventArgs e) {
      attachedToCheckedNodeRetrieving_ = null;
      failedToRefreshHierarchies_.Clear();
    }

    /// <summary>
    /// Refreshes a changed node's filter keys, text, image and font. If the node can have children
    /// but has none in the tree while collapsed, it gets a placeholder back; otherwise the parent's
    /// filter and count text are updated. Finally the tree expansion is matched to the node's
    /// IsExpanded.
    /// </summary>
    private void OnHierarchyNodeChanged(NodeEventArgs e) {
      INode node = e.Node;
      UpdateNodesNames(node);
      Crownwood.DotNetMagic.Controls.Node tnode = GetNode(node);
      if (tnode != null) {
        UpdateNodeText(tnode, node, false);
        SetNodeImage(node, tnode);
        tnode.NodeFont = node.Font;
        if (CanHaveChildren(node) && !node.IsExpanded && tnode.Nodes.Count == 0) {
          AddTempNode(tnode);
        }
        else if (node.ParentNode != null) {
          Crownwood.DotNetMagic.Controls.Node parent = GetNode(node.ParentNode);
          FilterNode(tnode, parent, node.ParentNode);
          UpdateNodeText(parent, node.ParentNode, false);
        }
        if (tnode.IsExpanded != node.IsExpanded) {
          tnode.Toggle();
        }
      }
    }
    /// <summary>
    /// A null ParentNode means the hierarchy's root. hierarchyRoots_ gives the owning node for
    /// nested hierarchies, or null for top level, which places the node among the tree's roots.
    /// Nothing is added while the parent shows only a placeholder, since expanding it later loads
    /// every child.
    /// </summary>
    private void OnHierarchyNodeAdded(NodeAddedEventArgs e) {
      INode parentNode = (e.ParentNode == null) ? (INode)hierarchyRoots_[e.Hierarchy] : e.ParentNode;
      Crownwood.DotNetMagic.Controls.Node parentInControl = this.GetNode(parentNode);
      if (this.GetHiddenNodeFromTreeNode(parentInControl) == null) {
        Crownwood.DotNetMagic.Controls.Node newNodeInControl = this.AddNodeNow(e.NewNode, parentNode, e.PreviousSiblingNode);
        if (parentInControl != null) {
          this.FilterNode(newNodeInControl, parentInControl, parentNode);
          if ((this.AllowShowNodesCount) && (parentNode != null)) {
            this.UpdateNodeText(parentInControl, parentNode, false);
          }
        }
      }
    }
    /// <summary>
    /// Moves the existing tree node, with its subtree, to the new parent and position given by the
    /// event. If the moved node or a selected descendant was selected, that selection is restored
    /// afterwards and the node is scrolled into view.
    /// </summary>
    private void onHierarchyNodeMoved(NodeAddedEventArgs e) {
      Crownwood.DotNetMagic.Controls.Node removeNode = this.GetNode(e.NewNode);
      if (removeNode == null) {
        return;
      }
      INode selectedNodeObject = null;
      INode detachedNodeObject;
      if (removeNode.IsSelected) {
        selectedNodeObject = (INode)removeNode.Tag;
      } else {
        Crownwood.DotNetMagic.Controls.Node selectedNode = this.GetFocusedOrSelectedNode();
        if ((selectedNode != null) && this.NodeHierarchyContains(removeNode, selectedNode) && selectedNode.IsSelected) {
          selectedNodeObject = (INode)selectedNode.Tag;
        }
      }
      // removingTreeNode_ keeps BeforeSelect from accepting selection changes caused by detaching
      // the node.
      this.removingTreeNode_ = true;
      try {
        removeNode.Remove();
      } finally {
        this.removingTreeNode_ = false;
      }
      detachedNodeObject = (e.ParentNode == null) ? (INode)hierarchyRoots_[e.Hierarchy] : e.ParentNode;
      Crownwood.DotNetMagic.Controls.Node newParent = this.GetNode(detachedNodeObject);
      Crownwood.DotNetMagic.Controls.Node newPrevSibling = (e.PreviousSiblingNode == null) ? null : this.GetNode(e.PreviousSiblingNode);

      this.AddNodeToCollection(removeNode, newPrevSibling, (newParent == null) ? this.Nodes : newParent.Nodes);
      if (selectedNodeObject != null) {
        this.SelectNode(selectedNodeObject, true);
        this.Refresh();
        this.EnsureDisplayed(removeNode);
      }
    }
    /// <summary>
    /// Removes the deleted node and selects a neighbour: the next sibling, else the previous
    /// sibling or the parent. This happens only when the node was a root or under an expanded
    /// parent, and only if nothing stays selected. Filter keys naming the node are dropped, and a
    /// nested hierarchy rooted at the node is detached.
    /// </summary>
    private void OnHierarchyNodeDeleted(NodeEventArgs e) {
      Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(e.Node);
      if (treeNode == GetEditingNode()) {
        CleanEditNodes();
      }
      bool prevNodeIsForSelect = false;
      FilterNames(e.Node);
      // The loop breaks right after RemoveHierarchy, which changes hierarchyRoots_, so enumeration
      // stops once the table has been modified.
      foreach (IHierarchy h in hierarchyRoots_.Keys) {
        if (hierarchyRoots_[h] == e.Node) {
          RemoveHierarchy(h);
          break;
        }
      }

      Crownwood.DotNetMagic.Controls.Node collectionRoot = null;
      if (treeNode != null) {
        prevNodeIsForSelect = treeNode.Parent == null || treeNode.Parent.IsExpanded;
        if (prevNodeIsForSelect) {
          int index = treeNode.ParentNodes.IndexOf(treeNode);
          int i;

          i = index + 1;
          Crownwood.DotNetMagic.Controls.Node sibling = i < treeNode.ParentNodes.Count ? treeNode.ParentNodes[i] : null;

          for (; sibling != null && sibling.Parent == treeNode; sibling = sibling.NextDisplayedNode) {
          }
          // With no following sibling, it walks back through displayed nodes until it reaches the
          // previous sibling or the parent, skipping the previous sibling's expanded descendants.
          if (sibling == null || sibling.Parent != treeNode.Parent) {
            Crownwood.DotNetMagic.Controls.Node aux = treeNode.PreviousDisplayedNode;
            for (; aux != null && aux != treeNode.Parent && aux.Parent != treeNode.Parent; aux = aux.PreviousDisplayedNode) {
            }
            collectionRoot = aux;
          }
          if (collectionRoot == null) {
            collectionRoot = sibling;
          }
        }
      }
      RemoveNode(e.Node);
      // The parent's count text drops the removed child.
      if (e.Node != null && e.Node.ParentNode != null) {
        Crownwood.DotNetMagic.Controls.Node parentNode = (Crownwood.DotNetMagic.Controls.Node)nodeLink_[e.Node.ParentNode];
        if (parentNode != null) {
          UpdateNodeText(parentNode, e.Node.ParentNode, false);
        }
      }
      if (prevNodeIsForSelect && base.SelectedNodes.Count == 0) {
        clickNavigation_ = true;
        try {
          if (collectionRoot != null) {
            SelectNode(collectionRoot, false, false);
          }
          else if (Nodes.Count > 0) {
            SelectNode(Nodes[0], false, false);
          } else {
            OnAfterSelectionChanged();
          }
        }
        finally {
          clickNavigation_ = false;
        }
      }
      // An empty tree leaves nothing to navigate to, so the history is reset.
      if (Nodes.Count == 0) {
        navHistory_.Clear();
        navHistoryIndex_ = -1;
        OnCanNavigateChanged();
      }
    }
    /// <summary>
    /// Removes every child of the given node, or of the hierarchy's root, or all roots when neither
    /// exists. If the node can have children, it gets a placeholder back; an expanded node is then
    /// collapsed and re-expanded empty. Events from other hierarchies are queued until the method
    /// ends.
    /// </summary>
    private void OnHierarchyNodeChildrenRemoved(NodeEventArgs e) {
      if (!hierarchies_.Contains(e.Hierarchy)) {
        return;
      }
      removingChildren_ = true;
      try {
        INode parentObject = e.Node;
        Crownwood.DotNetMagic.Controls.Node parentTreeNode = null;
        Crownwood.DotNetMagic.Controls.NodeCollection children = null;
        if (parentObject == null) {
          parentObject = (INode)hierarchyRoots_[e.Hierarchy];
          if (parentObject == null) {
            children = this.Nodes;
          }
        }
        if (children == null) {
          parentTreeNode = GetNode(parentObject);
          if (parentTreeNode != null) {
            children = parentTreeNode.Nodes;
          }
        }
        BeginUpdate();
        try {
          if (children != null) {
            // Always removes the first child until none remain. Only the final removal sets
            // clickNavigation_, so only that selection move is accepted.
            while (children.Count > 0) {
              RemoveChildNode(children[0], children.Count == 1);
            }
          }
          if (parentTreeNode != null) {
            if (parentObject != null) {
              UpdateNodeText(parentTreeNode, parentObject, false);
            }
            if (CanHaveChildren(parentObject)) {
              AddTempNode(parentTreeNode);
            }
            // Re-expanding with expandingNode_ set keeps BeforeExpand from starting a load, so the
            // node ends up expanded and empty until its hierarchy adds children.
            bool isExpanded = parentObject.IsExpanded;
            parentTreeNode.Collapse();
            if (isExpanded) {
              parentTreeNode.Nodes.Clear();
              expandingNode_ = true;
              try {
                parentTreeNode.Expand();
              }
              finally {
                expandingNode_ = false;
              }
            }
          }
        }
        finally {
          EndUpdate();
        }
        if (Nodes.Count == 0) {
          navHistory_.Clear();
          navHistoryIndex_ = -1;
          OnCanNavigateChanged();
        }
      }
      finally {
        removingChildren_ = false;
      }
    }


    /// <summary>
    /// Replays queued events in arrival order by calling the direct handlers, not the queuing
    /// wrappers. An event queued during the replay is picked up by the same loop, because each
    /// entry is removed only after it is processed.
    /// </summary>
    private void ProcessPendingOperations() {
      BeginUpdate();
      try {
        while (internalOperations_.Count > 0) {
          Devart.Shell.Common.Hierarchy.InternalOperation op = internalOperations_[0];
          switch (op.Name) {
            case "NodeAdded":
              OnHierarchyNodeAdded((NodeAddedEventArgs)op.Args);
              break;
            case "NodeDeleted":
              OnHierarchyNodeDeleted((NodeEventArgs)op.Args);
              break;
            case "NodeChanged":
              OnHierarchyNodeChanged((NodeEventArgs)op.Args);
              break;
            case "NodeMovedOperation":
              onHierarchyNodeMoved((NodeAddedEventArgs)op.Args);
              break;
            case "NodeChildrenRemoved":
              OnHierarchyNodeChildrenRemoved((NodeEventArgs)op.Args);
              break;
          }
          internalOperations_.RemoveAt(0);
        }
      }
      finally {
        EndUpdate();
      }
    }
    /// <summary>
    /// Removes the queued events of one hierarchy. The index is stepped back after each removal, so
    /// the next entry is not skipped.
    /// </summary>
    private void ClearPendingOpsForHier(IHierarchy h) {
      for (int i = 0; i < internalOperations_.Count; i++) {
        Devart.Shell.Common.Hierarchy.InternalOperation op = internalOperations_[i];
        IHierarchy hierAux = null;
        if (op.Args is NodeAddedEventArgs) {
          hierAux = (op.Args as NodeAddedEventArgs).Hierarchy;
        } else if (op.Args is NodeEventArgs) {
          hierAux = (op.Args as NodeEventArgs).Hierarchy;
        }
        if (hierAux == h) {
          internalOperations_.Remove(op);
          i--;
        }
      }
    }

    /// <summary>
    /// Ends a label edit in progress. Returns true when there was one, which lets ProcessDialogKey
    /// swallow Escape.
    /// </summary>
    private bool CleanEditNodes() {
      if (GetEditingNode() != null) {
        FinishEditNode(true);
        return true;
      }
      return false;
    }
    /// <summary>
    /// Re-adds whatever the hierarchy now lists as children. AddNode returns existing tree nodes
    /// unchanged, so only new children appear. When the hierarchy lists none, a lone placeholder is
    /// removed, so the expand button goes away.
    /// </summary>
    private void OnHierarchyNodeChildrenInvalidated(IHierarchy hierarchy, INode node) {
      INode itemNode = (node == null) ? (INode)hierarchyRoots_[hierarchy] : node;
      Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(itemNode);
      IList children = null;
      BeginUpdate();
      try {
        children = hierarchy.GetChildren(node);
        if (children != null) {
          for (int i = 0; i < children.Count; i++) {
            AddNode((INode)children[i], itemNode);
          }
        }
      }
      finally {
        EndUpdate();
        if ((children == null) || (children.Count == 0)) {
          if (GetHiddenNodeFromTreeNode(treeNode) != null) {
            treeNode.Nodes.Clear();
          }
        }
      }
    }

    /// <summary>
    /// Loads the children the hierarchy already holds. Any child marked expanded is expanded and
    /// filled recursively, so the earlier expansion state comes back. Skipped while the hierarchy
    /// is refreshing, since its Refreshed event completes the load.
    /// </summary>
    private void UpdateNodeLoadingState(IHierarchy hierarchy, INode node) {
      if (hierarchy.IsRefreshing) {
        return;
      }
      INode itemNode = (node == null) ? (INode)hierarchyRoots_[hierarchy] : node;
      Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(itemNode);
      IList children = hierarchy.GetChildren(node);
      BeginUpdate();
      try {
        if (children != null) {
          for (int i = 0; i < children.Count; i++) {
            INode childNode = (INode)children[i];
            Crownwood.DotNetMagic.Controls.Node child = AddNode(childNode, itemNode);
            if (childNode.IsExpanded && child != null) {
              child.Expand();
              UpdateNodeLoadingState(childNode.ParentHierarchy, childNode);
            }
          }
        }
      }
      finally {
        EndUpdate();
      }
      if ((children == null) || (children.Count == 0)) {
        if (GetHiddenNodeFromTreeNode(treeNode) != null) {
          treeNode.Nodes.Clear();
        }
      }
    }

    /// <summary>
    /// Throws while the hierarchy is already refreshing; BeforeExpand catches that, restores the
    /// placeholder and cancels. A child count of -1 only records the node as the refresh target and
    /// leaves expansion to the Refreshed handler. Any other count loads the children at once and
    /// expands the node.
    /// </summary>
    private void BeginRefreshNode(IHierarchy hierarchy, INode node) {
      if (hierarchy.IsRefreshing) {
        throw new OperationCanceledException();
      }
      if ((hierarchy.GetChildCount(node) == -1)) {
        INode moveCurrentNode = (node == null) ? (INode)hierarchyRoots_[hierarchy] : node;
        refreshNode_ = moveCurrentNode;
        refreshedHierarchy_ = hierarchy;
        return;
      }
      UpdateNodeLoadingState(hierarchy, node);
      INode oldNode = (node == null) ? (INode)hierarchyRoots_[hierarchy] : node;
      var treeNode = GetNode(oldNode);
      if (treeNode != null) {
        if (GetHiddenNodeFromTreeNode(treeNode) != null) {
          treeNode.Nodes.Clear();
        }
        else {
          nodesListLoading_ = true;
          try {
            treeNode.Expand();
          }
          finally {
            nodesListLoading_ = false;
          }
        }
        UpdateNodeText(treeNode, oldNode, false);
      }
    }
    private Crownwood.DotNetMagic.Controls.Node GetNode(INode node) {
      if (node != null) {
        return (Crownwood.DotNetMagic.Controls.Node)nodeLink_[node];
      }
      return null;
    }

    /// <summary>
    /// Only the first lock turns off user expand and collapse, sets the wait cursor and raises
    /// Lock. Later locks only add to the list.
    /// </summary>
    private void LockControl(IHierarchy hierarchy) {
      bool firstLock = refreshingHierarchies_.Count == 0;
      refreshingHierarchies_.Add(hierarchy);
      if (firstLock) {
        CanUserExpandCollapse = false;
        Cursor = Cursors.WaitCursor;
        OnLock();
      }
    }

    /// <summary>
    /// When the last refreshing hierarchy is removed, the control restores expand, collapse and the
    /// cursor. It then replays queued events before raising Unlock, so subscribers see the final
    /// tree. An empty tree is repainted to remove the loading message.
    /// </summary>
    private void UnlockControl(IHierarchy hierarchy, bool afterError) {
      if (refreshingHierarchies_.Count == 0) {
        return;
      }
      refreshingHierarchies_.Remove(hierarchy);
      if (refreshingHierarchies_.Count == 0) {
        CanUserExpandCollapse = true;
        Cursor = Cursors.Arrow;
        ProcessPendingOperations();
        OnUnlock(afterError);
        if (Nodes.Count == 0) {
          Refresh();
        }
      }
    }

    private void CollapseProcessedNode() {
      if (refreshNode_ != null) {
        CollapseNode(refreshNode_);
      }
    }
    /// <summary>
    /// The delegate field names are crossed: onNodeAddedE_ handles NodeMoved, while
    /// onNodeInsertedE_ handles NodeAdded.
    /// </summary>
    private void SubscribeHierarchyEvents(IHierarchy hierarchy) {
      hierarchy.NodeMoved += onNodeAddedE_;
      hierarchy.NodeAdded += onNodeInsertedE_;
      hierarchy.NodeChanged += onNodeChangedE_;
      hierarchy.NodeChildrenInvalidated += onNodeChildrenInvalidatedE_;
      hierarchy.NodeDeleted += onNodeDeletedE_;
      hierarchy.AsyncError += onIHierarchyAsyncError_;
      hierarchy.NodeChildrenRemoved += onNodeChildrenRemovedE_;
      hierarchy.RefreshStarted += onHierarchyRefreshStartedE_;
      hierarchy.Refreshed += onHierarchyRefreshed_;
      hierarchy.Canceled += onHierarchyCanceled_;
    }

    private void UnsubscribeHierarchyEvents(IHierarchy hierarchy) {
      hierarchy.NodeMoved -= onNodeAddedE_;
      hierarchy.NodeAdded -= onNodeInsertedE_;
      hierarchy.NodeChanged -= onNodeChangedE_;
      hierarchy.NodeChildrenInvalidated -= onNodeChildrenInvalidatedE_;
      hierarchy.NodeDeleted -= onNodeDeletedE_;
      hierarchy.AsyncError -= onIHierarchyAsyncError_;
      hierarchy.NodeChildrenRemoved -= onNodeChildrenRemovedE_;
      hierarchy.RefreshStarted -= onHierarchyRefreshStartedE_;
      hierarchy.Refreshed -= onHierarchyRefreshed_;
      hierarchy.Canceled -= onHierarchyCanceled_;
    }
    /// <summary>
    /// Inserts after the given sibling. A null sibling means the front, and an empty collection
    /// gets a plain Add. With [A, B, C], sibling B inserts at 2, giving [A, B, X, C]; sibling C, or
    /// a sibling not found, appends. If insertion changed the parent's expanded state, it is
    /// toggled back.
    /// </summary>
    private void AddNodeToCollection(Crownwood.DotNetMagic.Controls.Node node, Crownwood.DotNetMagic.Controls.Node prevSiblingNode, Crownwood.DotNetMagic.Controls.NodeCollection collection) {
      bool isParentNodeExpanded = false;
      if (collection.ParentNode != null) {
        isParentNodeExpanded = collection.ParentNode.IsExpanded;
      }
      if (collection.Count == 0) {
        collection.Add(node);
      }
      else if (prevSiblingNode == null) {
        collection.Insert(0, node);
      } else {
        int index = collection.IndexOf(prevSiblingNode);
        if (index == -1 || (index = index + 1) == collection.Count) {
          collection.Add(node);
        } else {
          collection.Insert(index, node);
        }
      }
      if ((collection.ParentNode != null) && (isParentNodeExpanded != collection.ParentNode.IsExpanded)) {
        collection.ParentNode.Toggle();
      }
    }
    /// <summary>
    /// Appends at the end of the parent's children; used when loading whole child lists.
    /// </summary>
    private Crownwood.DotNetMagic.Controls.Node AddNode(INode node, INode parentNode) {
      return AddNodeHandler(node, parentNode, null, true);
    }

    /// <summary>
    /// Inserts after the given sibling; used for single NodeAdded events.
    /// </summary>
    private Crownwood.DotNetMagic.Controls.Node AddNodeNow(INode node, INode parentNode, INode prevSiblingNode) {
      return AddNodeHandler(node, parentNode, prevSiblingNode, false);
    }

    /// <summary>
    /// Returns the existing tree node if the INode is already shown. Returns null when the parent
    /// is not in the tree. Otherwise it creates the node, sets its image, font, placeholder or
    /// expansion, check style and text, and registers it in nodeLink_ last. A new node starts
    /// Checked only when its parent is Checked.
    /// </summary>
    private Crownwood.DotNetMagic.Controls.Node AddNodeHandler(INode node, INode parentNode, INode prevSiblingNode, bool attachToEnd) {
      if (node == null) {
        return null;
      }
      Crownwood.DotNetMagic.Controls.Node newNode = GetNode(node);
      if (newNode != null) {
        return newNode;
      }
      Crownwood.DotNetMagic.Controls.NodeCollection parentTreeNodes = null;
      Crownwood.DotNetMagic.Controls.Node parentNodeInControl = this.GetNode(parentNode);
      if (parentNodeInControl != null) {
        // Real children replace the parent's placeholder.
        if (GetHiddenNodeFromTreeNode(parentNodeInControl) != null) {
          parentNodeInControl.Nodes.Clear();
        }
        parentTreeNodes = parentNodeInControl.Nodes;
      } else if (parentNode == null) {
        parentTreeNodes = Nodes;
      } else {
        return null;
      }
      if (parentTreeNodes == null) {
        return newNode;
      }
      Crownwood.DotNetMagic.Controls.Node possiblyHiddenNewNode = GetHiddenNodeFromTreeNode(parentNodeInControl);
      if (possiblyHiddenNewNode == null) {
        newNode = new Crownwood.DotNetMagic.Controls.Node();
        if (attachToEnd) {
          parentTreeNodes.Add(newNode);
        } else {
          Crownwood.DotNetMagic.Controls.Node prevSiblingInControl = this.GetNode(prevSiblingNode);
          AddNodeToCollection(newNode, prevSiblingInControl, parentTreeNodes);
        }
      } else {
        newNode = possiblyHiddenNewNode;
        newNode.Visible = true;
        newNode.ResetImage();
        newNode.ResetSelectedImage();
      }
      
      newNode.Tag = node;
      SetNodeImage(node, newNode);
      newNode.NodeFont = node.Font;
      // Nodes that can have children get three-state checks, so they can show Mixed; leaves get
      // two-state checks.
      if (CanHaveChildren(node)) {
        if (node.IsExpanded) {
          expandingNode_ = true;
          try {
            newNode.Expand();
          }
          finally {
            expandingNode_ = false;
          }
        } else {
          AddTempNode(newNode);
        }
        newNode.CheckStates = checkMode_ == NodeCheckMode.NoCheck ? Crownwood.DotNetMagic.Controls.NodeCheckStates.None : Crownwood.DotNetMagic.Controls.NodeCheckStates.ThreeStateCheck;
      } else {
        newNode.CheckStates = checkMode_ == NodeCheckMode.NoCheck ? Crownwood.DotNetMagic.Controls.NodeCheckStates.None : Crownwood.DotNetMagic.Controls.NodeCheckStates.TwoStateCheck;
      }
      UpdateNodeText(newNode, node, false);

      setCheckedLock_ = true;
      // setCheckedLock_ keeps BeforeCheck and AfterCheck from treating the initial check state as
      // a user click.
      DoSetTreeNodeChecked(newNode, parentNodeInControl == null || parentNodeInControl.CheckState != Crownwood.DotNetMagic.Controls.CheckState.Checked ? CheckState.Unchecked : CheckState.Checked, false);
      setCheckedLock_ = false;

      // The earlier GetNode check guarantees the key is new, so Hashtable.Add does not meet a
      // duplicate.
      lock (nodeLink_.SyncRoot) {
        nodeLink_.Add(node, newNode);
      }
      return newNode;
    }

    /// <summary>
    /// A node marked IsAlwaysLeaf can still have children when it owns a nested hierarchy.
    /// </summary>
    private bool CanHaveChildren(INode node) {
      return !node.IsAlwaysLeaf || node.HasNestedHierarchy;
    }
    /// <summary>
    /// Adds a placeholder child unless one is already the node's only child. The placeholder has no
    /// image, no check box and a null Tag.
    /// </summary>
    private void AddTempNode(Crownwood.DotNetMagic.Controls.Node treeNode) {
      if (treeNode != null && GetHiddenNodeFromTreeNode(treeNode) == null) {
        Crownwood.DotNetMagic.Controls.Node hiddenNode = new Crownwood.DotNetMagic.Controls.Node(FakeNodeText);
        hiddenNode.Image = null;
        hiddenNode.SelectedImage = null;
        hiddenNode.CheckStates = Crownwood.DotNetMagic.Controls.NodeCheckStates.None;
        treeNode.Nodes.Add(hiddenNode);
      }
    }
    /// <summary>
    /// Unregisters the INode before removing the tree node, so GetNode stops returning a node that
    /// is being disposed. removingTreeNode_ makes BeforeSelect cancel user selection during the
    /// removal.
    /// </summary>
    private void DeleteTreeNode(Crownwood.DotNetMagic.Controls.Node treeNode) {
      if (treeNode == null) {
        return;
      }
      lock (nodeLink_.SyncRoot) {
        if (treeNode.Tag != null) {
          nodeLink_.Remove(treeNode.Tag);
        }
      }
      removingTreeNode_ = true;
      try {
        treeNode.Remove();
        treeNode.Dispose();
      }
      finally {
        removingTreeNode_ = false;
      }
    }

    /// <summary>
    /// Walks backwards, because each removal shifts later indexes. Nodes of other hierarchies are
    /// searched for nested nodes of this one, and placeholders are skipped.
    /// </summary>
    private void RemoveNodesInCollection(Crownwood.DotNetMagic.Controls.NodeCollection collection, IHierarchy hierarchy) {
      for (int i = collection.Count - 1; i > -1; i--) {
        Crownwood.DotNetMagic.Controls.Node treeNode = collection[i];
        if (!IsFakeNode(treeNode)) {
          if (((INode)treeNode.Tag).ParentHierarchy == hierarchy) {
            RemoveChildNode(treeNode, true);
          }
          else {
            RemoveNodesInCollection(treeNode.Nodes, hierarchy);
          }
        }
      }
    }

    /// <summary>
    /// Removes descendants first, so every nodeLink_ entry below the node is dropped. Only the
    /// top-level call can set clickNavigation_, which allows the selection move that removal
    /// causes.
    /// </summary>
    private void RemoveChildNode(Crownwood.DotNetMagic.Controls.Node treeNode, bool selectPrev) {
      while (treeNode.Nodes.Count > 0) {
        RemoveChildNode(treeNode.Nodes[0], false);
      }
      if (selectPrev) {
        clickNavigation_ = true;
      }
      try {
        DeleteTreeNode(treeNode);
      }
      finally {
        if (selectPrev) {
          clickNavigation_ = false;
        }
      }
    }

    private void RemoveNode(INode node) {
      Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(node);
      if (treeNode != null) {
        RemoveChildNode(treeNode, true);
      }
    }
    /// <summary>
    /// Drops history entries for the hierarchy, moving the index back for each entry removed at or
    /// before it. With entries [a, x, b, x] and index 3, both x entries go and the index becomes 1.
    /// Then the hierarchy's nodes and registration are removed, provided it is still attached.
    /// </summary>
    private void HierarchyRemoveHandler(IHierarchy hierarchy) {
      if ((hierarchy == null)) {
        return;
      }
      int aux = this.navHistory_.Count;
      for (int i = 0; i < this.navHistory_.Count; i++) {
        if (this.navHistory_[i].hier == hierarchy) {
          if (i <= navHistoryIndex_) {
            navHistoryIndex_--;
          }
          this.navHistory_.RemoveAt(i--);
        }
      }
      if (aux != this.navHistory_.Count) {
        OnCanNavigateChanged();
      }
      
      if (hierarchyRoots_.Contains(hierarchy)) {
        hierarchy.HierarchyWindow = null;
        UnsubscribeHierarchyEvents(hierarchy);
        RemoveNodesInCollection(Nodes, hierarchy);
        lock (hierarchyRoots_.SyncRoot) {
          hierarchyRoots_.Remove(hierarchy);
        }
        lock (hierarchies_.SyncRoot) {
          hierarchies_.Remove(hierarchy);
        }
        SetFocusedNode(false);
        OnHierarchyRemoved(hierarchy);
      }
    }
    /// <summary>
    /// Uses the node's own image when it has one. Otherwise it asks the image repository for an
    /// index built from the icon and overlay indexes, and clears any explicit image so the index
    /// takes effect.
    /// </summary>
    private void SetNodeImage(INode source, Crownwood.DotNetMagic.Controls.Node destination) {
      if (source.Image != null) {
        destination.Image = destination.SelectedImage = source.Image;
      } else {
        destination.Image = destination.SelectedImage = null;
        destination.ImageIndex = destination.SelectedImageIndex = imageRepository_.GetImageIndex(source.IconIndex, source.OverlayIndex, SkinColors.LightLightGray);
      }
    }
    /// <summary>
    /// A placeholder has the fake text and no Tag; both must hold.
    /// </summary>
    private bool IsFakeNode(Crownwood.DotNetMagic.Controls.Node treeNode) {
      return treeNode != null && treeNode.Text == FakeNodeText && treeNode.Tag == null;
    }
    /// <summary>
    /// Returns the placeholder only when it is the node's sole child, which is how this control
    /// marks a node whose children are not loaded.
    /// </summary>
    private Crownwood.DotNetMagic.Controls.Node GetHiddenNodeFromTreeNode(Crownwood.DotNetMagic.Controls.Node treeNode) {
      if (treeNode == null || treeNode.Nodes.Count != 1 || !IsFakeNode(treeNode.Nodes[0])) {
        return null;
      }
      return treeNode.Nodes[0];
    }
    /// <summary>
    /// Shows the command-bar popup for the selected nodes. inContextShortcut_ stays set while the
    /// popup runs, so UpdateCommandHandler forwards command updates during that time.
    /// </summary>
    private void DoShowPopupMenu(Point position) {
      if (!allowPopupMenu_) {
        return;
      }
      ICommandTarget commandTarget = null;
      List<INode> nodes = (List<INode>)GetCurrentCommandTargetAndContextNodes(ref commandTarget);
      if (nodes != null) {
        try {
          inContextShortcut_ = true;
                    ServiceManager.CommandBars.ShowPopup(position, nodes, commandTarget);
        }
        finally {
          inContextShortcut_ = false;
        }
      }
    }
    /// <summary>
    /// With exactly one attached hierarchy, its popup provider becomes the target. Otherwise the
    /// selected nodes must all share one provider; if any two differ, the target is null. The
    /// selected nodes are returned in every case.
    /// </summary>
    private IList<INode> GetCurrentCommandTargetAndContextNodes(ref ICommandTarget commandTarget) {
      IList<INode> contextObjects = SelectedNodes;
      commandTarget = null;
      if (hierarchies_.Count == 1) {
        commandTarget = ServiceManager.CommandBars.GetPopupProvider(hierarchies_[0].GetType());
      } else {
        for (int i = 0; i < contextObjects.Count; i++) {
          INode node = contextObjects[i];
          if (commandTarget == null) {
            commandTarget = ServiceManager.CommandBars.GetPopupProvider(node.ParentHierarchy.GetType());
          } else if (ServiceManager.CommandBars.GetPopupProvider(node.ParentHierarchy.GetType()) != commandTarget) {
            commandTarget = null;
            return contextObjects;
          }
        }
      }
      return contextObjects;
    }
    /// <summary>
    /// Registers the hierarchy once, with root node null for top level or the owning node for a
    /// nested hierarchy. It subscribes to its events and points its HierarchyWindow here. Then it
    /// raises HierarchyUnfolding and starts loading the hierarchy's top-level children under that
    /// root.
    /// </summary>
    private void AddHierAfterRefresh(IHierarchy hierarchy, INode node) {
      if (hierarchy == null) {
        return;
      }
      lock (hierarchyRoots_.SyncRoot) {
        if (!hierarchyRoots_.Contains(hierarchy)) {
          SubscribeHierarchyEvents(hierarchy);
          hierarchyRoots_.Add(hierarchy, node);
          hierarchy.HierarchyWindow = this;
          OnHierarchyAdded(hierarchy);
        }
      }
      lock (hierarchies_.SyncRoot) {
        if (!hierarchies_.Contains(hierarchy)) {
          hierarchies_.Add(hierarchy);
        }
      }
      NodeHierarchyUnfolding(node, hierarchy);
      BeginRefreshNode(hierarchy, null);
    }
    /// <summary>
    /// Sets the node from its children. With isAll true it becomes Checked only if every child is
    /// Checked; with isAll false it becomes Unchecked only if every child is Unchecked; any other
    /// mix gives Mixed. A node with no children takes the state isAll asks for.
    /// </summary>
    private void SetTreeNodeChecked(Crownwood.DotNetMagic.Controls.Node node, bool isAll) {
      bool notIsAll = false;
      if (isAll) {
        foreach (Crownwood.DotNetMagic.Controls.Node child in node.Nodes) {
          if (child.CheckState != Crownwood.DotNetMagic.Controls.CheckState.Checked) {
            notIsAll = true;
            break;
          }
        }
      } else {
        foreach (Crownwood.DotNetMagic.Controls.Node child in node.Nodes) {
          if (child.CheckState != Crownwood.DotNetMagic.Controls.CheckState.Unchecked) {
            notIsAll = true;
            break;
          }
        }
      }
      if (notIsAll) {
        node.CheckState = Crownwood.DotNetMagic.Controls.CheckState.Mixed;
      } else {
        if (isAll) {
          node.CheckState = Crownwood.DotNetMagic.Controls.CheckState.Checked;
        } else {
          node.CheckState = Crownwood.DotNetMagic.Controls.CheckState.Unchecked;
        }
      }
    }

    /// <summary>
    /// Recomputes each ancestor up to the root with the same isAll. After a leaf is checked while
    /// its siblings are unchecked, the parent becomes Mixed, and so does the grandparent, because
    /// the parent is not Checked.
    /// </summary>
    private void UpdateParentsCheckState(Crownwood.DotNetMagic.Controls.Node node, bool isAll) {
      Crownwood.DotNetMagic.Controls.Node parent = node.Parent;
      if (parent != null) {
        SetTreeNodeChecked(parent, isAll);
        if (parent.Parent != null) {
          UpdateParentsCheckState(parent, isAll);
        }
      }
    }

    /// <summary>
    /// Sets the node and, when loaded, all descendants to the requested state, then derives the
    /// node's own state from its children. A child left unchanged because its load failed can make
    /// the node Mixed. Indeterminate changes nothing and throws in OnlyCheckOne mode. With
    /// updateParent set, ancestors are recomputed.
    /// </summary>
    private void DoSetTreeNodeChecked(Crownwood.DotNetMagic.Controls.Node node, CheckState checkState, bool updateParent) {
      if (loadingErrorNodes_ != null) {
        INode attachedNodeObject = node.Tag as INode;
        if (attachedNodeObject != null && loadingErrorNodes_.IndexOf(attachedNodeObject) > -1) {
          return;
        }
      }
      Crownwood.DotNetMagic.Controls.CheckState newState = Crownwood.DotNetMagic.Controls.CheckState.Unchecked;
      if (checkState != CheckState.Indeterminate) {
        newState = (checkState == CheckState.Checked) ? Crownwood.DotNetMagic.Controls.CheckState.Checked : Crownwood.DotNetMagic.Controls.CheckState.Unchecked;
        if (GetHiddenNodeFromTreeNode(node) == null) {
          foreach (Crownwood.DotNetMagic.Controls.Node childNode in node.Nodes) {
            DoSetTreeNodeChecked(childNode, checkState, false);
            if (childNode.Checked) {
              // A checked child turns an Unchecked result into Mixed, and an unchecked child turns
              // a Checked result into Mixed.
              newState = (newState == Crownwood.DotNetMagic.Controls.CheckState.Unchecked)
                 ? Crownwood.DotNetMagic.Controls.CheckState.Mixed : newState;
            } else {
              newState = (newState == Crownwood.DotNetMagic.Controls.CheckState.Checked)
                ? Crownwood.DotNetMagic.Controls.CheckState.Mixed : newState;
            }
          }
        }
        node.CheckState = newState;
      } else {
        if (this.NodeCheckMode == NodeCheckMode.OnlyCheckOne) {
          throw new ArgumentException();
        }
      }
      if (updateParent) {
        this.UpdateParentsCheckState(node, node.Checked);
      }
    }
    /// <summary>
    /// When a check is waiting on loads, each finished hierarchy is crossed off. Once none remain,
    /// the check is applied as Checked and the wait flag is set to false.
    /// </summary>
    private void CheckOperationResetStatus(IHierarchy h) {
      if (attachedToCheckedNodeRetrieving_.HasValue && attachedToCheckedNodeRetrieving_.Value) {
        if (failedToRefreshHierarchies_.Contains(h)) {
          failedToRefreshHierarchies_.Remove(h);
        }
        if (failedToRefreshHierarchies_.Count == 0) {
          HandleTreeNodesChecked(CheckState.Checked);
          attachedToCheckedNodeRetrieving_ = false;
        }
      }
    }
    /// <summary>
    /// A leaf is checked at once. For other nodes, each hierarchy involved is asked for every
    /// descendant; a null answer from one that is not refreshing means it must load first and goes
    /// on the waiting list. The check is applied here only when no hierarchy had to wait; otherwise
    /// it is applied by CheckOperationResetStatus during the message pumping below.
    /// </summary>
    private void DoSetNodeChecked(INode node, CheckState checkState) {
      if (node != null && node.IsAlwaysLeaf) {
        HandleTreeNodesChecked(checkState);
        return;
      }
      ArrayList hierarchies;
      if (node == null) {
        hierarchies = new ArrayList(hierarchies_);
      } else {
        hierarchies = new ArrayList();
        hierarchies.Add(node.ParentHierarchy);
      }
      attachedToCheckedNodeRetrieving_ = false;
      for (int i = 0; i < hierarchies.Count; i++) {
        IHierarchy hierarchy = (IHierarchy)hierarchies[i];
        if (!hierarchy.IsRefreshing && hierarchy.GetChildrenRecursive(node) == null) {
          attachedToCheckedNodeRetrieving_ = true;
          failedToRefreshHierarchies_.Add(hierarchy);
        }
      }
      hierarchies.Clear();
      // Pumps window messages while the waiting hierarchies are refreshing. Their Refreshed
      // handlers run during the pump, with checkNode_ still set.
      for (int i = 0; i < failedToRefreshHierarchies_.Count; i++) {
        IHierarchy hierarchy = failedToRefreshHierarchies_[i];
        if (hierarchy.IsRefreshing) {
          i = 0;
        }
        while (hierarchy.IsRefreshing) {
          Application.DoEvents();
        }
      }
      if (attachedToCheckedNodeRetrieving_.HasValue && !attachedToCheckedNodeRetrieving_.Value) {
        HandleTreeNodesChecked(checkState);
      }
    }
    /// <summary>
    /// Sets marks from the operation's node, or from every root when checkNode_ is null, and
    /// updates ancestors. It then reports the affected nodes through NodeStateChanged.
    /// </summary>
    private void HandleTreeNodesChecked(CheckState checkState) {
      setCheckedLock_ = true;
      try {
        if (checkNode_ == null) {
          foreach (Crownwood.DotNetMagic.Controls.Node node in Nodes) {
            this.DoSetTreeNodeChecked(node, checkState, true);
          }
          this.ApplyCheckedNodesBatch(null, checkState);
        } else {
          Crownwood.DotNetMagic.Controls.Node checkedNode = GetNode(checkNode_);
          if (checkedNode != null) {
            this.DoSetTreeNodeChecked(checkedNode, checkState, true);
          }
          this.ApplyCheckedNodesBatch(checkNode_, checkState);
        }
      }
      finally {
        setCheckedLock_ = false;
      }
    }

    /// <summary>
    /// Gathers the topmost checked nodes and, for each one that can have children, its descendants.
    /// It then raises NodeStateChanged with that list even when the list is empty.
    /// </summary>
    private void ApplyCheckedNodesBatch(INode node, CheckState checkState) {
      ArrayList checkedNodes = new ArrayList();
      AppendCheckedNodes(checkedNodes, Nodes);
      List<INode> appNodes = new List<INode>();
      foreach (INode attachedNodeObject in checkedNodes) {
        appNodes.Add(attachedNodeObject);
        if (!attachedNodeObject.IsAlwaysLeaf && attachedNodeObject.ParentHierarchy != null) {
          AppendFakeNodes(appNodes, attachedNodeObject);
        }
      }
      if (NodeStateChanged != null)
        NodeStateChanged(this, new NodeStateChangeEventArgs(node, checkState, appNodes));
    }
    /// <summary>
    /// Stops at a checked node, whose descendants are added later by AppendFakeNodes, and looks
    /// inside unchecked or mixed nodes for checked descendants. Placeholders have no INode Tag and
    /// are skipped.
    /// </summary>
    private void AppendCheckedNodes(ArrayList checkedNodes, Crownwood.DotNetMagic.Controls.NodeCollection nodes) {
      foreach (Crownwood.DotNetMagic.Controls.Node treeNode in nodes) {
        if (treeNode.Tag is INode) {
          Crownwood.DotNetMagic.Controls.CheckState nodeCheckState = treeNode.CheckState;
          if (nodeCheckState == Crownwood.DotNetMagic.Controls.CheckState.Checked) {
            checkedNodes.Add(treeNode.Tag);
          } else if (nodeCheckState == Crownwood.DotNetMagic.Controls.CheckState.Unchecked || nodeCheckState == Crownwood.DotNetMagic.Controls.CheckState.Mixed) {
            AppendCheckedNodes(checkedNodes, treeNode.Nodes);  
          }
        }
      }
    }
    /// <summary>
    /// In CheckChildren mode, only the loaded children that are checked in the tree are added. In
    /// other modes the hierarchy's full child lists are used, including children never shown. Both
    /// cases recurse into children that can have children.
    /// </summary>
    private void AppendFakeNodes(IList<INode> appendedFakeNodes, INode appendedNode) {
      IList hierNodes = null;
      if (checkMode_ == NodeCheckMode.CheckChildren) {
        Crownwood.DotNetMagic.Controls.Node treeNode = nodeLink_[appendedNode] as Crownwood.DotNetMagic.Controls.Node;
        if (treeNode != null && GetHiddenNodeFromTreeNode(treeNode) == null) {
          hierNodes = new ArrayList();
          for (int i = 0; i < treeNode.Nodes.Count; i++) {
            Crownwood.DotNetMagic.Controls.Node childNode = treeNode.Nodes[i];
            if (childNode.CheckState == Crownwood.DotNetMagic.Controls.CheckState.Checked) {
              hierNodes.Add(childNode.Tag);
            }
          }
        }
      } else {
        hierNodes = appendedNode.ParentHierarchy.GetChildren(appendedNode);
      }
      if (hierNodes != null) {
        foreach (INode node in hierNodes) {
          appendedFakeNodes.Add(node);
          if (!node.IsAlwaysLeaf && node.ParentHierarchy != null) {
            AppendFakeNodes(appendedFakeNodes, node);
          }
        }
      }
    }
    /// <summary>
    /// Applies the check style to every node below the given collection, skipping placeholders and
    /// their contents.
    /// </summary>
    private void SetCheckedNodesBatch(Crownwood.DotNetMagic.Controls.NodeCollection nodes, Crownwood.DotNetMagic.Controls.NodeCheckStates state) {
      foreach (Crownwood.DotNetMagic.Controls.Node treeNode in nodes) {
        if (!IsFakeNode(treeNode)) {
          treeNode.CheckStates = state;
          SetCheckedNodesBatch(treeNode.Nodes, state);
        }
      }
    }
    /// <summary>
    /// True when subNode is a strict descendant of node, found by walking subNode's Parent chain. A
    /// node does not contain itself, and null on either side gives false.
    /// </summary>
    private bool NodeHierarchyContains(Crownwood.DotNetMagic.Controls.Node node, Crownwood.DotNetMagic.Controls.Node subNode) {
      if (node == null || subNode == null || subNode == node) {
        return false;
      }
      return subNode.Parent == node || NodeHierarchyContains(node, subNode.Parent);
    }
    /// <summary>
    /// Prefers the base selection and falls back to the focus node only when its VC is not null.
    /// </summary>
    private Crownwood.DotNetMagic.Controls.Node GetFocusedOrSelectedNode() {
      if (base.SelectedNode != null) {
        return base.SelectedNode;
      }
      if ((FocusNode != null) && FocusNode.VC != null) {
        return FocusNode;
      }
      return null;
    }
    /// <summary>
    /// A single character searches from the node after the selection, so pressing the same letter
    /// again moves on. A longer prefix that still matches the selection keeps it. With no match and
    /// all typed characters equal, it searches for the first character alone, so typing b three
    /// times steps through nodes starting with b.
    /// </summary>
    private void FindByText() {
      string text = key_.ToString();
      Crownwood.DotNetMagic.Controls.Node treeNode = base.SelectedNode;
      if ((treeNode != null) && text.Length > 1 && string.Compare(treeNode.Text, 0, text, 0, text.Length, true) == 0) {
        return;
      }
      Crownwood.DotNetMagic.Controls.Node startNode = (treeNode == null) ? null : (text.Length == 1) ? treeNode.NextDisplayedNode : treeNode;
      Crownwood.DotNetMagic.Controls.Node root = FindMatchingNode(startNode, text);
      if (root == null) {
        bool found = true;
        char first = key_[0];
        for (int i = 1; found && key_.Length > 1 && i < key_.Length; i++) {
          found = first.Equals(key_[i]);
        }
        if (found) {
          root = FindMatchingNode((startNode == null) ? null : startNode.NextDisplayedNode, text[0].ToString());
        }
      }
      if (root != null) {
        clickNavigation_ = true;
        try {
          ClearSelection();
          root.Select();
        }
        finally {
          clickNavigation_ = false;
        }
      }
    }
    /// <summary>
    /// Not recorded during key handling. With addToHistory true, the current entry is replaced: it
    /// is removed, entries under its old path and adjacent duplicates are pruned, and the new item
    /// goes in its place. Otherwise the item is inserted after the current entry; at 50 entries the
    /// oldest is dropped first, so index 49 becomes 48 and the new entry lands at 49.
    /// </summary>
    private void SetNodeNavigatedTo(HierarchyNavigationHistoryItem item, bool addToHistory) {
      if (keyNavigation_) {
        return;
      }
      if (addToHistory) {
        if (navHistory_.Count > 0) {
          string lastPath = navHistory_[navHistoryIndex_].nodeForASFromTree;
          navHistory_.RemoveAt(navHistoryIndex_--);
          if (lastPath != string.Empty) {
            hierarchyNavHandlerOptimize(lastPath);
            hierarchyNavRepeatHandlerOptimize();
          }          
        }
      } else {
        if (navHistory_.Count == MAX_NAV_HISTORY_SIZE) {
          if (navHistoryIndex_ > 0) {
            navHistoryIndex_--;
          }
          navHistory_.RemoveAt(0);
        }
      }
      navHistoryIndex_++;
      navHistory_.Insert(navHistoryIndex_, item);
      OnCanNavigateChanged();
    }
    /// <summary>
    /// Removes every entry whose path starts with the given path, which covers the node and
    /// everything below it. The index moves back for each removal at or before it.
    /// </summary>
    private void hierarchyNavHandlerOptimize(string nodePath) {
      for (int i = 0; i < navHistory_.Count; i++) {
        if (navHistory_[i].nodeForASFromTree.StartsWith(nodePath)) {
          if (i <= navHistoryIndex_) {
            navHistoryIndex_--;
          }
          navHistory_.RemoveAt(i--);
        }
      }
    }
    /// <summary>
    /// Collapses runs of equal adjacent entries by removing the earlier entry of each pair. For [A,
    /// A, B] and index 2, the first A goes and the index becomes 1.
    /// </summary>
    private void hierarchyNavRepeatHandlerOptimize() {
      if (navHistory_.Count == 0) {
        return;
      }
      HierarchyNavigationHistoryItem prevItem = navHistory_[0];
      for (int i = 1; i < navHistory_.Count; i++) {
        HierarchyNavigationHistoryItem historyItem = navHistory_[i];
        if (prevItem.nodeForASFromTree == historyItem.nodeForASFromTree) {
          if (i <= navHistoryIndex_) {
            navHistoryIndex_--;
          }
          navHistory_.RemoveAt(i-- - 1);
        }
        prevItem = historyItem;
      }
    }
    /// <summary>
    /// Steps the index when the current selection equals the current entry, then asks the entry's
    /// hierarchy to expand the stored path. For nested hierarchies the root's path is stripped
    /// first, so Server, Db, Tables, T1 under root Server, Db becomes Tables, T1. A path that no
    /// longer resolves purges its entries and stops. Hidden targets, or ones equal to the current
    /// node, are skipped in the same direction until the history ends.
    /// </summary>
    private void NavigateTo(bool isForwardDirection) {
      navigating_ = true;
      try {
        if ((isForwardDirection && CanNavigateForward) || (!isForwardDirection && CanNavigateBack)) {
          INode currNode = GetSelectedNode();
          string currNodePath = GetNodePath(currNode);
          HierarchyNavigationHistoryItem item = navHistory_[navHistoryIndex_];
          if (currNodePath == item.nodeForASFromTree) {
            navHistoryIndex_ += isForwardDirection ? 1 : -1;
            item = navHistory_[navHistoryIndex_];
          }
          string nodePath;
          INode rootNode;
          string rootNodePath;
          INode foundedNode;
          Crownwood.DotNetMagic.Controls.Node treeNode;
          while (true) {
            nodePath = item.nodeForASFromTree;
            rootNode = (INode)hierarchyRoots_[item.hier];
            if (rootNode != null) {
              rootNodePath = GetNodePath(rootNode);
              if (rootNodePath != string.Empty) {
                nodePath = nodePath.Remove(0, rootNodePath.Length).TrimStart(new char[] { Delimiter });
              }
            }
            foundedNode = item.hier.ExpandPath(nodePath, false, false, true);
            if (foundedNode == null) {
              hierarchyNavHandlerOptimize(item.nodeForASFromTree);
              hierarchyNavRepeatHandlerOptimize();
              return;
            }
            nodePath = GetNodePath(foundedNode);
            // When the found node's current path differs from the stored one, the entry is
            // replaced with the current path.
            if (nodePath != item.nodeForASFromTree) {
              HierarchyNavigationHistoryItem navHistoryItem = new HierarchyNavigationHistoryItem(GetNodePath(foundedNode), foundedNode.ParentHierarchy);
              SetNodeNavigatedTo(navHistoryItem, true);
            }
            SelectNode(foundedNode, true);
            treeNode = GetNode(foundedNode);
            if (treeNode != null) {
              if (treeNode.Visible && (foundedNode != currNode))
                break;
              if (isForwardDirection) {
                if (navHistoryIndex_ + 1 >= navHistory_.Count) {
                  return;
                }
                navHistoryIndex_++;
                item = navHistory_[navHistoryIndex_];
              } else {
                if (navHistoryIndex_ - 1 < 0) {
                  return;
                }
                navHistoryIndex_--;
                item = navHistory_[navHistoryIndex_];
              }
            }
          }
          IgnoreEnsureDisplayedH = false;
          try {
            EnsureDisplayed(treeNode);
          }
          finally {
            IgnoreEnsureDisplayedH = false;
          }
        }
      }
      finally {
        OnCanNavigateChanged();
        navigating_ = false;
      }
    }
    /// <summary>
    /// Raised whenever the history or its index may have changed, so back and forward buttons can
    /// refresh their state.
    /// </summary>
    private void OnCanNavigateChanged() {
      if (this.CanNavigateChanged != null) {
        this.CanNavigateChanged(this, EventArgs.Empty);
      }
    }

    private void NodeHierarchyUnfolding(INode node, IHierarchy hierarchy) {
      if (HierarchyUnfolding != null) {
        HierarchyUnfolding(this, new HierarchyUnfoldingEventArgs(node,hierarchy));
      }
    }
    /// <summary>
    /// Returns true when a subscriber received the error; callers then skip the exception message.
    /// </summary>
    private bool DoHierarchyError(HierarchyAsyncErrorEventArgs e) {
      if (HierarchyError != null) {
        HierarchyError(this, e);
        return true;
      }
      return false;
    }
    #region Define control
    /// <summary>
    /// Creates the three timers: 300 ms before a user selection is recorded, 1000 ms before the
    /// typed prefix resets, and 200 ms before a loading suffix appears. It also sets the control
    /// defaults and wires the base tree events to the handlers below. Setting NodeCheckMode and
    /// MultipleSelect here runs their setters, which configure the base control.
    /// </summary>
    private void InitializeComponent() {
      this.components = new Container();
      this.clickNavigationTimer_ = new HierarchyNavigationTimer(this.components);
      this.multiKeyNavigationTimer_ = new System.Windows.Forms.Timer(this.components);
      this.refreshTextOpTimer_ = new System.Windows.Forms.Timer(this.components);
      this.SuspendLayout();
      // 
      // clickNavigationTimer_
      // 
      this.clickNavigationTimer_.Interval = 300;
      this.clickNavigationTimer_.Tick += new EventHandler(this.OnClickNavigationTimerTick);
      // 
      // multiKeyNavigationTimer_
      // 
      this.multiKeyNavigationTimer_.Interval = 1000;
      this.multiKeyNavigationTimer_.Tick += new EventHandler(this.OnMultiKeyNavigationTimerTick);
      // 
      // refreshTextOpTimer_
      // 
      this.refreshTextOpTimer_.Interval = 200;
      this.refreshTextOpTimer_.Tick += new EventHandler(this.OnRefreshTextOpTimerTick);
      // 
      // HierarchyControl
      // 
      this.AllowDefaultAction = true;
      this.NodeCheckMode = NodeCheckMode.NoCheck;
      this.AllowPopupMenu = true;
      this.ExpandOnDragHover = false;
      this.LabelEdit = true;
      this.MultipleSelect = false;
      this.MouseWheelUnits = 3;
      this.Name = "HierarchyControl";
      this.AfterCheck += new Crownwood.DotNetMagic.Controls.NodeEventHandler(this.TreeControl_AfterCheck);
      this.BeforeCheck += new Crownwood.DotNetMagic.Controls.CancelNodeEventHandler(this.TreeControl_BeforeCheck);
      this.BeforeExpand += new Crownwood.DotNetMagic.Controls.CancelNodeEventHandler(this.TreeControl_BeforeExpand);
      this.BeforeLabelEdit += new Crownwood.DotNetMagic.Controls.LabelEditEventHandler(this.TreeControl_BeforeLabelEdit);
      this.BeforeSelect += new Crownwood.DotNetMagic.Controls.CancelNodeEventHandler(this.TreeControl_BeforeSelect);
      this.AfterLabelEdit += new Crownwood.DotNetMagic.Controls.LabelEditEventHandler(this.TreeControl_AfterLabelEdit);
      this.AfterCollapse += new Crownwood.DotNetMagic.Controls.NodeEventHandler(this.TreeControl_AfterCollapse);
      this.AfterSelect += new Crownwood.DotNetMagic.Controls.NodeEventHandler(this.OnAfterSelected);
      this.AfterExpand += new Crownwood.DotNetMagic.Controls.NodeEventHandler(this.TreeControl_AfterExpand);
      this.DoubleClick += new EventHandler(this.OnDoubleClick);
      this.MouseUp += new MouseEventHandler(this.OnMouseUpShowPopupMenu);
      this.DragEnter += new DragEventHandler(this.OnDragEnter);
      this.DragOver += new DragEventHandler(this.OnDragOver);
      this.DragLeave += new EventHandler(this.OnDragLeave);
      this.DragDrop += new DragEventHandler(this.OnDragDrop);
      this.NodeDrag += new Crownwood.DotNetMagic.Controls.StartDragEventHandler(this.TreeControl_StartDrag);
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Cancels dragging a node whose Index is negative.
    /// </summary>
    private void TreeControl_StartDrag(TreeControl treeControl, Crownwood.DotNetMagic.Controls.StartDragEventArgs args) {
      Crownwood.DotNetMagic.Controls.Node attachedNode = args.Object as Crownwood.DotNetMagic.Controls.Node;
      if (attachedNode != null) {
        args.Cancel = attachedNode.Index < 0;
      }
    }
    /// <summary>
    /// First flushes a pending click-navigation record. When the node shows a placeholder, it
    /// starts loading: a nested hierarchy is attached, or the node's own hierarchy loads its
    /// children. The expansion is then cancelled unless nodesListLoading_ is set, so the real
    /// expansion happens when loading completes. A failed start restores the placeholder and
    /// reports the error.
    /// </summary>
    private void TreeControl_BeforeExpand(TreeControl treeControl, Crownwood.DotNetMagic.Controls.CancelNodeEventArgs args) {
      if (clickNavigationTimer_.Enabled) {
        clickNavigationTimer_.Stop();
        OnClickNavigationTimerTick(clickNavigationTimer_, EventArgs.Empty);
      }
      Crownwood.DotNetMagic.Controls.Node treeNode = args.Node;
      INode node = (INode)treeNode.Tag;
      if (node == null) {
        treeNode.Nodes.Clear();
        return;
      }
      if (expandingNode_) {
        return;
      }
      if ((GetHiddenNodeFromTreeNode(treeNode) != null)) {
        refreshTextOpTimer_.Start();
        try {
          // Expanding a checked node in CheckChildren mode marks it as the check target, so its
          // children are checked when they arrive.
          if (this.checkMode_ == NodeCheckMode.CheckChildren && treeNode.CheckState == Crownwood.DotNetMagic.Controls.CheckState.Checked) {
            checkNode_ = node;
            attachedToCheckedNodeRetrieving_ = true;
          }
          if (node.HasNestedHierarchy) {
            AddHierAfterRefresh(node.NestedHierarchy, node);
          } else {
            BeginRefreshNode(node.ParentHierarchy, node);
          }
        } catch (Exception e) {
          refreshTextOpTimer_.Stop();
          AddTempNode(treeNode);
          args.Cancel = true;
          ServiceManager.HandleException(this, e);
        }
        if (!nodesListLoading_) {
          args.Cancel = true;
        }
      }
    }
    /// <summary>
    /// Keeps the INode's IsExpanded in sync. During a control-driven load it applies the node's
    /// filter to the new children.
    /// </summary>
    private void TreeControl_AfterExpand(TreeControl treeControl, Crownwood.DotNetMagic.Controls.NodeEventArgs args) {
      Crownwood.DotNetMagic.Controls.Node treeNode = args.Node;
      INode node = treeNode.Tag as INode;
      if (node != null) {
        node.IsExpanded = true;
        INodesFilter filter;
        if (nodesListLoading_ && node.AllowFilterChildren && IsNodeHasFilter(treeNode, out filter)) {
          FilterNodeChildren(treeNode, node, filter);
        }
        SetNodeImage(node, treeNode);
      }
    }

    /// <summary>
    /// Ignores changes the control makes itself and cancels user clicks while a check operation is
    /// running. A click on a Mixed node is flagged for AfterCheck.
    /// </summary>
    private void TreeControl_BeforeCheck(TreeControl treeControl, Crownwood.DotNetMagic.Controls.CancelNodeEventArgs args) {
      if (setCheckedLock_) {
        return;
      }
      if (checkNode_ != null) {
        args.Cancel = true;
        return;
      }
      if (args.Node.CheckState == Crownwood.DotNetMagic.Controls.CheckState.Mixed) {
        checkCheckedBeforeCheck_ = true;
      }
    }

    /// <summary>
    /// Turns the user's click into a full check operation. A click on a Mixed node ends Checked,
    /// and any Mixed result becomes Unchecked. In OnlyCheckOne mode, a node whose children are not
    /// loaded is unchecked again after the operation.
    /// </summary>
    private void TreeControl_AfterCheck(TreeControl treeControl, Crownwood.DotNetMagic.Controls.NodeEventArgs args) {
      if (setCheckedLock_) {
        return;
      }
      setCheckedLock_ = true;
      if (checkCheckedBeforeCheck_) {
        args.Node.CheckState = Crownwood.DotNetMagic.Controls.CheckState.Checked;
        checkCheckedBeforeCheck_ = false;
      }
      try {
        if (args.Node.CheckState == Crownwood.DotNetMagic.Controls.CheckState.Mixed) {
          args.Node.CheckState = Crownwood.DotNetMagic.Controls.CheckState.Unchecked;
        }
      }
      finally {
        setCheckedLock_ = false;
      }
      CheckState checkState = CheckState.Unchecked;
      if (args.Node.CheckState == Crownwood.DotNetMagic.Controls.CheckState.Checked) {
        checkState = CheckState.Checked;
      } else if (args.Node.CheckState == Crownwood.DotNetMagic.Controls.CheckState.Mixed) {
        checkState = CheckState.Indeterminate;
      }
      SetNodeChecked((INode)args.Node.Tag, checkState);
      if ((checkMode_ == NodeCheckMode.OnlyCheckOne) && (GetHiddenNodeFromTreeNode(args.Node) != null)) {
        try {
          setCheckedLock_ = true;
          args.Node.Checked = false;
        }
        finally {
          setCheckedLock_ = false;
        }
      }
    }

    /// <summary>
    /// Cancelled while locked, read-only, or when the node refuses edits. Otherwise the editor
    /// starts with the node's EditText, which may differ from the shown text.
    /// </summary>
    private void TreeControl_BeforeLabelEdit(TreeControl treeControl, Crownwood.DotNetMagic.Controls.LabelEditEventArgs args) {
      args.Cancel = Locked || isReadOnly_;
      if (!args.Cancel) {
        INode node = (INode)args.Node.Tag;
        args.Cancel = !node.CanEditText;
        args.Label = node.EditText;
      }
    }

    /// <summary>
    /// An empty or unchanged label cancels the edit. Otherwise the rename fields are set before
    /// EditText is assigned, because the resulting NodeChanged event reads them. The final text
    /// always comes from DisplayText, and a rejected value reopens the editor.
    /// </summary>
    private void TreeControl_AfterLabelEdit(TreeControl treeControl, Crownwood.DotNetMagic.Controls.LabelEditEventArgs args) {
      INode node = (INode)args.Node.Tag;
      if (args.Label == null || args.Label.Equals(string.Empty) || node.EditText.Equals(args.Label)) {
        args.Cancel = true;
        return;
      }
      prevDisplayedText_ = args.Node.Text;
      currentNode_ = node;
      args.Node.Text = args.Label;
      try {
        node.EditText = args.Label;
      }
      catch (Exception e) {
        ServiceManager.HandleException(this, e);
        args.Cancel = true;
      }
      args.Label = node.DisplayText;
      args.Node.Text = node.DisplayText;
      args.Node.Tooltip = node.ToolTip;
      if (args.Cancel) {
        args.Node.BeginEdit();
      }
    }

    /// <summary>
    /// Cancels any selection not started by code or by base key and mouse handling, and any
    /// reselection of the node already focused while something is selected. User-driven changes are
    /// also cancelled while locked (except nodeToSelect_) or during node removal, and
    /// BeforeNodeSelected subscribers get the final say.
    /// </summary>
    private void TreeControl_BeforeSelect(TreeControl treeControl, Crownwood.DotNetMagic.Controls.CancelNodeEventArgs args) {
      IList<INode> contextObjects = SelectedNodes;
      if ((!clickNavigation_ && !onDoNavigation_) || (contextObjects.Count > 0 && GetFocusedOrSelectedNode() == args.Node)) {
        args.Cancel = true;
        return;
      }
      if (!clickNavigation_) {
        if ((Locked && nodeToSelect_ != args.Node) || removingTreeNode_) {
          args.Cancel = true;
        }
        if (args.Node.Tag is INode && this.BeforeNodeSelected != null) {
          Crownwood.DotNetMagic.Controls.CancelNodeEventArgs selectingArgs = new Crownwood.DotNetMagic.Controls.CancelNodeEventArgs(args.Node);
          selectingArgs.Cancel = args.Cancel;
          this.BeforeNodeSelected(treeControl, selectingArgs);
          args.Cancel = selectingArgs.Cancel;
        }
      }
      nodeToSelect_ = null;
    }
    /// <summary>
    /// Ends editing and builds a history item for the node. User navigation under NavigationWait
    /// records it when the 300 ms timer fires; other selections record it at once unless back or
    /// forward navigation is running.
    /// </summary>
    private void OnAfterSelected(TreeControl treeControl, Crownwood.DotNetMagic.Controls.NodeEventArgs args) {
      CleanEditNodes();
      clickNavigationTimer_.Stop();
      INode selectedNode = (INode)args.Node.Tag;
      HierarchyNavigationHistoryItem item = new HierarchyNavigationHistoryItem(GetNodePath(selectedNode), selectedNode.ParentHierarchy);
      if (this.navigationWait_ && onDoNavigation_ && !clickNavigation_) {
        clickNavigationTimer_.SetNode(item);
        clickNavigationTimer_.Start();
      }
      else {
        if (!navigating_) {
          SetNodeNavigatedTo(item, false);
        }
      }
    }

    /// <summary>
    /// Shift-click between two siblings sets the whole index range to one check value. If any node
    /// in the range is unchecked, all are checked; otherwise all are unchecked. Indexes 1 and 4
    /// cover nodes 1 through 4.
    /// </summary>
    private void CheckNodes(TreeControl treeControl, Crownwood.DotNetMagic.Controls.Node oldSelectedNode, Crownwood.DotNetMagic.Controls.Node mouseDownNode) {
      if (this.CheckStates == Crownwood.DotNetMagic.Controls.CheckStates.ThreeStateCheck || this.CheckStates == Crownwood.DotNetMagic.Controls.CheckStates.TwoStateCheck) {
        if (oldSelectedNode != null && oldSelectedNode.Parent == mouseDownNode.Parent &&
         (Control.ModifierKeys & Keys.Shift) == Keys.Shift) {
          int maxIndex = Math.Max(oldSelectedNode.Index, mouseDownNode.Index);
          int minIndex = Math.Min(oldSelectedNode.Index, mouseDownNode.Index);
          Crownwood.DotNetMagic.Controls.NodeCollection nodesCollection = (mouseDownNode.Parent == null) ? this.Nodes : mouseDownNode.Parent.Nodes;
          bool checkNodes = false;
          for (int i = minIndex; i <= maxIndex; i++) {
            if (!nodesCollection[i].Checked) {
              checkNodes = true;
              break;
            }
          }
          while (minIndex <= maxIndex) {
            nodesCollection[minIndex].Checked = checkNodes;
            minIndex++;
          }
        }
      }
    }
    

    /// <summary>
    /// Marks the INode collapsed. When nothing was selected, or the selection was inside the
    /// collapsed subtree, the collapsed node is selected; when nothing was selected and an empty
    /// selection is allowed, the focus is cleared instead.
    /// </summary>
    private void TreeControl_AfterCollapse(TreeControl treeControl, Crownwood.DotNetMagic.Controls.NodeEventArgs args) {
      Crownwood.DotNetMagic.Controls.Node selectedNode = GetFocusedOrSelectedNode();
      Crownwood.DotNetMagic.Controls.Node focusedNode = args.Node;
      INode node = (INode)focusedNode.Tag;
      if (node != null) {
        node.IsExpanded = false;
      }
      if (selectedNode == null  || NodeHierarchyContains(focusedNode, selectedNode)) {
        if (selectedNode == null && AllowHasNoSelection) {
          FocusNode = null;
        }
        else {
          this.SelectNode(focusedNode);
        }
      }
      SetNodeImage(node, focusedNode);
    }
    /// <summary>
    /// Right-click release opens the context menu at the cursor, unless the control is locked.
    /// </summary>
    private void OnMouseUpShowPopupMenu(object sender, MouseEventArgs args) {
      if (!Locked && args.Button == MouseButtons.Right) {
        DoShowPopupMenu(Cursor.Position);
      }
    }

    /// <summary>
    /// Runs only when the base double-click toggle is off. It raises NodeDoubleClick and runs the
    /// node's action, toggling expansion when the action returns false. Exceptions from either are
    /// reported instead of thrown.
    /// </summary>
    private void OnDoubleClick(object sender, EventArgs e) {
      MouseEventArgs args = e as MouseEventArgs;
      if (args != null && args.Button == MouseButtons.Right) {
        return;
      }
      if (!Locked && !allowDefaultAction_) {
        Crownwood.DotNetMagic.Controls.Node treeNode = GetNodeAt(PointToClient(Control.MousePosition));
        if (treeNode == null) {
          return;
        }
        INode node = (INode)treeNode.Tag;
        try {
          RaiseOnDoubleClick(node.ParentHierarchy, node);
          if (!node.OnDoubleClick()) {
            treeNode.Toggle();
          }
        }
        catch (Exception exception) {
          ServiceManager.HandleException(this, exception);
        }
      }
    }

    /// <summary>
    /// A double-click that ends a drag is swallowed and only clears draggedNode_.
    /// </summary>
    protected override void OnDoubleClick(EventArgs e) {
      if (draggedNode_ == null) {
        base.OnDoubleClick(e);
      } else {
        draggedNode_ = null;
      }
    }

    /// <summary>
    /// Replaces the base drag with one driven by node data objects. A multi-node drag reselects the
    /// dragged nodes after a Move. A single-node drag restores the earlier selection when the drop
    /// was not a Move and OnDragOver changed the selection.
    /// </summary>
    protected override void StartDrag(Crownwood.DotNetMagic.Controls.StartDragEventArgs args) {
      CleanEditNodes();
      args.Cancel = true;

      IList<INode> selectedNodes = SelectedNodes;
      if (selectedNodes.Count > 1) {
        object dataObject = GetDataObject(selectedNodes);
        if (dataObject != null) {
          dragNodes_ = selectedNodes;
          if (DoDragDrop(dataObject, DragDropEffects.All) == DragDropEffects.Move) {
            for (int i = 0; i < dragNodes_.Count; i++) {
              SelectNode(dragNodes_[i], i == 0);
            }
          }
          dragNodes_ = null;
        }
      } else {
        draggedNode_ = args.Node;
        INode selectedNode = (INode)draggedNode_.Tag;
        if (selectedNode.HasDataObject) {
          object dataObject = null;
          try {
            dataObject = CreateDataObject(selectedNode);
          } catch (Exception e) {
            ServiceManager.HandleException(this, e);
            return;
          }
          if (dataObject != null) {
            Crownwood.DotNetMagic.Controls.Node oldSelectedNode = base.SelectedNode;
            if ((DoDragDrop(dataObject, DragDropEffects.All) != DragDropEffects.Move) &&
              (base.SelectedNode != oldSelectedNode)) {
              base.SelectedNode = oldSelectedNode;
            }
          }
        }
        draggedNode_ = null;
      }
    }

    protected virtual void OnLock() {
      if (this.Lock != null) {
        this.Lock(this, EventArgs.Empty);
      }
    }

    protected virtual void OnUnlock(bool afterError) {
      if (this.Unlock != null) {
        this.Unlock(this, new UnlockEventArgs(afterError));
      }
    }
    /// <summary>
    /// Subscribers may replace the data object through the event arguments; the event is raised
    /// with the node's hierarchy as sender.
    /// </summary>
    private void RetrieveNodeDataObject(INode node, ref IDataObject dataObject) {
      if (DataObjectCreated != null) {
        DataObjectCreatedArgs args = new DataObjectCreatedArgs(node, dataObject);
        DataObjectCreated(node.ParentHierarchy, args);
        dataObject = args.DataObject;
      }
    }
    /// <summary>
    /// Tells the focused node's hierarchy that the drag left, if that hierarchy accepts drops.
    /// </summary>
    private void OnDragLeave(object sender, EventArgs e) {
      Crownwood.DotNetMagic.Controls.Node treeNode = FocusNode;
      if (treeNode != null) {
        INode node = treeNode.Tag as INode;
        if (node.ParentHierarchy is IHierarchyDropTarget) {
          ((IHierarchyDropTarget)node.ParentHierarchy).DragLeave();
        }
      }
    }
    /// <summary>
    /// Refuses drops on the dragged node, its descendants, or any node in a multi-node drag.
    /// Otherwise the node under the cursor, or the focused node, asks its hierarchy for the effect;
    /// a hierarchy that accepts no drops gives None.
    /// </summary>
    private void OnDragEnter(object sender, DragEventArgs e) {
      Crownwood.DotNetMagic.Controls.Node treeNode = this.GetNodeAt(PointToClient(new Point(e.X, e.Y)).Y);
      DragDropEffects effect = DragDropEffects.None;
      if (treeNode == null) {
        treeNode = FocusNode;
      }
      if (treeNode != null) {
        INode currentDropNode = treeNode.Tag as INode;
        if (draggedNode_ == treeNode || NodeHierarchyContains(draggedNode_, treeNode) || 
          (dragNodes_ != null && dragNodes_.IndexOf(currentDropNode) > -1)) {
          e.Effect = effect;
          return;
        }
        if (currentDropNode.ParentHierarchy is IHierarchyDropTarget) {
          ((IHierarchyDropTarget)currentDropNode.ParentHierarchy).DragEnter(e.Data, e.KeyState, currentDropNode, out effect);
        }
      }
      e.Effect = effect;
    }
    /// <summary>
    /// Read-only controls refuse every drop. Otherwise it works like OnDragEnter and also selects
    /// the node under the cursor, which is why StartDrag may restore the old selection afterwards.
    /// </summary>
    private void OnDragOver(object sender, DragEventArgs e) {
      if (isReadOnly_) {
        e.Effect = DragDropEffects.None;
        return;
      }
      Crownwood.DotNetMagic.Controls.Node treeNode = this.GetNodeAt(PointToClient(new Point(e.X, e.Y)).Y);
      DragDropEffects effect = DragDropEffects.None;
      if (treeNode == null) {
        treeNode = FocusNode;
      }
      if (treeNode != null) {
        INode currentDropNode = treeNode.Tag as INode;
        if (draggedNode_ == treeNode || NodeHierarchyContains(draggedNode_, treeNode) ||
          (dragNodes_ != null && dragNodes_.IndexOf(currentDropNode) > -1)) {
          e.Effect = effect;
          return;
        }
        if (currentDropNode.ParentHierarchy is IHierarchyDropTarget) {
          if (base.SelectedNode != treeNode) {
            base.SelectedNode = treeNode;
          }
          ((IHierarchyDropTarget)currentDropNode.ParentHierarchy).DragOver(e.Data, e.KeyState, currentDropNode, out effect);
        }
      }
      e.Effect = effect;
    }
    /// <summary>
    /// Asks the hovered node's hierarchy to insert the data under that node's parent, after
    /// prevNode. A drop in the top third of a row 18 pixels high at top 100 (y up to 106) goes
    /// before the row; on the first row that means prevNode null. Dropping a dragged node right
    /// after itself does nothing.
    /// </summary>
    private void OnDragDrop(object sender, DragEventArgs e) {
      Crownwood.DotNetMagic.Controls.Node treeNode = this.GetNodeAt(PointToClient(new Point(e.X, e.Y)).Y);
      DragDropEffects effect = DragDropEffects.None;
      if (treeNode == null) {
        treeNode = FocusNode;
      }
      if (treeNode != null) {
        Crownwood.DotNetMagic.Controls.Node parentNode = null;
        Crownwood.DotNetMagic.Controls.Node prevNode = treeNode;
        if (prevNode != null) {
          parentNode = prevNode.Parent;
          // Dropping in the top part of a row places the item before it (after the previous
          // sibling). The top part is the upper third of the row's own height.
          if (PointToClient(new Point(e.X, e.Y)).Y <= prevNode.Bounds.Top + prevNode.Bounds.Height / 3) {
            if (prevNode.Index == 0) {
              prevNode = null;
            } else {
              prevNode = prevNode.ParentNodes[prevNode.Index - 1];
            }
          }
        }
        if (draggedNode_ == null || draggedNode_ != prevNode) {
          IHierarchyDropTarget dropTarget = (IHierarchyDropTarget)(treeNode.Tag as INode).ParentHierarchy;
          INode prevNodeObject = (prevNode == null) ? null : (INode)prevNode.Tag;
          INode parentNodeObject = (parentNode == null) ? null : (INode)parentNode.Tag;
          dropTarget.Drop(e.Data, e.KeyState, parentNodeObject, prevNodeObject, out effect);
        }
      }
      e.Effect = effect;
    }
    #endregion Define control

    /// <summary>
    /// Records the item the timer holds unless back or forward navigation is running, resets the
    /// item, and raises SelectionChanged when NavigationWait is on.
    /// </summary>
    private void OnClickNavigationTimerTick(object sender, EventArgs e) {
      clickNavigationTimer_.Stop();
      if (!navigating_) {
        SetNodeNavigatedTo(clickNavigationTimer_.GetNode(), false);
      }
      clickNavigationTimer_.SetNode(HierarchyNavigationHistoryItem.Empty);
      if (this.NavigationWait) {
        this.OnSelectionChanged();
      }
    }

    /// <summary>
    /// One second without typing clears the search prefix, so the next key starts a new search.
    /// </summary>
    private void OnMultiKeyNavigationTimerTick(object sender, EventArgs e) {
      multiKeyNavigationTimer_.Stop();
      key_.Remove(0, key_.Length);
    }
    /// <summary>
    /// Adds the loading suffix to the node still being loaded. The timer is stopped first, so the
    /// suffix is added only once per load.
    /// </summary>
    private void OnRefreshTextOpTimerTick(object sender, EventArgs e) {
      refreshTextOpTimer_.Stop();
      Crownwood.DotNetMagic.Controls.Node treeNode = GetNode(refreshNode_);
      if (treeNode != null) {
        treeNode.Text = (new StringBuilder(refreshNode_.DisplayText)).Append(' ').Append('(').Append(StringsRes.TreeNodeLoading).Append(')').ToString();
      }
    }

    #region Virtual methods
    private void OnRefreshInvoked() {
      if (RefreshInvoked != null) {
        RefreshInvoked(this, EventArgs.Empty);
      }
    }
    private void OnHierarchyAdded(IHierarchy hierarchy) {
      if (HierarchyAdded != null) {
        HierarchyAdded(hierarchy, EventArgs.Empty);
      }
    }
    private void OnHierarchyRemoved(IHierarchy hierarchy) {
      if (this.HierarchyRemoved != null) {
        this.HierarchyRemoved(hierarchy, EventArgs.Empty);
      }
    }
    private void RaiseOnDoubleClick(IHierarchy hierarchy, INode node) {
      if (this.NodeDoubleClick != null) {
        this.NodeDoubleClick(this, new NodeEventArgs(hierarchy, node));
      }
    }
    #endregion Virtual methods

    /// <summary>
    /// A nested call returns NotSupported. Navigation commands are enabled from the history, and
    /// Delete is disabled during a refresh. Refresh is enabled when hierarchies exist but the tree
    /// is empty. Other commands go to the command bars only during a popup, a shortcut, or an
    /// update scope; otherwise the status stays Current.
    /// </summary>
    private void UpdateCommandHandler(ICommand command, ref CommandStatus status, object instance) {
      if (inCommandHandler_) {
        status = CommandStatus.NotSupported;
        return;
      }
      if (command.Name == "HierarchyNavigationBackward") {
        command.Enabled = CanNavigateBack;
        status = CommandStatus.Handled;
        return;
      }
      if (command.Name == "HierarchyNavigationForward") {
        command.Enabled = CanNavigateForward;
        status = CommandStatus.Handled;
        return;
      }
      if (command.Name == "Delete" && refreshingHierarchies_.Count != 0) {
        status = CommandStatus.Handled;
        command.Enabled = false;
        return;
      }
      ICommandTarget commandTarget = null;
      ICollection contextNodes = GetCurrentCommandTargetAndContextNodes(ref commandTarget) as ICollection;
      if (contextNodes != null || commandTarget != null) {
        inCommandHandler_ = true;
        try {
          if (command.Name == "Refresh" && HasHierarchies && Nodes.Count == 0) {
            status = CommandStatus.Handled;
            command.Enabled = true;
            return;
          }
          bool updateCommand = enableUpdateCommands_ || inContextShortcut_ || ServiceManager.CommandBars.PopupMenuVisible;
          IShortcutManager shortcutManager = ServiceManager.TryGetService<IShortcutManager>();
          if (shortcutManager != null) {
            updateCommand |= shortcutManager.InCommandShortcutProcessing;
          }
          if (updateCommand) {
            status = ServiceManager.CommandBars.UpdateCommand(command, contextNodes, commandTarget);
          }
        }
        finally {
          inCommandHandler_ = false;
        }
      }
    }

    /// <summary>
    /// A nested call returns NotSupported. Navigation commands are handled here, and Refresh on an
    /// empty tree re-adds the first hierarchy. Every other command goes to the command bars with
    /// the current target and the selected nodes.
    /// </summary>
    private void InvokeCommandHandler(ICommand command, ref CommandStatus status, object instance) {
      if (inCommandHandler_) {
        status = CommandStatus.NotSupported;
        return;
      }
      inCommandHandler_ = true;
      try {
        if (command.Name == "HierarchyNavigationBackward") {
          NavigateBack();
          status = CommandStatus.Handled;
          return;
        }
        if (command.Name == "HierarchyNavigationForward") {
          NavigateForward();
          status = CommandStatus.Handled;
          return;
        }
        ICommandTarget commandTarget = null;
        if (command.Name == "Refresh" && HasHierarchies && Nodes.Count == 0) {
          status = CommandStatus.Handled;
          AddHierarchy((IHierarchy)hierarchies_[0]);
          return;
        }
        ICollection contextNodes = GetCurrentCommandTargetAndContextNodes(ref commandTarget) as ICollection;
        status = ServiceManager.CommandBars.InvokeCommand(command, contextNodes, commandTarget);
      }
      finally {
        inCommandHandler_ = false;
      }
    }

    /// <summary>
    /// Orders tree nodes by position: indexes are compared from the root downwards, and an ancestor
    /// comes before its descendants.
    /// </summary>
    private class NodesIndexesCompare : IComparer<IList<int>> {
      /// <summary>
      /// Lists indexes from the node up to its root, leaf first; a node at index 2 under root 0
      /// gives [2, 0].
      /// </summary>
      public static IList<int> GetNodeIndexes(Crownwood.DotNetMagic.Controls.Node node) {
        List<int> indexes = new List<int>();
        Crownwood.DotNetMagic.Controls.Node n = node;
        do {
          indexes.Add(n.Index);
          n = n.Parent;
        } while (n != null);
        return indexes;
      }
      #region IComparer<IList<int>> Members

      /// <summary>
      /// Compares from the last element, which is the root index. [2, 0] against [1] compares 0
      /// with 1 and returns a negative value. [0] against [2, 0] runs out first and returns -1, so
      /// an ancestor sorts first. The method never returns 0.
      /// </summary>
      public int Compare(IList<int> first, IList<int> second) {
        int pos = 1;
        while (true) {
          if ((first.Count - pos) < 0) {
            return -1;
          }
          if ((second.Count - pos) < 0) {
            return 1;
          }
          if (first[first.Count - pos] != second[second.Count - pos]) {
            return first[first.Count - pos] - second[second.Count - pos];
          }
          pos++;
        }
      }

      #endregion
    }
  }
}
