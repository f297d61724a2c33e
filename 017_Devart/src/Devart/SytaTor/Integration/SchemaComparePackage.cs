/*
 * Registers a shell package, identified by its Guid attribute, that may load in the background and
 * auto-loads when one UI context activates; no members are added.
 */
using Microsoft.VisualStudio.Shell;
using System;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.Integration
{

    [Guid("3F52149C-3BC8-451F-A515-01BF6A812079")]
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[InstalledProductRegistration("#190", "#192", "4.4.68.0", IconResourceID = 195)]
    public sealed class SchemaComparePackage : SqlVsPackage
    {
        public SchemaComparePackage()
        {
        }
    }
}
