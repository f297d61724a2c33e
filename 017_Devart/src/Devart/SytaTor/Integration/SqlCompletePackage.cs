/*
 * Registers a shell package that auto-loads in the background under two UI contexts, takes its
 * menu commands from the SqlCompleteMenus.ctmenu resource, and declares five tool windows with
 * default positions and sizes. Product name, description and icon are resource ids.
 */
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Integration
{
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    [Guid("E3D67C28-293C-4843-845F-97BE1720CDE7")]
    [ProvideMenuResource("SqlCompleteMenus.ctmenu", 1)]
    [ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
    [ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
    [ProvideToolWindow(typeof(ExecutionHistoryPane), PositionX = 50, PositionY = 50, Width = 600, Height = 800, Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}")]
    [ProvideToolWindow(typeof(DataViewerPane), PositionX = 50, PositionY = 50, Width = 600, Height = 350, Orientation = ToolWindowOrientation.Left, Style = VsDockStyle.Tabbed, Window = ToolWindowGuids.Outputwindow)]
    [ProvideToolWindow(typeof(FindInvalidObjectsPane), PositionX = 50, PositionY = 50, Width = 600, Height = 800, Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}")]
    [ProvideToolWindow(typeof(DocumentSessionPane), PositionX = 50, PositionY = 50, Width = 150, Height = 350, Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}")]
    [ProvideToolWindow(typeof(DocumentOutlinePane), PositionX = 50, PositionY = 50, Width = 150, Height = 350, Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}")]
    [InstalledProductRegistration("#110", "#112", "6.16.4", IconResourceID = 115)]
    public sealed class SqlCompletePackage : SqlVsPackage
    {
        /// <summary>
        /// The constructor is empty; the attributes above carry everything this class adds for
        /// registration.
        /// </summary>
        public SqlCompletePackage() 
        {
        }
    }
}
