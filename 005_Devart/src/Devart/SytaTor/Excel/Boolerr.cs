/*
 * Parses a cell whose payload is a value byte followed by a flag byte, after Blank has read row,
 * column and XF index. The raw value byte is stored boxed in BoolErrValue and the flag byte
 * becomes IsError. Callers check IsError to decide whether that byte is a boolean or an error
 * code.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Excel
{
	/// <summary>
	/// Obtains structure of BIFF 8 BOOLERR record
	/// </summary>
	internal class Boolerr : Blank
	{
#region Fields
		public static string NullString = "#NULL!";
		private bool _isError;
		private object _boolErrValue;
#endregion

#region .ctor
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Boolerr() : base()
		{
			// Sets the type to BOOLERR, so a Boolerr built this way reports a boolean/error
			// record type.
			Type = RecordTypes.BOOLERR;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Boolerr(BiffRecord record)
			: base(record)
		{
			Read();
		}
#endregion

#region Properties
		public bool IsError
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isError; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _isError = value; }
		}

		public object BoolErrValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _boolErrValue; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _boolErrValue = value; }
		}
#endregion

#region Protected members
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Read(BinaryReader reader)
		{
			byte value = reader.ReadByte();
			// Any non-zero flag byte counts as true. Convert.ToBoolean gives true for 2 and false
			// for 0.
			_isError = Convert.ToBoolean(reader.ReadByte());
			_boolErrValue = value;
		}
#endregion
	}
}
