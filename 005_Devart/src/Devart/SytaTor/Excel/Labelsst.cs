/*
 * Parses a string cell that refers to the shared string table. After Blank reads row, column and
 * XF index, the hook reads a 32-bit index into that table.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Excel
{
	/// <summary>
	/// Obtains structure of BIFF 8 LABELSST record
	/// </summary>
	internal class LabelSst : Blank
	{
#region Fields
		private uint _sstIndex;
#endregion

#region .ctor
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LabelSst()
			: base()
		{
			Type = RecordTypes.LABELSST;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LabelSst(BiffRecord record)
			: base(record)
		{
			Read();
		}
#endregion

#region Properties
		public uint SstIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _sstIndex; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _sstIndex = value; }
		}
#endregion

#region Protected members
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Read(BinaryReader reader)
		{
			// Only the index is stored. This class does not turn it into text.
			_sstIndex = reader.ReadUInt32();
		}
#endregion
	}
}
