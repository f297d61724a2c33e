/*
 * Holds shared string constants: file extensions, IDE process names and release labels, and
 * registry key templates whose {0} slot is filled in when formatted. Nothing here computes
 * anything, so these values matter only where other code compares or formats them.
 */
using System.Windows.Forms;

namespace SetupUtils
{
    internal static class Constants
    {
        #region File Extensions
        /// <summary>
        /// Each extension keeps its leading dot, the form Path.GetExtension returns, so a
        /// comparison against that result needs no trimming.
        /// </summary>
        public const string PkgDefExt = ".pkgdef";
        public const string VsixManifestExt = ".vsixmanifest";
        public const string AddinExt = ".addin";
        #endregion

        #region IDEs

        public const string Ssms = "ssms";
        public const string Devenv = "devenv";

        /// <summary>
        /// These labels are spelled exactly like the IdeType member names.
        /// </summary>
        public const string Ssms2012 = "SSMS2012";
        public const string Ssms2014 = "SSMS2014";
        public const string Ssms2016 = "SSMS2016";
        public const string Ssms2017 = "SSMS2017";
        public const string Ssms2018 = "SSMS2018";
        public const string Ssms19 = "SSMS19";
        public const string Ssms20 = "SSMS20";

        public const string Vs2010 = "VS2010";
        public const string Vs2012 = "VS2012";
        public const string Vs2013 = "VS2013";
        public const string Vs2015 = "VS2015";
        public const string Vs2017 = "VS2017";
        public const string Vs2019 = "VS2019";
        #endregion

        #region Registry
        public const string VSRegistry = @"Software\Microsoft\VisualStudio\{0}\";
        public const string SSMSRegistry = @"Software\Microsoft\AppEnv\10.0\Apps\ssms_{0}\";
        public const string SSMS2016Registry = @"Software\Microsoft\AppEnv\14.0\Apps\ssms_{0}\";
        /// <summary>
        /// The SSMS2018, SSMS19 and SSMS20 templates are identical, all under AppEnv 15.0.
        /// </summary>
        public const string SSMS2018Registry = @"Software\Microsoft\AppEnv\15.0\Apps\ssms_{0}\";
        public const string SSMS19Registry = @"Software\Microsoft\AppEnv\15.0\Apps\ssms_{0}\";
        public const string SSMS20Registry = @"Software\Microsoft\AppEnv\15.0\Apps\ssms_{0}\";
        public const string VsInstallDir = "InstallDir";
        public const string SsmsInstallDir = "StubExePath";
        #endregion
    }
}
