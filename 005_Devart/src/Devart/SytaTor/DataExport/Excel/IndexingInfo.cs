using System.Collections.Generic;

namespace Devart.SytaTor.DataExport.Excel
{
	/// <summary>
	/// Utility class for keeping offsets of critical records in order to update their content in the future.
	/// </summary>
	/// <remarks>
	/// <para>
	/// MSExcel stores records sequentially and may not have all necessary information until the whole stream 
	/// is generated. Thus specific records require updating at the moment of finalizing the document. This
	/// class allows to store the position (offset) of the record data so that it can be overwritten.
	/// </para>
	/// </remarks>
	public class IndexingInfo
	{
		/// <summary>
		/// Stream positions are recorded while writing, so that records whose content is known only
		/// at the end can be overwritten in place.
		/// </summary>
		private List<long> dbCellOffsets = new List<long>();

		/// <summary>
		/// Gets the offsets of DbCell records.
		/// </summary>
		/// <value>The list of stream positions of DbCell records.</value>
		/// <remarks>
		/// Each worksheet contains DbCell records to correlate cells with Index records. 
		/// Index records keep stream position of the first DbCell, while each DbCell record 
		/// contains the exact offset of the first Cell from the corresponding DbCell
		/// </remarks>
		public List<long> DbCellOffsets
		{
			get
			{
				return dbCellOffsets;
			}
		}

		private List<long> rowsOffsets = new List<long>();

		/// <summary>
		/// Gets the offsets of Row records.
		/// </summary>
		/// <value>The list of stream positions of Row records.</value>
		/// <remarks>
		/// Each DbCell record contains a number of Rows and an offset of the first one. 
		/// </remarks>
		public List<long> RowsOffsets
		{
			get
			{
				return this.rowsOffsets;
			}
		}

		private List<long> cellsOffsets = new List<long>();

		/// <summary>
		/// Gets or sets the cells offsets list.
		/// </summary>
		/// <value>The list of stream positions of Cell{Type} records.</value>
		/// <remarks>
		/// Each Row record does not specify the number of Cells within it. 
		/// Instead, each row in DbCell points to the start of the first column in 
		/// the corresponding row. 
		/// </remarks>
		public List<long> CellsOffsets
		{
			get
			{
				return this.cellsOffsets;
			}
		}

		private long boundSheetOffset;

		/// <summary>
		/// Gets or sets the bound sheet offset.
		/// </summary>
		/// <value>The bound sheet offset.</value>
		public long BoundSheetOffset
		{
			get { return boundSheetOffset; }
			set { boundSheetOffset = value; }
		}

		private long indexOffset;

		/// <summary>
		/// Gets or sets the index offset.
		/// </summary>
		/// <value>The index offset.</value>
		public long IndexOffset
		{
			get { return indexOffset; }
			set { indexOffset = value; }
		}

		private long defcolWidthOffsetOffset;

		/// <summary>
		/// Gets or sets the defcol width offset offset.
		/// </summary>
		/// <value>The defcol width offset offset.</value>
		public long DefcolWidthOffsetOffset
		{
			get { return defcolWidthOffsetOffset; }
			set { defcolWidthOffsetOffset = value; }
		}

	}
}
