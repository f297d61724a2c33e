using System.Windows.Forms;
using Devart.Shell.Common;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Identifies where 'Line Boxes' should be drawn for the nodes.
	/// </summary>
	public enum  LineBoxVisibility
	{
		/// <summary>Draw no 'Line Boxes' around any node.</summary>
		Nowhere,					
		/// <summary>Draw 'Line Boxes' around child of root nodes.</summary>
		OnlyAtRoot,
		/// <summary>Draw 'Line Boxes' around any child nodes.</summary>
		OnlyBelowRoot,
		/// <summary>Draw 'Line Boxes' around every node.</summary>
		Everywhere			
	}
}
