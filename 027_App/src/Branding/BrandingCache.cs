/*
 * Builds a splash image and a product banner, keeping each in a static field so later calls return
 * the cached image until the visual style service reports a style change, which clears both.
 * Banner XAML holding an {EDT} placeholder gets the upper-cased edition text and an edition color
 * written in before loading. Edition colors come from the active visual style when one exists,
 * otherwise from fixed RGB values.
 */
namespace Branding
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Text;
	using Devart.Shell;
	using Devart.Shell.Common;

	internal class BrandingCache
	{
		private static Image splashImage;

		private static Image productBanner;

		static BrandingCache()
		{
			// The first delegate subscribes once the style service exists and the second
			// unsubscribes, so both images are rebuilt after each style change.
			ServiceManager.DoWhenServiceCreated<IVisualStyleService>(
				service => service.StyleChanged += OnStyleChanged,
				service => service.StyleChanged -= OnStyleChanged);
		}

		public static Image BuildSplashImage(Image baseImage, string iconXaml)
		{
			// The cache ignores later arguments: a second call with another base image or icon
			// still returns the first result.
			if (splashImage is object)
			{
				return splashImage;
			}
			splashImage = new Bitmap(baseImage);
			((Bitmap)splashImage).SetResolution(96.0f, 96.0f);
			Graphics graphics = Graphics.FromImage(splashImage);
			graphics.DrawImage(XamlImage.Load(iconXaml, 64, 74, false), 5, 24);
			graphics.Dispose();
			return splashImage;
		}

		public static Image BuildProductBanner(IProductInfo productInfo, string xaml)
		{
			string edition = default;
			StringBuilder builder = default;
			if (productBanner is object)
			{
				return productBanner;
			}
			// Only XAML containing {EDT} is rewritten; other XAML loads unchanged.
			if (xaml.IndexOf("{EDT}", StringComparison.InvariantCulture) >= 0)
			{
				edition = productInfo.GetString(ProductInfoString.Edition).ToUpper();
				builder = new StringBuilder(xaml);
				builder.Replace("{EDT}", edition);
				Color color = GetEditionColor(edition);
				// Every literal "Red" in the XAML becomes #AARRGGBB; for example "PRO" with no
				// style service gives ARGB(255,224,76,6), written as #ffe04c06.
				builder.Replace("Red", string.Format("#{0:x2}{1:x2}{2:x2}{3:x2}", color.A, color.R, color.G, color.B));
				xaml = builder.ToString();
			}

			productBanner = XamlImage.Load(xaml, true);
			return productBanner;
		}

		public static Color GetSkinColor(IProductInfo productInfo)
		{
			return GetEditionColor(productInfo.GetString(ProductInfoString.Edition));
		}

		public static Color GetEditionColor(string edition)
		{
			// A null or empty edition shares the "Std" color, and any unmatched edition gets the
			// last color.
			if (string.IsNullOrEmpty(edition))
			{
				return ResolveColor(SkinColors.ReportPrimaryColor);
			}

			if (edition.Equals("Pro", StringComparison.InvariantCultureIgnoreCase))
			{
				return ResolveColor(SkinColors.ImageViewerPrimaryColor);
			}

			if (edition.Equals("Std", StringComparison.InvariantCultureIgnoreCase))
			{
				return ResolveColor(SkinColors.ReportPrimaryColor);
			}

			if (edition.Equals("Ent", StringComparison.InvariantCultureIgnoreCase))
			{
				return ResolveColor(SkinColors.CalendarPrimaryColor);
			}

			return ResolveColor(SkinColors.VersionControlPrimaryColor);
		}

		private static Color ResolveColor(SkinColors skinColor)
		{
			if (ServiceManager.VisualStyle != null)
			{
				return ServiceManager.VisualStyle.GetColor(skinColor);
			}

			// These fixed colors apply only without a visual style service; any other SkinColors
			// value throws.
			if (skinColor == SkinColors.ReportPrimaryColor)
			{
				return Color.FromArgb(0, 149, 215);
			}

			if (skinColor == SkinColors.ImageViewerPrimaryColor)
			{
				return Color.FromArgb(224, 76, 6);
			}

			if (skinColor == SkinColors.CalendarPrimaryColor)
			{
				return Color.FromArgb(189, 30, 45);
			}

			if (skinColor == SkinColors.VersionControlPrimaryColor)
			{
				return Color.FromArgb(56, 138, 52);
			}

			throw new NotSupportedException("Unknown color: " + skinColor.ToString());
		}

		private static void OnStyleChanged(object sender, EventArgs e)
		{
			splashImage = null;
			productBanner = null;
		}
	}
}
