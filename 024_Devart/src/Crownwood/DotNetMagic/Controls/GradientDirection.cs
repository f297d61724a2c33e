using System.Drawing.Text;
using Devart.Shell.Common;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Identifies the direction of a gradient.
	/// </summary>
	public enum GradientDirection
	{
		/// <summary>No gradient is applied.</summary>
		None = -1,
		/// <summary>Left to right.</summary>
		LeftToRight = 0,
		/// <summary>Top left to bottom right.</summary>
		TopLeftToBottomRight = 45,
		/// <summary>Top to bottom right.</summary>
		TopToBottom = 90,
		/// <summary>Top right to bottom left.</summary>
		TopRightToBottomLeft = 135,
		/// <summary>Right to left.</summary>
		RightToLeft = 180,
		/// <summary>Bottom right to top left.</summary>
		BottomRightToTopLeft = 225,
		/// <summary>Bottom to top.</summary>
		BottomToTop = 270,
		/// <summary>Bottom left to top right.</summary>
		BottomLeftToTopRight = 315
	}
}
