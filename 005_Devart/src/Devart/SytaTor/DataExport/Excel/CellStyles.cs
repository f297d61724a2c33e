/*
 * Numeric identifiers for the built-in cell styles of an Excel workbook.
 */
namespace Devart.SytaTor.DataExport.Excel
{
	internal enum CellStyles
	{
		Normal = 0,
		RowLevel = 1,
		ColLevel = 2, 
		Comma = 3,
		Currency = 4,
		Percent = 5, 
		Comma0 = 6,
		Currency0 = 7,
		Hyperlink = 8,
		FollowedHyperlink = 9		
	}
}
