using DevExpress.XtraEditors;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Identifies the action taken when a node is single clicked.
	/// </summary>
	public enum ClickExpandAction
	{
		/// <summary>Do nothing.</summary>
		None,					
		/// <summary>Always expand the nodes branch.</summary>
		Expand,					
		/// <summary>Toggle the expansion state of the nodes branch.</summary>
		Toggle			
	}
}
