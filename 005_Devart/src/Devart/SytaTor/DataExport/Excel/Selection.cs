/*
 * Models a SELECTION record: the active cell of a pane plus a list of selected ranges. A new
 * record holds one range covering the top-left cell, while a record built from existing data is
 * parsed at once by Read, which fills the range list from its contents. ComputeSize and WriteBody
 * both scale with the range count, so the two must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class Selection : BiffRecord
	{
		ushort row;
		ushort col;
		ushort actigeRef;
		/// <summary>
		/// Pane number written for a new record; Read replaces it.
		/// </summary>
		byte pane = 3;
		List<RefU> refs = new List<RefU>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Selection() : base()
		{
			Type = RecordTypes.SELECTION;
			// The single default range spans row 0 to 0 and column 0 to 0, that is one cell.
			RefU refx = default(RefU);
			refx.ColFirst = 0;
			refx.ColLast = 0;
			refx.RowFirst = 0;
			refx.RowLast = 0;
			this.refs.Add(refx);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Selection(BiffRecord record) : base(record)
		{
			// Field initializers have already made an empty refs list, so Read's ranges are the
			// only ones; the default range belongs to the parameterless constructor alone.
			Read();
		}

		public byte Pane
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.pane; }
		}
		public ushort Row
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.row; }
		}
		public ushort Col
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.col; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override ushort ComputeSize()
		{
			// 1+2+2+2+2 header bytes plus a 6-byte entry for each range; one range makes 15.
			return (ushort)(base.ComputeSize() + 9 + 6 * this.refs.Count);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			writer.Write(this.pane);
			writer.Write(this.row);
			writer.Write(this.col);
			// The active-range slot is written as zero; the actigeRef value from Read is not
			// written back.
			writer.Write((ushort)0);
			// Count precedes the entries so a reader knows how many six-byte ranges follow.
			writer.Write((ushort)this.refs.Count);//refs
			foreach (var refx in this.refs)
			{
				writer.Write(refx.RowFirst);
				writer.Write(refx.RowLast);
				writer.Write(refx.ColFirst);
				writer.Write(refx.ColLast);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void Read()
		{
			var br = new BinaryReader(new MemoryStream(this.Data));
			this.pane = br.ReadByte();
			this.row = br.ReadUInt16();
			this.col = br.ReadUInt16();
			this.actigeRef = br.ReadUInt16();
			var cRef = br.ReadUInt16();
			for (var i = 0; i < cRef; i++)
			{
				RefU refx = default(RefU);
				refx.RowFirst = br.ReadUInt16();
				refx.RowLast = br.ReadUInt16();
				// Columns take one byte each, which with the two row words makes six bytes per
				// range.
				refx.ColFirst = br.ReadByte();
				refx.ColLast = br.ReadByte();
				this.refs.Add(refx);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.AppendLine("[Selection]");
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Pane:\t{0}", this.Pane));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Row:\t{0}", this.Row));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Col:\t{0}", this.Col));
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "ActigeRef:\t{0}", this.actigeRef));
			sb.AppendLine();
			sb.AppendLine("-----Ranges-----");
			for (var i = 0; i < this.refs.Count; i++)
			{
				sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Range[{0}]", i));
				sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "RowFirst:\t{0}", this.refs[i].RowFirst));
				sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "RowLast:\t{0}", this.refs[i].RowLast));
				sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "ColFirst:\t{0}", this.refs[i].ColFirst));
				sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "ColLast:\t{0}", this.refs[i].ColLast));
			}
			return base.ToString() + sb.ToString();
		}
	}
}
