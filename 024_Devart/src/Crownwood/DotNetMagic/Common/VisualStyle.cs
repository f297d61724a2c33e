using System.Windows.Forms;
using Devart.Shell.Common;

namespace Crownwood.DotNetMagic.Common
{
	/// <summary>
	/// Specifies the visual style used for drawing.
	/// </summary>
	public enum VisualStyle
	{
    /// <summary>
    /// Classic Plain
    /// </summary>
    Plain,
    /// <summary>
    /// Office 2003
    /// </summary>
    Office2003,
    /// <summary>
    /// IDE 2005
    /// </summary>
    IDE2005,
    /// <summary>
    /// Office 2007 Blue
    /// </summary>
    Office2007Blue,
    /// <summary>
    /// Office 2007 Silver
    /// </summary>
    Office2007Silver,
    /// <summary>
    /// Office 2007 Black
    /// </summary>
    Office2007Black,
    /// <summary>
    /// Office 2007 Seven
    /// </summary>
    Office2007Seven,
    /// <summary>
    /// IDE enhanced
    /// </summary>
    IDE,
    /// <summary>
    /// Media Player Blue (a variant of the Office 2007 styles)
    /// </summary>
    MediaPlayerBlue
	}
}
