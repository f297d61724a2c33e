/*
 * RTF export size units, with twips in addition to inches, millimeters and centimeters.
 */
namespace Devart.SytaTor.DataExport.Rtf
{
    public enum RtfSizeUnit
    {
        Inch = 0,
        Millimeter = 1,
        Centimeter = 2,
        Twip = 3,
    }
}
