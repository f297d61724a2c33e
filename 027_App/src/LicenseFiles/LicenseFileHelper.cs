/*
 * Builds license file names and paths from a product's name and version, and locates a license
 * file next to the running assembly. GetProductAbbreviation feeds BuildProductPrefix, which feeds
 * BuildLicenseFileName. GetLicenseFilePath then joins that name onto the folder taken from the
 * activation settings.
 */
using System.IO;
using System.Reflection;
using System.Text;
using Devart.SytaTor.Trial;
using Devart.Shell;

namespace LicenseFiles
{
  internal static class LicenseFileHelper
  {
    private const ProductInfoString ProductNameString = (ProductInfoString) 0;
    private static string EvalLicenseFileName = "eval.license";
    private static string TestLicenseFileName = "test.license";

    /// <summary>
    /// Produces abbreviation_major_minor; for example, an abbreviation "abc" at version 3.1 gives
    /// "abc_3_1".
    /// </summary>
    internal static string BuildProductPrefix(IProductInfo product)
    {
      StringBuilder stringBuilder = new StringBuilder(LicenseFileHelper.GetProductAbbreviation(product));
      stringBuilder.Append("_").Append(product.Version.Major);
      stringBuilder.Append("_").Append(product.Version.Minor);
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Appends "_", the suffix and ".lic" to the prefix, so "abc_3_1" with suffix "x" gives
    /// "abc_3_1_x.lic".
    /// </summary>
    internal static string BuildLicenseFileName(IProductInfo product, string suffix)
    {
      StringBuilder stringBuilder = new StringBuilder(LicenseFileHelper.BuildProductPrefix(product));
      stringBuilder.Append("_").Append(suffix);
      stringBuilder.Append(".lic");
      return stringBuilder.ToString();
    }

    /// <summary>
    /// The product argument is not used; the folder comes only from the activation settings.
    /// </summary>
    internal static string GetLicenseFolder(IProductInfo product) => ProductLicense.GetActivationSettings().GetLicenseFolder();

    /// <summary>
    /// Prefers the test license file when it exists; otherwise it returns the eval file path
    /// without checking that that file exists.
    /// </summary>
    internal static string FindLicenseFile()
    {
      string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      string path = Path.Combine(directoryName, LicenseFileHelper.TestLicenseFileName);
      return File.Exists(path) ? path : Path.Combine(directoryName, LicenseFileHelper.EvalLicenseFileName);
    }

    internal static string GetLicenseFilePath(IProductInfo product, string suffix)
    {
      return Path.Combine(LicenseFileHelper.GetLicenseFolder(product), LicenseFileHelper.BuildLicenseFileName(product, suffix));
    }

    /// <summary>
    /// Takes the first letter of each space-separated word of the lowercased product name and skips
    /// the empty pieces that doubled spaces produce, so "My  Sample Tool" becomes "mst".
    /// </summary>
    internal static string GetProductAbbreviation(IProductInfo product)
    {
      string lowerInvariant = product.GetString(ProductNameString).ToLowerInvariant();
      char[] separator = new char[1]{ ' ' };
      StringBuilder stringBuilder = new StringBuilder(20);
      foreach (string str in lowerInvariant.Split(separator))
      {
        if (str.Length > 0 && str != " ")
          stringBuilder.Append(str[0]);
      }
      return stringBuilder.ToString();
    }
  }
}
