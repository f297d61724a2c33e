/*
 * Converts lengths between inches, millimeters, centimeters and PDF points at 72 points per inch
 * and 25.4 millimeters per inch; an unknown unit throws NotSupportedException.
 */
using System;

namespace Devart.SytaTor.DataExport.Pdf
{
    internal class PdfSizeConverter
    {
        public PdfSizeConverter()
        {
        }

        public static float ToPdfDot(PdfSizeUnit sizeUnit, float size)
        {
            switch (sizeUnit)
            {
                case PdfSizeUnit.Inch:
                    return size * 72;
                case PdfSizeUnit.Millimeter:
                    // 25.4 mm gives exactly 72 points, and 10 mm gives about 28.35.
                    return (float)((size / 25.4) * 72);
                case PdfSizeUnit.Centimeter:
                    // Centimeters go through millimeters first, so 2 cm gives about 56.69 points.
                    return (float)(((size * 10) / 25.4) * 72);
                case PdfSizeUnit.Dot:
                    return size;
                default:
                    throw new NotSupportedException();
            }
        }

        public static float FromPdfDot(PdfSizeUnit sizeUnit, float pointsSize)
        {
            switch (sizeUnit)
            {
                case PdfSizeUnit.Inch:
                    return pointsSize / 72;
                case PdfSizeUnit.Millimeter:
                    return (float)((pointsSize / 72) * 25.4);
                case PdfSizeUnit.Centimeter:
                    // Inverse of the centimeter case: 72 points gives 2.54 cm.
                    return (float)((pointsSize / 72) * 25.4) / 10;
                case PdfSizeUnit.Dot:
                    return pointsSize;
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
