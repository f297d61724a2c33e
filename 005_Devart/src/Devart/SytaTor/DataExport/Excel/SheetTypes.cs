/*
 * Numeric codes for the kinds of sheet a workbook can contain.
 */
namespace Devart.SytaTor.DataExport.Excel
{
	internal enum SheetTypes
	{
		Workheet = 0,
		Chart = 0x02,
		VBModule = 0x06,
	}
}
