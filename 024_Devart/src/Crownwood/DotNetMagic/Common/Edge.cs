using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using Devart.Shell.Common;

namespace Crownwood.DotNetMagic.Common
{
	/// <summary>
	/// Identifies the integral edge the gripper attachs to.
	/// </summary>
	public enum Edge
	{
		/// <summary>Top of collection</summary>
		Top,				
		/// <summary>Left of collection</summary>
		Left,				
		/// <summary>Bottom of collection</summary>
		Bottom,			
		/// <summary>Right of collection</summary>
		Right,				
		/// <summary>Not attached to any edge</summary>
		None				
	}
}
