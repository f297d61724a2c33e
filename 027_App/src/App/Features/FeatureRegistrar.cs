/*
 * Chooses the features a command-line run loads, based on the product's edition code. Only the Pro
 * edition gets a feature set; any other code stops start-up with an exception.
 */
using Devart.Shell;

namespace App.Features
{
	internal class FeatureRegistrar
	{
		public static void RegisterCommandLineFeatures(IProductInfo c, IFeaturesContainer e)
		{
			// Exact, case-sensitive match on the code, so a null code or a differently cased one
			// falls through to the exception.
			if (c.GetString(ProductInfoString.Edition) == "Pro")
			{
				FeatureRegistrar.AddProfessionalFeatures(e);
				return;
			}
			string editionName = c.GetString(ProductInfoString.EditionName);
			throw new EditionNotRegisterException(string.Format(Devart.SytaTor.SR.NotSupportedEditionCommandLine, editionName));
		}
		private static void AddProfessionalFeatures(IFeaturesContainer c)
		{
			c.AddFeature("Analytics");
			c.AddFeature("TextEditorAdvanced");
			c.AddFeature("CommonServicesModule");
			c.AddFeature("Provider");
			c.AddFeature("FormatterCmd");
			c.AddFeature("AdvancedFormatting");
			c.AddFeature("DevopsSupport");
		}
	}
}
