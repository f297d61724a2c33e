/*
 * Specializes the product info for SqlComplete. The host name and the marketplace link depend on
 * the running IDE, and images come from its own resources. Edition changes rebuild the marketplace
 * and feedback links.
 */
using System;

namespace App.Products
{
	internal sealed class SqlCompleteProductInfo : App.ProductInfo.ProductInfoBase
	{
		private const string ProductPath = "sytator/sql/sqlcomplete";

		/// <summary>
		/// HostName gives the SSMS text under Ssms and the Visual Studio text under any other IDE.
		/// Marketplace is empty outside Visual Studio, and every other key goes to the base.
		/// </summary>
		public override string GetString(Devart.Shell.ProductInfoString c)
		{
			if (c != Devart.Shell.ProductInfoString.HostName)
			{
				if (c == Devart.Shell.ProductInfoString.Marketplace)
				{
					if (Devart.Shell.ServiceManager.Shell.IdeType == Devart.Shell.IdeType.VisualStudio)
					{
						return base.GetString(c);
					}
					return string.Empty;
				}
			}
			else
			{
				if (!Devart.Shell.ServiceManager.Shell.IdeType.Equals(Devart.Shell.IdeType.Ssms))
				{
					return Devart.SytaTor.CommonServicesSR.VisualStudio;
				}
				return Devart.SytaTor.CommonServicesSR.SSMS;
			}
			return base.GetString(c);
		}

		public override System.Drawing.Image GetImage(Devart.Shell.ProductImage c)
		{
			return this.GetImage(c, Devart.Shell.Common.Utils.WinUtils.ScaleFactor, Devart.Shell.Common.Utils.WinUtils.ScaleFactor);
		}

		/// <summary>
		/// Banner, Logo and About are built here, the logo as a 48 by 48 XAML image. The scale
		/// factors are ignored, and other kinds go to the base, which returns null for them.
		/// </summary>
		public override System.Drawing.Image GetImage(Devart.Shell.ProductImage c, double e, double o)
		{
			if (c == Devart.Shell.ProductImage.Banner)
			{
				return Branding.BrandingCache.BuildProductBanner(this, App.Resources.ImageResources.LogoFull);
			}
			if (c == Devart.Shell.ProductImage.Logo)
			{
				return Devart.Shell.Common.XamlImage.Load(App.Resources.ImageResources.Logo, 48, 48, true);
			}
			if (c == Devart.Shell.ProductImage.About)
			{
				return Branding.BrandingCache.BuildSplashImage(App.Resources.ImageResources.About, App.Resources.ImageResources.Logo);
			}
			return base.GetImage(c, e, o);
		}

		protected override System.Drawing.Icon LoadIcon()
		{
			return App.Resources.ImageResources.Icon;
		}

		/// <summary>
		/// With title "A B" and edition "Professional", pn becomes "A%20B%20Professional" and pv
		/// the Version text. A configured ru culture adds "ru/" to the path, and the result is
		/// stored as the Purchase link.
		/// </summary>
		protected override void SetProductEditionLinks()
		{
			string text = base.GetProductTitle();
			this.SetPrivacyUrl(this.GetMarketplaceUrl(this.GetEditionDisplayName()));
			text = text + " " + this.GetEditionDisplayName();
			string text2 = "http://www.contoso.example/" + base.GetCultureSubfolder(true) + "sytator/sql/sqlcomplete/feedback/?pn={0}&pv={1}&s=2";
			this.SetPurchaseUrl(string.Format(text2, text.Replace(" ", "%20"), this.Version, System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Only Express and Professional have their own listing; every other display name gets the
		/// general one.
		/// </summary>
		private string GetMarketplaceUrl(string c)
		{
			string text = c;
			if (text == "Express")
			{
				return "https://marketplace.visualstudio.com/items?itemName=NorlaDex.sytaTorSQLCompleteExpress";
			}
			if (text == "Professional")
			{
				return "https://marketplace.visualstudio.com/items?itemName=NorlaDex.sytaTorSQLCompleteProfessional";
			}
			return "https://marketplace.visualstudio.com/items?itemName=NorlaDex.sytaTorSQLComplete";
		}
	}
}
