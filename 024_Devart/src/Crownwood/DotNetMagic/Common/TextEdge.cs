using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using DevExpress.Data.Mask;
using Devart.Shell.Common.Utils;

namespace Crownwood.DotNetMagic.Common
{
	/// <summary>
	/// Identifies the edge to place the text relative to.
	/// </summary>
	public enum TextEdge
	{
		/// <summary>Place text above.</summary>
		Top,
		/// <summary>Place text left.</summary>
		Left,
		/// <summary>Place text below.</summary>
		Bottom,
		/// <summary>Place text right.</summary>
		Right
	}
}
