/*
 * Empty pane type for the call stack tool window; all hosting behaviour comes from
 * VsToolWindowPaneBase.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Devart.SytaTor.Integration.SSMS2018
{
	[Guid("D06D7F8A-6ED9-495B-9827-A9EE37C562E7")]
	public class CallStackPane : VsToolWindowPaneBase
	{
		public CallStackPane() : base() { }
	}
}
