/*
 * Maps a license state to one of three labels, Express, Trial or Licensed, and sends it with the
 * remaining evaluation days to analytics.
 */
namespace Devart.Shell.Common.Utils {
    public static class AnalyticsLicenseInfoUtils {
        public static void TrackLicenseInfo(ILicenseInfo licInfo) {
            string licenseType = "Express";
            int licDaysLeft = 0;
            // An unlicensed state skips both branches, so it reports Express with zero days left.
            if (licInfo.Licensed) {
                if (licInfo.EvaluationEnabled) {
                    licenseType = "Trial";
                    // Only the Trial case reports a nonzero day count.
                    licDaysLeft = licInfo.EvaluationDaysLeft;
                }
                else {
                    licenseType = "Licensed";
                }
            }
            ServiceManager.Analytics.Track("LicenseInfo", new { licType = licenseType, daysLeft = licDaysLeft });
        }
    }
}
