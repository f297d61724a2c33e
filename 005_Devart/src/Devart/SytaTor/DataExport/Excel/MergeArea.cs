using System;
using System.Globalization;
using Devart.SytaTor.DataExport;

namespace Devart.SytaTor.DataExport.Excel
{
	/// <summary>
	/// Represents merge area
	/// </summary>
	public struct MergeArea
	{
		private ushort rowMin;
		private ushort rowMax;
		private ushort colMin;
		private ushort colMax;

		/// <summary>
		/// Gets top row of merged cells  
		/// </summary>
		public ushort RowMin
		{
			get { return rowMin; }
		}

		/// <summary>
		/// Gets bottom row of merged cells
		/// </summary>
		public ushort RowMax
		{
			get { return rowMax; }
		}

		/// <summary>
		/// Gets left column of merged cells  
		/// </summary>
		public ushort ColMin
		{
			get { return colMin; }
		}

		/// <summary>
		/// Gets right column of merged cells
		/// </summary>
		public ushort ColMax
		{
			get { return colMax; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MergeArea"/> class.
		/// </summary>
		/// <param name="rowMin">Top row merged cells</param>
		/// <param name="rowMax">Bottom row merged cells</param>
		/// <param name="colMin">Left column of merged cells</param>
		/// <param name="colMax">Right column of merged cells</param>
		public MergeArea(ushort rowMin, ushort rowMax, ushort colMin, ushort colMax)
		{
			this.rowMin = rowMin;
			this.rowMax = rowMax;
			this.colMin = colMin;
			this.colMax = colMax;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MergeArea"/> class.
		/// </summary>
		/// <param name="rowMin">Top row of merged cells</param>
		/// <param name="rowMax">Bottom row of merged cells</param>
		/// <param name="colMin">Left column of merged cells</param>
		/// <param name="colMax">Right column of merged cells</param>
		public MergeArea(int rowMin, int rowMax, int colMin, int colMax)
			:this((ushort) rowMin, (ushort) rowMax, (ushort) colMin, (ushort) colMax)
		{
		}

		/// <summary>
		/// Checks the merge values.
		/// </summary>
		/// <param name="rowMin">The row min.</param>
		/// <param name="rowMax">The row max.</param>
		/// <param name="colMin">The col min.</param>
		/// <param name="colMax">The col max.</param>
		public static void CheckMergeValues(int rowMin, int rowMax, int colMin, int colMax)
		{
			// The ordering checks run before the range checks, so a reversed pair throws
			// ArgumentOutOfRangeException even when both values are in range.
			if (rowMin > rowMax)
			{
				throw new ArgumentOutOfRangeException(string.Format(DataExportImportSR.InvalidValueSize, rowMax, rowMin));                
			}

			if (colMin > colMax)
			{
                throw new ArgumentOutOfRangeException(string.Format(DataExportImportSR.InvalidValueSize, colMax, colMin));
			}

			CheckMergeValue(rowMin, "rowMin");
			CheckMergeValue(rowMax, "rowMax");
			CheckMergeValue(colMin, "colMin");
			CheckMergeValue(colMax, "colMax");
		}

		private static void CheckMergeValue(int value, string name)
		{
			// Accepts 0 through 65535, which is exactly the range the ushort fields can hold.
			if (value < 0 || value > ushort.MaxValue)
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
					"The {0} value must be between 1 and {2}", name, value, ushort.MaxValue - 1));
			}
		}
	}
}
