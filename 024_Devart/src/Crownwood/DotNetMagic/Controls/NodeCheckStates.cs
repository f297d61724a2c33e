using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using Devart.Shell.Common;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Identifies the style of checkboxes to be displayed for node.
	/// </summary>
	public enum NodeCheckStates
	{
		/// <summary>No checkboxes are displayed.</summary>
		None,				
		/// <summary>Provide toggling between checked and unchecked.</summary>
		TwoStateCheck,			
		/// <summary>Provide toggling through unchecked - mixed - checked.</summary>
		ThreeStateCheck,		
		/// <summary>Use another node to store checked value.</summary>
		Radio,					
		/// <summary>Inherits the setting from any parent node.</summary>
		Inherit
	}
}
