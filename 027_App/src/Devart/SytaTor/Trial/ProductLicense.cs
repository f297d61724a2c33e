using System;
using System.IO;
using Components;
using Devart.Shell;
using HardwareLock;
using dh;
using EventAggregation;
using LicenseActivation;
using LicenseFiles;
using Licensing2;
using ProductActivation;
using ProductDeactivation;
using ShellServices;
using Ui.Dialogs;
using ActivationContext = App.Activation.ActivationContext;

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
    private static ILicenseOwner owner;
    private static bool componentsRegistered;

    public static bool Licensed => license != null;

    public static string Edition => Licensed && !string.IsNullOrEmpty(license.DefaultEdition) ? license.DefaultEdition : EvaluationEdition;

    public static bool EvaluationEnabled => !Licensed;

    public static bool EvaluationExpired => !Licensed;

    public static int EvaluationDays => 0;

    public static int EvaluationCurrent => 0;

    public static int EvaluationDaysLeft => 0;

    /// <summary>
    /// The owner that the licence file read last names, whether it verifies or not (the activation dialog tells a file
    /// that doesn't verify by it); null without a licence file.
    /// </summary>
    public static ILicenseOwner Owner => owner;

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
      RegisterComponents(product);
    }

    /// <summary>
    /// Registers the licensing services once in the process, and shows the activation and
    /// deactivation dialogs when the program asks for them (the trial commands, an expired
    /// evaluation).
    /// </summary>
    private static void RegisterComponents(IProductInfo product)
    {
      if (componentsRegistered)
        return;
      componentsRegistered = true;
      ComponentRegistry.RegisterAll(product);
      EventAggregatorProvider.GetInstance().GetEvent<ae.ActivationContextEvent>().Subscribe(ShowActivation, true);
      EventAggregatorProvider.GetInstance().GetEvent<cr.DeactivateProductEvent>().Subscribe(ShowDeactivation, true);
    }

    private static void ShowActivation(ActivationContext context)
    {
      ActivationViewModel model = new ActivationViewModel(context.GetProductInfo(), GetLicenseController()) { ActivationKey = context.ActivationKey };
      using (ILicenseDialog dialog = ComponentRegistry.Resolve<ILicenseDialog>(model))
        context.SetDialogResult(dialog.ShowDialog(ServiceLocator.GetMainWindow()));
      context.SetActivated(Licensed);
    }

    private static void ShowDeactivation(IProductInfo product)
    {
      using (DeactivationForm form = new DeactivationForm(new DeactivationViewModel(product, GetLicenseController())))
        form.ShowDialog(ServiceLocator.GetMainWindow());
    }

    public static LicenseManager2 GetActivationSettings()
    {
      if (settings == null)
        InitializeLicensing(ServiceManager.Shell.ProductInfo);
      return settings;
    }

    public static ActivationService GetLicenseController()
    {
      return new ActivationService();
    }

    /// <summary>
    /// Reads the licence state of the product again.
    /// </summary>
    public static void ValidateLicense(IProductInfo product, bool showExpiredForm)
    {
      InitializeLicensing(product);
      license = null;
      owner = null;
      string path = LicenseFileHelper.GetLicenseFilePath(product, HardwareId);
      if (File.Exists(path))
        LoadLicense(path);

      // An expired evaluation asks for activation, as the trial's activation command does.
      if (showExpiredForm && EvaluationExpired)
      {
        ActivationContext context = new ActivationContext();
        context.SetProductInfo(product);
        EventAggregatorProvider.GetInstance().GetEvent<ae.ActivationContextEvent>().Publish(context);
      }
    }

    private static void LoadLicense(string path)
    {
      byte[] data = File.ReadAllBytes(path);
      EmbeddedLicenseProvider.LicenseLoader loader = new EmbeddedLicenseProvider.LicenseLoader();
      if (EmbeddedLicenseProvider.LicenseLoader.ValidateLicense(data) && loader.ParseLicense(data) && loader.CanRun && !EmbeddedLicenseProvider.IsExpired(loader))
        license = loader;
      owner = new LicenseFile(path, loader).Owner;
    }

    /// <summary>
    /// A licence file read: its settings are the attributes that it carries once it verifies (none before).
    /// </summary>
    private sealed class LicenseFile : Licensing.Models.ILicense
    {
      private readonly EmbeddedLicenseProvider.LicenseLoader loader;

      public LicenseFile(string fileName, EmbeddedLicenseProvider.LicenseLoader loader)
      {
        FileName = fileName;
        this.loader = loader;
      }

      public string FileName { get; }

      public bool Licensed => license == loader;

      public string Edition => loader.DefaultEdition;

      public cl.LicenseType Type => default(cl.LicenseType);

      public int GetDaysRemaining() => Math.Max(0, (loader.ExpiresOn.Date - DateTime.Today).Days);

      public bool IsExpired() => EmbeddedLicenseProvider.IsExpired(loader);

      public int GetUsageCount() => 0;

      public string HardwareID => HardwareId;

      public ILicenseOwner Owner => Licensing.LicenseInfo.FromSettings(this);

      public System.Collections.Generic.IDictionary<string, object> GetSettings()
      {
        var settings = new System.Collections.Generic.Dictionary<string, object>();
        foreach (var attribute in loader.Attributes)
          settings.Add(attribute.Key, attribute.Value);
        return settings;
      }
    }
  }
}
