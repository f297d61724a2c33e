/*
 * Extends a DevExpress tree list so that each node can be enabled or disabled, and makes keyboard
 * and mouse handling respect that flag. CustomTreeList creates CustomTreeListNode objects and a
 * CustomTreeListHandler. Whenever a node is added, removed or toggled, InternalNodeChanged adjusts
 * the parent's count of enabled children, and Right-arrow navigation later reads that count. The
 * handler swaps in its own Regular and NodePressed states. The Regular state routes arrow and
 * paging keys through HandlerHelper, which steps over disabled rows. The NodePressed state keeps
 * presses on disabled nodes away from the base logic, and drawing greys out disabled cells.
 */
namespace Devart.Shell.Controls
{
  using System.Diagnostics.CodeAnalysis;
  using System.Drawing;
  using System.Windows.Forms;
  using DvU = DevExpress.Utils;
  using XTL = DevExpress.XtraTreeList;
  using XTN = DevExpress.XtraTreeList.Nodes;
  using XEV = DevExpress.XtraEditors.ViewInfo;
  using XTV = DevExpress.XtraTreeList.ViewInfo;
  using DVH = DevExpress.XtraTreeList.Handler;
  using DVI = DevExpress.XtraTreeList.Internal;
  using Devart.Shell.Common;
  using Devart.Shell.Common.Text;

  /// <summary>
  /// Installed by CustomTreeList.CreateHandler; it replaces only the Regular and NodePressed states
  /// and leaves every other state to the base handler.
  /// </summary>
  public class CustomTreeListHandler : DVH.TreeListHandler
  {
    public CustomTreeListHandler(CustomTreeList treeList)
      : base(treeList)
    {
    }

    /// <summary>
    /// Hides the base property with the derived type; the cast holds because the only constructor
    /// takes a CustomTreeList.
    /// </summary>
    public new CustomTreeList TreeList
    {
      get { return (CustomTreeList)base.TreeList; }
    }

    protected override TreeListControlState CreateState(XTL.TreeListState state)
    {
      if (state == XTL.TreeListState.Regular)
      {
        return new RegularState(this);
      }
      else if (state == XTL.TreeListState.NodePressed)
      {
        return new NodePressedState(this);
      }
      else
      {
        return base.CreateState(state);
      }
    }

    private class RegularState : DVH.TreeListHandler.RegularState
    {
      private HandlerHelper m_helper;

      [SuppressMessage("Microsoft.Design", "CA2214", Justification = "Actually virtual.")]
      public RegularState(CustomTreeListHandler handler)
        : base(handler)
      {
        m_helper = new HandlerHelper(handler);
      }

      /// <summary>
      /// Gives HandlerHelper the first chance at each key, and runs the base navigation only when
      /// the helper returns false: for Home, End, unlisted keys, and Left or Right outside
      /// single-column mode. The expanded flag the helper fills is not read here.
      /// </summary>
      protected override void NavigateControl(KeyEventArgs e)
      {
        bool expanded = false;
        if (!m_helper.NavigateNodeByKey(e, ref expanded))
        {
          base.NavigateControl(e);
        }
      }
    }

    private class NodePressedState : DVH.TreeListHandler.NodePressedState
    {
      public NodePressedState(CustomTreeListHandler handler)
        : base(handler)
      {
      }

      /// <summary>
      /// Reports whether the pressed point lies horizontally within the check glyph of a check-box
      /// cell; only X is compared, inclusive at both edges, and a cell with any other editor gives
      /// false.
      /// </summary>
      private bool CellHasHotCheckMark(XTV.CellInfo cell, Point point)
      {
        bool result = false;
        XEV.CheckEditViewInfo checkViewInfo = cell.EditorViewInfo as XEV.CheckEditViewInfo;
        if (checkViewInfo != null)
        {
          Rectangle checkGlyphBounds = checkViewInfo.CheckInfo.GlyphRect;
          result = (point.X >= checkGlyphBounds.Left) && (point.X <= checkGlyphBounds.Right);
        }

        return result;
      }

      /// <summary>
      /// Decides whether a mouse press reaches the base pressed-state logic. A press on a disabled
      /// custom node is dropped, as is a press on a row whose node is not a CustomTreeListNode. A
      /// press on an enabled, unfocused node outside the check glyph only moves the selection, so
      /// that click does no base work. A press on the check glyph of an unfocused enabled node goes
      /// straight to the base. If the hit test has no row or cell, the base runs unchanged.
      /// </summary>
      [SuppressMessage("Microsoft.Maintainability", "CA1502",
        Justification = "Code is clear and simple.")]
      public override void Init()
      {
        XTV.RowInfo rowInfo = this.Data.DownHitTest.RowInfo;
        XTV.CellInfo cell = this.Data.DownHitTest.CellInfo;
        bool canContinueProcessing = true;

        if ((rowInfo != null) && (cell != null))
        {
          CustomTreeListNode node = rowInfo.Node as CustomTreeListNode;
          if (node != null)
          {
            canContinueProcessing = node.IsEnabled;
            Point point = this.Data.DownHitTest.MousePoint;
            if (node.IsEnabled && !node.Focused && !CellHasHotCheckMark(cell, point))
            {
              canContinueProcessing = false;
              this.ChangeSelection(rowInfo);
            }
          }
          else
          {
            canContinueProcessing = false;
          }
        }

        if (canContinueProcessing)
        {
          base.Init();
        }
      }
    }

    /// <summary>
    /// Keyboard navigation used by RegularState; each Move method returns true when it takes the
    /// key, which stops the base navigation, and false to let the base act.
    /// </summary>
    private class HandlerHelper
    {
      private CustomTreeListHandler m_handler;

      public HandlerHelper(CustomTreeListHandler handler)
      {
        m_handler = handler;
      }

      private CustomTreeList TreeList
      {
        get { return m_handler.TreeList; }
      }

      /// <summary>
      /// Node of the focused row, or null when no row is focused.
      /// </summary>
      private XTN.TreeListNode FocusedNode
      {
        get
        {
          XTV.RowInfo info = this.TreeList.FocusedRow;
          if (info == null)
          {
            return null;
          }
          else
          {
            return info.Node;
          }
        }
      }

      /// <summary>
      /// True only when exactly one column is visible; Left and Right act as collapse and expand
      /// keys only in that case.
      /// </summary>
      private bool HasSingleLevel
      {
        get { return this.TreeList.VisibleColumns.Count == 1; }
      }

      /// <summary>
      /// Moves focus by movement visible rows, clamped to the first and last row, then keeps
      /// stepping the same way past disabled nodes. Example: focus on row 2, movement +1, row 3
      /// disabled and row 4 enabled gives focus on row 4; movement -5 from row 3 is clamped to row
      /// 0. Nothing happens for zero movement, for a focused node that isn't a CustomTreeListNode,
      /// or, when haveEnabledChildren is true, for a node with no enabled children.
      /// </summary>
      private void ChangeFocusedRecord(int movement, bool haveEnabledChildren)
      {
        CustomTreeListNode node = this.TreeList.FocusedNode as CustomTreeListNode;
        int oldPosition = this.TreeList.FocusedRowIndex;

        if ((movement == 0) || (node == null) ||
          (haveEnabledChildren && !node.HasEnabledChildren))
        {
          return;
        }

        int newPosition = oldPosition + movement;
        if (newPosition < 0)
        {
          newPosition = 0;
        }

        if (newPosition >= this.TreeList.RowCount)
        {
          newPosition = this.TreeList.RowCount - 1;
        }

        // When clamping leaves the position where it was, as at the first or last row, focus is
        // not touched.
        if (oldPosition != newPosition)
        {
          CustomTreeListNode newNode =
            this.TreeList.GetNodeByVisibleIndex(newPosition) as CustomTreeListNode;
          while ((newNode != null) && !newNode.IsEnabled &&
            ((newPosition >= 0) && (newPosition < this.TreeList.RowCount)))
          {
            int sign = (movement < 0) ? -1 : 1;
            newPosition += sign;
            newNode = this.TreeList.GetNodeByVisibleIndex(newPosition) as CustomTreeListNode;
          }

          // A row whose node is not a CustomTreeListNode ends the search with null, and focus
          // stays where it was.
          if (newNode != null)
          {
            this.TreeList.FocusedRowIndex = newPosition;
          }
        }
      }

      /// <summary>
      /// Asks the DevExpress filter helper whether the node has visible children.
      /// </summary>
      private bool RecalcVisibleChildren(XTN.TreeListNode node)
      {
        return DVI.TreeListFilterHelper.HasVisibleChildren(node, false);
      }

      /// <summary>
      /// In single-column mode, collapses an expanded node with visible children and sets handled;
      /// otherwise it moves focus to the parent, but only if the parent is an enabled custom node.
      /// Returns true whenever a node is focused, so the base never sees Left then, even when
      /// nothing moved.
      /// </summary>
      private bool MoveHorizontally_Left(ref bool handled)
      {
        bool result = false;
        XTN.TreeListNode current = this.FocusedNode;

        if (this.HasSingleLevel && (current != null))
        {
          if (current.Expanded && this.RecalcVisibleChildren(current))
          {
            current.Expanded = false;
            handled = true;
          }
          else
          {
            if (current.ParentNode != null)
            {
              CustomTreeListNode parentNode = current.ParentNode as CustomTreeListNode;
              if ((parentNode != null) && parentNode.IsEnabled)
              {
                this.TreeList.FocusedRowIndex =
                  this.TreeList.GetVisibleIndexByNode(parentNode);
              }
            }
          }

          result = true;
        }

        return result;
      }

      /// <summary>
      /// In single-column mode, for a node with children: expands it if collapsed and sets handled;
      /// if already expanded, moves one row down, but only when EnabledChildNodeCount is above
      /// zero. Childless nodes return false and go to the base.
      /// </summary>
      private bool MoveHorizontally_Right(ref bool handled)
      {
        bool result = false;
        CustomTreeListNode current = this.FocusedNode as CustomTreeListNode;

        if (this.HasSingleLevel && (current != null) && current.HasChildren)
        {
          if (!current.Expanded)
          {
            current.Expanded = true;
            handled = true;
          }
          else
          {
            this.ChangeFocusedRecord(1, true);
          }

          result = true;
        }

        return result;
      }

      private bool MoveVertically_Up()
      {
        this.ChangeFocusedRecord(-1, false);
        return true;
      }

      private bool MoveVertically_Down()
      {
        this.ChangeFocusedRecord(1, false);
        return true;
      }

      private bool MoveVertically_PageUp()
      {
        // Page size is the number of rows the view currently shows; ChangeFocusedRecord clamps the
        // target to the list.
        this.ChangeFocusedRecord(-this.TreeList.ViewInfo.VisibleRowCount, false);
        return true;
      }

      private bool MoveVertically_PageDown()
      {
        this.ChangeFocusedRecord(this.TreeList.ViewInfo.VisibleRowCount, false);
        return true;
      }

      /// <summary>
      /// Home and End are declined so the base navigation handles them.
      /// </summary>
      private bool MoveVertically_Home()
      {
        return false;
      }

      private bool MoveVertically_End()
      {
        return false;
      }

      /// <summary>
      /// Sends the key to the matching Move method; any unlisted key returns false. The ref flag is
      /// set only when Left collapses or Right expands a node.
      /// </summary>
      public bool NavigateNodeByKey(KeyEventArgs e, ref bool expanded)
      {
        bool result = false;
        switch (e.KeyCode)
        {
          case Keys.Left:
            result = this.MoveHorizontally_Left(ref expanded);
            break;
          case Keys.Right:
            result = this.MoveHorizontally_Right(ref expanded);
            break;
          case Keys.Up:
            result = this.MoveVertically_Up();
            break;
          case Keys.Down:
            result = this.MoveVertically_Down();
            break;
          case Keys.PageUp:
            result = this.MoveVertically_PageUp();
            break;
          case Keys.PageDown:
            result = this.MoveVertically_PageDown();
            break;
          case Keys.Home:
            result = this.MoveVertically_Home();
            break;
          case Keys.End:
            result = this.MoveVertically_End();
            break;
          default:
            break;
        }

        return result;
      }
    }
  }

  /// <summary>
  /// Tree node with an enabled flag (true by default), a count of enabled direct children that
  /// CustomTreeList keeps, and a text range that this code only stores.
  /// </summary>
  public class CustomTreeListNode : XTN.TreeListNode
  {
    private int m_enabledChildNodeCount;
    private TextRange m_matchRange;
    private bool m_enabled = true;

    public CustomTreeListNode(int id, XTN.TreeListNodes owner)
      : base(id, owner)
    {
    }

    public bool IsEnabled
    {
      get { return m_enabled; }

      set
      {
        // Raises a User1 change only on a real change; InternalNodeChanged counts each User1
        // change as plus or minus one on the parent, so assigning the same value twice must not
        // raise it again.
        if (m_enabled != value)
        {
          m_enabled = value;
          this.Changed(XTL.NodeChangeTypeEnum.User1);
        }
      }
    }

    /// <summary>
    /// Updated by CustomTreeList.InternalNodeChanged, not by the node itself.
    /// </summary>
    internal int EnabledChildNodeCount
    {
      get { return m_enabledChildNodeCount; }
      set { m_enabledChildNodeCount = value; }
    }

    public bool HasEnabledChildren
    {
      get { return this.EnabledChildNodeCount > 0; }
    }

    public TextRange MatchRange
    {
      get { return m_matchRange; }
      set { m_matchRange = value; }
    }
  }

  /// <summary>
  /// Tree list that creates CustomTreeListNode objects and the custom handler; the new members
  /// re-expose base members internally so HandlerHelper can use them.
  /// </summary>
  public class CustomTreeList : XTL.TreeList
  {
    internal new XTV.RowInfo FocusedRow
    {
      get { return base.FocusedRow; }
    }

    internal new int FocusedRowIndex
    {
      get { return base.FocusedRowIndex; }
      set { base.FocusedRowIndex = value; }
    }

    internal new int RowCount
    {
      get { return base.RowCount; }
    }

    protected override DVH.TreeListHandler CreateHandler()
    {
      return new CustomTreeListHandler(this);
    }

    [SuppressMessage("Microsoft.Design", "CA1062", Justification = "Must be unhandled.")]
    protected override XTN.TreeListNode CreateNode(int nodeID, XTN.TreeListNodes owner,
      object tag)
    {
      var args = new XTL.CreateCustomNodeEventArgs(nodeID, owner, tag);
      this.RaiseCreateCustomNode(args);
      if (args.Node != null)
      {
        return args.Node;
      }

      return new CustomTreeListNode(nodeID, owner) {Tag = tag};
    }

    [SuppressMessage("Microsoft.Design", "CA1062", Justification = "Must be unhandled.")]
    protected override void InternalNodeChanged(XTN.TreeListNode node, XTL.NodeChangeTypeEnum changeType)
    {
      int dif = 0;

      if ((changeType == XTL.NodeChangeTypeEnum.Add) ||
        (changeType == XTL.NodeChangeTypeEnum.Remove))
      {
        if ((node as CustomTreeListNode).IsEnabled)
        {
          dif = (changeType == XTL.NodeChangeTypeEnum.Add) ? 1 : -1;
        }
      }
      else if (changeType == XTL.NodeChangeTypeEnum.User1)
      {
        dif = ((node as CustomTreeListNode).IsEnabled ? 1 : -1);
      }

      if (dif != 0)
      {
        CustomTreeListNode parent = node.ParentNode as CustomTreeListNode;
        if (parent != null)
        {
          parent.EnabledChildNodeCount = parent.EnabledChildNodeCount + dif;
        }
      }

      base.InternalNodeChanged(node, changeType);
    }

    /// <summary>
    /// Runs the base event first so subscribers' settings are in place, then forces grey text on
    /// disabled nodes and a disabled check box on their check cells.
    /// </summary>
    protected override void RaiseCustomDrawNodeCell(XTL.CustomDrawNodeCellEventArgs e)
    {
      base.RaiseCustomDrawNodeCell(e);

      CustomTreeListNode node = e.Node as CustomTreeListNode;
      if ((node != null) && !node.IsEnabled)
      {
        XEV.CheckEditViewInfo viewInfo = e.EditViewInfo as XEV.CheckEditViewInfo;

        if (viewInfo != null)
        {
          DvU.Drawing.BaseCheckObjectInfoArgs args = viewInfo.CheckInfo;
          args.State = DvU.Drawing.ObjectState.Disabled;
          args.Appearance.ForeColor = SystemColors.GrayText;
        }
        else
        {
          e.Appearance.ForeColor = SystemColors.GrayText;
        }
      }
      else if ((node != null) && node.IsEnabled)
      {
        XEV.CheckEditViewInfo viewInfo = e.EditViewInfo as XEV.CheckEditViewInfo;
        if ((viewInfo != null) && (viewInfo.CheckInfo.State == DevExpress.Utils.Drawing.ObjectState.Disabled))
        {
          viewInfo.CheckInfo.State = DevExpress.Utils.Drawing.ObjectState.Normal;
        }
      }
    }

    /// <summary>
    /// Once subscribers have seen the change, posts the active editor's value and returns focus to
    /// the tree list.
    /// </summary>
    protected override void RaiseCellValueChanged(XTL.CellValueChangedEventArgs e)
    {
      base.RaiseCellValueChanged(e);
      this.PostEditor();
      this.Focus();
    }

    public void ExpandToRootNode(XTN.TreeListNode node)
    {
      this.ExpandToRoot(node);
    }
  }
}
