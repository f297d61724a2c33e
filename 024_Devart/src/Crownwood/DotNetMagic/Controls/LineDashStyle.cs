using System.Windows.Forms;
using Devart.Shell.Common;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Identifies a style of line dash appearance.
	/// </summary>
	public enum LineDashStyle
	{
		/// <summary>Solid line.</summary>
		Solid,					
		/// <summary>Dotted line.</summary>
		Dot,					
		/// <summary>Dashed line.</summary>
		Dash			
	}
}
