/*
 * Registers a shell package that auto-loads in the background under two UI contexts and takes its
 * menu commands from the SqlSearchMenus.ctmenu resource; no members are added.
 */
using System.Runtime.InteropServices;

using Microsoft.VisualStudio.Shell;

namespace Devart.SytaTor.Integration
{
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[Guid("5FEC2E68-A10B-40D0-84EF-5E5D9D04F8EF")]
	[ProvideMenuResource("SqlSearchMenus.ctmenu", 1)]
	[ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[InstalledProductRegistration("#120", "#122", "2.2.60.0", IconResourceID = 125)]
	public sealed class SqlSearchPackage : SqlVsPackage
	{
		public SqlSearchPackage()
		{
		}		
	}
}
