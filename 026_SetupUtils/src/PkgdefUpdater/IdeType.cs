/*
 * Names the SSMS and Visual Studio releases; each member's name matches a release-label string in
 * Constants.
 */
namespace SetupUtils.PkgdefUpdater
{
    internal enum IdeType
    {
        SSMS2012,
        SSMS2014,
        SSMS2016,
        SSMS2017,
        SSMS2018,
        SSMS19,
        SSMS20,

        VS2010,
        VS2012,
        VS2013,
        VS2015,
        VS2017,
        VS2019
    }
}
