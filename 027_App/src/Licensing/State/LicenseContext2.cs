using Devart.SytaTor.Trial;
using Licensing.State;

namespace Licensing.State
{
  internal enum LicenseStatus
  {
    Invalid,
    Valid,
    SubscriptionExpired
  }
}

namespace cb
{
  /// <summary>
  /// Status of the licence the product read last (see ProductLicense).
  /// </summary>
  internal static class LicenseContext2
  {
    public static LicenseStatus GetLicenseStatus()
    {
      if (!ProductLicense.Licensed)
        return LicenseStatus.Invalid;
      return ProductLicense.Owner != null && ProductLicense.Owner.SubscriptionExpired ? LicenseStatus.SubscriptionExpired : LicenseStatus.Valid;
    }
  }
}
