using System;
using System.ServiceModel;
using System.Threading;
using Devart.LicensingService;
using Devart.Shell;
using LicenseActivation;

namespace Licensing.Services
{
  /// <summary>
  /// Client of the licence server. The server can't be had; its stand-in (stubs/LicenseServer)
  /// refuses every request. A refusal (a SOAP fault) becomes a LicenseException carrying the fault
  /// code as its ErrorCode.
  /// </summary>
  internal class LicenseServiceClient
  {
    private readonly LicensingServer server = new LicensingServer();

    /// <summary>
    /// Asks the server for the licence of the product bound to this computer's hardware ID.
    /// </summary>
    public byte[] GetProductLicense(LicenseManager2 settings, string activationKey, IProductInfo product, CancellationToken cancellationToken)
    {
      cancellationToken.ThrowIfCancellationRequested();
      return Call(() => server.GetProductLicense(activationKey, Devart.SytaTor.Trial.ProductLicense.HardwareId, product.GetString(ProductInfoString.ProductCode),
        product.GetString(ProductInfoString.Edition), product.Version));
    }

    public void DeactivateLicense(LicenseManager2 settings, IProductInfo product, string licenseNumber, string hardwareId, string licenseGuid, CancellationToken cancellationToken)
    {
      cancellationToken.ThrowIfCancellationRequested();
      Call(() =>
      {
        server.DeactivateProductLicense(licenseNumber, hardwareId, product.GetString(ProductInfoString.ProductCode), product.Version);
        return 0;
      });
    }

    public LisenseStatus GetLicenseStatus(LicenseManager2 settings, IProductInfo product, string licenseNumber, string hardwareId)
    {
      return (LisenseStatus)Call(() => server.GetProductLicenseStatus(licenseNumber, hardwareId, product.GetString(ProductInfoString.ProductCode), product.Version));
    }

    private static T Call<T>(Func<T> request)
    {
      try
      {
        return request();
      }
      catch (FaultException ex)
      {
        throw new br.LicenseException(new br.LicenseErrorCode(ex.Code.Name), ex.Message, ex);
      }
      catch (CommunicationException ex)
      {
        throw new br.LicenseException(ex);
      }
    }
  }
}
