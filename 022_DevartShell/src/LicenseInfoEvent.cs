using System;
using System.Drawing;

namespace Devart.Shell
{
  /// <summary>
  /// Event is fired after initialization of license.
  /// Need to Ensure that all window constructed (or subscribe this event  via after ApplicationRunning event)
  /// Event can been launched many times and the last one event has valid args
  /// </summary>
  public class LicenseInfoEventArgs
  {
    /// <summary>
    /// Avatars are passed as Lazy&lt;Image&gt;, so an image is built only when a subscriber reads
    /// Value. showWarning defaults to false and openUrl to null.
    /// </summary>
    public LicenseInfoEventArgs(string user, string email, string subscription, bool subscriptionExpired,
      bool isLicensed, Lazy<Image> avatarLarge, Lazy<Image> avatarSmall, bool showWarning = false, string openUrl = null)
    {
      this.User = user;
      this.Email = email;
      this.AvatarLarge = avatarLarge;
      this.AvatarSmall = avatarSmall;
      this.IsLicensed = isLicensed;
      this.SubscriptionText = subscription;
      this.SubscriptionExpired = subscriptionExpired;
      this.ShowWarning = showWarning;
      this.OpenUrl = openUrl;
    }

    public string User { get; private set; }

    public string Email { get; private set; }
    public string OpenUrl { get; private set; }

    public Lazy<Image> AvatarLarge { get; private set; }

    public Lazy<Image> AvatarSmall { get; private set; }

    public bool ShowWarning { get; private set; }

    public string SubscriptionText { get; private set; }

    public bool SubscriptionExpired { get; private set; }

    public bool IsLicensed { get; private set; }
  }

  /// <summary>
  /// Published without a sender, so subscribers receive only the LicenseInfoEventArgs payload.
  /// </summary>
  public class LicenseInfoEvent : CompositePresentationEvent<LicenseInfoEventArgs>
  {
  }
}
