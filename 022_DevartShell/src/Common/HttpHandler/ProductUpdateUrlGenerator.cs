/*
 * Builds the query URLs sent to the product update handler. Each method formats the same product,
 * beta, IDE, edition, trial and language parameters behind a common prefix. The operation number
 * comes from HttpOperation, and some methods add fields for version checks or login. The prefix
 * uses the site from UpdateParameters, and a platform parameter is appended only for an x86 shell.
 * Passwords can be sent hashed through HashPassword.
 */
using System;
using System.Security.Cryptography;
using System.Text;

using Devart.Shell.Common.Utils;

namespace Devart.Shell.Common.HttpHandler {
    public static class ProductUpdateUrlGenerator {
        public static Uri GetLatestVersion(string productCode, 
            BuildType buildType, string ide, 
            string edition, bool isTrial, 
            System.Globalization.CultureInfo localeInfo, 
            string productVersion, string productId) {
            string ideName = ide ?? string.Empty;
            // Example: a Beta build with an English culture and a null IDE yields beta=1, an empty
            // ide= and lang=en. GetPlatform's text is concatenated into the format string itself,
            // so it must contain no braces.
            Uri uri = new Uri(string.Format(
              GetUrlPrefix() + "?op={0}&product={1}&beta={2}&ide={3}&edition={4}&trial={5}&lang={6}" +
              GetPlatform() + "&userversion={7}&cpid={8}",
              (int)HttpOperation.GetLatestVersionExtra,
              productCode, buildType == BuildType.Beta ? "1" : "0", ideName, 
              edition ?? string.Empty, isTrial ? "1" : "0", localeInfo.TwoLetterISOLanguageName,
      productVersion, productId));
            return uri;
        }

        public static Uri GetFileInfo(string productCode, BuildType buildType, string ide, string edition, bool isTrial, 
          System.Globalization.CultureInfo localeInfo) {
            string ideName = ide ?? string.Empty;
            Uri uri = new Uri(string.Format(
              GetUrlPrefix() + "?op={0}&product={1}&beta={2}&ide={3}&edition={4}&trial={5}&lang={6}" + GetPlatform(),
              (int)HttpOperation.GetFileInfo,
              productCode, buildType == BuildType.Beta ? "1" : "0", ideName,
              edition ?? string.Empty, isTrial ? "1" : "0",
              localeInfo.TwoLetterISOLanguageName));
            return uri;
        }

        public static Uri GetRestrictedFileInfo(string productCode, BuildType buildType, string ide, string edition, 
          bool isTrial, System.Globalization.CultureInfo localeInfo,
          string login, string password, bool needToHashPassword) {
            string ideName = ide ?? string.Empty;
            // The login and password go in as l and p. When needToHashPassword is false, the
            // password is inserted exactly as given.
            Uri uri = new Uri(string.Format(
              GetUrlPrefix() + "?op={0}&product={1}&beta={2}&ide={3}&edition={4}&trial={5}&lang={6}" + GetPlatform() +
              "&l={7}&p={8}",
              (int)HttpOperation.GetRestrictedFileInfo,
              productCode, buildType == BuildType.Beta ? "1" : "0", ideName,
              edition ?? string.Empty, isTrial ? "1" : "0",
              localeInfo.TwoLetterISOLanguageName,
              login, needToHashPassword ? HashPassword(password) : password));
            return uri;
        }

        public static Uri GetDownloadFile(object userState, string productCode, BuildType buildType, string ide, string edition, 
          bool isTrial, System.Globalization.CultureInfo localeInfo) {
            // string.Format renders a null ide or edition as empty text, which matches the
            // explicit null handling in the other builders.
            Uri uri = new Uri(string.Format(
              GetUrlPrefix() + "?op={0}&product={1}&beta={2}&ide={3}&edition={4}&trial={5}&lang={6}" + GetPlatform(),
              (int)HttpOperation.GetFile,
              productCode, buildType == BuildType.Beta ? "1" : "0",
              ide, edition, isTrial ? "1" : "0",
              localeInfo.TwoLetterISOLanguageName));
            return uri;
        }

        public static Uri DownloadRestrictedFile(object userState, string productCode, BuildType buildType, string ide, string edition, 
          bool isTrial, System.Globalization.CultureInfo localeInfo,
            string login, string password, bool needToHashPassword) {
            Uri uri = new Uri(string.Format(
              GetUrlPrefix() + "?op={0}&product={1}&beta={2}&ide={3}&edition={4}&trial={5}&lang={6}" + GetPlatform() +
              "&l={7}&p={8}",
              (int)HttpOperation.GetRestrictedFile,
              productCode, buildType == BuildType.Beta ? "1" : "0", ide,
              edition, isTrial ? "1" : "0",
              localeInfo.TwoLetterISOLanguageName,
              login, needToHashPassword ? HashPassword(password) : password));
            return uri;
        }

        /// <summary>
        /// Computes the SHA-1 of the UTF-8 bytes, Base64-encodes it, then URL-encodes it. The last
        /// step is needed because Base64 output can contain '+', '/' and '=', which carry meaning
        /// in a query string.
        /// </summary>
        public static string HashPassword(string password) {
            return HttpUtils.UrlEncode(
              Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(password))),
              Encoding.UTF8);
        }

        /// <summary>
        /// Returns an empty string when no IShell service is registered or the shell is not x86, so
        /// the parameter is simply omitted.
        /// </summary>
        private static string GetPlatform() {
            IShell shell = ServiceManager.GetService<IShell>();
            if (shell == null || !shell.IsX86)
                return string.Empty;
            else
                return "&platform=x86";
        }

        /// <summary>
        /// A new UpdateParameters is built on each call, so the site setting is read again for
        /// every URL.
        /// </summary>
        static string GetUrlPrefix() {
            UpdateParameters param = new UpdateParameters(ServiceManager.Shell.ProductInfo);
            string devartSite = param.DevartSite;
            return string.Format("https://{0}/FileUpdateHandler.axd", devartSite);
        }
    }
}
