namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Represents the method that will handle the BeforeX and AfterX events of a TreeControl.
	/// </summary>
	public delegate void CancelNodeEventHandler(TreeControl tc, CancelNodeEventArgs e);
}
