using System;
using System.Drawing;
using System.IO;
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	/// <summary>
	/// Built-in cell styles that a STYLE record names (BIFF8 built-in style identifiers).
	/// </summary>
	internal enum StyleType : byte
	{
		Normal = 0,
		Comma = 3,
		Currency = 4,
		Percent = 5,
		CommaNoDecimals = 6,
		CurrencyNoDecimals = 7
	}

	/// <summary>
	/// NUMBER record: a cell holding a floating-point value (row, column, XF index, then the 8-byte value).
	/// </summary>
	internal class NumberRecord : BlankRecord
	{
		private double _value;

		public NumberRecord()
		{
			Type = RecordTypes.NUMBER;
		}

		public NumberRecord(BiffRecord record) : this()
		{
			Data = record.Data;
			SetSize(record.GetSize());
		}

		public double GetValue()
		{
			return _value;
		}

		public void SetValue(double value)
		{
			_value = value;
		}

		internal override ushort ComputeSize()
		{
			return (ushort)(base.ComputeSize() + 8);
		}

		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			writer.Write(_value);
		}
	}

	/// <summary>
	/// PASSWORD record of the workbook globals: the hash of the workbook password, 0 when there is none.
	/// </summary>
	internal class PasswordRecord : BiffValue
	{
		public PasswordRecord() : base(ValueTypes.UInt16)
		{
			Type = RecordTypes.PASSWORD;
			ValueInt = 0;
		}

		public PasswordRecord(BiffRecord record) : base(record)
		{
		}
	}

	/// <summary>
	/// PRECISION record: 1 when the workbook calculates with full precision rather than as displayed.
	/// </summary>
	internal class PrecisionRecord : BiffValue
	{
		public PrecisionRecord() : base(ValueTypes.Bool)
		{
			Type = RecordTypes.PRECISION;
			ValueBool = true;
		}

		public PrecisionRecord(BiffRecord record) : base(record)
		{
		}
	}

	/// <summary>
	/// PRINTGRIDLINES record: 1 when the sheet's grid lines are printed.
	/// </summary>
	internal class PrintGridLinesRecord : BiffValue
	{
		public PrintGridLinesRecord() : base(ValueTypes.Bool)
		{
			Type = RecordTypes.PRINTGRIDLINES;
			ValueBool = false;
		}

		public PrintGridLinesRecord(BiffRecord record) : base(record)
		{
		}
	}

	/// <summary>
	/// Sheet zoom record (PLS_ZOOM): the magnification as a fraction, numerator and denominator; 1/1 is 100%.
	/// </summary>
	internal class ZoomRecord : BiffRecord
	{
		private ushort _numerator = 1;
		private ushort _denominator = 1;

		public ZoomRecord()
		{
			Type = RecordTypes.PLS_ZOOM;
		}

		internal override ushort ComputeSize()
		{
			return (ushort)(base.ComputeSize() + 4);
		}

		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			writer.Write(_numerator);
			writer.Write(_denominator);
		}
	}

	/// <summary>
	/// PALETTE record: the 56 colours that colour indexes 8 to 63 stand for, starting from the default BIFF8 palette.
	/// </summary>
	public class Palette : BiffRecord
	{
		private const int FirstIndex = 8;
		private readonly Color[] _colors = new Color[56];

		public Palette()
		{
			Type = RecordTypes.PALETTE;
			// The first eight colours of the default palette repeat the fixed colours 0-7; the rest are shades of them.
			int[] rgb =
			{
				0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
				0x800000, 0x008000, 0x000080, 0x808000, 0x800080, 0x008080, 0xC0C0C0, 0x808080,
				0x9999FF, 0x993366, 0xFFFFCC, 0xCCFFFF, 0x660066, 0xFF8080, 0x0066CC, 0xCCCCFF,
				0x000080, 0xFF00FF, 0xFFFF00, 0x00FFFF, 0x800080, 0x800000, 0x008080, 0x0000FF,
				0x00CCFF, 0xCCFFFF, 0xCCFFCC, 0xFFFF99, 0x99CCFF, 0xFF99CC, 0xCC99FF, 0xFFCC99,
				0x3366FF, 0x33CCCC, 0x99CC00, 0xFFCC00, 0xFF9900, 0xFF6600, 0x666699, 0x969696,
				0x003366, 0x339966, 0x003300, 0x333300, 0x993300, 0x993366, 0x333399, 0x333333
			};
			for (int i = 0; i < _colors.Length; i++)
				_colors[i] = Color.FromArgb(rgb[i] >> 16, (rgb[i] >> 8) & 0xFF, rgb[i] & 0xFF);
		}

		public Palette(BiffRecord record) : this()
		{
			Data = record.Data;
			SetSize(record.GetSize());
		}

		/// <summary>
		/// The colours of indexes 8 to 63; element 0 is index 8.
		/// </summary>
		public Color[] Colors
		{
			get { return _colors; }
		}

		public bool ColorExist(Color color)
		{
			return Array.FindIndex(_colors, c => c.ToArgb() == color.ToArgb()) >= 0;
		}

		/// <summary>
		/// The colour index (8-63) of the palette colour nearest to the given one.
		/// </summary>
		public int FindNearestColor(Color color)
		{
			int best = 0;
			int bestDistance = int.MaxValue;
			for (int i = 0; i < _colors.Length; i++)
			{
				int dr = _colors[i].R - color.R, dg = _colors[i].G - color.G, db = _colors[i].B - color.B;
				int distance = dr * dr + dg * dg + db * db;
				if (distance < bestDistance)
				{
					bestDistance = distance;
					best = i;
				}
			}
			return best + FirstIndex;
		}

		internal override ushort ComputeSize()
		{
			return (ushort)(base.ComputeSize() + 2 + _colors.Length * 4);
		}

		internal override void WriteBody(BinaryWriter writer)
		{
			base.WriteBody(writer);
			writer.Write((ushort)_colors.Length);
			foreach (Color c in _colors)
			{
				writer.Write(c.R);
				writer.Write(c.G);
				writer.Write(c.B);
				writer.Write((byte)0);
			}
		}
	}

	/// <summary>
	/// One RK value of a MULRK record: the XF index and the 4-byte RK number, an integer or the high 30 bits of a double,
	/// possibly multiplied by 100.
	/// </summary>
	internal class RkValue
	{
		public byte[] Data { get; set; }

		public int GetRawValue()
		{
			return BitConverter.ToInt32(Data, 2);
		}

		public double ToDouble()
		{
			return ToDouble(GetRawValue());
		}

		public static double ToDouble(int rk)
		{
			double value = (rk & 0x02) != 0
				? rk >> 2
				: BitConverter.Int64BitsToDouble((long)(uint)(rk & ~0x03) << 32);
			return (rk & 0x01) != 0 ? value / 100 : value;
		}
	}
}

namespace DataImportWizards
{
	/// <summary>
	/// Border line style bits of an XF record, kept raw by the low-level reader.
	/// </summary>
	internal enum BorderKind : byte
	{
	}

	/// <summary>
	/// Fill pattern bits of an XF record, kept raw by the low-level reader.
	/// </summary>
	internal enum PatternKind : byte
	{
	}
}
