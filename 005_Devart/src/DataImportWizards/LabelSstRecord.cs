using System;
using System.Text;
using System.IO;
using System.Globalization;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Represents a cell from a column with the data type string.
	/// </summary>
	internal class LabelSstRecord : BiffRecord
	{
		#region Fields

		ushort row;
		ushort col;
		ushort xfIndex;
		uint sstIndex;

		#endregion //Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the LabelSstRecord class.
		/// </summary> 
		public LabelSstRecord()
		{
			Type = RecordTypes.LABELSST;
		}

		/// <summary>
		/// Initializes a new instance of the LabelSstRecord class.
		/// </summary> 
		/// <param name="record">Source record.</param>
		public LabelSstRecord(BiffRecord record)
			: base(record)
		{
			Read();
		}

		#endregion //Constructors

		#region Accessors

		/// <summary>
		/// Gets the row number of the cell.
		/// </summary>
		public ushort GetRow()
		{
			return this.row;
		}

		/// <summary>
		/// Sets the row number of the cell.
		/// </summary>
		public void SetRow(ushort value)
		{
			this.row = value;
		}

		/// <summary>
		/// Gets the column number of the cell.
		/// </summary>
		public ushort GetColumn()
		{
			return this.col;
		}

		/// <summary>
		/// Sets the column number of the cell.
		/// </summary>
		public void SetColumn(ushort value)
		{
			this.col = value;
		}

		/// <summary>
		/// Gets the index to an XF record. This specifies the cell formatting of the cell.
		/// </summary>
		public ushort GetXfIndex()
		{
			return this.xfIndex;
		}

		/// <summary>
		/// Sets the index to an XF record. This specifies the cell formatting of the cell.
		/// </summary>
		public void SetXfIndex(ushort value)
		{
			this.xfIndex = value;
		}

		/// <summary>
		/// Gets string index.
		/// </summary>
		public uint GetSstIndex()
		{
			return this.sstIndex;
		}

		/// <summary>
		/// Sets string index.
		/// </summary>
		public void SetSstIndex(uint value)
		{
			this.sstIndex = value;
		}

		#endregion //Accessors

		#region Methods

		internal override ushort ComputeSize()
		{
			// Body is 10 bytes: row, column and format index at 2 bytes each plus a 4-byte string
			// index (2 + 2 + 2 + 4).
			return (ushort)(base.ComputeSize() + 10);
		}

		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);

			// Field order must match Read: row, column, XF index, then string index.
			writer.Write(row);
			writer.Write(col);
			writer.Write(xfIndex);
			// The string index is 32-bit, so it points into the shared string table by position
			// rather than holding text.
			writer.Write(sstIndex);
		}

		internal override void Read()
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));
			// Reads in the same order WriteBody writes; a body shorter than 10 bytes makes the
			// reader throw.
			this.row = reader.ReadUInt16();
			this.col = reader.ReadUInt16();
			this.xfIndex = reader.ReadUInt16();
			this.sstIndex = reader.ReadUInt32();
		}

		/// <summary>
		/// Returns a string representation of the record.
		/// </summary>
		/// <returns>String representation of the record.</returns>
		public override string ToString()
		{
			StringBuilder b = new StringBuilder();

			b.AppendLine("[LabelSst]");
			b.AppendLine(string.Format(CultureInfo.InvariantCulture, "Row:\t{0}", GetRow()));
			b.AppendLine(string.Format(CultureInfo.InvariantCulture, "Col:\t{0}", GetColumn()));
			b.AppendLine(string.Format(CultureInfo.InvariantCulture, "XfIndex:\t{0}", GetXfIndex()));
			b.AppendLine(string.Format(CultureInfo.InvariantCulture, "SstIndex:\t{0}", GetSstIndex()));

			return base.ToString() + b.ToString();
		}

		#endregion //Methods
	}
}
