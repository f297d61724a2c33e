/*
 * Registers a shell package that auto-loads in the background when either of two UI contexts
 * activates, with name, description and icon as resource ids; the class body is empty.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Devart.SytaTor.Integration
{
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[Guid("9198588B-92E0-4483-83C2-D8696D4735F8")]
	[ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[InstalledProductRegistration("#140", "#142", "1.3.71.0", IconResourceID = 145)]
    public sealed class SourceControlPackage : SqlVsPackage
    {
        public SourceControlPackage()
        {
        }
    }
}
