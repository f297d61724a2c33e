/*
 * Excel export options pairing Excel table style with Excel page settings.
 */
namespace Devart.SytaTor.DataExport.Excel
{
    public class ExcelOptions : PrintableFormatOptions<ExcelTableStyle, ExcelPageOptions>
    {
    }
}
