/*
 * Empty pane type for the watches tool window; all hosting behaviour comes from
 * VsToolWindowPaneBase.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Devart.SytaTor.Integration.SSMS2018
{
	[Guid("7C52F745-814E-474D-AC62-55448C2145FA")]
	public class WhatchesPane : VsToolWindowPaneBase
	{
		public WhatchesPane() : base() { }
	}
}
