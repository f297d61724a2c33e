/*
 * Splits hierarchy drag and drop into two sides. The source side builds a Windows Forms
 * IDataObject on demand, and the target side handles enter, leave, over and drop.
 */
using System.Windows.Forms;

namespace Devart.Shell
{
    public interface IHierarchyDropSource
    {
        bool HasDataObject { get; }
        IDataObject CreateDataObject();
    }

    public interface IHierarchyDropTarget
    {
        /// <summary>
        /// The target handlers return an int, take the key state as a raw int and report the
        /// allowed DragDropEffects through an out parameter.
        /// </summary>
        int DragEnter(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect);
        int DragLeave();
        int DragOver(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect);
        /// <summary>
        /// Drop receives both the parent node and the node, while DragEnter and DragOver receive
        /// only the node.
        /// </summary>
        int Drop(IDataObject dataObject, int keyState, INode parentNode, INode node, out DragDropEffects effect);
    }
}
