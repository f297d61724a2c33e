using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Represents the method that will handle the NodeDragDrop or NodeDragEnter event of a TreeControl.
	/// </summary>
	public delegate void NodeDragDropEventHandler(TreeControl tc, Node n, DragEventArgs e);
}
