namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Identifies which expansion indicators should be drawn for the nodes.
	/// </summary>
	public enum Indicators
	{
		/// <summary>Draw no 'Indicators' around any node.</summary>
		None,
		/// <summary>Draw 'Indicators' around root node.</summary>
		AtRoot,
		/// <summary>Draw 'Indicators' around any node within a group.</summary>
		AtGroup
	}
}
