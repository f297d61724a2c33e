/*
 * Decodes individual BIFF records of an Excel workbook from their raw Data bytes into typed
 * objects: formula results, text and shared-string cells, plain and RK-packed numbers, multi-cell
 * runs, the shared string table, string results and extended formats. Constructors that take a
 * BiffRecord2 call Read at once, so an instance is fully parsed when construction returns;
 * parameterless constructors only set the record kind. Some classes override Read() and parse the
 * whole payload, while others override Read(BinaryReader) and parse only their own fields.
 * MulRkRecord and MulBlankRecord expand into one record per cell through ToCells, and
 * SharedStringTableRecord joins strings that are split across CONTINUE records.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;

namespace DataImportWizards {
	/// <summary>
	/// Holds a formula cell's cached result. At most one of isDouble, isString, isBoolean and
	/// isEmpty ends up true; a type byte that is not recognized leaves all four false and the value
	/// null.
	/// </summary>
	internal class FormulaRecord : CellRecord {
		private bool recalculateAlways;
		private bool calculateOnOpen;
		private bool sharedFormula;
		private bool isEmpty;
		private bool isDouble;
		private bool isString;
		private bool isBoolean;
		/// <summary>
		/// Set only for numeric and boolean results; it stays null for string and empty results.
		/// </summary>
		private double? doubleValue;

		public FormulaRecord() : base() {
			SetRecordKind(Devart.SytaTor.Excel.RecordTypes.FORMULA);
		}

		internal FormulaRecord(BiffRecord2 record) : base(record) {
			Read();
		}

		public bool IsEmpty() {
			return isEmpty;
		}

		public bool IsDouble() {
			return isDouble;
		}

		public bool IsString() {
			return isString;
		}

		public bool IsBoolean() {
			return isBoolean;
		}

		public double? Value() {
			return doubleValue;
		}

		public override void Read() {
			ulong result;
			byte type;
			ushort flags;

			// The payload starts with row, column and XF index (16 bits each), followed by the
			// 8-byte result and then 16 bits of flags.
			BinaryReader reader = new BinaryReader(new MemoryStream(Data), System.Text.Encoding.Unicode);
			SetRowIndex(reader.ReadUInt16());
			SetColumnIndex(reader.ReadUInt16());
			SetFormatIndex(reader.ReadUInt16());

			// The 64-bit floating point value, or an encoded representation
			// of an empty string, boolean or an error code. In the last
			// three cases (empty string, boolean or error), the first six
			// bytes are 0xFFFF, followed by the type and data.

			result = reader.ReadUInt64();
			// The value counts as non-numeric only when both top bytes are 0xFF; any other bit
			// pattern is read as an IEEE double.
			isDouble = !(((result >> 48) & 0xFFFF) == 0xFFFF);

			// Depending on the type of value, it is either a string, a number, 
			// a boolean value or just empty. We need to see what the least significant 
			// byte contains

			#region Reading the least significant byte

			ulong lastByte = 0xFF;

			if (IsDouble()) {
				// We need to read a double value (the value is floating point)

				doubleValue = ReadDouble(result);
			} else {
				// Worked example: result 0xFFFF000000010001 has type byte 1, so it is a boolean,
				// and bits 16–23 give the value 1.
				type = (byte)(result & lastByte);

				// Type 0 sets only the flag. The text is not part of these eight bytes, so Value
				// stays null.
				if (type == 0) {
					// Then it is a string
					isString = true;
				} else if (type == 1) {
					// Then it is a boolean value, we need to read the third significant byte
					doubleValue = (byte)((result >> 0x10) & lastByte);
					// The byte itself is kept as the numeric value; in the example above that is
					// 1.
					isBoolean = true;
				} else if ((type == 2) || (type == 3)) {
					// Types 2 and 3 are both treated as empty, with a null value.
					doubleValue = null;
					isEmpty = true;
				}
			}
			#endregion
			
			// The option flags follow the 8-byte result. Bits 0x01, 0x02 and 0x08 are decoded; the
			// other bits and any bytes after this field are not read.
			flags = reader.ReadUInt16();
			recalculateAlways = System.Convert.ToBoolean(flags & 0x01);
			calculateOnOpen = System.Convert.ToBoolean(flags & 0x02);
			sharedFormula = System.Convert.ToBoolean(flags & 0x08);
		}

		public override string ToString() {
			StringBuilder builder = new StringBuilder();
			builder.AppendLine("[Formula]");
			builder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Row:\t{0}", RowIndex()));
			builder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Column:\t{0}", ColumnIndex()));
			builder.AppendLine(string.Format(CultureInfo.InvariantCulture, "XF Index:\t{0}", FormatIndex()));
			builder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Is Double:\t{0}", IsDouble()));
			builder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Is String:\t{0}", IsString()));
			builder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Is Boolean:\t{0}", IsBoolean()));
			builder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Is Empty:\t{0}", IsEmpty()));
			builder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Value:\t{0}", Value()));
			builder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Recalculate Always:\t{0}", recalculateAlways));
			builder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Calculate On Open:\t{0}", calculateOnOpen));
			builder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Shared Formula:\t{0}", sharedFormula));
			
			// The base record's text comes first. A null Value prints as an empty field.
			return base.ToString() + builder.ToString();
		}

		/// <summary>
		/// Reinterprets the 64 bits as a double with no numeric conversion, which needs an unsafe
		/// build; for example, 0x3FF0000000000000 reads as 1.0.
		/// </summary>
		private unsafe double ReadDouble(ulong number) {
			return *((double*)&number);
		}
	}

	internal class LabelRecord : CellRecord {
		private string constant;

		public LabelRecord()
			: base() {
				SetRecordKind(Devart.SytaTor.Excel.RecordTypes.LABEL);
		}

		public LabelRecord(BiffRecord2 record)
			: base(record) {
				Read();
		}

		public string Text() {
			return constant;
		}

		public void SetText(string value) {
			constant = value;
		}

		/// <summary>
		/// Only the string is read here, behind a 16-bit character count.
		/// </summary>
		public override void Read(BinaryReader reader) {
			constant = ReadString(reader, Devart.SytaTor.Excel.LengthSize.Bit16);
		}
	}

	internal class LabelSstRecord2 : CellRecord {
		/// <summary>
		/// Index of the cell's text in a shared string table; SharedStringTableRecord keys its
		/// strings from 0 in read order.
		/// </summary>
		private uint constant;

		public LabelSstRecord2()
			: base() {
			SetRecordKind(Devart.SytaTor.Excel.RecordTypes.LABELSST);
		}

		public LabelSstRecord2(BiffRecord2 record)
			: base(record) {
			Read();
		}

		public uint SstIndex() {
			return constant;
		}

		public void SetSstIndex(uint value) {
			constant = value;
		}

		public override void Read(BinaryReader reader) {
			constant = reader.ReadUInt32();
		}
	}

	internal class MulRkRecord : BiffRecord2 {
		private ushort firstColumn;
		private ushort row;
		private ushort lastColumn;
		private List<ushort> xfIndexList;
		private List<uint> numberList;

		public MulRkRecord(BiffRecord2 record) : base(record) {
			Read();
		}

		public List<RkRecord> ToCells() {
			List<RkRecord> list = new List<RkRecord>(numberList.Count);

			for (int i = 0; i < numberList.Count; i++) {
				RkRecord rkRecord = new RkRecord();
				// Cells get consecutive columns counted from firstColumn: a first column of 2 with
				// three pairs yields columns 2, 3 and 4. SetRawValue decodes each RK value at
				// once.
				rkRecord.SetColumnIndex((ushort)(firstColumn + i));
				rkRecord.SetRowIndex(row);
				rkRecord.SetRawValue(numberList[i]);
				rkRecord.SetFormatIndex(xfIndexList[i]);
				list.Add(rkRecord);
			}

			return list;
		}

		public override void Read() {
			BinaryReader reader = new BinaryReader(new MemoryStream(Data));

			// After row and first column, the payload repeats 6-byte pairs (XF index, RK value)
			// and ends with a 16-bit last column.
			row = reader.ReadUInt16();
			firstColumn = reader.ReadUInt16();

			xfIndexList = new List<ushort>();
			numberList = new List<uint>();

			while (true) {
				ushort xfIndex = reader.ReadUInt16();
				// A 16-bit read counts as the last column only if it exhausts the stream; for
				// example, 18 bytes hold the 4 header bytes, two pairs and the final field. A
				// length that breaks this pattern makes a read throw EndOfStreamException.
				if (reader.BaseStream.Position == reader.BaseStream.Length) {
					lastColumn = xfIndex;
					break;
				}
				xfIndexList.Add(xfIndex);
				numberList.Add(reader.ReadUInt32());
			}
		}
	}

	internal class MulBlankRecord : BiffRecord2 {
		private ushort firstColumn;
		private ushort row;
		private ushort lastColumn;
		private List<ushort> xfIndexList;

		public MulBlankRecord(BiffRecord2 record) : base(record) {
			Read();
		}

		public override void Read() {
			BinaryReader reader = new BinaryReader(new MemoryStream(Data));

			row = reader.ReadUInt16();
			firstColumn = reader.ReadUInt16();

			xfIndexList = new List<ushort>();

			// Same layout as MulRkRecord without the RK values: 16-bit XF indexes follow row and
			// first column, and the 16-bit read that ends the stream is the last column.
			while (true) {
				ushort xfIndex = reader.ReadUInt16();
				if (reader.BaseStream.Position == reader.BaseStream.Length) {
					lastColumn = xfIndex;
					break;
				}
				xfIndexList.Add(xfIndex);
			}
		}

		public List<CellRecord> ToCells() {
			List<CellRecord> list = new List<CellRecord>(xfIndexList.Count);

			for (int i = 0; i < xfIndexList.Count; i++) {
				// Each blank cell carries only its position and XF index, with columns counting up
				// from firstColumn.
				CellRecord blankRecord = new CellRecord();
				blankRecord.SetColumnIndex((ushort)(firstColumn + i));
				blankRecord.SetRowIndex(row);
				blankRecord.SetFormatIndex(xfIndexList[i]);
				list.Add(blankRecord);
			}

			return list;
		}
	}

	internal class NumberRecord2 : CellRecord {
		private double constant;

		public NumberRecord2()
			: base() {
			SetRecordKind(Devart.SytaTor.Excel.RecordTypes.NUMBER);
		}

		public NumberRecord2(BiffRecord2 record)
			: base(record) {
			Read();
		}

		public double Value() {
			return constant;
		}

		public void SetValue(double value) {
			constant = value;
		}

		/// <summary>
		/// The value is a raw 8-byte IEEE double.
		/// </summary>
		public override void Read(BinaryReader reader) {
			constant = reader.ReadDouble();
		}
	}

	internal class RkRecord : CellRecord {
		private uint number;
		private double doubleNumber;
		private bool isFloat;

		public RkRecord()
			: base() {
				SetRecordKind(Devart.SytaTor.Excel.RecordTypes.RK);
		}

		public RkRecord(BiffRecord2 record)
			: base(record) {
				Read();
		}

		public uint RawValue() {
			return number;
		}

		public void SetRawValue(uint value) {
			// Decoding on every set keeps the raw and decoded values in step, so Value and IsFloat
			// are valid after any call.
			number = value;
			doubleNumber = DecodeRk(number, out isFloat);
		}

		public bool IsFloat() {
			return isFloat;
		}

		public double Value() {
			return doubleNumber;
		}

		public override void Read(BinaryReader reader) {
			SetRawValue(reader.ReadUInt32());
		}

		/// <summary>
		/// Bit 0 requests division by 100, bit 1 selects a 30-bit signed integer instead of a
		/// truncated double, and the other 30 bits carry the number. Examples: 0x192 decodes to
		/// integer 100, 0x193 to 100/100 = 1.0, and 0x3FF00000 to the double 1.0.
		/// </summary>
		public static double DecodeRk(uint rkNumber, out bool wasDouble) {
			bool HasMultiple100 = rkNumber % 2 == 1;
			wasDouble = (rkNumber & 2) == 0;

			double result = 0.0;
			if (wasDouble) {
				// The 30 bits become the high half of the double, and the low 32 bits are zero.
				result = BitConverter.ToDouble(BitConverter.GetBytes((ulong)(rkNumber & 0xFFFFFFFC) << 32), 0);
			} else {
				// Casting to int before the shift keeps the sign: 0xFFFFFFFE gives -4 >> 2 = -1.
				result = (int)(rkNumber & 0xFFFFFFFC) >> 2;
			}

			if (HasMultiple100) {
				result /= 100;
				// A value scaled by 100 is reported as a double even when it was encoded as an
				// integer.
				wasDouble = true;
			}

			return result;
		}
	}

	internal class RichStringRecord : CellRecord {
		private string text;
		private ushort crun;

		public RichStringRecord()
			: base() {
				SetRecordKind(Devart.SytaTor.Excel.RecordTypes.RSTRING);
		}

		public RichStringRecord(BiffRecord2 record)
			: base(record) {
				Read();
		}

		public string Text() {
			return text;
		}

		public void SetText(string value) {
			text = value;
		}

		public override void Read(BinaryReader reader) {
			text = ReadString(reader, Devart.SytaTor.Excel.LengthSize.Bit16);
			crun = reader.ReadUInt16();

			// The crun formatting runs, 4 bytes each, are read into a buffer and discarded, so
			// only the plain text is kept.
			byte[] buffer = new byte[crun * 4];
			reader.Read(buffer, 0, buffer.Length);
		}
	}

	/// <summary>
	/// Holds the workbook's shared strings keyed by 0-based position. GetRowCount returns the
	/// header's total count and GetColumnCount its unique count.
	/// </summary>
	internal class SharedStringTableRecord : BiffRecord2, IStringLookup {
		private uint totalStringsInDocument;
		private uint uniqueStringsInDocument;
		private Dictionary<int, string> stringList;
		private List<ContinueRecord2> continueRecords = new List<ContinueRecord2>();

		public SharedStringTableRecord()
			: base() {
				SetRecordKind(Devart.SytaTor.Excel.RecordTypes.SST);
				stringList = new Dictionary<int, string>();
		}

		/// <summary>
		/// Unlike the parameterless constructor, this one leaves creating the dictionary to
		/// ReadStrings. The given CONTINUE list replaces the default empty one and must not be
		/// null, because ReadStrings enumerates it.
		/// </summary>
		public SharedStringTableRecord(BiffRecord2 record, List<ContinueRecord2> continueRecord)
			: base(record) {
				continueRecords = continueRecord;
				Read();
		}

		public uint GetRowCount() {
			return totalStringsInDocument;
		}

		public uint GetColumnCount() {
			return uniqueStringsInDocument;
		}

		public Dictionary<int, string> GetNameTable() {
			return stringList;
		}

		public override void Read() {
			MemoryStream stream = new MemoryStream(Data);
			BinaryReader reader = new BinaryReader(stream);

			// The total number of strings in the workbook (the first time this field appears, 
			// this value shall be the same as the Unique String Count field; this value is 
			// incremented by the size of the repeat argument of string elements each time a 
			// LABELSST record is written)

			totalStringsInDocument = reader.ReadUInt32();

			// The actual number of unique strings in the Shared String Table. This value is incremented 
			// by one each time a new string is added to the itemList (because a new string is written)

			uniqueStringsInDocument = reader.ReadUInt32();

			// Only the two counts come from this stream. ReadStrings reopens Data and starts 8
			// bytes in, past them.
			stream.Dispose();

			ReadStrings();
		}

		private void ReadStrings() {
			// Each string, besides the limitation of its maximum size, is preceded by a length byte and by flags 
			// indicating whether characters are stored as ISO 8859-1 (that is, one byte per character) or as 
			// double-byte Unicode values. Some strings may also be rich-text strings, which contain variable 
			// formatted portions of text, and some strings may refer to text stored in a phonetic string table.

			StringReadState info = default(StringReadState);
			StringBuilder sb;
			
			MemoryStream stream = new MemoryStream(Data);

			// Seek to the first string
			stream.Position = 8;

			BinaryReader reader = new BinaryReader(stream);
			// Start to read the strings sequentially from the SST record.
			// Every string takes at least three bytes (character count and flags),
			// so the initial capacity never exceeds what the record data can hold.
			long availableBytes = Data.Length;
			foreach (ContinueRecord2 continueRecord in continueRecords)
				availableBytes += continueRecord.Data.Length;
			// Example: a header that claims 1,000,000 unique strings over 300 bytes of SST and
			// CONTINUE data gives an initial capacity of 100.
			stringList = new Dictionary<int, string>((int)Math.Min(uniqueStringsInDocument, availableBytes / 3));
			// Index of the CONTINUE record most recently opened. It starts at -1 (none yet), so
			// the first increment selects record 0.
			int counter = -1;
			for (int i = 0; i < uniqueStringsInDocument; i++) {
				// info carries read state between calls. It is non-empty when the current string
				// ran past the end of the data, and the same state is used to finish it from the
				// next record.
				sb = new StringBuilder(ReadStringContinued(reader, Devart.SytaTor.Excel.LengthSize.Bit16, ref info));

				// The SST may continue in CONTINUE records, so we must check if we have read all the data in the current record, then move to the next one
				while ((continueRecords.Count > 0) && (!info.IsEmpty() || (reader.BaseStream.Position >= reader.BaseStream.Length))) {
					// Each pass opens the next CONTINUE record, either because a string is
					// unfinished or because the current data is used up; a string that spans
					// several records loops again. Without CONTINUE records this loop never runs.
					stream.Dispose();
					counter++;
					if (counter >= continueRecords.Count) // Not more records to read
						break;

					stream = new MemoryStream(continueRecords[counter].Data);
					reader = new BinaryReader(stream);
					// The string may be continued if overflow happens if this is the case, then the first byte of the next record's data block repeats 
					// the option flags byte from the first record. This byte is counted in the Length field of the continued record
					if (!info.IsEmpty())
						sb.Append(ReadStringContinued(reader, Devart.SytaTor.Excel.LengthSize.Bit16, ref info));
				}

				// Using the current count as the key numbers the strings 0, 1, 2 in read order.
				// The loop runs exactly uniqueStringsInDocument times.
				stringList.Add(stringList.Count, sb.ToString());
			}

			stream.Dispose();
		}
	}

	internal class StringRecord : BiffRecord2 {
		private string constant;

		public StringRecord()
			: base() {
				SetRecordKind(Devart.SytaTor.Excel.RecordTypes.STRING);
		}

		public StringRecord(BiffRecord2 record)
			: base(record) {
				SetRecordKind(Devart.SytaTor.Excel.RecordTypes.STRING);
				Read();
		}

		public string Value() {
			return constant;
		}

		public void SetValue(string value) {
			constant = value;
		}

		#region Overrides of BiffRecord2

		public override void Read() {
			using (MemoryStream stream = new MemoryStream(Data)) {
				using (BinaryReader reader = new BinaryReader(stream)) {
					// The whole payload is one string with a 16-bit length prefix, and the using
					// blocks dispose the reader and stream afterwards.
					constant = ReadString(reader, Devart.SytaTor.Excel.LengthSize.Bit16);
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Stores up to eight flag bits in one byte. Each T value is converted with Convert.ToByte, so
	/// enum values outside 0–255 throw OverflowException.
	/// </summary>
	internal class BitFlags<T> {
		private byte flags;

		public BitFlags() {
		}

		public void SetFlag(T flag, bool value) {
			if (value) {
				flags |= Convert.ToByte(flag);
				return;
			}
			// Clears only the given bits: flags 0b0111 with flag 0b0010 gives 0b0101.
			flags &= (byte)~Convert.ToByte(flag);
		}

		public bool HasFlag(T flag) {
			byte mask = Convert.ToByte(flag);
			// True only when every bit of the mask is set. Flags 0b0101 with mask 0b0100 gives
			// true, with mask 0b0110 gives false, and a zero mask always gives true.
			return (flags & mask) == mask;
		}

		public void SetRawFlags(byte value) {
			flags = value;
		}

		public byte GetRawFlags() {
			return flags;
		}
	}

	/// <summary>
	/// One XF record's font, number format, alignment, borders, protection and colours, unpacked
	/// from bit fields by Read or set directly on records built in code.
	/// </summary>
	internal class ExtendedFormatRecord : BiffRecord2, ICountProvider {
		private ushort fontIndex;
		private uint formatIndex;
		private byte rotation;
		private byte indent;
		private byte leftLineStyle;
		private byte rightLineStyle;
		private byte topLineStyle;
		private byte bottomLineStyle;
		private byte leftColorIndex;
		private byte rightColorIndex;
		private byte topColorIndex;
		private byte bottomColorIndex;
		private byte diagonalLineStyle;
		private byte fillPattern;
		private byte parentIndex;
		private byte cellStyleFlag;
		private int styleIndex;
		/// <summary>
		/// Defaults for records built in code; Read overwrites both.
		/// </summary>
		private ushort foregroundColorIndex = 64;
		private ushort backgroundColorIndex = 65;
		private BitFlags<Devart.SytaTor.Excel.CellProtection> protection = new BitFlags<Devart.SytaTor.Excel.CellProtection>();
		private BitFlags<Devart.SytaTor.Excel.HorAlign> alignment = new BitFlags<Devart.SytaTor.Excel.HorAlign>();
		private BitFlags<BorderKind> border = new BitFlags<BorderKind>();
		private BitFlags<PatternKind> pattern = new BitFlags<PatternKind>();

		//Bit Mask
		private const ushort alignmentMask = 0x0007;
		private const ushort parentIndexMask = 0xFFF0;
		private const byte borderMask = 0x07;
		private const byte patternMask = 0x70;
		private const byte cellStyleMask = 0x08;
		private const ushort foregroundColorMask = 0x007F;
		private const ushort backgroundColorMask = 0x3F80;
		private const uint leftLineMask = 0xF;
		private const uint rightLineMask = 0xF0;
		private const uint topLineMask = 0xF00;
		private const uint bottomLineMask = 0xF000;
		private const uint leftColorIndexMask = 0x7F0000;
		private const uint rightColorIndexMask = 0x3F800000;
		private const uint topColorIndexMask = 0x7F;
		private const uint bottomColorIndexMask = 0x3F80;
		private const uint diagonalLineMask = 0x1E00000;
		private const uint fillPatternMask = 0xFC000000;

		/// <summary>
		/// Builds a cell-style XF in memory. The style index comes from the argument, not from
		/// record data.
		/// </summary>
		public ExtendedFormatRecord(int number)
			: base() {
			SetRecordKind(Devart.SytaTor.Excel.RecordTypes.XF);
			styleIndex = number;
			SetIsCellStyle(true);
		}

		public ExtendedFormatRecord(BiffRecord2 record)
			: base(record) {
			Read();
		}

		public int StyleIndex() {
			return styleIndex;
		}

		public BitFlags<Devart.SytaTor.Excel.CellProtection> Protection() {
			return protection;
		}

		public BitFlags<BorderKind> Border() {
			return border;
		}

		public BitFlags<PatternKind> Pattern() {
			return pattern;
		}

		public BitFlags<Devart.SytaTor.Excel.HorAlign> Alignment() {
			return alignment;
		}

		public void SetIsCellStyle(bool value) {
			cellStyleFlag = value ? (byte)1 : (byte)0;
		}

		public ushort FontIndex() {
			return fontIndex;
		}

		public void SetFontIndex(ushort value) {
			fontIndex = value;
		}

		/// <summary>
		/// The number format index serves as the ICountProvider count, the same interface
		/// FormatIndexHolder implements with a fixed number.
		/// </summary>
		public uint GetCount() {
			return formatIndex;
		}

		public void SetFormatIndex(uint value) {
			formatIndex = value;
		}

		public byte Rotation() {
			return rotation;
		}

		public ushort ForegroundColorIndex() {
			return foregroundColorIndex;
		}

		public void SetForegroundColorIndex(ushort value) {
			foregroundColorIndex = value;
			// Setting a foreground colour also sets the fill pattern to 1.
			fillPattern = 1;
		}

		public ushort BackgroundColorIndex() {
			return backgroundColorIndex;
		}

		public Devart.SytaTor.Excel.LineStyles LeftLineStyle() {
			return (Devart.SytaTor.Excel.LineStyles)leftLineStyle;
		}

		public void SetLeftLineStyle(Devart.SytaTor.Excel.LineStyles value) {
			leftLineStyle = (byte)value;
		}

		public Devart.SytaTor.Excel.LineStyles RightLineStyle() {
			return (Devart.SytaTor.Excel.LineStyles)rightLineStyle;
		}

		public void SetRightLineStyle(Devart.SytaTor.Excel.LineStyles value) {
			rightLineStyle = (byte)value;
		}

		public Devart.SytaTor.Excel.LineStyles TopLineStyle() {
			return (Devart.SytaTor.Excel.LineStyles)topLineStyle;
		}

		public void SetTopLineStyle(Devart.SytaTor.Excel.LineStyles value) {
			topLineStyle = (byte)value;
		}

		public Devart.SytaTor.Excel.LineStyles BottomLineStyle() {
			return (Devart.SytaTor.Excel.LineStyles)bottomLineStyle;
		}

		public void SetBottomLineStyle(Devart.SytaTor.Excel.LineStyles value) {
			bottomLineStyle = (byte)value;
		}

		public byte LeftColorIndex() {
			return leftColorIndex;
		}

		public void SetLeftColorIndex(byte value) {
			leftColorIndex = value;
		}

		public byte RightColorIndex() {
			return rightColorIndex;
		}

		public void SetRightColorIndex(byte value) {
			rightColorIndex = value;
		}

		public byte TopColorIndex() {
			return topColorIndex;
		}

		public void SetTopColorIndex(byte value) {
			topColorIndex = value;
		}

		public byte BottomColorIndex() {
			return bottomColorIndex;
		}

		public void SetBottomColorIndex(byte value) {
			bottomColorIndex = value;
		}

		public override void Read() {
			BinaryReader reader = new BinaryReader(new MemoryStream(Data));

			fontIndex = reader.ReadUInt16();
			// The 16-bit format index is widened into the uint field.
			formatIndex = reader.ReadUInt16();

			// packed field
			ushort alignmentParent = reader.ReadUInt16();
			// Bits 0–2 give the alignment and bits 4–15 the parent index, so 0x0012 yields
			// alignment 2 and parent 1.
			alignment.SetRawFlags((byte)(alignmentParent & alignmentMask));
			parentIndex = (byte)((alignmentParent & parentIndexMask) >> 4);

			// packed field
			byte patternBorderStyle = reader.ReadByte();
			// One byte packs the border (bits 0–2), the cell-style flag (bit 3) and the pattern
			// (bits 4–6). For example, 0x2B yields border 3, cell style 1 and pattern 2.
			pattern.SetRawFlags((byte)((patternBorderStyle & patternMask) >> 4));
			border.SetRawFlags((byte)(patternBorderStyle & borderMask));
			cellStyleFlag = (byte)((patternBorderStyle & cellStyleMask) >> 3);

			rotation = reader.ReadByte();
			indent = reader.ReadByte();

			byte usedAttributes = reader.ReadByte();
			// The protection flags come from bit 2 upward of this byte.
			protection.SetRawFlags((byte)(usedAttributes >> 2));

			uint lines = reader.ReadUInt32();
			// This word holds four 4-bit line styles starting at bit 0, then the left colour at
			// bits 16–22 and the right colour at bits 23–29. For example, 0x00000021 gives left
			// style 1 and right style 2.
			leftLineStyle = (byte)(lines & leftLineMask);
			rightLineStyle = (byte)((lines & rightLineMask) >> 4);
			topLineStyle = (byte)((lines & topLineMask) >> 8);
			bottomLineStyle = (byte)((lines & bottomLineMask) >> 12);
			leftColorIndex = (byte)((lines & leftColorIndexMask) >> 16);
			rightColorIndex = (byte)((lines & rightColorIndexMask) >> 23);

			lines = reader.ReadUInt32();
			// The second word holds the top colour (bits 0–6), bottom colour (bits 7–13), diagonal
			// style (bits 21–24) and the 6-bit fill pattern starting at bit 26.
			topColorIndex = (byte)(lines & topColorIndexMask);
			bottomColorIndex = (byte)((lines & bottomColorIndexMask) >> 7);
			diagonalLineStyle = (byte)((lines & diagonalLineMask) >> 21);
			fillPattern = (byte)((lines & fillPatternMask) >> 26);

			ushort colors = reader.ReadUInt16();
			// The foreground colour sits in bits 0–6 and the background in bits 7–13 of the last
			// 16-bit field.
			foregroundColorIndex = (ushort)(colors & foregroundColorMask);
			backgroundColorIndex = (ushort)((colors & backgroundColorMask) >> 7);
		}
	}

	internal class FormatIndexHolder : ICountProvider {
		private uint count;

		public FormatIndexHolder(uint count) {
			this.count = count;
		}

		/// <summary>
		/// Returns the count given at construction, unchanged.
		/// </summary>
		public uint GetCount() {
			return count;
		}
	}
}
