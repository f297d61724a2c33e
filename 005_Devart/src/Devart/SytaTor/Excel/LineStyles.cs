/*
 * Border line styles with the same names and values as LineStyles in the DataExport.Excel
 * namespace.
 */
namespace Devart.SytaTor.Excel
{
    public enum LineStyles
    {
        None = 0,
        Thin = 1,
        Medium = 2,
        Dashed = 3,
        Dotted = 4,
        Thick = 5,
        Double = 6,
        Hair = 7,
    }
}
