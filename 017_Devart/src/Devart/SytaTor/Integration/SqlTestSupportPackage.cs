/*
 * Registers a shell package that auto-loads in the background under two UI contexts, takes its
 * menu commands from the TestSupportMenus.ctmenu resource, and adds no members of its own.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Devart.SytaTor.Integration
{
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[Guid("78C5B4FA-95C5-43C9-95DC-31C41F46672C")]
	[ProvideMenuResource("TestSupportMenus.ctmenu", 1)]
	[ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[InstalledProductRegistration("#130", "#132", "1.3.63.0", IconResourceID = 135)]


    public sealed class SqlTestSupportPackage : SqlVsPackage
    {
        public SqlTestSupportPackage() 
        {
        }
    }
}
