/*
 * Static licensing helpers: resource string lookup on ProductInfoResource, a license file name and
 * a version key derived from product info, two-letter initials from a person's name, and the trial
 * status text. The file name and the version key build the same initials-of-name prefix the same
 * way, so the two stay consistent for a given product.
 */
namespace LicenseCore
{
    using System;
    using System.Linq;
    using System.Resources;
    using System.Windows.Forms;
    using Devart.Shell;

    internal static class LicenseHelper
    {
        private static Type resourceType = typeof(ProductInfoResource);

        /// <summary>
        /// On any failure it shows the exception message in a message box and returns an empty
        /// string instead of throwing.
        /// </summary>
        internal static string GetResourceString(string text)
        {
            try
            {
                return new StringResourceAttribute(resourceType, text).GetValue();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Lowercase first letter of each word of the product name, then platform and version. For
        /// example, name "My Product Tool", platform "Win" and version 2.5 give "mpt_win_2_5.lic".
        /// Empty pieces from repeated spaces are skipped by the length check.
        /// </summary>
        internal static string BuildLicenseFileName(IProductInfo pi)
        {
            string resource = pi.GetString(ProductInfoString.Name).ToLowerInvariant();
            System.Text.StringBuilder sb = new System.Text.StringBuilder(20);
            string[] splits = resource.Split(new[] { ' ' });
            for (int i = 0; i < splits.Length; i++)
            {
                var split = splits[i];
                if (split.Length > 0 && split != @" ")
                {
                    sb.Append(split[0]);
                }
            }

            sb.Append(@"_").Append(pi.GetString(ProductInfoString.Platform).ToLower());
            sb.Append(@"_").Append(pi.Version.Major);
            sb.Append(@"_").Append(pi.Version.Minor);
            sb.Append(@".lic");
            return sb.ToString();
        }

        /// <summary>
        /// Takes the first letter of each word of the full name in uppercase and stops after two. A
        /// word with no letter adds nothing, so "Ann" and "3d Smith" give "AD"; empty names give
        /// "".
        /// </summary>
        internal static string MakeAcronym(string firstName, string lastName)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(2);
            foreach (string item in (firstName + " " + lastName).ToUpper().Split(new[] { ' ' }))
            {
                if (sb.Length == 2)
                {
                    break;
                }

                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }

                char firstLetter = item.FirstOrDefault(c => char.IsLetter(c));
                if (firstLetter != default)
                {
                    sb.Append(firstLetter);
                }
            }

            return sb.ToString();
        }

        internal static string GetTrialMessage(bool hasActivationDate)
        {
            if (!hasActivationDate)
            {
                return GetResourceString("ProductActivationTrialExpired");
            }
            // The TrialDaysLeft resource is used as a format string filled with
            // ProductLicense.EvaluationDaysLeft.
            return string.Format(GetResourceString("TrialDaysLeft"), Devart.SytaTor.Trial.ProductLicense.EvaluationDaysLeft);
        }

        /// <summary>
        /// Same initials and version parts as BuildLicenseFileName, but without the platform or
        /// extension: "My Product Tool" 2.5 gives "mpt_2_5".
        /// </summary>
        internal static string BuildVersionKey(IProductInfo pi)
        {
            string resource = pi.GetString(ProductInfoString.Name).ToLowerInvariant();
            System.Text.StringBuilder sb = new System.Text.StringBuilder(20);
            string[] splits = resource.Split(new[] { ' ' });
            for (int i = 0; i < splits.Length; i++)
            {
                var split = splits[i];
                if (split.Length > 0 && split != @" ")
                {
                    sb.Append(split[0]);
                }
            }

            sb.Append(@"_").Append(pi.Version.Major);
            sb.Append(@"_").Append(pi.Version.Minor);
            return sb.ToString();
        }
    }
}
