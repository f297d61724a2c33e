using System.Windows.Forms;
using Devart.Shell.Common;
using Devart.Shell.Controls;

namespace Crownwood.DotNetMagic.Common
{
	/// <summary>
	/// Specifies the appearance and behavior of a button item.
	/// </summary>
	public enum ButtonStyle
	{
		/// <summary>Standard button that can be pressed but is not persistant</summary>
		PushButton,
		/// <summary>Display button is persistant and shows if active or not</summary>
		ToggleButton
	}
}
