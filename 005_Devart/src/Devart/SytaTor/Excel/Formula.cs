/*
 * Parses a formula cell: row, column and XF index, then an 8-byte cached result, then option
 * flags. Read() is overridden as a whole and reads the cell prefix itself, so the
 * Read(BinaryReader) hook is not used. The result is a double unless its top two bytes are 0xFFFF.
 * In that case the low byte picks a string, boolean, or error-or-empty result and sets the
 * matching Is* property.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.Excel
{
	/// <summary>
	/// Obtains structure of BIFF 8 FORMULA record
	/// </summary>
	internal class Formula : Blank
	{
#region Fields
		private bool _recalculateAlways;
		private bool _calculateOnOpen;
		private bool _sharedFormula;
		private bool _isEmpty;
		private bool _isDouble;
		private bool _isString;
		private bool _isBoolean;
		private double? _value;
#endregion

#region .ctor
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Formula()
			: base()
		{
			Type = RecordTypes.FORMULA;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Formula(BiffRecord record)
			: base(record)
		{
			Read();
		}
#endregion

#region Properties
		public bool IsEmpty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isEmpty; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _isEmpty = value; }
		}

		public bool IsDouble
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isDouble; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _isDouble = value; }
		}

		public bool IsString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isString; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _isString = value; }
		}

		public bool IsBoolean
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _isBoolean; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _isBoolean = value; }
		}

		public double? Value
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { _value = value; }
		}
#endregion

#region Public members
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Read()
		{
			BinaryReader br = new BinaryReader(new MemoryStream(Data), Encoding.Unicode);

			this.Row = br.ReadUInt16();
			this.Col = br.ReadUInt16();
			this.XfIndex = br.ReadUInt16();

			UInt64 rk = br.ReadUInt64();
			// Any bit pattern whose top 16 bits are not 0xFFFF is taken as an IEEE double.
			this.IsDouble = ((rk >> 48) & 0xFFFF) != 0xFFFF;

			UInt64 mask = 0xFF;

			if (IsDouble)
			{
				Value = ConvertToDouble(rk);
			}
			else
			{
				// The low byte selects the kind: 0 is string, 1 is boolean, and 2 or 3 is error or
				// empty. Any other value leaves all four Is* flags false and Value null.
				byte flag = (byte)(rk & mask);

				if (flag == 0) // string
				{
					// Only the kind is recorded here. The text is not inside these 8 bytes, and
					// Value stays null.
					IsString = true;
				}
				else if (flag == 1) // boolean
				{
					// The boolean sits in the third byte. For 0xFFFF000000010001, shifting right
					// by 16 and masking with 0xFF gives 1, so Value becomes 1.0.
					Value = (byte)((rk >> 16) & mask);
					IsBoolean = true;
				}
				else if (flag == 2 || flag == 3) // error or empty
				{
					// Error codes are not kept. Errors and empty results both report IsEmpty with
					// a null Value.
					this.Value = null;
					this.IsEmpty = true;
				}
			}

			// Bit 0 means recalculate always, bit 1 means calculate on open, and bit 3 marks a
			// shared formula. For flags 0x0009, the first and third are true.
			ushort flags = br.ReadUInt16();
			_recalculateAlways = Convert.ToBoolean(flags & 1);
			_calculateOnOpen = Convert.ToBoolean(flags & 2);
			_sharedFormula = Convert.ToBoolean(flags & 8);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("[Formula]");
			sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Row:\t{0}", Row));
			sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Column:\t{0}", Col));
			sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "XF Index:\t{0}", XfIndex));
			sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Is Double:\t{0}", IsDouble));
			sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Is String:\t{0}", IsString));
			sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Is Boolean:\t{0}", IsBoolean));
			sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Is Empty:\t{0}", IsEmpty));
			sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Value:\t{0}", Value));
			sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Recalculate Always:\t{0}", _recalculateAlways));
			sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Calculate On Open:\t{0}", _calculateOnOpen));
			sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Shared Formula:\t{0}", _sharedFormula));

			return base.ToString() + sb.ToString();
		}
#endregion

#region Protected members
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe private double ConvertToDouble(ulong value)
		{
			// Reinterprets the 64 bits as a double without numeric conversion, so the
			// little-endian bytes read from the stream become the IEEE value directly.
			return *((double*)&value);
		}
#endregion
	}
}
