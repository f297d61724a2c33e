/*
 * Registers a shell package that auto-loads in the background when either of two UI contexts
 * activates, with product name, description and icon given as resource ids; no members are added.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace Devart.SytaTor.Integration
{
	[PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
	[Guid("8C46DEF6-95D7-4F9A-93D5-98F9FAAC0DA2")]
	[ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}", PackageAutoLoadFlags.BackgroundLoad)]
	[ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
	[InstalledProductRegistration("#150", "#152", "1.3.62.0", IconResourceID = 155)]

    public sealed class DataPumpPackage : SqlVsPackage
    {
        public DataPumpPackage() 
        {
        }
    }
}
