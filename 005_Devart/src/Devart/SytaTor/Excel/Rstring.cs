/*
 * Parses a cell with a formatted string. After the Blank prefix come the text with a 16-bit length
 * prefix, then a 16-bit count of formatting runs, then four bytes per run.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Excel
{
	/// <summary>
	/// Obtains structure of BIFF 8 RSTRING record
	/// </summary>
	internal class Rstring : Blank
	{
#region Fields
		private string _stringValue;
		private ushort _numFormattingRuns;
#endregion

#region .ctor
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rstring()
			: base()
		{
			Type = RecordTypes.RSTRING;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rstring(BiffRecord record)
			: base(record)
		{
			Read();
		}
#endregion

#region Properties
		public string StringValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _stringValue; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _stringValue = value; }
		}
#endregion

#region Protected members
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Read(BinaryReader reader)
		{
			_stringValue = ReadString(reader, LengthSize.Bit16);

			_numFormattingRuns = reader.ReadUInt16();
			// The run bytes are read only to move past them and are then discarded. For example, 3
			// runs skip 12 bytes.
			byte[] formattingRuns = new byte[_numFormattingRuns * 4];
			reader.Read(formattingRuns, 0, formattingRuns.Length);
		}
#endregion
	}
}
