/*
 * Parses a number-format entry: a 16-bit format index followed by the format string with a 16-bit
 * length prefix. Both values are read-only after parsing. The reader is opened with Unicode
 * encoding for the string read.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Excel
{
	internal class Format : BiffRecord
	{
#region Fields
		private ushort _index;
		private string _format;
#endregion

#region .ctor
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Format(BiffRecord record)
			: base(record)
		{
			Read();
		}
#endregion

#region Properties
		public ushort Index
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _index; }
		}

		public string FormatString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _format; }
		}
#endregion

#region Public members
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Read()
		{
			BinaryReader br = new BinaryReader(new MemoryStream(Data), Encoding.Unicode);

			_index = br.ReadUInt16();
			_format = ReadString(br, LengthSize.Bit16);
		}
#endregion

	}
}
