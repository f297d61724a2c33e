using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading;
using ActivationRequests2;
using DeactivationRequests;
using Devart.LicensingService;
using Devart.Shell;
using LicenseActivation;
using LicenseRequests;
using LicensingClient;

namespace Licensing.Services
{
  /// <summary>
  /// Client of the licence server: calls it through LicensingServiceClient at the address the
  /// licensing settings give. A refusal (a SOAP fault) becomes a LicenseException carrying the
  /// fault code as its ErrorCode; a failed connection becomes one carrying the cause.
  /// </summary>
  internal class LicenseServiceClient
  {
    /// <summary>
    /// Asks the server for the licence of the product bound to this computer's hardware ID.
    /// </summary>
    public byte[] GetProductLicense(LicenseManager2 settings, string activationKey, IProductInfo product, CancellationToken cancellationToken)
    {
      cancellationToken.ThrowIfCancellationRequested();
      return Call(settings, client => client.GetProductLicense(product.GetString(ProductInfoString.ProductCode), product.GetString(ProductInfoString.Edition),
        activationKey, Devart.SytaTor.Trial.ProductLicense.HardwareId, product.Version).LicenseData);
    }

    public void DeactivateLicense(LicenseManager2 settings, IProductInfo product, string licenseNumber, string hardwareId, string licenseGuid, CancellationToken cancellationToken)
    {
      cancellationToken.ThrowIfCancellationRequested();
      Call(settings, client =>
      {
        client.DeactivateProductLicense(new LicenseDeactivationRequest { LicenseNumber = licenseNumber, HardwareId = hardwareId });
        return 0;
      });
    }

    public LisenseStatus GetLicenseStatus(LicenseManager2 settings, IProductInfo product, string licenseNumber, string hardwareId)
    {
      return Call(settings, client => client.GetProductLicenseStatus(new LicenseStatusRequest
      {
        Product = product.GetString(ProductInfoString.ProductCode),
        Edition = product.GetString(ProductInfoString.Edition),
        LicenseNumber = licenseNumber,
        HardwareId = hardwareId,
        Version = product.Version
      }));
    }

    /// <summary>
    /// The request of a manual activation: the key, the product and this computer's hardware ID with
    /// the hardware it is built from; the user takes it to the server and brings its licence file back.
    /// </summary>
    public static ActivationRequest CreateLicenseRequest(LicenseManager2 settings, IProductInfo product, string activationKey)
    {
      return new ActivationRequest
      {
        ActivationKey = activationKey,
        Product = product.GetString(ProductInfoString.ProductCode),
        Edition = product.GetString(ProductInfoString.Edition),
        Version = product.Version,
        HardwareId = Devart.SytaTor.Trial.ProductLicense.HardwareId,
        IntelliLockFlags = settings.LockFlags.GetLockFlags(),
        MachineName = Environment.MachineName
      };
    }

    private static T Call<T>(LicenseManager2 settings, Func<LicensingServiceClient, T> request)
    {
      EndpointAddress address = new EndpointAddress(settings.GetServiceUrl());
      Binding binding = address.Uri.Scheme == Uri.UriSchemeHttps ? new BasicHttpBinding(BasicHttpSecurityMode.Transport) : new BasicHttpBinding();
      LicensingServiceClient client = new LicensingServiceClient(new ServiceEndpoint(ContractDescription.GetContract(typeof(DevartLicensing)), binding, address));
      try
      {
        T result = request(client);
        client.Close();
        return result;
      }
      catch (FaultException ex)
      {
        throw new br.LicenseException(new br.LicenseErrorCode(ex.Code.Name), ex.Message, ex);
      }
      catch (CommunicationException ex)
      {
        throw new br.LicenseException(ex);
      }
      finally
      {
        if (client.State != CommunicationState.Closed)
          client.Abort();
      }
    }
  }
}
