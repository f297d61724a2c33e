using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using App.Activation.Services;
using App.Deactivation.Services;
using Devart.Shell;
using HardwareLock;
using LicenseActivation;
using LicenseFiles;
using Licensing.Activation;
using Licensing.Products;
using Licensing2;

namespace Devart.SytaTor.Trial
{
  /// <summary>
  /// Activation licence of the product on this computer. A licence counts only when the licence file
  /// the server issued for this computer's hardware ID carries a valid signature of the product's key,
  /// can run and has not expired; without one the product is unlicensed, in an evaluation of its full
  /// edition that counts as expired, since no evaluation period is recorded here. The key material in
  /// this build is placeholder zeros, so no licence file verifies.
  /// </summary>
  internal static class ProductLicense
  {
    /// <summary>
    /// Edition the evaluation runs: the full one.
    /// </summary>
    private const string EvaluationEdition = "Pro";

    private static LicenseManager2 settings;
    private static string hardwareId;
    private static EmbeddedLicenseProvider.LicenseLoader license;

    public static bool Licensed => license != null;

    public static string Edition => Licensed && !string.IsNullOrEmpty(license.DefaultEdition) ? license.DefaultEdition : EvaluationEdition;

    public static bool EvaluationEnabled => !Licensed;

    public static bool EvaluationExpired => !Licensed;

    public static int EvaluationDays => 0;

    public static int EvaluationCurrent => 0;

    public static int EvaluationDaysLeft => 0;

    public static ILicenseOwner Owner => null;

    public static bool CanActivate => !Licensed;

    public static bool CanDeactivate => Licensed;

    /// <summary>
    /// This computer's key, built from the hardware the licence settings lock to.
    /// </summary>
    public static string HardwareId
    {
      get
      {
        if (hardwareId == null)
        {
          LockConfig lockConfig = GetActivationSettings().LockFlags;
          hardwareId = EmbeddedLicenseProvider.BuildKey(lockConfig.HasBios(), lockConfig.HasHdd(), lockConfig.HasCpu(), lockConfig.HasMac(), lockConfig.HasOs(), lockConfig.HasMainboard());
        }
        return hardwareId;
      }
    }

    public static void InitializeLicensing(IProductInfo product)
    {
      // No licence manager holds per-product lock settings here, so the defaults and the
      // configuration apply.
      settings = new LicenseManager2(product, null);
    }

    public static LicenseManager2 GetActivationSettings()
    {
      if (settings == null)
        InitializeLicensing(ServiceManager.Shell.ProductInfo);
      return settings;
    }

    public static LicenseController GetLicenseController()
    {
      return new LicenseController();
    }

    /// <summary>
    /// Reads the licence state of the product again.
    /// </summary>
    public static void ValidateLicense(IProductInfo product, bool showExpiredForm)
    {
      InitializeLicensing(product);
      license = null;
      string path = LicenseFileHelper.GetLicenseFilePath(product, HardwareId);
      if (!File.Exists(path))
        return;

      byte[] data = File.ReadAllBytes(path);
      EmbeddedLicenseProvider.LicenseLoader loader = new EmbeddedLicenseProvider.LicenseLoader();
      if (EmbeddedLicenseProvider.LicenseLoader.ValidateLicense(data) && loader.ParseLicense(data) && loader.CanRun && !EmbeddedLicenseProvider.IsExpired(loader))
        license = loader;
    }
  }

  /// <summary>
  /// Activates and deactivates the product through the licence server.
  /// </summary>
  internal sealed class LicenseController
  {
    public event EventHandler<x.ActivationEventArgs> ActivationCompleted;

    public IActivationCapability Activate(IProductInfo product, string activationKey, CancellationToken cancellationToken, bool useLocalLicense)
    {
      IActivationCapability result = new LicenseActivator().ActivateLicense(ProductLicense.GetActivationSettings(), product, activationKey, cancellationToken, useLocalLicense);
      ProductLicense.ValidateLicense(product, false);
      ActivationCompleted?.Invoke(this, new x.ActivationEventArgs(result.ErrorMessage, null));
      return result;
    }

    public Task<IProductContext[]> DeactivateAsync(IProductInfo product, CancellationToken cancellationToken)
    {
      return Task.Run(() =>
      {
        IProductContext[] results = new LicenseDeactivator().LoadProducts(ProductLicense.GetActivationSettings(), product, null, ProductLicense.HardwareId, cancellationToken);
        ProductLicense.ValidateLicense(product, false);
        return results;
      }, cancellationToken);
    }
  }
}
