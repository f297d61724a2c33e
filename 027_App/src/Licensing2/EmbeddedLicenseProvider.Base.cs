using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Licensing2
{
  /// <summary>
  /// Licence provider of the program (LicenseManager.Validate in Program.Main). GetLicense grants a
  /// licence only for a licence blob that carries a valid signature of the product's key, can run,
  /// has not expired and matches this computer; otherwise it refuses. The key material in this build
  /// is placeholder zeros, so no blob verifies and the start is refused.
  /// </summary>
  internal partial class EmbeddedLicenseProvider : LicenseProvider
  {
    /// <summary>
    /// Grants a licence for the licence blob next to the program (LicenseFileHelper.FindLicenseFile)
    /// only when its signature verifies against the product's key, it parses, it can run, it has not
    /// expired and it matches this computer's hardware. Otherwise no licence is granted: with
    /// allowExceptions a LicenseException is thrown.
    /// </summary>
    public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
    {
      lock (SyncRoot)
      {
        string path = LicenseFiles.LicenseFileHelper.FindLicenseFile();
        byte[] blob = File.Exists(path) ? ReadAllBytes(path) : null;
        LicenseLoader loader = new LicenseLoader();
        if (blob != null && !HostEnvironment.ProtectionRuntime.IsShutDown && LicenseLoader.ValidateLicense(blob) && loader.ParseLicense(blob) && loader.CanRun && !IsExpired(loader) && MatchesHardware(loader))
        {
          return new ProvidedLicense(instance, loader.box);
        }
      }
      if (allowExceptions)
      {
        // LicenseException(type, instance) reads instance's type, so a type validated without an
        // instance (LicenseManager.Validate(type)) gets the type-only exception.
        throw instance == null ? new LicenseException(type) : new LicenseException(type, instance);
      }
      return null;
    }

    internal static bool IsExpired(LicenseLoader license)
    {
      return license.ExpiresOn != default(DateTime) && DateTime.Now >= license.ExpiresOn;
    }

    /// <summary>
    /// A hardware-locked licence carries the machine key it was issued for; it must equal the key
    /// built from this computer with the same segments.
    /// </summary>
    private static bool MatchesHardware(LicenseLoader license)
    {
      if (!license.CheckHardware)
      {
        return true;
      }
      string key = BuildKey(license.CheckBios, license.CheckDisk, license.CheckSmbios, license.CheckVolume, license.CheckMachine, license.CheckBoard);
      return !string.IsNullOrEmpty(license.box) && string.Equals(license.box, key, StringComparison.Ordinal);
    }

    internal delegate void ActivateCompletedHandler(object sender, ActivateCompletedEventArgs e);

    internal enum CompareResult
    {
      Less = -1,
      Equal = 0,
      Greater = 1
    }

    /// <summary>
    /// Usage state of a licence kept between runs: days and runs counted and the latest time seen.
    /// </summary>
    internal struct LicenseData2
    {
      internal int TrialDays;
      internal DateTime LastChecked;
      internal DateTime IssuedAt;
      internal int MinorVersion;
    }
  }
}
