/*
 * Empty tool window pane; VsToolWindowPaneBase uses its Guid attribute to find the tool window it
 * hosts.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Devart.SytaTor.Integration
{
	[Guid("6DB2D02E-8431-4215-9783-8DF13B86303D")]
	public class DocumentOutlinePane : VsToolWindowPaneBase
	{
		public DocumentOutlinePane() : base() { }
	}
}
