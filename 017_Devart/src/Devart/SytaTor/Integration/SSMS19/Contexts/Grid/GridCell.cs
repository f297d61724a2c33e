/*
 * Names one grid cell by its column and row, and reads that cell's value from the storage it was
 * created with each time the value is asked for.
 */
using System.Diagnostics;

using Devart.SytaTor.Integration.Interfaces;

namespace Devart.SytaTor.Integration.SSMS19.Contexts.Grid
{
	/// <summary>
	/// The debugger shows the column first, then the row, which is the reverse of the storage
	/// call's argument order.
	/// </summary>
	[DebuggerDisplay("[{ColumnIndex}, {RowIndex}]")]
	internal sealed class GridCell : IGridCell
	{
		private IGridStorage storage;

		private long index;

		private int columnIndex;

		private long rowIndex;

		public GridCell(IGridStorage storage, long index, int columnIndex, long rowIndex)
		{
			this.storage = storage;
			Index = index;
			ColumnIndex = columnIndex;
			RowIndex = rowIndex;
		}
		internal long Index
		{
			get
			{
				return index;
			}
			private set
			{
				index = value;
			}
		}
		public int ColumnIndex
		{
			get
			{
				return columnIndex;
			}
			private set
			{
				columnIndex = value;
			}
		}
		public long RowIndex
		{
			get
			{
				return rowIndex;
			}
			private set
			{
				rowIndex = value;
			}
		}
		/// <summary>
		/// The value is not cached, so each call returns what the storage holds now. Storage takes
		/// the row first and the column second.
		/// </summary>
		public object GetValue()
		{
			return storage.GetCellData(RowIndex, ColumnIndex);
		}
	}
}
