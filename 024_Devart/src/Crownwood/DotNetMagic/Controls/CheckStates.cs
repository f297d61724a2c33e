using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using Devart.Shell.Common;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Identifies the style of checkboxes to be displayed for a node within a collection of nodes.
	/// </summary>
	public enum CheckStates
	{
		/// <summary>No checkboxes are displayed.</summary>
		None,					
		/// <summary>Provide toggling between checked and unchecked.</summary>
		TwoStateCheck,			
		/// <summary>Provide toggling through unchecked - mixed - checked.</summary>
		ThreeStateCheck,	
		/// <summary>Use another node to store checked value.</summary>
		Radio				
	}
}
