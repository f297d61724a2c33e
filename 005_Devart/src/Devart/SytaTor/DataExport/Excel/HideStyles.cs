/*
 * Numeric values for how workbook objects are shown, placeholder-shown or hidden.
 */
namespace Devart.SytaTor.DataExport.Excel
{
	internal enum HideStyles
	{
		ShowAll = 0,
		ShowPlaceHolders = 1,
		Hide = 2
	}
}
