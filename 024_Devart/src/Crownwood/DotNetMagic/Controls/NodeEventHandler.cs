using DevExpress.XtraEditors;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Represents the method that will handle for many events of a TreeControl.
	/// </summary>
	public delegate void NodeEventHandler(TreeControl tc, NodeEventArgs e);
}
