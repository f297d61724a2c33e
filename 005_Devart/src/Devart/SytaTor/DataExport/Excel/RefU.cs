/*
 * A cell range given by first and last row and column.
 */
namespace Devart.SytaTor.DataExport.Excel
{
	internal struct RefU
	{
		public ushort RowFirst;
		public ushort RowLast;
		public byte ColFirst;
		public byte ColLast;
    }
}
