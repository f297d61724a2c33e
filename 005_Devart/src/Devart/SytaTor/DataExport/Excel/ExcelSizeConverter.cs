/*
 * Converts lengths between inches and millimeters or centimeters at 25.4 millimeters per inch; any
 * unit not handled gives 0.
 */
namespace Devart.SytaTor.DataExport.Excel
{
    internal class ExcelSizeConverter
    {
        /// <summary>
        /// Centimeters are first turned into millimeters, so 2.54 cm becomes 25.4 mm and then 1
        /// inch.
        /// </summary>
        public static double ToInch(ExcelSizeUnit sizeUnit, double size) 
        {
            switch(sizeUnit)
            {
                case ExcelSizeUnit.Inch:
                    return size;

                case ExcelSizeUnit.Millimeter:
                    return size / 25.4;

                case ExcelSizeUnit.Centimeter:
                    return (size * 10) / 25.4;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// The inverse of ToInch, so 1 inch gives 2.54 cm.
        /// </summary>
        public static double FromInch(ExcelSizeUnit sizeUnit, double size)
        {
            switch (sizeUnit)
            {
                case ExcelSizeUnit.Inch:
                    return size;

                case ExcelSizeUnit.Millimeter:
                    return (int)(size * 25.4);

                case ExcelSizeUnit.Centimeter:
                    return (size * 25.4) / 10;

                default:
                    return 0;
            }
        }
    }
}
