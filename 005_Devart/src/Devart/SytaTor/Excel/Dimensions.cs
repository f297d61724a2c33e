/*
 * Parses the used range of a sheet. The first and last row are 32-bit values, followed by the
 * first and last column and a reserved word as 16-bit values. Only the last row and last column
 * have setters, so code that builds or adjusts the range can move its end while the start stays as
 * read.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Excel
{
	/// <summary>
	/// Obtains structure of BIFF 8 Dimensions record
	/// </summary>
	internal class Dimensions : BiffRecord
	{
#region Fields
		private uint _firstUsedRow;
		private uint _lastUsedRow;
		private ushort _firstUsedColumn;
		private ushort _lastUsedColumn;
		private ushort _reserved;
#endregion

#region .ctor
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Dimensions()
			: base()
		{
			Type = RecordTypes.DIMENSIONS;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Dimensions(BiffRecord record)
			: base(record)
		{
			Read();
		}
#endregion

#region Properties
		public uint FirstUsedRow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _firstUsedRow; }
		}

		public uint LastUsedRow
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _lastUsedRow; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _lastUsedRow = value; }
		}

		public ushort FirstUsedColumn
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _firstUsedColumn; }
		}

		public ushort LastUsedColumn
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _lastUsedColumn; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _lastUsedColumn = value; }
		}
#endregion

#region Public members
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Read()
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(Data));

			_firstUsedRow = reader.ReadUInt32();
			// In BIFF8 the last row and last column are stored one past the last used index. For
			// example, a sheet using rows 0 to 9 stores 10 here.
			_lastUsedRow = reader.ReadUInt32();
			_firstUsedColumn = reader.ReadUInt16();
			_lastUsedColumn = reader.ReadUInt16();
			_reserved = reader.ReadUInt16();
		}
#endregion
	}
}
