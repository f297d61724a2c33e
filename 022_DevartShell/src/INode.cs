/*
 * Describes a hierarchy tree node: its text forms, icon and overlay indices, image, font and
 * tooltip, and its expansion state. It also links to its parent node, its parent hierarchy, an
 * optional nested hierarchy and a browse object. Deletion and double-click have hooks. As an
 * IHierarchyDropSource, a node can also supply drag data.
 */
using System.Drawing;

namespace Devart.Shell
{
    public interface INode : IHierarchyDropSource
    {
        object BrowseObject { get; }
        bool CanDeleteNode { get; }
        bool CanEditText { get; }
        /// <summary>
        /// EditText is settable, while DisplayText and Text have getters only, and CanEditText is
        /// reported beside them.
        /// </summary>
        string EditText { get; set; }
        string DisplayText { get; }
        bool HasNestedHierarchy { get; }
        bool HasReferences { get; }
        int IconIndex { get; }
        int OverlayIndex { get; }
        Image Image { get; }
        bool IsAlwaysLeaf { get; }
        bool IsExpanded { get; set; }
        IHierarchy NestedHierarchy { get; }
        object NodeObject { get; }
        IHierarchy ParentHierarchy { get; set; }
        INode ParentNode { get; set; }
        string Text { get; }
        string ToolTip { get; }
        Font Font { get; }
        bool AllowFilterChildren { get; }
        bool AllowCountChildren { get; }

        /// <summary>
        /// Deletion runs through ConfirmDeleteNode, which returns a bool, and OnDelete, which takes
        /// a flag for the node object.
        /// </summary>
        bool ConfirmDeleteNode();
        void OnDelete(bool deleteNodeObject);
        bool OnDoubleClick();
    }
}
