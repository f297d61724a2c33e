/*
 * Lists the preview kinds, with Text as zero, the default.
 */
namespace Devart.SytaTor.Wizards
{
	internal enum PreviewType
	{
		Text = 0x00,
		Grid = 0x01,
		ExcelGrid = 0x02,
	}
}
