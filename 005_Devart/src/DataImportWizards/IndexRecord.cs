using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Speeds up finding Row records in large files.
	/// </summary>
	internal class IndexRecord : BiffRecord
	{
		#region Fields

		uint firstRow;
		uint lastRow;
		uint defColWidthOffset;
		List<uint> offsets = new List<uint>();

		#endregion //Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the IndexRecord class.
		/// </summary>
		public IndexRecord()
		{
			Type = RecordTypes.INDEX;
		}

		/// <summary>
		/// Initializes a new instance of the IndexRecord class.
		/// </summary>
		/// <param name="record">Source record.</param>
		public IndexRecord(BiffRecord record)
			: base(record)
		{
			Read();
		}

		#endregion //Constructors

		#region Accessors

		/// <summary>
		/// Gets the index of the first available row.
		/// </summary>
		internal uint GetFirstRow()
		{
			return firstRow;
		}

		/// <summary>
		/// Sets the index of the first available row.
		/// </summary>
		internal void SetFirstRow(uint value)
		{
			firstRow = value;
		}

		/// <summary>
		/// Gets the index of the last available row.
		/// </summary>
		public uint GetLastRow()
		{
			return lastRow;
		}

		/// <summary>
		/// Sets the index of the last available row.
		/// </summary>
		public void SetLastRow(uint value)
		{
			lastRow = value;
		}

		/// <summary>
		/// Gets the stream offset for the value for explicit column width for the worksheet.
		/// </summary>
		public uint GetDefColWidthOffset()
		{
			return defColWidthOffset;
		}

		/// <summary>
		/// Sets the stream offset for the value for explicit column width for the worksheet.
		/// </summary>
		public void SetDefColWidthOffset(uint value)
		{
			defColWidthOffset = value;
		}

		/// <summary>
		/// list of stream offsets for each group of 32 rows.
		/// </summary>
		public List<uint> GetOffsets()
		{
			return offsets;
		}

		#endregion //Accessors

		#region Methods

		internal override ushort ComputeSize()
		{
			// Fixed part is 16 bytes (a reserved zero, first row, last row, column-width offset),
			// plus 4 bytes per offset; for 3 offsets that is 16 + 12 = 28.
			return (ushort)(base.ComputeSize() + 16 + offsets.Count * 4);
		}

		internal override void Read()
		{
			base.Read();

			BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));
			// Skips the reserved leading 32-bit field that WriteBody always writes as zero.
			reader.ReadUInt32();
			firstRow = reader.ReadUInt32();
			lastRow = reader.ReadUInt32();
			defColWidthOffset = reader.ReadUInt32();

			offsets.Clear();
			// Offset count comes from the remaining length; a 28-byte body gives (28 - 16) / 4 = 3
			// offsets, and a trailing partial entry is ignored.
			int count = (this.Data.Length - 16) / 4;
			for (int i = 0; i < count; i++)
			{
				offsets.Add(reader.ReadUInt32());
			}
		}

		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);

			// Reserved field written as zero to keep the 16-byte fixed part that Read and
			// ComputeSize expect.
			writer.Write((UInt32)0);
			writer.Write(firstRow);
			writer.Write(lastRow);
			writer.Write(defColWidthOffset);
			for (int i = 0; i < offsets.Count; i++)
				writer.Write(offsets[i]);
		}

		/// <summary>
		/// Returns a string representation of the record.
		/// </summary>
		/// <returns>String representation of the record.</returns>
		public override string ToString()
		{
			StringBuilder b = new StringBuilder();
			b.AppendLine("[Index]");
			b.AppendLine(string.Format(CultureInfo.InvariantCulture, "firstRow:\t{0}", firstRow));
			b.AppendLine(string.Format(CultureInfo.InvariantCulture, "lastRow:\t{0}", lastRow));
			b.AppendLine(string.Format(CultureInfo.InvariantCulture, "defColWidthOffset:\t{0}", defColWidthOffset));
			b.AppendLine();
			b.AppendLine("----Offsets----");
			for (int i = 0; i < offsets.Count; i++)
			{
				b.AppendLine(string.Format(CultureInfo.InvariantCulture, "Offset[{0}]:\t{1}", i, offsets[i]));
			}
			return base.ToString() + b.ToString();
		}

		#endregion //Methods
	}
}
