using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using DevExpress.Data.Filtering;
using Devart.Shell.Common;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Identifies how many nodes can be selected at once.
	/// </summary>
	public enum SelectMode
	{
		/// <summary>No selection allowed, all selection removed.</summary>
		None,					
		/// <summary>Only one node is selected at once.</summary>
		Single,				
		/// <summary>More than node can be selected.</summary>
		Multiple
	}
}
