/*
 * Asks the licensing service client for a product's license status, given a hardware id and
 * license GUID. The status starts as Valid, so a LicenseException leaves it Valid, while other
 * exception types reach the caller.
 */
using Devart.Shell;
using Devart.LicensingService;
using LicenseActivation;
using Licensing.Providers;
using Licensing.Services;

namespace App.Status
{
	internal class LicenseStatusChecker : ILicenseStatusProvider
	{
		public LicenseStatusChecker() {}

		public Devart.LicensingService.LisenseStatus GetLicenseStatus(
			LicenseManager2 licenseInfo, 
			IProductInfo product, string
			hardwareId, string licenseGuid)
		{
			var trialProvider = new LicenseServiceClient();

			var status = Devart.LicensingService.LisenseStatus.Valid;
			try
			{
				status = trialProvider.GetLicenseStatus(licenseInfo, product, hardwareId, licenseGuid);
			}
			catch (br.LicenseException)
			{
				// if license status cannot be determined, assume that it is valid
			}

			return status;
		}
	}
}
