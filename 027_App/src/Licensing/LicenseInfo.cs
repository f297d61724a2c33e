/*
 * Holds the owner and subscription details of a license, read by FromSettings from the license's
 * settings dictionary under fixed key names, and reports whether the subscription has expired.
 * Properties are set only inside the class, so instances come from FromSettings or Clone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using aw;
using Devart.LicensingService;
using Devart.Shell;
using Licensing.Models;

namespace Licensing
{
  internal class LicenseInfo : ILicenseOwner, ICloneable
  {
    /// <summary>
    /// Key names looked up in the license settings dictionary; they are assigned once in the static
    /// constructor.
    /// </summary>
    private static readonly string FirstNameKey;
    private static readonly string LastNameKey;
    private static readonly string EmailKey;
    private static readonly string ExpirationDateKey;
    private static readonly string LicenseKey;
    private string email;
    private string firstName;
    private string lastName;
    private DateTime? subscriptionExpirationDate;
    private string licenseNumber;

    static LicenseInfo()
    {
      FirstNameKey = "FirstName";
      LastNameKey = "LastName";
      EmailKey = "Email";
      ExpirationDateKey = "LicenseExpirationDate";
      LicenseKey = "License";
    }

    private LicenseInfo()
    {
    }

    public string Email
    {
      get => this.email;
      private set => this.email = value;
    }

    public string FirstName
    {
      get => this.firstName;
      private set => this.firstName = value;
    }

    public string LastName
    {
      get => this.lastName;
      private set => this.lastName = value;
    }

    public DateTime? SubscriptionExpirationDate
    {
      get => this.subscriptionExpirationDate;
      private set => this.subscriptionExpirationDate = value;
    }

    public string LicenseNumber
    {
      get => this.licenseNumber;
      private set => this.licenseNumber = value;
    }

    public bool SubscriptionExpired
    {
      // Compares at day precision: with an expiration date of the 10th, the subscription counts as
      // expired from the 11th, and a missing date never counts as expired.
      get => this.SubscriptionExpirationDate.HasValue && DateTime.Today > this.SubscriptionExpirationDate.GetValueOrDefault();
    }

    public static LicenseInfo FromSettings(ILicense license)
    {
      LicenseInfo info = null;
      // An instance is created only when FeatureFlags.beg(48) returns false; it starts with empty
      // names and email and no expiration date, and is then filled from the settings.
      if (!FeatureFlags.beg(48))
      {
        info = new LicenseInfo();
        info.FirstName = string.Empty;
        info.LastName = string.Empty;
        info.Email = string.Empty;
        info.SubscriptionExpirationDate = null;
        // Present values are stored through ToString, so any object type is accepted; a missing
        // key leaves the empty default.
        if (license.GetSettings().ContainsKey(LicenseInfo.FirstNameKey))
          info.FirstName = license.GetSettings()[LicenseInfo.FirstNameKey].ToString();
        if (license.GetSettings().ContainsKey(LicenseInfo.LastNameKey))
          info.LastName = license.GetSettings()[LicenseInfo.LastNameKey].ToString();
      }
      if (license.GetSettings().ContainsKey(LicenseInfo.EmailKey))
        info.Email = license.GetSettings()[LicenseInfo.EmailKey].ToString();
      if (license.GetSettings().ContainsKey(LicenseInfo.LicenseKey))
        info.LicenseNumber = license.GetSettings()[LicenseInfo.LicenseKey].ToString();
      // The date is parsed with the invariant culture and its time part is dropped; an unparsable
      // value leaves SubscriptionExpirationDate null instead of failing.
      if (license.GetSettings().ContainsKey(LicenseInfo.ExpirationDateKey))
      {
        string s = license.GetSettings()[LicenseInfo.ExpirationDateKey].ToString();
        DateTime expirationDate;
        if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out expirationDate))
          info.SubscriptionExpirationDate = new DateTime?(expirationDate.Date);
      }
      return info;
    }

    /// <summary>
    /// Copies all five values into a new instance through the private setters.
    /// </summary>
    public object Clone()
    {
      return new LicenseInfo()
      {
        Email = this.Email,
        FirstName = this.FirstName,
        LastName = this.LastName,
        LicenseNumber = this.LicenseNumber,
        SubscriptionExpirationDate = this.SubscriptionExpirationDate
      };
    }
  }
}
