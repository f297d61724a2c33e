/*
 * Starts a copy drag-and-drop from the SQL Server Object Explorer tree whenever a draggable node
 * is dragged. The constructor reaches the explorer's TreeView through reflection on its Tree
 * member and subscribes TreeItemDrag to ItemDrag. The handler maps the tree node to a navigable
 * item, builds a DbExplorerNode from that item's context and places it in a data object keyed by
 * IDbExplorerNode.
 */
using System.Windows.Forms;

using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;

using Devart.SytaTor;
using Devart.SytaTor.Integration;
using Devart.SytaTor.Integration.Interfaces;

using Devart.Shell;

namespace Devart.SytaTor.Integration.Ssms
{
    internal class ObjectExplorerDragDropHandler : IObjectExplorerDragDropHandler
    {
        public ObjectExplorerDragDropHandler()
        {
            // Tree is not interface member, but in current integration we need it.
            IObjectExplorerService oes_instance = ServiceManager.GetService<IPackageIntegration>().GetService<IObjectExplorerService>();
            TreeView tree_view = ReflectionUtils.Get<TreeView>(oes_instance, "Tree");

            tree_view.ItemDrag += this.TreeItemDrag;
        }

        private void TreeItemDrag(object sender, ItemDragEventArgs e)
        {
            try
            {
                // Only start dragging when drag event raised for node. 
                TreeNode tree_node = e.Item as TreeNode;
                if (tree_node == null)
                {
                    return;
                }

                // Nodes that do not resolve to a navigable item are ignored, and no drag starts.
                INavigableItem nav_item = DbExplorerNodeProvider.GetNavigableItem(tree_node);

                if (nav_item == null)
                {
                    return;
                }

                // sender is Tree
                TreeView tree_view = (TreeView)sender;

                // Decide from Context where drag initialized 
                DbExplorerNode explorer_node = DbExplorerNodeProvider.GetDbExplorerNode(nav_item.Context);
                
                INodeWithDrag drag_node = e.Item as INodeWithDrag;
                if (drag_node != null && drag_node.CanDrag)
                {
                    System.Windows.DataObject data = new System.Windows.DataObject();
                    // The WPF DataObject stores this under the type's full name as its format, so
                    // a drop target must request IDbExplorerNode by that type to read it.
                    data.SetData(typeof(IDbExplorerNode), explorer_node);
                    tree_view.DoDragDrop(data, DragDropEffects.Copy);
                }
            }
            catch 
            {
                throw;
            }
        }
    }
}
