/*
 * Bit masks for the window settings flags of a workbook.
 */
namespace Devart.SytaTor.DataExport.Excel
{
	internal enum SettingsMasks
	{
		Visibile = 0x1,
		Minimized = 0x2,
		HScrollVisible = 0x8,
		VScrollVisible = 0x10,
		WorksheetVisible = 0x20
	};
}
