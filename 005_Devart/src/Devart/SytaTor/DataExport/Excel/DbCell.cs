/*
 * Models a record made of one uint offset followed by a variable-length list of ushort offsets.
 * Callers set OffsetToFirstRow and add entries to the live Offsets list before sizing and writing.
 * Read rebuilds both from an existing record's Data, working out how many entries there are from
 * the data length.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class DbCell : BiffRecord
	{
		private uint offsetToFirstRow;

		private List<ushort> offsets;

		internal uint OffsetToFirstRow
		{
			[MethodImpl]
			get
			{
				return offsetToFirstRow;
			}
			[MethodImpl]
			set
			{
				offsetToFirstRow = value;
			}
		}

		internal List<ushort> Offsets
		{
			[MethodImpl]
			get
			{
				return offsets;
			}
		}

		[MethodImpl]
		public DbCell()
		{
			Type = RecordTypes.DBCELL;
			offsets = new List<ushort>();
		}

		[MethodImpl]
		internal DbCell(BiffRecord record)
			: base(record)
		{
			offsets = new List<ushort>();
			Read();
		}

		[MethodImpl]
		internal override ushort ComputeSize()
		{
			// The size grows by 2 bytes for each entry, so 3 offsets add 6 bytes after the first
			// offset's size.
			return (ushort)(base.ComputeSize() + MiscUtils.SizeOf(offsetToFirstRow) + offsets.Count * 2);
		}

		[MethodImpl]
		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			writer.Write(offsetToFirstRow);
			for (int i = 0; i < offsets.Count; i++)
			{
				writer.Write(offsets[i]);
			}
		}

		[MethodImpl]
		internal override void Read()
		{
			BinaryReader binaryReader = new BinaryReader(new MemoryStream(base.Data));
			offsetToFirstRow = binaryReader.ReadUInt32();
			// Everything after the leading 4 bytes counts as 2-byte entries; for example, Data of
			// 10 bytes gives (10-4)/2 = 3 offsets, and an odd trailing byte is dropped by the
			// integer division.
			int num = (base.Data.Length - 4) / 2;
			// The list is cleared first, so reading again replaces the entries instead of adding
			// to them.
			offsets.Clear();
			for (int i = 0; i < num; i++)
			{
				offsets.Add(binaryReader.ReadUInt16());
			}
		}

		[MethodImpl]
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("[DbCell]");
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "StartOffset:\t{0}", offsetToFirstRow));
			stringBuilder.AppendLine();
			stringBuilder.AppendLine("----Offsets----");
			for (int i = 0; i < offsets.Count; i++)
			{
				stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Offset[{0}]:\t{1}", i, offsets[i]));
			}
			return base.ToString() + stringBuilder.ToString();
		}
	}
}
