/*
 * Registers a background-loadable shell package with one auto-load UI context and
 * installed-product resource references; it declares nothing beyond an empty constructor.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Devart.SytaTor.Integration
{
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[Guid("F23F5914-6795-4CAA-A9A4-BD9E405B0DCB")]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[InstalledProductRegistration("#210", "#212", "1.2.80.0", IconResourceID = 215)]

    public sealed class DocumenterPackage : SqlVsPackage
    {
        public DocumenterPackage() 
        {
        }
    }
}
