/*
 * PDF export enumerations for font encodings and size units, including dots.
 */
namespace Devart.SytaTor.DataExport.Pdf
{
    public enum PdfFontEncoding
    {
        StandardEncoding = 0,
        WinAnsiEncoding = 1,
        MacRomanEncoding = 2,
        PdfDocEncoding = 3,
    }

    public enum PdfSizeUnit
    {
        Inch = 0,
        Millimeter = 1,
        Centimeter = 2,
        Dot = 3,
    }
}
