using System.Windows.Forms;
using Devart.Shell.Common.Utils;
using Devart.Shell.Common;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Identifies when scrollbar should be visible.
	/// </summary>
	public enum ScrollVisibility
	{
		/// <summary>Never show the scrollbar</summary>
		Never,
		/// <summary>Always show the scrollbar</summary>
		Always,
		/// <summary>Show the scrollbar only when required</summary>
		WhenNeeded,
		// Members the parts (003) use: other names of the members above.
		Auto = WhenNeeded
	}
}
