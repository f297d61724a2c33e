using System.ComponentModel.Design;
using System.Windows.Forms;
using Devart.Shell.Common.Utils;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Identifies a gradient used for node background coloring.
	/// </summary>
	public enum TreeGradientColoring
	{
		/// <summary>From really white to specified color.</summary>
		VeryLightToColor,
		/// <summary>From somewhat white to specified color.</summary>
		LightToColor,
		/// <summary>Specified color to black.</summary>
		LightToDark,
		/// <summary>Specified color to really dark.</summary>
		LightToVeryDark,
		/// <summary>From really white to really dark.</summary>
		VeryLightToVeryDark
	}
}
