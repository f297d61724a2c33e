/*
 * Models a record with two ushort fields, a set of option flags and a default row height. A new
 * instance has flags of 0 and a height of 255. An instance built from an existing BiffRecord sets
 * the same height and then lets Read overwrite both fields from Data. WriteBody and Read both
 * handle optionFlags before defaultHeight, and ComputeSize counts their 4 bytes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class DefaultRowHeight : BiffRecord
	{
		private ushort optionFlags;

		private ushort defaultHeight;

		public ushort OptionFlags
		{
			[MethodImpl]
			get
			{
				return optionFlags;
			}
			[MethodImpl]
			set
			{
				optionFlags = value;
			}
		}

		public ushort DefaultHeight
		{
			[MethodImpl]
			get
			{
				return defaultHeight;
			}
			[MethodImpl]
			set
			{
				defaultHeight = value;
			}
		}

		[MethodImpl]
		public DefaultRowHeight()
		{
			Type = RecordTypes.DEFAULTROWHEIGHT;
			// optionFlags is not assigned here, so it stays 0 for a new record.
			defaultHeight = 255;
		}

		[MethodImpl]
		public DefaultRowHeight(BiffRecord record)
			: base(record)
		{
			defaultHeight = 255;
			Read();
		}

		[MethodImpl]
		internal override ushort ComputeSize()
		{
			// The 4 bytes are optionFlags and defaultHeight, 2 bytes each.
			return (ushort)(base.ComputeSize() + 4);
		}

		[MethodImpl]
		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			writer.Write(optionFlags);
			writer.Write(defaultHeight);
		}

		[MethodImpl]
		internal override void Read()
		{
			BinaryReader binaryReader = new BinaryReader(new MemoryStream(base.Data));
			optionFlags = binaryReader.ReadUInt16();
			defaultHeight = binaryReader.ReadUInt16();
		}

		[MethodImpl]
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("[DefaultRowHeight]");
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "OptionFlags:\t{0}", OptionFlags));
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "DefaultHeight:\t{0}", DefaultHeight));
			return base.ToString() + stringBuilder.ToString();
		}
	}
}
