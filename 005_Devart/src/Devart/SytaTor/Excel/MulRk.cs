/*
 * Parses a run of RK number cells in one row. After row and first column, pairs of a 16-bit XF
 * index and a 32-bit RK value repeat until a final 16-bit last column. GetRkList turns each pair
 * into an Rk cell at the first column plus its position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Excel
{
	/// <summary>
	/// Obtains structure of BIFF 8 MULRK record
	/// </summary>
	internal class MulRk : BiffRecord
	{
#region Fields
		private ushort _row;
		private ushort _column;
		private ushort _lastColumn;
		private List<ushort> _xfs;
		private List<uint> _values;
#endregion

#region .ctor
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MulRk(BiffRecord record)
			: base(record)
		{
			Read();
		}
#endregion

#region Public members
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Read()
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(Data));

			_row = reader.ReadUInt16();
			_column = reader.ReadUInt16();
			_xfs = new List<ushort>();
			_values = new List<uint>();

			while (true)
			{
				ushort xf = reader.ReadUInt16();

				// The position reaches the length only after the trailing 2-byte last column. For
				// example, 18 bytes hold 4 header bytes, two 6-byte pairs and the last column.
				if (reader.BaseStream.Position == reader.BaseStream.Length)
				{
					_lastColumn = xf;
					break;
				}

				_xfs.Add(xf);
				_values.Add(reader.ReadUInt32());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<Rk> GetRkList()
		{
			List<Rk> res = new List<Rk>(_values.Count);
			for (int i = 0; i < _values.Count; i++)
			{
				Rk rk = new Rk();
				rk.Col = (ushort)(_column + i);
				rk.Row = _row;
				rk.Val = _values[i];
				rk.XfIndex = _xfs[i];
				res.Add(rk);
			}

			return res;
		}
#endregion
	}
}
