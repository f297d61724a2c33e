namespace Devart.Shell
{
	/// <summary>
	/// This class contains extension methods for the <see cref="IProductInfo" /> interface.
	/// </summary>
	public static class ProductInfoExtensions
	{
		#region Methods

		/// <summary>
		/// Returns true if the product information is for a product evaluation version.
		/// </summary>
		/// <param name="productInfo">Product information.</param>
		/// <returns>true if the product is an evaluation version; otherwise, false.</returns>
		public static bool IsTrial(this IProductInfo productInfo)
		{
			// A product whose information does not also implement ILicenseInfo is never reported
			// as a trial.
			if (!(productInfo is ILicenseInfo licenseInfo))
				return false;

			return licenseInfo.EvaluationEnabled;
		}

		#endregion
	}
}
