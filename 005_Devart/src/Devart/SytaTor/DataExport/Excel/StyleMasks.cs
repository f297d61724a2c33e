/*
 * Bit masks for font style flags, which can be combined.
 */
namespace Devart.SytaTor.DataExport.Excel
{
	internal enum StyleMasks
	{
		Bold = 0x1,
		Italic = 0x2,
		Underlined = 0x4,
		StruckOut = 0x8
	}
}
