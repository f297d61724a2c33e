/*
 * Parses the fields shared by cell records: row, column and XF index, each read as a 16-bit value
 * from the start of the record's Data buffer. Read() fills these three and then passes its reader
 * to the virtual Read(BinaryReader), so subclasses parse the bytes that follow. The record-copying
 * constructor parses at once. The parameterless one only sets the record type.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Excel
{
	/// <summary>
	/// Obtains structure of BIFF 8 BLANK record
	/// </summary>
	internal class Blank : BiffRecord
	{
#region Fields
		private uint _row;
		private uint _column;
		private ushort _xfIndex;
#endregion

#region .ctor
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Blank()
			: base()
		{
			Type = RecordTypes.BLANK;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Blank(BiffRecord record)
			: base(record)
		{
			// Read() is virtual, so when a subclass is constructed this call already runs that
			// subclass's override.
			Read();
		}
#endregion

#region Properties
		public uint Row
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _row; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _row = value; }
		}

		public uint Col
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _column; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _column = value; }
		}

		public ushort XfIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _xfIndex; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _xfIndex = value; }
		}
#endregion

#region Public members
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Read()
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(Data));

			_row = reader.ReadUInt16();
			_column = reader.ReadUInt16();
			_xfIndex = reader.ReadUInt16();

			Read(reader);
		}
#endregion

#region Protected members
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Read(BinaryReader reader)
		{
		}
#endregion
	}
}
