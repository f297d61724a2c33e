using Devart.Shell;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Defines how nodes of a group should be displayed.
	/// </summary>
	public enum ViewControllers
	{
		/// <summary>Default display of nodes within a group.</summary>
		Default,				// Arrange nodes at the parent node position
		/// <summary>Vertical list of checkbox nodes within a group.</summary>
		Group					// Arrange nodes in single column as checkboxes
	}
}
