using System.Windows.Forms;
using Devart.Shell.Common;

namespace Crownwood.DotNetMagic.Common
{
	/// <summary>
	/// Provide Office2007 Themes.
	/// </summary>
	public enum Office2007Theme
	{
		/// <summary>Blue Theme.</summary>
		Blue,
		/// <summary>Silver Theme.</summary>
		Silver,
		/// <summary>Black Theme.</summary>
		Black,
		/// <summary>Windows 7 Theme.</summary>
		Seven
	}
}
