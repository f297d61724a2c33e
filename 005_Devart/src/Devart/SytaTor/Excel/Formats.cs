/*
 * Holds the enums for spreadsheet cell formats, protection, alignment, visibility, sheet and
 * stream kinds, and format-attribute bits. The explicit numbers carry each member's meaning, so
 * renumbering a member changes what any stored or compared code stands for.
 */
using System;

namespace Devart.SytaTor.Excel
{
	/// <summary>
	/// Numeric order does not follow the names: Currency5 to Currency8 sit at 0x29 to 0x2C, past
	/// the date codes, and Scentific2 is 0x30.
	/// </summary>
	internal enum CellFormats
	{
		General = 0x0000,
		Int = 0x0001,
		Decimal1 = 0x0002,
		Decimal2 = 0x0003,
		Decimal3 = 0x0004,
		Currency1 = 0x0005,
		Currency2 = 0x0006,
		Currency3 = 0x0007,
		Currency4 = 0x0008,
		Currency5 = 0x0029,
		Currency6 = 0x002A,
		Currency7 = 0x002B,
		Currency8 = 0x002C,
		PercentInt = 0x0009,
		PercentDecimal = 0x000A,
		Scentific1 = 0x000B,
		Scentific2 = 0x0030,

		DateTime = 0x0017,
		Fraction1 = 0x000C,
		Fraction2 = 0x000D,

		Account1 = 0x25,
		Account2 = 0x26,
		Account3 = 0x27,
		Account4 = 0x28,

		//Date
		Date1 = 0x000E,
		Date2 = 0x000F,
		Date3 = 0x0010,
		Date4 = 0x0011,

		//Time
		Time1 = 0x0012,
		Time2 = 0x0013,
		Time3 = 0x0014,
		Time4 = 0x0015,
		Time5 = 0x002D,
		Time6 = 0x002E,
		Time7 = 0x002F,

		Text = 0x31
	}

	/// <summary>
	/// These are separate bits, so Locked | FormulaHidden gives 0x3.
	/// </summary>
	internal enum CellProtection
	{
		Locked = 0x1,
		FormulaHidden = 0x2,
		StyleXF = 0x4
	}

	/// <summary>
	/// The members have no explicit values, so SST is 0, Numeric 1 and Blank 2, and reordering them
	/// renumbers them.
	/// </summary>
	internal enum CellTypes
	{
		SST,
		Numeric,
		Blank,
	}

	internal enum SheetTypes
	{
		Workheet = 0x0000,
		Chart = 0x0002,
		VBModule = 0x0006,
	}

	/// <summary>
	/// The values 1 and 2 match the byte widths of 8-bit and 16-bit lengths.
	/// </summary>
	internal enum LengthSize
	{
		None = 0,
		Bit8 = 1,
		Bit16 = 2,
	}

	internal enum VerAlign
	{
		Top = 0,
		Centred = 1,
		Bottom = 2,
		Justified = 3,
		Distributed = 4
	}

	internal enum HorAlign
	{
		General = 0,
		Left = 1,
		Centred = 2,
		Right = 3,
		Filled = 4,
		Justified = 5,
		CentredSelection = 6,
		Distributed = 7
	}

	internal enum Visibility
	{
		Visible = 0x00,
		Hidden = 0x01,
		StrongHidden = 0x02
	}

	internal enum StreamTypes
	{
		WorkbookGlobals = 0x0005,
		VBasicModule = 0x0006,
		Sheet = 0x0010,
		Chart = 0x0020,
		MacroSheet = 0x0040,
		WorkSpace = 0x0100
	}

	internal enum UsedAttrib
	{
		/// <summary>
		/// Bit values combined by OR; each attribute uses its own bit.
		/// </summary>
		NumberFormat = 0x01,
		Font = 0x02,
		AlignAndWrap = 0x04,
		BorderLines = 0x08,
		BackStyle = 0x10,
		/// <summary>
		/// A mask holding NumberFormat and CellProtection, for example, is 0x21.
		/// </summary>
		CellProtection = 0x20
	}
}
