/*
 * Holds the sheet window option bits, first visible row and column, grid line colour and two
 * magnifications. It converts them to and from an 18-byte body that also carries two reserved
 * fields written as zero.
 */
using System;
using System.IO;
using System.Text;
using Devart.SytaTor.DataExport.Excel;
using System.Globalization;

namespace DataImportWizards
{
	internal class Window2Record : BiffRecord
	{
		private UInt16 optionFlags;
		private UInt16 firstVisibleRow;
		private UInt16 firstVisibleColumn;
		private UInt16 gridLineColor;
		private UInt16 previewMagnification;
		private UInt16 normalMagnification;

		/// <summary>
		/// 0x6B6 sets bits 0x2, 0x4, 0x10, 0x20, 0x80, 0x200 and 0x400. ToString therefore reports
		/// grid lines, headers, zeros, automatic grid colour, outlines, selected and active as
		/// true, and the rest false. Magnifications and the first visible row and column start at
		/// 0.
		/// </summary>
		public Window2Record()
		{
			Type = RecordTypes.WINDOW2;
			optionFlags = 0x6B6;
			gridLineColor = 64;
		}

		internal Window2Record(BiffRecord rec) : base(rec)
		{
			Read();
		}

		/// <summary>
		/// 18 bytes are seven 2-byte fields, one of them reserved, plus a 4-byte reserved field at
		/// the end.
		/// </summary>
		internal override ushort ComputeSize()
		{
			return (ushort)(base.ComputeSize() + 18);
		}

		/// <summary>
		/// The field order must match Read, and the reserved values are always zero.
		/// </summary>
		internal override void WriteBody(BinaryWriter w)
		{
			UInt16 reserved1;
			UInt32 reserved2;

			base.WriteBody(w);

			reserved1 = 0;
			reserved2 = 0;

			w.Write(optionFlags);
			w.Write(firstVisibleRow);
			w.Write(firstVisibleColumn);
			w.Write(gridLineColor);
			w.Write(reserved1);
			w.Write(previewMagnification);
			w.Write(normalMagnification);
			w.Write(reserved2);
		}

		/// <summary>
		/// The reserved 2-byte field is read and discarded so the magnifications line up; the
		/// trailing 4 reserved bytes are not read.
		/// </summary>
		internal override void Read()
		{
			BinaryReader br;

			br = new BinaryReader(new MemoryStream(Data));
			optionFlags = br.ReadUInt16();
			firstVisibleRow = br.ReadUInt16();
			firstVisibleColumn = br.ReadUInt16();
			gridLineColor = br.ReadUInt16();

			br.ReadUInt16();	//reserved

			previewMagnification = br.ReadUInt16();
			normalMagnification = br.ReadUInt16();
		}

		public override string ToString()
		{
			StringBuilder SB = new StringBuilder();

			SB.AppendLine("[Window2]");
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "OptionFlags:\t{0}", optionFlags));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tAutoGridLineColor:\t{0}", (optionFlags & 0x20) == 0x20));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tColumnRightToLeft:\t{0}", (optionFlags & 0x40) == 0x40));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tPanesFrozen:\t{0}", (optionFlags & 0x8) == 8));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tRemoweSplits:\t{0}", (optionFlags & 0x100) == 0x100));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tSheetActive:\t{0}", (optionFlags & 0x400) == 0x400));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tSheetSelected:\t{0}", (optionFlags & 0x200) == 0x200));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tShowFormulas:\t{0}", (optionFlags & 0x1) == 1));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tShowGridLines:\t{0}", (optionFlags & 0x2) == 2));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tShowOutlines:\t{0}", (optionFlags & 0x80) == 0x80));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tShowPreview:\t{0}", (optionFlags & 0x800) == 0x800));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tShowSheetHeaders:\t{0}", (optionFlags & 0x4) == 0x4));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tShowZeros:\t{0}", (optionFlags & 0x10) == 0x10));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "FirsVisibleRow:\t{0}", firstVisibleRow));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "FirsVisibleColumn:\t{0}", firstVisibleColumn));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "GridLineColor:\t{0}", gridLineColor));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "PreviewMagnification:\t{0}", previewMagnification));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "NormalMagnification:\t{0}", normalMagnification));

			return base.ToString() + SB.ToString();
		}
	}
}
