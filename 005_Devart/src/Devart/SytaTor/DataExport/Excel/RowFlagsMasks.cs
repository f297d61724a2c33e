/*
 * Bit masks for fields packed into a row record's flags, including outline level and format index.
 */
namespace Devart.SytaTor.DataExport.Excel
{
	internal enum RowFlagsMasks
	{
		OutlineLevel = 0x7,
		OutlineGroup = 0x10,
		RowHidden = 0x20,
		RowAndFontNotMatch = 0x40,
		DefaultFormat = 0x80,
		Always1 = 0x100,
		XfIndex = 0x0FFF0000,
		SpaceAbove = 0x10000000,
		SpaceBelow = 0x20000000
	}
}
