namespace LicensingClient
{


	using System;
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.ServiceModel;
	using System.Threading.Tasks;
	using Devart.LicensingService;

	[GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[DebuggerStepThrough]
	internal class LicensingServiceClient : ClientBase<DevartLicensing>, DevartLicensing
	{

		public LicensingServiceClient() : base()
		{
		}

		public LicensingServiceClient(System.ServiceModel.Description.ServiceEndpoint endpoint) : base(endpoint)
		{
		}

		public LisenseStatus GetProductLicenseStatus(LicenseRequests.LicenseStatusRequest request)
		{
			return Channel.GetProductLicenseStatus(request);
		}

		public Task<LisenseStatus> GetProductLicenseStatusAsync(LicenseRequests.LicenseStatusRequest request)
		{
			return Channel.GetProductLicenseStatusAsync(request);
		}

		public ProductLicenses.ProductLicense2 GetProductLicense(string product, string edition, string licenseNumber, string hardwareId, Version version)
		{
			return Channel.GetProductLicense(licenseNumber, hardwareId, product, edition, version);
		}

		public Task<ProductLicenses.ProductLicense2> GetProductLicenseAsync(string product, string edition, string licenseNumber, string hardwareId, Version version)
		{
			return Channel.GetProductLicenseAsync(licenseNumber, hardwareId, product, edition, version);
		}

		public ProductLicenses.ProductLicense2 GetProductLicenseByRequest(ActivationRequests2.ActivationRequest request)
		{
			return Channel.GetProductLicenseByRequest(request);
		}

		public Task<ProductLicenses.ProductLicense2> GetProductLicenseByRequestAsync(ActivationRequests2.ActivationRequest request)
		{
			return Channel.GetProductLicenseByRequestAsync(request);
		}

		public void DeactivateProductLicense(DeactivationRequests.LicenseDeactivationRequest request)
		{
			Channel.DeactivateProductLicense(request);
		}

		public Task DeactivateProductLicenseAsync(DeactivationRequests.LicenseDeactivationRequest request)
		{
			return Channel.DeactivateProductLicenseAsync(request);
		}

		public string GetVersion()
		{
			return Channel.GetVersion();
		}

		public Task<string> GetVersionAsync()
		{
			return Channel.GetVersionAsync();
		}
	}
}
