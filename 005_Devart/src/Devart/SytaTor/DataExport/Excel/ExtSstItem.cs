/*
 * One extended shared-string-table entry: a 32-bit and a 16-bit position.
 */
namespace Devart.SytaTor.DataExport.Excel
{
	internal struct ExtSstItem
	{
		public uint absolutePosition;
		public ushort firstStringPosition;
    }
}
