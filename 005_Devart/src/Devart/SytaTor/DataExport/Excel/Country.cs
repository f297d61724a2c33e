/*
 * Models a record that holds two ushort identifiers, IdExcel and IdWindows, both set to 1 by
 * default. A new instance is filled through the setters and serialized by ComputeSize and
 * WriteBody. An instance built from an existing BiffRecord sets the same defaults and then lets
 * Read overwrite them from Data. Both directions handle idExcel before idWindows.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class Country : BiffRecord
	{
		private ushort idExcel;

		private ushort idWindows;

		public ushort IdWindows
		{
			[MethodImpl]
			get
			{
				return idWindows;
			}
			[MethodImpl]
			set
			{
				idWindows = value;
			}
		}

		public ushort IdExcel
		{
			[MethodImpl]
			get
			{
				return idExcel;
			}
			[MethodImpl]
			set
			{
				idExcel = value;
			}
		}

		[MethodImpl]
		public Country()
		{
			Type = RecordTypes.COUNTRY;
			idExcel = 1;
			idWindows = 1;
		}

		[MethodImpl]
		public Country(BiffRecord record)
			: base(record)
		{
			// These are the same defaults as the parameterless constructor; Read replaces both
			// from the record's Data.
			idExcel = 1;
			idWindows = 1;
			Read();
		}

		[MethodImpl]
		internal override ushort ComputeSize()
		{
			// The 4 bytes are the two ushort identifiers written by WriteBody.
			return (ushort)(base.ComputeSize() + 4);
		}

		[MethodImpl]
		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			writer.Write(idExcel);
			writer.Write(idWindows);
		}

		[MethodImpl]
		internal override void Read()
		{
			// Data shorter than 4 bytes makes BinaryReader throw EndOfStreamException.
			BinaryReader binaryReader = new BinaryReader(new MemoryStream(base.Data));
			idExcel = binaryReader.ReadUInt16();
			idWindows = binaryReader.ReadUInt16();
		}

		[MethodImpl]
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("[Country]");
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Id excel:\t{0}", IdExcel));
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Id windows:\t{0}", IdWindows));
			return base.ToString() + stringBuilder.ToString();
		}
	}
}
