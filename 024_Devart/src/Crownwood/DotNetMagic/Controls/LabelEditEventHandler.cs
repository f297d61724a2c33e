namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Represents the method that will handle the LabelEdit event of a TreeControl.
	/// </summary>
	public delegate void LabelEditEventHandler(TreeControl tc, LabelEditEventArgs e);
}
