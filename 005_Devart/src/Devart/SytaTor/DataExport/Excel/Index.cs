using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.DataExport.Excel
{
	#region INDEX implementation

	/// <summary>
	/// This record contains information for more efficient retrieval of cell records. See Row Blocks for more information.
	/// </summary>
	internal class Index: BiffRecord
	{
		/// <summary>
		/// LastRow is exclusive, so a sheet with rows 0 to 9 stores 10.
		/// </summary>
		private uint _FirstRow;
		private uint _LastRow;
		private uint _DefColWidthOffset;
		private List<uint> mOffsets = new List<uint>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Index()
		{
			Type = RecordTypes.INDEX;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Index(BiffRecord record) : base(record)
		{
			this.Read();
		}

		#region Properties

		/// <summary>
		/// Number of first row that is stored in file (usually 0)
		/// </summary>
		internal uint FirstRow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _FirstRow; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _FirstRow = value; }
		}
		
		/// <summary>
		/// 1 + index of last row that is stored in the file
		/// </summary>
		public uint LastRow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _LastRow; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _LastRow = value; }
		}
		
		/// <summary>
		/// Offset to the cell records of the default column width (on sheet level)
		/// </summary>
		public uint DefColWidthOffset
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _DefColWidthOffset; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _DefColWidthOffset = value; }
		}
		
		/// <summary>
		/// Array of pointers to the cell records for each row block 
		/// </summary>
		public List<uint> Offsets { [MethodImpl(MethodImplOptions.NoInlining)] get { return mOffsets; } }

		#endregion

		#region Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override ushort ComputeSize()
		{
			// Fixed body is 16 bytes (reserved word, first row, last row, default column width
			// offset) plus 4 per row block offset. Example: 3 offsets give 16 + 12 = 28 bytes over
			// the base size. The cast to ushort wraps silently if the offsets list grows very
			// large.
			return (ushort)(base.ComputeSize() + 16 + this.mOffsets.Count * 4);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void Read()
		{
			base.Read();

			BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));
			/* unused: */
			reader.ReadUInt32();
			this._FirstRow = reader.ReadUInt32();
			this._LastRow = reader.ReadUInt32();
			this._DefColWidthOffset = reader.ReadUInt32();
			// Clear first so calling Read again on the same record does not append duplicate
			// offsets.
			this.mOffsets.Clear();
			// The offset count is inferred from the body length after the 16 fixed bytes, so any
			// trailing bytes that don't make a whole uint are ignored. Example: a 28 byte body
			// yields 3 offsets.
			int c = (this.Data.Length - 16)/4;
			for (int i = 0; i < c; i++)
			{
				this.mOffsets.Add(reader.ReadUInt32());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void WriteBody(BinaryWriter writer)
		{
			// The base header must be written before the body, and field order here must mirror
			// Read exactly.
			base.WriteBody(writer);
			/* unused: */
			writer.Write((uint)0);
			writer.Write(_FirstRow);
			writer.Write(_LastRow);
			writer.Write(_DefColWidthOffset);
			for (int i = 0; i < this.mOffsets.Count; i++)
			{
				writer.Write(this.mOffsets[i]);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			StringBuilder strbuild = new StringBuilder();

			strbuild.AppendLine("[Index]");
			strbuild.AppendLine(string.Format(CultureInfo.InvariantCulture, "firstRow:\t{0}", this._FirstRow));
			strbuild.AppendLine(string.Format(CultureInfo.InvariantCulture, "lastRow:\t{0}", this._LastRow));
			strbuild.AppendLine(string.Format(CultureInfo.InvariantCulture, "defColWidthOffset:\t{0}", this._DefColWidthOffset));
			strbuild.AppendLine();
			strbuild.AppendLine("----Offsets----");
			for (int i = 0; i < this.mOffsets.Count; i++)
			{
				strbuild.AppendLine(string.Format(CultureInfo.InvariantCulture, "Offset[{0}]:\t{1}", i, this.mOffsets[i]));
			}
			
			return base.ToString() + strbuild.ToString(); ;
		}

		#endregion
	}
	
	#endregion
}
