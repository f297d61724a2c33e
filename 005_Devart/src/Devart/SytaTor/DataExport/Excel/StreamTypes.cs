/*
 * Numeric codes for the kinds of substream within an Excel workbook.
 */
namespace Devart.SytaTor.DataExport.Excel
{
	internal enum StreamTypes
	{
		WorkbookGlobals = 0x005,
		VBasicModule = 0x006,
		Sheet = 0x010,
		Chart = 0x20,
		MacroSheet = 0x0040,
		WorkSpace = 0x0100
	};
}
