/*
 * Declares a shell package with background loading allowed, background auto-load on one UI
 * context, and product resource ids, version and icon; the class body is empty.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Devart.SytaTor.Integration
{
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    [Guid("8B8C870A-0F6B-4FAD-A948-6320A2124BF7")]
    [ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
    [InstalledProductRegistration("#170", "#172", "4.0.78.0", IconResourceID = 175)]

    public sealed class DataGenerationPackage : SqlVsPackage
    {
        public DataGenerationPackage()
        {
        }
    }
}
