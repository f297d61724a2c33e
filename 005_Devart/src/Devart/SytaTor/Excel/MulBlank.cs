/*
 * Parses a run of blank cells in one row and expands it into separate Blank objects. Read()
 * collects one XF index per cell. GetBlankList then places cell i at the first column plus i.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Excel
{
	/// <summary>
	/// Obtains structure of BIFF 8 MULBLANK record
	/// </summary>
	internal class MulBlank : BiffRecord
	{
		#region Fields
		private ushort _row;
		private ushort _column;
		private ushort _lastCol;
		private List<ushort> _xfs;
		#endregion

		#region .ctor
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MulBlank(BiffRecord record)
			: base(record)
		{
			Read();
		}
		#endregion

		#region Public members
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Blank> GetBlankList()
		{
			List<Blank> blanks = new List<Blank>(_xfs.Count);

			for (int i = 0; i < _xfs.Count; i++)
			{
				Blank blank = new Blank();
				blank.Col = (ushort)(_column + i);
				blank.Row = _row;
				blank.XfIndex = _xfs[i];
				blanks.Add(blank);
			}

			return blanks;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Read()
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(Data));

			_row = reader.ReadUInt16();
			_column = reader.ReadUInt16();
			_xfs = new List<ushort>();

			while (true)
			{
				ushort xf = reader.ReadUInt16();

				// The final word of the record is the last column, not an XF index, so it is
				// recognised by reaching the end of the stream after reading it. For example, 10
				// bytes hold row, first column, two XFs and the last column.
				if (reader.BaseStream.Position == reader.BaseStream.Length)
				{
					_lastCol = xf;
					break;
				}

				_xfs.Add(xf);
			}
		}
		#endregion
	}
}
