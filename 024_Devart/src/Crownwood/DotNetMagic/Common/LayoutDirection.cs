using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using DevExpress.Utils;

namespace Crownwood.DotNetMagic.Common
{
	/// <summary>
	/// Specifies the direction in which items should be positioned during layout.
	/// </summary>
	public enum LayoutDirection
	{
		/// <summary>Layout in the Y axis.</summary> 
		Vertical,								// Layout in the Y axis
		/// <summary>Layout in the X axis.</summary> 
		Horizontal							// Layout in the X axis
	}
}
