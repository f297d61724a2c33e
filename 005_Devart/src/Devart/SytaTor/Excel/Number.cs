/*
 * Parses a numeric cell. After Blank reads row, column and XF index, the hook reads an 8-byte IEEE
 * double into Value.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Excel
{
	/// <summary>
	/// Obtains structure of BIFF 8 NUMBER record
	/// </summary>
	internal class Number : Blank
	{
#region Fields
		private double _value;
#endregion

#region .ctor
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Number()
			: base()
		{
			Type = RecordTypes.NUMBER;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Number(BiffRecord record)
			: base(record)
		{
			Read();
		}
#endregion

#region Properties
		public double Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _value = value; }
		}
#endregion

#region Public members
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Read(BinaryReader reader)
		{
			// BinaryReader reads the double as little-endian, which matches the byte order of BIFF
			// files.
			_value = reader.ReadDouble();
		}
#endregion
	}
}
