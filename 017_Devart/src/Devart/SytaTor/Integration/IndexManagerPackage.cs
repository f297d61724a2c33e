/*
 * Registers a shell package that auto-loads in the background under either of two UI contexts and
 * lists its product name, description and icon by resource id; the class adds no members.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Devart.SytaTor.Integration
{
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[Guid("0C198767-5D02-4406-A1A2-7BEF2DD520AE")]
	[ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[InstalledProductRegistration("#160", "#162", "1.3.82.0", IconResourceID = 165)]
    public sealed class IndexManagerPackage : SqlVsPackage
    {
        public IndexManagerPackage() 
        {
        }
    }
}
