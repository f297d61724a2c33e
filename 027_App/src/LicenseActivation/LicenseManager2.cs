using System;
using Devart.Shell;
using System.Reflection;
using System.Configuration;
using System.IO;
using HardwareLock;
using Licensing.Management;

namespace LicenseActivation
{
  /// <summary>
  /// Licensing settings. Built-in defaults come first, then application configuration overrides
  /// them, then the product's own license settings override those.
  /// </summary>
  internal class LicenseManager2
  {
    private string serviceUrl;
    private string activationConfig;
    private int checkStatusPeriod;
    private string culture;
    private string licenseFolder;
    private LockConfig lockFlags;
    private bool deleteInvalidLicense;

    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseManager2" /> class.
    /// </summary>
    /// <param name="productInfo">The product information.</param>
    /// <param name="licenseManager">The license manager.</param>
    public LicenseManager2(IProductInfo productInfo, ILicenseManager licenseManager)
    {
      this.SetServiceUrl("https://licensing.example/LicensingService.svc");
      string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
      this.SetLicenseFolder(Path.Combine(new string[] { folderPath, "Fabrikam", "Licenses" }));
      // Default lock is BIOS, CPU and OS unless configuration or license settings replace it.
      this.LockFlags = LockConfig.Create(Devart.LicensingService.LockFlags.BIOS | Devart.LicensingService.LockFlags.CPU | Devart.LicensingService.LockFlags.OS);
      // The unit is not stated here; 1440 is the number of minutes in a day.
      this.SetCheckStatusPeriod(1440);
      try
      {
        // With no managed entry assembly, the host executable's config is applied first. The
        // product assembly's config is applied after it, so its keys win.
        if(Assembly.GetEntryAssembly() == null)
        {
          this.ApplyConfiguration(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None));
        }
        // If either config fails to open, the exception skips the rest of this block, and the
        // values set so far are kept.
        this.ApplyConfiguration(ConfigurationManager.OpenExeConfiguration(productInfo.GetType().Assembly.Location));
      }
      catch(Exception)
      {
      }
      // Kept apart from the configuration block so that a configuration failure does not stop the
      // license settings from being applied.
      try
      {
        this.ApplyLicenseSettings(productInfo, licenseManager);
      }
      catch(Exception)
      {
      }
    }

    /// <summary>
    /// Gets the activation service address.
    /// </summary>
    /// <returns>
    /// The activation service address.
    /// </returns>
    public string GetServiceUrl()
    {
      return this.serviceUrl;
    }

    /// <summary>
    /// Sets the activation service address.
    /// </summary>
    private void SetServiceUrl(string value)
    {
      this.serviceUrl = value;
    }

    /// <summary>
    /// Gets the activation configuration.
    /// </summary>
    /// <returns>
    /// The activation configuration.
    /// </returns>
    public string GetActivationConfig()
    {
      return this.activationConfig;
    }

    /// <summary>
    /// Sets the activation configuration.
    /// </summary>
    private void SetActivationConfig(string value)
    {
      this.activationConfig = value;
    }

    /// <summary>
    /// Gets the check status period.
    /// </summary>
    /// <returns>
    /// The check status period.
    /// </returns>
    public int GetCheckStatusPeriod()
    {
      return this.checkStatusPeriod;
    }

    /// <summary>
    /// Sets the check status period.
    /// </summary>
    private void SetCheckStatusPeriod(int value)
    {
      this.checkStatusPeriod = value;
    }

    /// <summary>
    /// Gets the culture.
    /// </summary>
    /// <returns>
    /// The culture.
    /// </returns>
    public string GetCulture()
    {
      return this.culture;
    }

    /// <summary>
    /// Sets the culture.
    /// </summary>
    private void SetCulture(string value)
    {
      this.culture = value;
    }

    /// <summary>
    /// Gets the license folder.
    /// </summary>
    /// <returns>
    /// The license folder.
    /// </returns>
    public string GetLicenseFolder()
    {
      return this.licenseFolder;
    }

    /// <summary>
    /// Sets the license folder.
    /// </summary>
    private void SetLicenseFolder(string value)
    {
      this.licenseFolder = value;
    }

    /// <summary>
    /// Gets the lock flags.
    /// </summary>
    /// <value>
    /// The lock flags.
    /// </value>
    public LockConfig LockFlags
    {
      get
      {
        return this.lockFlags;
      }
      private set
      {
        this.lockFlags = value;
      }
    }

    /// <summary>
    /// Gets a value indicating whether invalid license must be deleted.
    /// </summary>
    /// <value>
    /// <c>true</c> if invalid license must be deleted; otherwise, <c>false</c>.
    /// </value>
    public bool DeleteInvalidLicense
    {
      get
      {
        return this.deleteInvalidLicense;
      }
      private set
      {
        this.deleteInvalidLicense = value;
      }
    }

    /// <summary>
    /// Applies the configuration.
    /// </summary>
    /// <param name="configuration">The configuration.</param>
    private void ApplyConfiguration(Configuration configuration)
    {
      if(configuration.AppSettings == null)
      {
        return;
      }
      if(configuration.AppSettings.Settings["activationService"] != null)
      {
        this.SetServiceUrl(configuration.AppSettings.Settings["activationService"].Value);
      }
      if(configuration.AppSettings.Settings["culture"] != null)
      {
        this.SetCulture(configuration.AppSettings.Settings["culture"].Value);
      }
      if(configuration.AppSettings.Settings["activationConfig"] != null)
      {
        this.SetActivationConfig(configuration.AppSettings.Settings["activationConfig"].Value);
      }
      int num;
      if(configuration.AppSettings.Settings["checkStatusPeriod"] != null && int.TryParse(configuration.AppSettings.Settings["checkStatusPeriod"].Value, out num))
      {
        this.SetCheckStatusPeriod(num);
      }
      if(configuration.AppSettings.Settings["licenseFolder"] != null)
      {
        string text = configuration.AppSettings.Settings["licenseFolder"].Value;
        if(Directory.Exists(text))
        {
          this.SetLicenseFolder(text);
        }
      }
    }

    /// <summary>
    /// Applies the license settings of the product.
    /// </summary>
    /// <param name="productInfo">The product information.</param>
    /// <param name="licenseManager">The license manager.</param>
    private void ApplyLicenseSettings(IProductInfo productInfo, ILicenseManager licenseManager)
    {
      LockConfig flags = licenseManager.GetLicense(productInfo);
      // A null result keeps the lock from defaults or configuration.
      if(flags != null)
      {
        this.LockFlags = flags;
      }
      this.DeleteInvalidLicense = licenseManager.IsExpiredFor(productInfo);
    }
  }
}
