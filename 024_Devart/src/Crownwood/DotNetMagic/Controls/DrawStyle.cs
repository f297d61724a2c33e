using Devart.Shell.Common;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Identifies a drawing style to apply to a node without representing any data.
	/// </summary>
	public enum DrawStyle
	{
		/// <summary>Normal plain node.</summary>
		Plain,					
		/// <summary>Theme node.</summary>
		Themed,					
		/// <summary>Gradient node.</summary>
		Gradient			
	}
}
