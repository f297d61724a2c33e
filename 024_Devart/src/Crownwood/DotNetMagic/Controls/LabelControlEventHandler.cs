namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Represents the method that will handle the LabelControl event of a TreeControl.
	/// </summary>
	public delegate void LabelControlEventHandler(TreeControl tc, LabelControlEventArgs e);
}
