/*
 * Models the WINDOW2 BIFF record, which holds per-sheet view settings. The parameterless
 * constructor sets defaults for a new sheet, while the record constructor parses an existing
 * record's Data through Read. WriteBody serializes the fields after the base body, and ComputeSize
 * must stay in step with what WriteBody emits.
 */
using System;
using System.Text;
using System.Globalization;
using System.IO;

namespace Devart.SytaTor.DataExport.Excel
{
    internal class Window2 : BiffRecord
	{
		/// <summary>
		/// The byte ranges in these field comments are offsets inside the record body; bytes 8-9
		/// are a reserved word and 14-17 a trailing reserved value, and neither is kept in a field.
		/// </summary>
		private ushort _optionFlags;									//0-1

		private ushort _firstVisibleRow;								//2-3

		private ushort _firstVisibleColumn;								//4-5

		private ushort _gridLineColor;									//6-7

		private ushort _previewMagnification;							//10-11

		private ushort _normalMagnification;							//12-13

		/// <summary>
		/// Initializes a new instance of the Window2 class
		/// </summary>
		public Window2()
		{
			// Row, column and magnification fields stay 0; the option value below is the sum of
			// the ToString masks 0x0400 + 0x0200 + 0x0080 + 0x0020 + 0x0010 + 0x0004 + 0x0002 =
			// 0x06B6.
			Type = RecordTypes.WINDOW2;

			//ShowGridLines, ShowSheetHeaders, ShowZeros, AutoGridLineColor, ShowOutlines, SheetSelected, SheetActive
			_optionFlags					= 0x06B6;	

			_gridLineColor					= 64;	//system color index
		}
		
		/// <summary>
		/// Initializes a new instance of the Window2 class
		/// </summary>
		internal Window2(BiffRecord record)
			: base(record)
		{
			// Fields are filled from the Data bytes of the record handed to the base constructor.
			Read();
		}

		internal override ushort ComputeSize()
		{
			// The 18 body bytes are seven 2-byte words (flags, row, column, color, reserved, two
			// magnifications) plus one 4-byte reserved value, so 7 × 2 + 4 = 18.
			return (ushort)(base.ComputeSize() + 18);
		}

		internal override void WriteBody(BinaryWriter writer)
		{
			ushort reserved = 0;
			uint previewMagnificationNormalMagnificationReserved = 0;

			// The base body goes first, and the order of the writes below fixes the byte layout
			// that Read expects.
			base.WriteBody(writer);
			
			writer.Write(_optionFlags);
			writer.Write(_firstVisibleRow);
			writer.Write(_firstVisibleColumn);
			writer.Write(_gridLineColor);
			writer.Write(reserved);
			writer.Write(_previewMagnification);
			writer.Write(_normalMagnification);
			writer.Write(previewMagnificationNormalMagnificationReserved);
		}

		/// <summary>
		/// Reads 14 bytes and skips the reserved word at offset 8; the trailing 4 reserved bytes
		/// are not read. If Data is shorter than 14 bytes, BinaryReader throws
		/// EndOfStreamException.
		/// </summary>
		internal override void Read()
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));

			_optionFlags = reader.ReadUInt16();
			_firstVisibleRow = reader.ReadUInt16();
			_firstVisibleColumn = reader.ReadUInt16();
			_gridLineColor = reader.ReadUInt16();

			reader.ReadUInt16();

			_previewMagnification = reader.ReadUInt16();
			_normalMagnification = reader.ReadUInt16();
		}

		/// <summary>
		/// Each flag line tests one bit of _optionFlags; with the default 0x06B6, seven flags
		/// report True, from AutoGridLineColor to ShowZeros.
		/// </summary>
		public override string ToString()
		{
			StringBuilder resultString = new StringBuilder();

			resultString.AppendLine("[Window2]");
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "OptionFlags:\t{0}", this._optionFlags));
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "\tAutoGridLineColor:\t{0}", (this._optionFlags & 0x0020) == 0x0020));
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "\tColumnRightToLeft:\t{0}", (this._optionFlags & 0x0040) == 0x0040));
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "\tPanesFrozen:\t{0}", (this._optionFlags & 0x0008) == 0x0008));
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "\tRemoweSplits:\t{0}", (this._optionFlags & 0x0100) == 0x0100));
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "\tSheetActive:\t{0}", (this._optionFlags & 0x0400) == 0x0400));
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "\tSheetSelected:\t{0}", (this._optionFlags & 0x0200) == 0x0200));
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "\tShowFormulas:\t{0}", (this._optionFlags & 0x0001) == 0x0001));
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "\tShowGridLines:\t{0}", (this._optionFlags & 0x0002) == 0x0002));
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "\tShowOutlines:\t{0}", (this._optionFlags & 0x0080) == 0x0080));
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "\tShowPreview:\t{0}", (this._optionFlags & 0x0800) == 0x0800));
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "\tShowSheetHeaders:\t{0}", (this._optionFlags & 0x0004) == 0x0004));
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "\tShowZeros:\t{0}", (this._optionFlags & 0x0010) == 0x0010));
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "FirsVisibleRow:\t{0}", this._firstVisibleRow));
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "FirsVisibleColumn:\t{0}", this._firstVisibleColumn));
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "GridLineColor:\t{0}", this._gridLineColor));
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "PreviewMagnification:\t{0}", this._previewMagnification));
			resultString.AppendLine(String.Format(CultureInfo.InvariantCulture, "NormalMagnification:\t{0}", this._normalMagnification));

			return base.ToString() + resultString.ToString();
		}
	}
}
