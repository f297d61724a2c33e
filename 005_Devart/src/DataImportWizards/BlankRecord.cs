using System.Globalization;
using System.IO;
using System.Text;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Cell type Blank.
	/// </summary>
	internal class BlankRecord : BiffRecord
	{
		/// <summary>
		/// The three fields are written in order row, column, XF index, 2 bytes each, which gives
		/// the 6 counted in ComputeSize.
		/// </summary>
		private ushort _row;
		private ushort _column;
		private ushort _xfIndex;

		/// <summary>
		/// Initializes a new instance of the <see cref="BlankRecord"/> class.
		/// </summary>
		public BlankRecord()
		{
			// Row, column and XF index all start at 0 until set, so an unset blank writes to the
			// first cell with XF index 0.
			Type = RecordTypes.BLANK;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BlankRecord"/> class.
		/// </summary>
		/// <param name="record">The record.</param>
		internal BlankRecord(BiffRecord record) : base( record )
		{
			Read();
		}

		public ushort GetRow()
		{
			return _row;
		}

		public void SetRow(ushort value)
		{
			_row = value;
		}

		public ushort GetColumn()
		{
			return _column;
		}

		public void SetColumn(ushort value)
		{
			_column = value;
		}

		public ushort GetXfIndex()
		{
			return _xfIndex;
		}

		public void SetXfIndex(ushort value)
		{
			_xfIndex = value;
		}

		/// <summary>
		/// Gets the byte stream length (including Data and record header).
		/// </summary>
		/// <returns>The byte stream length.</returns>
		internal override ushort ComputeSize()
		{
			// This is 6 bytes for three 16-bit fields: row, column and XF index.
			return (ushort)(base.ComputeSize() + 6);
		}

		/// <summary>
		/// Writes record fields to binary writer.
		/// </summary>
		/// <param name="writer">The binary writer.</param>
		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			writer.Write(_row);
			writer.Write(_column);
			writer.Write(_xfIndex);
		}

		/// <summary>
		/// After the method is called, deserialization of the data stored in the Data property is performed
		/// </summary>
		internal override void Read()
		{
			// This order must mirror WriteBody. A body shorter than 6 bytes makes ReadUInt16 throw
			// EndOfStreamException.
			BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));
			_row = reader.ReadUInt16();
			_column = reader.ReadUInt16();
			_xfIndex = reader.ReadUInt16();
		}

		public override string ToString()
		{
			StringBuilder sbuilder = new StringBuilder();
			sbuilder.AppendLine("[Blank]");
			sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Row:\t{0}", this.GetRow()));
			sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Col:\t{0}", this.GetColumn()));
			sbuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "XfIndex:\t{0}", this.GetXfIndex()));
			// The base dump comes first, so the raw bytes appear before the decoded fields.
			return base.ToString() + sbuilder.ToString();
		}
	}
}
