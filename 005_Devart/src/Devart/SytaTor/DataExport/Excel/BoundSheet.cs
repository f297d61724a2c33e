/*
 * Carries one per-sheet entry: a 32-bit offset, a visibility byte, a sheet-type byte and a name
 * with an 8-bit length prefix. New entries are filled through the setters and then serialized by
 * ComputeSize and WriteBody. Entries built from an existing BiffRecord are parsed by Read in the
 * same field order. The offset has no setter, so only Read gives it a value other than zero.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class BoundSheet : BiffRecord
	{
		private uint bofOffset;

		private byte visible;

		private byte sheetType;

		private string sheetName;

		public SheetTypes SheetType
		{
			[MethodImpl]
			get
			{
				return (SheetTypes)sheetType;
			}
			[MethodImpl]
			set
			{
				sheetType = (byte)value;
			}
		}

		public string SheetName
		{
			[MethodImpl]
			get
			{
				return sheetName;
			}
			[MethodImpl]
			set
			{
				sheetName = value;
			}
		}

		public uint BofOffset
		{
			[MethodImpl]
			get
			{
				return bofOffset;
			}
		}

		public Visibility Visible
		{
			[MethodImpl]
			get
			{
				return (Visibility)visible;
			}
			[MethodImpl]
			set
			{
				visible = (byte)value;
			}
		}

		[MethodImpl]
		public BoundSheet()
		{
			Type = RecordTypes.BOUNDSHEET;
		}

		[MethodImpl]
		public BoundSheet(BiffRecord record)
			: base(record)
		{
			Read();
		}

		[MethodImpl]
		internal override ushort ComputeSize()
		{
			// The 6 bytes are bofOffset (4), visible (1) and sheetType (1); the name's size comes
			// from GetStringLength with the same Bit8 and Unicode settings that WriteBody uses.
			return (ushort)(base.ComputeSize() + BiffRecord.GetStringLength(sheetName, LengthSize.Bit8, unicodeStrings: true) + 6);
		}

		[MethodImpl]
		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			writer.Write(bofOffset);
			writer.Write(visible);
			writer.Write(sheetType);
			// SheetName must be set before this is called, because sheetName.Length is read here
			// and a null name throws NullReferenceException.
			BiffRecord.WriteString(sheetName, sheetName.Length, writer, LengthSize.Bit8, unicodeStrings: true);
		}

		[MethodImpl]
		internal override void Read()
		{
			BinaryReader binaryReader = new BinaryReader(new MemoryStream(base.Data));
			bofOffset = binaryReader.ReadUInt32();
			visible = binaryReader.ReadByte();
			sheetType = binaryReader.ReadByte();
			// The name follows the two single-byte fields, in the same place WriteBody puts it.
			sheetName = BiffRecord.ReadString(binaryReader, LengthSize.Bit8);
		}

		[MethodImpl]
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("[BoundSheet]");
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Bof offset:\t{0}", BofOffset));
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Visible:\t{0}", Visible));
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Sheet type:\t{0}", SheetType));
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Sheet name:\t{0}", SheetName));
			return base.ToString() + stringBuilder.ToString();
		}
	}
}
