// The licensing services that ComponentRegistry.RegisterAll registers, under the namespaces it imports.
using System;
using Components;
using Devart.SytaTor.Trial;
using Editor.Initialization;
using LicenseActivation;
using Licensing.Events;
using Licensing.Notifications2;
using Licensing.Validation;
using ShellServices;

namespace ag
{
  /// <summary>
  /// Holds the licensing settings the product works with.
  /// </summary>
  internal class ConfigService : IProductModule
  {
    private LicenseManager2 manager;

    public void Initialize(LicenseManager2 manager)
    {
      this.manager = manager;
    }

    /// <summary>
    /// The licence server the settings point at.
    /// </summary>
    public string GetDescription()
    {
      return manager?.GetServiceUrl();
    }
  }
}

namespace ba
{
  /// <summary>
  /// Licence state of the product, read from its activation licence (see ProductLicense).
  /// </summary>
  internal class PromoService : ILicenseState
  {
    public bool IsTrialActive() => ProductLicense.EvaluationEnabled && !ProductLicense.EvaluationExpired;

    public bool IsLicensed() => ProductLicense.Licensed;

    public bool CanRun() => IsLicensed() || IsTrialActive();

    public void Reset() => Refresh(true);

    /// <summary>
    /// The state lives in the licence file the server issued; there is nothing else to keep.
    /// </summary>
    public void Save()
    {
    }

    public void Refresh(bool force = false) => ProductLicense.ValidateLicense(ServiceLocator.GetShell().ProductInfo, false);
  }
}

namespace ah
{
  /// <summary>
  /// Licence state in Visual Studio: the same state as in the other hosts.
  /// </summary>
  internal class UpgradeService : ba.PromoService
  {
  }
}

namespace ce
{
  /// <summary>
  /// Tells, while enabled, that the licence status the server gave has changed.
  /// </summary>
  internal class DeviceService : ILicenseNotifier
  {
    private readonly ILicenseStatusNotifier statusNotifier = ComponentRegistry.Resolve<ILicenseStatusNotifier>();

    public DeviceService()
    {
      statusNotifier.StatusChanged += OnStatusChanged;
    }

    public bool Enabled { get; set; }

    public event EventHandler<bf.LicenseChangedEventArgs> LicenseChanged;

    private void OnStatusChanged(object sender, f.StatusChangedEventArgs e)
    {
      if (Enabled)
        LicenseChanged?.Invoke(this, new bf.LicenseChangedEventArgs());
    }

    public void Dispose()
    {
      statusNotifier.StatusChanged -= OnStatusChanged;
    }
  }
}

namespace bm
{
  /// <summary>
  /// Licence notifications in Visual Studio: the same as in the other hosts.
  /// </summary>
  internal class RenewalService : ce.DeviceService
  {
  }
}
