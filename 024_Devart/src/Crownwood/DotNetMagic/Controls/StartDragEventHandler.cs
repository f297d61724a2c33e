namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Represents the method that will handle the StartDrag event of a TreeControl.
	/// </summary>
	public delegate void StartDragEventHandler(TreeControl tc, StartDragEventArgs e);
}
