/*
 * Calculation modes for a workbook, as numeric field values.
 */
namespace Devart.SytaTor.DataExport.Excel
{
	internal enum CalcModes
	{
		AutoExceptMulti = 0xFFFF,
		Manual = 0,
		Auto = 1
	}
}
