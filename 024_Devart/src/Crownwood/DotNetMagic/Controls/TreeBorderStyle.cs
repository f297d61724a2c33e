using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Lists all the border style for the contents of a TreeControl.
	/// </summary>
	public enum TreeBorderStyle
	{
    /// <summary>
    /// No borders applied.
    /// </summary>
		None,
    /// <summary>
    /// Themed borders applied.
    /// </summary>
    Theme,
    /// <summary>
    /// Solid borders applied.
    /// </summary>
    Solid,
    /// <summary>
    /// Dashed borders applied.
    /// </summary>
    Dashed,
    /// <summary>
    /// Dotted borders applied.
    /// </summary>
    Dotted,
    /// <summary>
    /// Flat 3D borders applied.
    /// </summary>
    Flat3D,
    /// <summary>
    /// Bump 3D borders applied.
    /// </summary>
    Bump3D,
    /// <summary>
    /// Etched 3D borders applied.
    /// </summary>
    Etched3D,
    /// <summary>
    /// Adjustable 3D borders applied.
    /// </summary>
    Adjust3D,
    /// <summary>
    /// Raised 3D borders applied.
    /// </summary>
    Raised3D,
    /// <summary>
    /// Raised inner 3D borders applied.
    /// </summary>
    RaisedInner3D,
    /// <summary>
    /// Raised outer 3D borders applied.
    /// </summary>
    RaisedOuter3D,
    /// <summary>
    /// Sunken 3D borders applied.
    /// </summary>
    Sunken3D,
    /// <summary>
    /// Sunken inner 3D borders applied.
    /// </summary>
    SunkenInner3D,
    /// <summary>
    /// Sunken outer 3D borders applied.
    /// </summary>
    SunkenOuter3D
	}
}
