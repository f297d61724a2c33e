// Stand-in for the vendor's licence server (a remote WCF service that can't be had). It holds no
// licences and knows no keys, so it refuses every request the way the server refuses an unknown
// licence number: with a SOAP fault whose code names the reason. It makes no network call.
using System;
using System.ServiceModel;

namespace Devart.LicensingService
{
  public sealed class LicensingServer
  {
    /// <summary>
    /// Fault code of every refusal.
    /// </summary>
    private const string RefusalCode = "InvalidLicenseNumber";

    public byte[] GetProductLicense(string activationKey, string hardwareId, string product, string edition, Version version)
    {
      throw Refuse();
    }

    public void DeactivateProductLicense(string licenseNumber, string hardwareId, string product, Version version)
    {
      throw Refuse();
    }

    public int GetProductLicenseStatus(string licenseNumber, string hardwareId, string product, Version version)
    {
      throw Refuse();
    }

    private static FaultException Refuse()
    {
      return new FaultException(new FaultReason("The licence server refused the request."), new FaultCode(RefusalCode));
    }
  }
}
