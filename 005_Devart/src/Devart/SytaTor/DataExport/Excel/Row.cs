/*
 * Models a worksheet ROW record: the class reads and writes a 16-byte body, and RowOptions unpacks
 * the option word into separate fields. A row is either built empty and filled through the index,
 * column and XF setters before WriteBody, or built from an existing record whose Data is parsed at
 * once by Read. The written option word is a constant rather than the decoded fields, and the
 * height is written without the default-height bit.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	/// <summary>
	/// Holds the decoded bits of a row's option word next to the raw value, which Row.ToString
	/// prints.
	/// </summary>
	internal struct RowOptions
	{
		public ushort DataOriginal;
		public byte OutlineLevel;//3
		public byte OutlineGroup;//1
		public bool RowHidden;//1
		public bool RowAndFontNotMatch;//1
		public bool DefaultFormat;//1
		public byte Always1;//1

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RowOptions(ushort data)
		{
			DataOriginal = data;
			// Example: 0x01A3 gives level 3, group 0, hidden true, font mismatch false, default
			// format true and Always1 = 1.
			OutlineLevel = (byte)(data & 0x0007);
			OutlineGroup = (byte)((data & 0x0010) >> 4);
			RowHidden = (data & 0x0020) == 0x0020;
			RowAndFontNotMatch = (data & 0x0040) == 0x0040;
			DefaultFormat = (data & 0x0080) == 0x0080;
			Always1 = (byte)((data & 0x0100) >> 8);
		}

		/// <summary>
		/// Returns the fixed word 0x0100 whatever was decoded, so only the Always1 bit is ever set
		/// on write.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ushort GetOptions()
		{
			return 0x0100;
		}
	}

	internal class Row : BiffRecord
	{
		ushort index;
		ushort firstCol;
		ushort lastCol;
		/// <summary>
		/// Height used by rows built from scratch, since Height has no setter.
		/// </summary>
		ushort height = 300;
		ushort xfIndex;
		bool defaultHeight;
		/// <summary>
		/// Only filled by Read; a new row keeps the all-zero default, which GetOptions ignores
		/// anyway.
		/// </summary>
		RowOptions options;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Row()
		{
			Type = RecordTypes.ROW;
			this.options = default(RowOptions);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Row(BiffRecord record) : base(record)
		{
			Read();
		}

		public ushort Index
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.index; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this.index = value; }
		}
		public ushort FirstCol
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.firstCol; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this.firstCol = value; }
		}
		public ushort LastCol
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.lastCol; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this.lastCol = value; }
		}
		public ushort XfIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.xfIndex; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this.xfIndex = value; }
		}
		public ushort Height
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.height; }
		}
		public bool DefaultHeight
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.defaultHeight; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void Read()
		{
			var br = new BinaryReader(new MemoryStream(this.Data));
			this.index = br.ReadUInt16();
			this.firstCol = br.ReadUInt16();
			this.lastCol = br.ReadUInt16();
			// Bit 15 flags the default height and the lower 15 bits are the height, so 0x812C
			// gives height 300 and DefaultHeight true.
			var h = br.ReadUInt16();
			this.height = (ushort)(h & 0x7FFF);
			this.defaultHeight = (h & 0x8000) == 0x8000;
			// Four reserved bytes are skipped so the following words line up.
			var reserved = br.ReadUInt32();
			var opt = br.ReadUInt16();
			var xfOpt = br.ReadUInt16();
			// Only the low 12 bits are kept as the XF index; the top four bits are dropped.
			this.xfIndex = (ushort)(xfOpt & 0x0FFF);
			options = new RowOptions(opt);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override ushort ComputeSize()
		{
			// Body is 2+2+2+2 for index, columns and height, 4 reserved, then 2 for options and 2
			// for the XF index: 16 bytes.
			return (ushort)(base.ComputeSize() + 16);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			writer.Write(this.index);
			writer.Write(this.firstCol);
			writer.Write(this.lastCol);
			writer.Write(this.height);
			// Reserved four bytes, written as zero.
			writer.Write((uint)0);
			writer.Write(this.options.GetOptions());
			writer.Write(this.xfIndex);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.AppendLine("[Row]");
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Index:\t{0}", this.Index));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "FirstCol:\t{0}", this.FirstCol));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "LastCol:\t{0}", this.LastCol));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Height:\t{0}", this.Height));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "DefaultHeight:\t{0}", this.DefaultHeight));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tXfIndex:\t{0}", this.XfIndex));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Optionflags:\t{0}(0x{1:x})", this.options.DataOriginal, this.options.DataOriginal));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tDefaultFormat:\t{0}", this.options.DefaultFormat));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tOutlineGroup:\t{0}", this.options.OutlineGroup));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tOutlineLevel:\t{0}", this.options.OutlineLevel));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tRowAndFontNotMatch:\t{0}", this.options.RowAndFontNotMatch));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tRowHidden:\t{0}", this.options.RowHidden));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\tAlways1:\t{0}", this.options.Always1));

			return base.ToString() + sb.ToString();
		}
	}
}
