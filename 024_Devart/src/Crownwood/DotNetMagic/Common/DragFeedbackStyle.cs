using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Common 
{
	/// <summary>
	/// Style of the drag feedback to display.
	/// </summary>
	public enum DragFeedbackStyle
	{
		/// <summary>Standard Outline type.</summary>
		Outline,
		/// <summary>Solid type.</summary>
		Solid,
		/// <summary>Diamond pattern.</summary>
		Diamonds,
		/// <summary>Squares pattern.</summary>
		Squares
	}
}
