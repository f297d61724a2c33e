/*
 * Defines the window that hosts hierarchies added through AddHierarchy and removed through
 * RemoveHierarchy. It tracks node expansion, selection, check state and in-place text editing, and
 * it turns nodes into path strings. Changes are reported through the NodeStateChanged,
 * SelectionChanged and DataObjectCreated events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Devart.Shell
{
    public interface IHierarchyWindow
    {
        NodeCheckMode NodeCheckMode { get; set; }
        bool MultipleSelect { get; set; }
        IList<INode> SelectedNodes { get; }
        bool AllowDefaultAction { get; set; }

        void AddHierarchy(IHierarchy hierarchy);
        void RemoveHierarchy(IHierarchy hierarchy);

        bool IsNodeExpanded(INode node);
        void ExpandNode(INode node);
        void CollapseNode(INode node);

        void EditNodeText(INode node);

        bool IsNodeSelected(INode node);
        /// <summary>
        /// clearCurrent tells SelectNode whether to drop the current selection first. With
        /// MultipleSelect on, this decides between adding to the selection and replacing it.
        /// </summary>
        void SelectNode(INode node, bool clearCurrent);
        void DeselectNode(INode node);

        bool IsNodeChecked(INode node);
        /// <summary>
        /// Check state uses the Windows Forms CheckState, so a node can also be set to
        /// Indeterminate as well as Checked or Unchecked.
        /// </summary>
        void SetNodeChecked(INode node, CheckState checkState);

        INode GetTopLevelNode(INode node);
        void DeleteNode(INode node);
        string GetNodePath(INode node);

        event EventHandler<NodeStateChangeEventArgs> NodeStateChanged;
        event EventHandler SelectionChanged;
        event DataObjectCreatedEventHandler DataObjectCreated;
    }
}
