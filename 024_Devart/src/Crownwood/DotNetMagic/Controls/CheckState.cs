using Devart.Shell.Common;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Identifies the state of checkbox of a node.
	/// </summary>
	public enum CheckState
	{
		/// <summary>Unchecked state.</summary>
		Unchecked,				
		/// <summary>Mixed state.</summary>
		Mixed,					
		/// <summary>Checked state.</summary>
		Checked					
	}
}
