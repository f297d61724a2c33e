/*
 * Declares the SSMS package through registration attributes: its tool windows, their docking and
 * visibility, background autoload, menus and product info. Its constructor installs the AAD
 * interactive authentication bridge.
 */
using System;
using System.Runtime.InteropServices;
using Devart.SytaTor.Integration.SSMS19.AadInteractiveAuthProvider;
using Microsoft.VisualStudio.Shell;
using System.Data.SqlClient;
using Devart.Shell;

namespace Devart.SytaTor.Integration.SSMS2019
{
	// Each Window value is the Guid of the window this tool window is placed beside. CallStackPane
	// is linked to the WhatchesPane Guid, and BreakpointsPane is tabbed with the CallStackPane
	// Guid. The three ProvideToolWindowVisibility entries use the same Guid as
	// UIContexts.DebugContextIdString, so they follow the debug UI context.
	[ProvideToolWindow(typeof(DocumentOutlinePane), PositionX = 50, PositionY = 50, Width = 150, Height = 350, Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}")]
	[ProvideToolWindow(typeof(FindInvalidObjectsPane), PositionX = 50, PositionY = 50, Width = 600, Height = 800, Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}")]
	[ProvideToolWindowVisibility(typeof(SSMS2018.CallStackPane), "{5370EC13-1246-49D4-902E-A1D685FD4CC4}")]
	[ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
	[Guid("E3D67C28-293C-4843-845F-97BE1720CDE7")]
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideToolWindow(typeof(SSMS2018.CallStackPane), Style = VsDockStyle.Linked, Orientation = ToolWindowOrientation.Right, DockedWidth = 600, DockedHeight = 400, PositionX = 50, PositionY = 50, Width = 600, Height = 350, Window = "7C52F745-814E-474D-AC62-55448C2145FA")]
	[ProvideToolWindow(typeof(ExecutionHistoryPane), PositionX = 50, PositionY = 50, Width = 600, Height = 800, Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}")]
	[ProvideToolWindow(typeof(SSMS2018.BreakpointsPane), Style = VsDockStyle.Tabbed, DockedWidth = 600, DockedHeight = 400, PositionX = 50, PositionY = 50, Width = 600, Height = 350, Window = "D06D7F8A-6ED9-495B-9827-A9EE37C562E7")]
	[ProvideToolWindowVisibilityAttribute(typeof(SSMS2018.BreakpointsPane), "{5370EC13-1246-49D4-902E-A1D685FD4CC4}")]
	[InstalledProductRegistrationAttribute("#110", "#112", "6.16.4", IconResourceID = 115)] 
	[ProvideToolWindow(typeof(SSMS2018.WhatchesPane), Style = VsDockStyle.Linked, Orientation = ToolWindowOrientation.Bottom, DockedWidth = 600, DockedHeight = 400, PositionX = 50, PositionY = 50, Width = 600, Height = 350, Window = "{387CB18D-6153-4156-9257-9AC3F9207BBE}")]
	[ProvideToolWindowVisibilityAttribute(typeof(SSMS2018.WhatchesPane), "{5370EC13-1246-49D4-902E-A1D685FD4CC4}")]
	[ProvideMenuResource("SqlCompleteMenus.ctmenu", 1)]
	[ProvideToolWindow(typeof(DataViewerPane), Orientation = ToolWindowOrientation.Left, PositionX = 50, PositionY = 50, Width = 600, Height = 350, Style = VsDockStyle.Tabbed, Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}")]
	[ProvideToolWindow(typeof(DocumentSessionPane), PositionX = 50, PositionY = 50, Width = 150, Height = 350, Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}")]
	public sealed class SqlCompletePackage : SqlVsPackage
	{
		// Registration runs in the package constructor. From then on, any System.Data.SqlClient
		// connection that uses ActiveDirectoryInteractive is routed through
		// AadAuthenticationProvider.
		public SqlCompletePackage()
		{
			SqlAuthenticationProvider.SetProvider(SqlAuthenticationMethod.ActiveDirectoryInteractive,
					new AadAuthenticationProvider());
		}
	}
}
