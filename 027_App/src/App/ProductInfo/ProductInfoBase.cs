/*
 * Holds the product's descriptive data (titles, edition, links, images, version) and its license
 * state, and answers IProductInfo lookups by key. Subclasses fill fields through the protected
 * setters. The base GetString sends each key through GetStringCore and turns null into an empty
 * string. A new edition code, set through SetEditionCode or ValidateLicense, recomputes the
 * display name; when that name changes, the virtual SetProductEditionLinks runs so a subclass can
 * rebuild the links that depend on the edition.
 */
using Devart.Shell;
using Devart.Shell.Common.Utils;
using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace App.ProductInfo
{
	internal class ProductInfoBase : IProductInfo, ILicenseInfo
	{
		protected const string ProductName = "sytaTor Studio";
		protected const string DevartHostName = "www.contoso.example/";
		protected const string DevartHomeUrl = "http://www.contoso.example/";
		protected const string DocsBaseUrl = "http://docs.contoso.example/";
		protected const string FeedbackBaseUrl = "http://feedback.contoso.example/";
		/// <summary>
		/// Short edition code such as "Pro" or "Ru"; change it only through SetEditionCode so the
		/// display name and links follow.
		/// </summary>
		private string editionCode;
		/// <summary>
		/// Assigned only when the edition code becomes "Ru"; nothing here resets it.
		/// </summary>
		private string editionNote;
		private string websiteUrl;
		private string supportEmail;
		private string supportMailto;
		private string forumUrl;
		private string blogUrl;
		private string contactUrl;
		private string helpUrl;
		private string gettingStartedBaseUrl;
		private string purchaseUrl;
		private string licenseAgreementUrl;
		private string upgradeUrl;
		private string renewUrl;
		private string buyUrl;
		private string marketplaceUrl;
		private string releaseNotesUrl;
		private string productCode;
		private Version version;
		private Icon icon;
		private string downloadSite;
		private string forumLink;
		private string tutorialUrl;
		private string manualUrl;
		private string supportUrl;
		private string downloadPathPrefix;
		private string editionDisplayName;
		private string productTitle;
		private string productSubtitle;
		private string productTag;
		private string productCopyright;
		private string productDescription;
		private string logoResourceName;
		private string iconResourceSuffix;
		private string aboutImageName;
		private string activationHelpName;
		/// <summary>
		/// The product's version is the version of the assembly that declares it; the title and the
		/// web site are the common ones until a product or its edition sets its own.
		/// </summary>
		public ProductInfoBase()
		{
			this.SetVersion(this.GetType().Assembly.GetName().Version);
			this.productTitle = ProductName;
			this.SetWebsiteUrl(DevartHomeUrl);
		}
		protected string GetEditionDisplayName()
		{
			return this.editionDisplayName;
		}
		private void SetEditionDisplayName(string c)
		{
			this.editionDisplayName = c;
		}
		protected string GetEditionCode()
		{
			return this.editionCode;
		}
		/// <summary>
		/// The != test is ordinal and case-sensitive: "PRO" after "Pro" counts as a change and
		/// reruns OnEditionChanged, while setting the same code again does nothing. The field is
		/// assigned before OnEditionChanged runs, so if that call throws for an unknown code, the
		/// new code stays stored.
		/// </summary>
		protected void SetEditionCode(string c)
		{
			if (this.editionCode != c)
			{
				this.editionCode = c;
				this.OnEditionChanged(this.editionCode);
			}
		}
		/// <summary>
		/// Scans the resources of the assembly that declares ProductInfoBase, not the subclass's
		/// assembly. It returns an icon from the first name that ends in the icon suffix, ignoring
		/// case, or null when none matches. SetIconResourceSuffix must run first, since EndsWith
		/// throws ArgumentNullException on a null suffix.
		/// </summary>
		protected virtual Icon LoadIcon()
		{
			string[] array = Assembly.GetExecutingAssembly().GetManifestResourceNames();
			for (int i = 0; i < array.Length; i++)
			{
				string text = array[i];
				if (text.EndsWith(this.GetIconResourceSuffix(), StringComparison.InvariantCultureIgnoreCase))
				{
					Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(text);
					if (manifestResourceStream != null)
					{
						return new Icon(manifestResourceStream);
					}
				}
			}
			return null;
		}
		protected string GetProductTitle()
		{
			return this.productTitle;
		}
		protected string GetProductSubtitle()
		{
			return this.productSubtitle;
		}
		protected string GetProductTag()
		{
			return this.productTag;
		}
		protected string GetProductCopyright()
		{
			return this.productCopyright;
		}
		protected string GetProductDescription()
		{
			return this.productDescription;
		}
		protected void SetProductDescription(string c)
		{
			this.productDescription = c;
		}
		protected string GetLogoResourceName()
		{
			return this.logoResourceName;
		}
		protected void SetLogoResourceName(string c)
		{
			this.logoResourceName = c;
		}
		protected string GetIconResourceSuffix()
		{
			return this.iconResourceSuffix;
		}
		protected void SetIconResourceSuffix(string c)
		{
			this.iconResourceSuffix = c;
		}
		protected string GetAboutImageName()
		{
			return this.aboutImageName;
		}
		protected void SetAboutImageName(string c)
		{
			this.aboutImageName = c;
		}
		protected string GetActivationHelpName()
		{
			return this.activationHelpName;
		}
		protected void SetActivationHelpName(string c)
		{
			this.activationHelpName = c;
		}
		protected void SetVersion(Version c)
		{
			this.version = c;
		}
		protected void SetWebsiteUrl(string c)
		{
			if (c.StartsWith("http://"))
			{
				this.websiteUrl = c;
				return;
			}
			this.websiteUrl = "http://" + c;
		}
		/// <summary>
		/// Keeps the plain address for SupportEmail and a mailto: form for SupportEmailLink, so the
		/// two strings stay in step.
		/// </summary>
		protected void SetSupportEmail(string c)
		{
			this.supportEmail = c;
			this.supportMailto = "mailto:" + c;
		}
		protected void SetForumUrl(string c)
		{
			if (c.StartsWith("http://"))
			{
				this.forumUrl = c;
				return;
			}
			this.forumUrl = "http://" + c;
		}
		protected void SetBlogUrl(string c)
		{
			if (c.StartsWith("http://"))
			{
				this.blogUrl = c;
				return;
			}
			this.blogUrl = "http://" + c;
		}
		protected void SetContactUrl(string c)
		{
			this.contactUrl = c;
		}
		protected void SetHelpUrl(string c)
		{
			this.helpUrl = c;
		}
		protected void SetGettingStartedBaseUrl(string c)
		{
			this.gettingStartedBaseUrl = c;
		}
		protected void SetPurchaseUrl(string c)
		{
			this.purchaseUrl = c;
		}
		protected void SetLicenseAgreementUrl(string c)
		{
			this.licenseAgreementUrl = c;
		}
		protected void SetUpgradeUrl(string c)
		{
			this.upgradeUrl = c;
		}
		protected void SetRenewUrl(string c)
		{
			this.renewUrl = c;
		}
		protected void SetBuyUrl(string c)
		{
			this.buyUrl = c;
		}
		protected void SetReleaseNotesUrl(string c)
		{
			this.releaseNotesUrl = c;
		}
		protected void SetDownloadSite(string c)
		{
			this.downloadSite = c;
		}
		protected void SetForumLink(string c)
		{
			this.forumLink = c;
		}
		protected void SetTutorialUrl(string c)
		{
			this.tutorialUrl = c;
		}
		protected void SetManualUrl(string c)
		{
			this.manualUrl = c;
		}
		/// <summary>
		/// Stores into the field that GetStringCore returns for the Marketplace key.
		/// </summary>
		protected void SetPrivacyUrl(string c)
		{
			this.marketplaceUrl = c;
		}
		/// <summary>
		/// Called from OnEditionChanged each time the edition display name changes; does nothing
		/// here.
		/// </summary>
		protected virtual void SetProductEditionLinks()
		{
		}
		protected void SetDownloadPathPrefix(string c)
		{
			this.downloadPathPrefix = c;
		}
		/// <summary>
		/// Builds a download file name pattern, leaving bracketed tokens as they are. With
		/// downloadSite "d", prefix "p", code "Ru" and the x86 conditions met, it gives
		/// "[$DevartSite]d/p[$Major][$Minor]rux86[$Beta].exe". string.Concat treats a null site or
		/// prefix as empty.
		/// </summary>
		protected virtual string GetDownloadLinkPattern()
		{
			string platform = string.Empty;
			// The x86 part is added only when beg(4) returns false, MiscUtils.IsX86Edition is true
			// and the IDE type is Studio.
			if (!aw.FeatureFlags.beg(4) && MiscUtils.IsX86Edition && ServiceManager.Shell.IdeType == IdeType.Studio)
			{
				platform = "x86";
			}
			// The culture part is "ru" only for the exact code "Ru"; for any other code it is
			// empty.
			string culture = (this.editionCode == "Ru") ? "Ru".ToLowerInvariant() : string.Empty;
			return string.Concat(new string[]
			{
				"[$DevartSite]",
				this.downloadSite,
				"/",
				this.downloadPathPrefix,
				"[$Major][$Minor]",
				culture,
				platform,
				"[$Beta].exe"
			});
		}
		public BuildType BuildType
		{
			get
			{
				return BuildType.Release;
			}
		}
		/// <summary>
		/// Loads on first read; a null result is not cached, so LoadIcon runs again on the next
		/// read.
		/// </summary>
		public Icon Icon
		{
			get
			{
				if (this.icon == null)
				{
					this.icon = this.LoadIcon();
				}
				return this.icon;
			}
		}
		public Version Version
		{
			get
			{
				return this.version;
			}
		}
		private Image LoadImage(string c)
		{
			if (string.IsNullOrEmpty(c))
			{
				return null;
			}
			return MiscUtils.GetBitmap(base.GetType().Assembly, c);
		}
		public virtual Image GetImage(ProductImage c)
		{
			return this.GetImage(c, WinUtils.ScaleFactor, WinUtils.ScaleFactor);
		}
		/// <summary>
		/// The scale factors are not used here. Only Logo and About map to images; every other kind
		/// returns null.
		/// </summary>
		public virtual Image GetImage(ProductImage c, double e, double o)
		{
			switch (c)
			{
			case ProductImage.Logo:
				return this.LoadImage(this.GetLogoResourceName());
			case ProductImage.About:
				return this.LoadImage(this.GetAboutImageName());
			default:
				return null;
			}
		}
		/// <summary>
		/// GetStringCore returns null for fields that were never assigned; the ?? turns that into
		/// an empty string, so this method never returns null.
		/// </summary>
		public virtual string GetString(ProductInfoString c)
		{
			return this.GetStringCore(c) ?? string.Empty;
		}
		/// <summary>
		/// Only Alpha and Beta produce text, and e adds a leading space only when there is text.
		/// Beta with true gives " Beta"; Release with true gives an empty string.
		/// </summary>
		public string FormatBuildSuffix(BuildType c, bool e)
		{
			string text = string.Empty;
			switch (c)
			{
			case BuildType.Alpha:
				text = "Alpha";
				break;
			case BuildType.Beta:
				text = "Beta";
				break;
			}
			if (e && text.Length > 0)
			{
				text = " " + text;
			}
			return text;
		}
		/// <summary>
		/// Reads the "culture" app setting from the executable's configuration on every call. Only
		/// an exact "ru-RU" gives "ru", and c adds a slash, giving "ru/"; a missing or different
		/// value gives an empty string.
		/// </summary>
		public string GetCultureSubfolder(bool c)
		{
			Configuration configuration = ConfigurationManager.OpenExeConfiguration(base.GetType().Assembly.Location);
			string text = string.Empty;
			if (configuration.AppSettings.Settings["culture"] != null)
			{
				text = configuration.AppSettings.Settings["culture"].Value;
			}
			string text2 = string.Empty;
			if (text == "ru-RU")
			{
				text2 = "ru";
			}
			if (c && text2.Length > 0)
			{
				text2 += "/";
			}
			return text2;
		}
		private string GetStringCore(ProductInfoString c)
		{
			switch (c)
			{
			case ProductInfoString.CompanyName:
				return "Contoso";
			case ProductInfoString.CompanySite:
				// Appends the culture subfolder with its trailing slash, or nothing when the
				// culture is not ru-RU.
				return "www.contoso.example" + this.GetCultureSubfolder(true);
			case ProductInfoString.ProductName:
			case ProductInfoString.Name:
			case ProductInfoString.HostName:
				return this.GetProductTitle();
			case ProductInfoString.Copyright:
				return string.Format(ServiceManager.Shell.Culture, StringsRes.DevartCopyrightFormat, DateTime.Now.Year.ToString());
			case ProductInfoString.ProductSubtitle:
				return this.GetProductSubtitle();
			case ProductInfoString.ProductTag:
				return this.GetProductTag();
			case ProductInfoString.ProductCopyright:
				return this.GetProductCopyright();
			case ProductInfoString.EditionName:
				return this.GetEditionDisplayName();
			case ProductInfoString.Edition:
				return this.editionCode;
			case ProductInfoString.WebSite:
				return this.websiteUrl;
			case ProductInfoString.SupportEmail:
				return this.supportEmail;
			case ProductInfoString.SupportEmailLink:
				return this.supportMailto;
			case ProductInfoString.Forum:
				return this.forumUrl;
			case ProductInfoString.Blog:
				return this.blogUrl;
			case ProductInfoString.Contact:
				return this.contactUrl;
			case ProductInfoString.Help:
				return this.helpUrl;
			case ProductInfoString.GettingStarted:
				return this.gettingStartedBaseUrl;
			case ProductInfoString.Purchase:
				return this.purchaseUrl;
			case ProductInfoString.Upgrade:
				return this.upgradeUrl;
			case ProductInfoString.Renew:
				return this.renewUrl;
			case ProductInfoString.Buy:
				return this.buyUrl;
			case ProductInfoString.LicenseAgreement:
				return this.licenseAgreementUrl;
			case ProductInfoString.ReleaseNotes:
				return this.releaseNotesUrl;
			case ProductInfoString.ProductCode:
				return this.productCode;
			case ProductInfoString.DownloadSite:
				return this.downloadSite;
			case ProductInfoString.Support:
				return this.supportUrl;
			case ProductInfoString.RevisionHistory:
				return (this.websiteUrl + "/revision_history.html").Replace("/ru", string.Empty);
			case ProductInfoString.WhatsNew:
				return (this.websiteUrl + "/whatsnew.html").Replace("/ru", string.Empty);
			case ProductInfoString.ForumLink:
				return this.forumLink;
			case ProductInfoString.Tutorial:
				return this.tutorialUrl;
			case ProductInfoString.Manual:
				return this.manualUrl;
			case ProductInfoString.EditionNote:
				return this.editionNote;
			case ProductInfoString.Marketplace:
				return this.marketplaceUrl;
			case ProductInfoString.Eula:
				return "http://www.contoso.example/using-website/eula.html";
			case ProductInfoString.DownloadLinkPattern:
				return this.GetDownloadLinkPattern();
			case ProductInfoString.CommandLinePath:
				return this.GetCommandLinePath();
			case ProductInfoString.Description:
				return this.GetProductDescription();
			case ProductInfoString.ActivationHelp:
				// Plain concatenation, so the getting-started base must end with a slash.
				return this.gettingStartedBaseUrl + "getting-started/activation.html";
			case ProductInfoString.ActivationHelpName:
				return this.GetActivationHelpName();
			default:
				return string.Empty;
			}
		}
		/// <summary>
		/// Reads the old display name first so it can tell whether the new code changes it; codes
		/// that map to the same name, such as "pro" after "Pro", do not rebuild links.
		/// GetEditionName throws for an unknown code before the note or the links are touched.
		/// </summary>
		private void OnEditionChanged(string c)
		{
			string text = this.GetEditionDisplayName();
			this.SetEditionDisplayName(ProductInfoBase.GetEditionName(c));
			if (c == "Ru")
			{
				this.editionNote = "(бесплатно для некоммерческого использования)";
			}
			if (text != this.GetEditionDisplayName())
			{
				this.SetProductEditionLinks();
			}
		}
		/// <summary>
		/// Maps edition codes to display names, ignoring case. Null or any unlisted code throws
		/// InvalidOperationException, because string.Equals with null never matches.
		/// </summary>
		public static string GetEditionName(string c)
		{
			if (string.Equals(c, "Exp", StringComparison.InvariantCultureIgnoreCase))
			{
				return "Express";
			}
			if (string.Equals(c, "Std", StringComparison.InvariantCultureIgnoreCase))
			{
				return "Standard";
			}
			if (string.Equals(c, "Pro", StringComparison.InvariantCultureIgnoreCase))
			{
				return "Professional";
			}
			if (string.Equals(c, "Ent", StringComparison.InvariantCultureIgnoreCase))
			{
				return "Enterprise";
			}
			if (string.Equals(c, "Ru", StringComparison.InvariantCultureIgnoreCase))
			{
				return "Русская редакция";
			}
			throw new InvalidOperationException("Unknown Edition type: " + c);
		}
		/// <summary>
		/// These license members read the static ProductLicense directly, so every instance reports
		/// the same state.
		/// </summary>
		public string HardwareId
		{
			get
			{
				return Devart.SytaTor.Trial.ProductLicense.HardwareId;
			}
		}
		public int EvaluationCurrent
		{
			get
			{
				return Devart.SytaTor.Trial.ProductLicense.EvaluationCurrent;
			}
		}
		public int EvaluationDaysLeft
		{
			get
			{
				return Devart.SytaTor.Trial.ProductLicense.EvaluationDaysLeft;
			}
		}
		public int EvaluationDays
		{
			get
			{
				return Devart.SytaTor.Trial.ProductLicense.EvaluationDays;
			}
		}
		public bool EvaluationEnabled
		{
			get
			{
				return Devart.SytaTor.Trial.ProductLicense.EvaluationEnabled;
			}
		}
		public bool EvaluationExpired
		{
			get
			{
				return Devart.SytaTor.Trial.ProductLicense.EvaluationExpired;
			}
		}
		public ILicenseOwner Owner
		{
			get
			{
				return Devart.SytaTor.Trial.ProductLicense.Owner;
			}
		}
		public bool Licensed
		{
			get
			{
				return Devart.SytaTor.Trial.ProductLicense.Licensed;
			}
		}
		/// <summary>
		/// Validation runs first. The edition code it leaves in ProductLicense then goes through
		/// SetEditionCode, which can rebuild links or throw for an unknown code.
		/// </summary>
		public void ValidateLicense(bool c = true)
		{
			Devart.SytaTor.Trial.ProductLicense.ValidateLicense(this, c);
			this.SetEditionCode(Devart.SytaTor.Trial.ProductLicense.Edition);
		}
		/// <summary>
		/// Points to a .com file with the same name, beside the assembly of the runtime type:
		/// "dir\app.exe" gives "dir\app.com".
		/// </summary>
		private string GetCommandLinePath()
		{
			string text = Path.GetFileNameWithoutExtension(base.GetType().Assembly.Location);
			text += ".com";
			return Path.Combine(Path.GetDirectoryName(base.GetType().Assembly.Location), text);
		}
	}
}
