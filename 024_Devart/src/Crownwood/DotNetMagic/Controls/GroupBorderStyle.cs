using System.ComponentModel.Design;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Identifies which border edges to draw around a group.
	/// </summary>
	public enum GroupBorderStyle
	{				
		/// <summary>No borders applied.</summary>
		None,					
		/// <summary>Border all edges of branch.</summary>
		AllEdges,				
		/// <summary>Border vertical edges of branch.</summary>
		VerticalEdges,			
		/// <summary>Border just bottom edges of branch.</summary>
		BottomEdge			
	}
}
