/*
 * Models a SETUP record holding page-setup values for printing. A new record starts from the field
 * defaults and setters, while one built from existing data is decoded at once by Read; WriteBody
 * then emits the same 34-byte layout that Read consumes. The boolean options are kept as separate
 * fields, folded into one 16-bit option word on write and unpacked from it on read.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class Setup : BiffRecord
	{
		/// <summary>
		/// Defaults written when a new record has never been read; printVerResolution and
		/// printCopies stay zero.
		/// </summary>
		ushort paperSize = 7;
		ushort scaling = 100;
		ushort startPage = 1;
		ushort fitWidth = 1;
		ushort fitHeight = 1;
		/// <summary>
		/// Packed option word; WriteBody only ORs bits into it and never clears any, so bits it
		/// already holds, from Read or an earlier write, stay set.
		/// </summary>
		ushort optionBIFF8;
		bool printPagesInRows;
		/// <summary>
		/// False by default, so a new record leaves bit 0x0002 clear unless Portrait is set.
		/// </summary>
		bool portrait;
		bool optionsNotInit;
		bool printBlackAndWhite;
		bool draftQuality;
		bool printCellNotes;
		bool usePaperOrientation;
		bool autoPageNumbers;
		bool printNotesAtEnd;
		ushort printResolution = 600;
		ushort printVerResolution;
		double headerMargin = 0.5;
		double footerMargin = 0.5;
		ushort printCopies;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Setup()
		{
			Type = RecordTypes.SETUP;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Setup(BiffRecord record) : base(record)
		{
			// Decoding in the constructor makes the fields mirror the record's Data before any
			// write.
			Read();
		}
		public ushort PaperSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this.paperSize = value; }
		}
		public bool PrintPagesInRows
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this.printPagesInRows = value; }
		}
		public bool Portrait
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this.portrait = value; }
		}
		public bool OptionsNotInit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this.optionsNotInit = value; }
		}
		/// <summary>
		/// Only a getter is exposed, so printBlackAndWhite changes only through Read.
		/// </summary>
		public bool PrintBlackAndWhite
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.printBlackAndWhite; }
		}
		public double FooterMargin
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this.footerMargin = value; }
		}
		public double HeaderMargin
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this.headerMargin = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override ushort ComputeSize()
		{
			// Body bytes: five words (10), option word (2), two resolution words (4), two 8-byte
			// doubles (16) and the copies word (2) make 34.
			return (ushort)(base.ComputeSize() + 34);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			writer.Write(this.paperSize);
			writer.Write(this.scaling);
			writer.Write(this.startPage);
			writer.Write(this.fitWidth);
			writer.Write(this.fitHeight);

			// Each set flag adds its bit; with printPagesInRows and portrait true on a fresh
			// record the word becomes 0x0003.
			if (this.printPagesInRows)
			{
				this.optionBIFF8 |= 0x0001;
			}
			if (this.portrait)
			{
				this.optionBIFF8 |= 0x0002;
			}
			if (this.optionsNotInit)
			{
				this.optionBIFF8 |= 0x0004;
			}
			// Read through the property, which returns the same field.
			if (PrintBlackAndWhite)
			{
				this.optionBIFF8 |= 0x0008;
			}
			if (this.draftQuality)
			{
				this.optionBIFF8 |= 0x0010;
			}
			if (this.printCellNotes)
			{
				this.optionBIFF8 |= 0x0020;
			}
			if (this.usePaperOrientation)
			{
				this.optionBIFF8 |= 0x0040;
			}
			if (this.autoPageNumbers)
			{
				this.optionBIFF8 |= 0x0080;
			}
			// Bit 0x0100 is skipped: no field maps to it, so it is written only if it was already
			// in optionBIFF8.
			if (this.printNotesAtEnd)
			{
				this.optionBIFF8 |= 0x0200;
			}

			writer.Write(this.optionBIFF8);
			writer.Write(this.printResolution);
			writer.Write(this.printVerResolution);
			// BinaryWriter writes each margin as an 8-byte IEEE double, matching ReadDouble in
			// Read.
			writer.Write(this.headerMargin);
			writer.Write(this.footerMargin);
			writer.Write(this.printCopies);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void Read()
		{
			// Fields must be read in exactly WriteBody's order; a Data array that is too short
			// makes BinaryReader throw EndOfStreamException.
			var br = new BinaryReader(new MemoryStream(this.Data));
			this.paperSize = br.ReadUInt16();
			this.scaling = br.ReadUInt16();
			this.startPage = br.ReadUInt16();
			this.fitWidth = br.ReadUInt16();
			this.fitHeight = br.ReadUInt16();
			// The raw word is kept so WriteBody starts from it, then each flag is unpacked from
			// its own bit.
			this.optionBIFF8 = br.ReadUInt16();
			this.printPagesInRows = (this.optionBIFF8 & 0x0001) == 0x0001;
			this.portrait = (this.optionBIFF8 & 0x0002) == 0x0002;
			this.optionsNotInit = (this.optionBIFF8 & 0x0004) == 0x0004;
			this.printBlackAndWhite = (this.optionBIFF8 & 0x0008) == 0x0008;
			this.draftQuality = (this.optionBIFF8 & 0x0010) == 0x0010;
			this.printCellNotes = (this.optionBIFF8 & 0x0020) == 0x0020;
			this.usePaperOrientation = (this.optionBIFF8 & 0x0040) == 0x0040;
			this.autoPageNumbers = (this.optionBIFF8 & 0x0080) == 0x0080;
			this.printNotesAtEnd = (this.optionBIFF8 & 0x0200) == 0x0200;
			this.printResolution = br.ReadUInt16();
			this.printVerResolution = br.ReadUInt16();
			// Margins are 8-byte doubles, read in the order they are written.
			this.headerMargin = br.ReadDouble();
			this.footerMargin = br.ReadDouble();
			this.printCopies = br.ReadUInt16();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.AppendLine("[Setup]");
			// Stored numbers are printed as raw values, formatted with the invariant culture.
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Paper size:\t{0}", this.paperSize));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Scaling:\t{0}", this.scaling));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "StartPage:\t{0}", this.startPage));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "fitWidth:\t{0}", this.fitWidth));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "fitHeight:\t{0}", this.fitHeight));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "optionBIFF8:\t{0}", this.optionBIFF8));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tprintPagesInRows:\t{0}", this.printPagesInRows));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tportrait:\t{0}", this.portrait));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\toptionsNotInit:\t{0}", this.optionsNotInit));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tprintBlackAndWhite:\t{0}", this.printBlackAndWhite));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tdraftQuality:\t{0}", this.draftQuality));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tprintCellNotes:\t{0}", this.printCellNotes));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tusePaperOrientation:\t{0}", this.usePaperOrientation));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tautoPageNumbers:\t{0}", this.autoPageNumbers));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tprintNotesAtEnd:\t{0}", this.printNotesAtEnd));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "printResolution:\t{0}", this.printResolution));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "printVerResolution:\t{0}", this.printVerResolution));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "headerMargin:\t{0}", this.headerMargin));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "footerMargin:\t{0}", this.footerMargin));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "printCopies:\t{0}", this.printCopies));

			return base.ToString() + sb.ToString();
		}
	}
}
