/*
 * Registers a shell package, identified by its Guid attribute, that may load in the background and
 * auto-loads when one UI context activates; it adds no members.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Devart.SytaTor.Integration
{
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[Guid("2886185F-CBCB-483F-B83B-7CA6BCDAEEC3")]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[InstalledProductRegistration("#180", "#182", "4.3.87.0", IconResourceID = 185)]


    public sealed class DataComparePackage : SqlVsPackage
    {
        public DataComparePackage() 
        {
        }
    }
}
