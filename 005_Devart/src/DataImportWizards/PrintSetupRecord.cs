/*
 * Holds the page settings of a SETUP record, taken either from field defaults through the
 * parameterless constructor or from an existing record's Data through Read in the copying
 * constructor. Setters adjust single settings before output. WriteBody emits the settings after
 * the base content in the same order Read consumes them, packing nine boolean flags into the
 * 16-bit options word, and ComputeSize reports the matching body length. ToString lists every
 * field for inspection.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

// ReSharper disable once CheckNamespace
namespace DataImportWizards
{
	internal class PrintSetupRecord : Devart.SytaTor.DataExport.Excel.BiffRecord
	{
		/// <summary>
		/// Bits of the stored word that no flag field covers survive a Read then WriteBody round
		/// trip unchanged.
		/// </summary>
		private ushort options = 0;
		/// <summary>
		/// These defaults only matter for a new record, because Read overwrites every one of these
		/// fields when an existing record is copied.
		/// </summary>
		private ushort paperSize = 7;
		private ushort scaling = 100;
		private ushort startPage = 1;
		private ushort fitWidth = 1;
		private ushort fitHeight = 1;
		private ushort printResolution = 600;
		private ushort printVerResolution = 0;
		private double headerMargin = 0.5;
		private double footerMargin = 0.5;
		private ushort printCopies = 0;

		/// <summary>
		/// Each flag mirrors one bit of options, in declaration order 0x1, 0x2, 0x4, 0x8, 0x10,
		/// 0x20, 0x40, 0x80 and 0x200; Read unpacks them and WriteBody repacks them.
		/// </summary>
		private bool printPagesInRows;
		private bool portrait;
		private bool optionsNotInit;
		private bool printBlackAndWhite;
		private bool draftQuality;
		private bool printCellNotes;
		private bool usePaperOrientation;
		private bool autoPageNumbers;
		private bool printNotesAtEnd;

		public PrintSetupRecord()
		{
			// Only this constructor sets the record type; the copying constructor leaves it to
			// base(record).
			Type = Devart.SytaTor.DataExport.Excel.RecordTypes.SETUP;
		}

		public PrintSetupRecord(Devart.SytaTor.DataExport.Excel.BiffRecord record)
			: base(record)
		{
			// Data is parsed at once, so setters called afterwards override the copied values.
			Read();
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public void SetPaperSize(ushort value)
		{
			paperSize = value;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public void SetPrintPagesInRows(bool value)
		{
			printPagesInRows = value;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public void SetPortrait(bool value)
		{
			portrait = value;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public void SetOptionsNotInit(bool value)
		{
			optionsNotInit = value;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public bool GetPrintBlackAndWhite()
		{
			return printBlackAndWhite;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public void SetFooterMargin(double value)
		{
			footerMargin = value;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public void SetHeaderMargin(double value)
		{
			headerMargin = value;
		}

		/// <summary>
		/// The body is nine 16-bit fields (18 bytes) plus two doubles (16 bytes), and it must stay
		/// in step with what WriteBody writes after base.WriteBody.
		/// </summary>
		internal override ushort ComputeSize()
		{
			//34 - size of record
			return (ushort)(base.ComputeSize() + 0x22);
		}

		internal override void WriteBody(BinaryWriter bw)
		{
			// The field order below mirrors Read, so changing one side requires the same change on
			// the other.
			base.WriteBody(bw);
			bw.Write(paperSize);
			bw.Write(scaling);
			bw.Write(startPage);
			bw.Write(fitWidth);
			bw.Write(fitHeight);
			// The known flag bits are cleared and then OR-ed back in from the current flags;
			// any other bits in the stored options field are kept as they were.
			options &= 0xFD00;
			if (printPagesInRows)
				options |= 0x1;
			if (portrait)
				options |= 0x2;
			if (optionsNotInit)
				options |= 0x4;
			if (GetPrintBlackAndWhite())
				options |= 0x8;
			if (draftQuality)
				options |= 0x10;
			if (printCellNotes)
				options |= 0x20;
			if (usePaperOrientation)
				options |= 0x40;
			if (autoPageNumbers)
				options |= 0x80;
			// 0x100 is not set from any flag, so the mask leaves whatever value it already had.
			if (printNotesAtEnd)
				options |= 0x200;
			bw.Write(options);
			bw.Write(printResolution);
			bw.Write(printVerResolution);
			// BinaryWriter writes each double as 8 little-endian bytes, so the margins keep full
			// precision.
			bw.Write(headerMargin);
			bw.Write(footerMargin);
			bw.Write(printCopies);
		}

		internal override void Read()
		{
			// Data must start at the paper size field; if it holds fewer than 34 bytes, a read
			// throws EndOfStreamException.
			var br = new BinaryReader(new MemoryStream(Data));
			paperSize = br.ReadUInt16();
			scaling = br.ReadUInt16();
			startPage = br.ReadUInt16();
			fitWidth = br.ReadUInt16();
			fitHeight = br.ReadUInt16();
			options = br.ReadUInt16();
			// For example, options 0x0202 gives printPagesInRows false, portrait true and
			// printNotesAtEnd true.
			printPagesInRows = ((options & 0x1) == 1);
			portrait = ((options & 0x2) == 2);
			optionsNotInit = ((options & 0x4) == 4);
			printBlackAndWhite = ((options & 0x8) == 8);
			draftQuality = ((options & 0x10) == 16);
			printCellNotes = ((options & 0x20) == 32);
			usePaperOrientation = ((options & 0x40) == 64);
			autoPageNumbers = ((options & 0x80) == 128);
			printNotesAtEnd = ((options & 0x200) == 512);
			printResolution = br.ReadUInt16();
			printVerResolution = br.ReadUInt16();
			headerMargin = br.ReadDouble();
			footerMargin = br.ReadDouble();
			printCopies = br.ReadUInt16();
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.AppendLine("[Setup]");
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Paper size:\t{0}", paperSize));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Scaling:\t{0}", scaling));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "StartPage:\t{0}", startPage));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "fitWidth:\t{0}", fitWidth));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "fitHeight:\t{0}", fitHeight));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "optionBIFF8:\t{0}", options));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tprintPagesInRows:\t{0}", printPagesInRows));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tportrait:\t{0}", portrait));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\toptionsNotInit:\t{0}", optionsNotInit));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tprintBlackAndWhite:\t{0}", printBlackAndWhite));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tdraftQuality:\t{0}", draftQuality));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tprintCellNotes:\t{0}", printCellNotes));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tusePaperOrientation:\t{0}", usePaperOrientation));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tautoPageNumbers:\t{0}", autoPageNumbers));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tprintNotesAtEnd:\t{0}", printNotesAtEnd));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "printResolution:\t{0}", printResolution));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "printVerResolution:\t{0}", printVerResolution));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "headerMargin:\t{0}", headerMargin));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "footerMargin:\t{0}", footerMargin));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "printCopies:\t{0}", printCopies));
			// The field dump is appended after the base record's own text.
			return base.ToString() + sb.ToString();
		}
	}
}
