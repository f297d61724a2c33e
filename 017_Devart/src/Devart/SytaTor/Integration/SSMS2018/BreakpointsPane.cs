/*
 * Empty pane type for the breakpoints tool window; all hosting behaviour comes from
 * VsToolWindowPaneBase.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Devart.SytaTor.Integration.SSMS2018
{
	[Guid("1274EDA1-BEF5-4A3A-AC87-F018350E3CDE")]
	public class BreakpointsPane : VsToolWindowPaneBase
	{
		public BreakpointsPane() : base() { }
	}
}
