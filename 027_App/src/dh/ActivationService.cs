using System;
using System.Threading;
using System.Threading.Tasks;
using Components;
using Devart.Shell;
using Devart.SytaTor.Trial;
using LicenseActivation;
using Licensing.Activation;
using Licensing.Activation.Events;
using Licensing.Catalog;
using Licensing.Products;

namespace dh
{
  /// <summary>
  /// Activates and deactivates the product through the licence server, with the activation and
  /// deactivation services of the component registry, and reads the licence again after each step.
  /// </summary>
  internal sealed class ActivationService
  {
    public event EventHandler<x.ActivationEventArgs> ActivationCompleted;

    /// <summary>
    /// Raised after the licence was read again, with its owner when a valid licence holds one.
    /// </summary>
    public event EventHandler<x.ActivationEventArgs> LicenseLoaded;

    /// <summary>
    /// The licensing settings an activation request is built with.
    /// </summary>
    public LicenseManager2 GetRequestContext()
    {
      return ProductLicense.GetActivationSettings();
    }

    public IActivationCapability Activate(IProductInfo product, string activationKey, CancellationToken cancellationToken, bool useLocalLicense)
    {
      IActivationCapability result = ComponentRegistry.Resolve<IActivationService>().ActivateLicense(ProductLicense.GetActivationSettings(), product, activationKey, cancellationToken, useLocalLicense);
      LoadLicense(product);
      ActivationCompleted?.Invoke(this, new x.ActivationEventArgs(result.ErrorMessage, null));
      return result;
    }

    /// <summary>
    /// Activates with the key, using the licences of the activation settings' storage first.
    /// </summary>
    public Task<IActivationCapability> ActivateLicenseAsync(IProductInfo product, string activationKey, CancellationToken cancellationToken)
    {
      return Task.Run(() => Activate(product, activationKey, cancellationToken, true));
    }

    /// <summary>
    /// Asks the server for the licence of the key.
    /// </summary>
    public Task<IActivationCapability> RequestLicenseAsync(IProductInfo product, string activationKey, CancellationToken cancellationToken)
    {
      return Task.Run(() => Activate(product, activationKey, cancellationToken, false));
    }

    /// <summary>
    /// Takes the licence file the server issued for a manual activation request.
    /// </summary>
    public IActivationCapability ActivateFromFile(string fileName, IProductInfo product)
    {
      IActivationCapability result = ComponentRegistry.Resolve<IActivationService>().ActivateLicense(product, fileName, ProductLicense.HardwareId);
      LoadLicense(product);
      return result;
    }

    public IProductContext[] DeactivateLicense(IProductInfo product, CancellationToken cancellationToken)
    {
      IProductContext[] results = ComponentRegistry.Resolve<IProductCatalog>().LoadProducts(ProductLicense.GetActivationSettings(), product, null, ProductLicense.HardwareId, cancellationToken);
      LoadLicense(product);
      return results;
    }

    public Task<IProductContext[]> DeactivateAsync(IProductInfo product, CancellationToken cancellationToken)
    {
      return Task.Run(() => DeactivateLicense(product, cancellationToken), cancellationToken);
    }

    private void LoadLicense(IProductInfo product)
    {
      ProductLicense.ValidateLicense(product, false);
      LicenseLoaded?.Invoke(this, new x.ActivationEventArgs(null, null, ProductLicense.Owner, ProductLicense.Edition));
    }
  }
}
