/*
 * Parses a cell holding an inline string. After Blank reads row, column and XF index, the hook
 * reads the text with a 16-bit length prefix into StringValue.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Excel
{
	/// <summary>
	/// Obtains structure of BIFF 8 LABEL record
	/// </summary>
	internal class Label : Blank
	{
#region Fields
		private string _stringValue;
#endregion

#region .ctor
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Label()
			: base()
		{
			Type = RecordTypes.LABEL;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Label(BiffRecord record)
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
			// Blank.Read() calls this with the reader positioned just past the six-byte cell
			// prefix.
			_stringValue = ReadString(reader, LengthSize.Bit16);
		}
#endregion
	}
}
