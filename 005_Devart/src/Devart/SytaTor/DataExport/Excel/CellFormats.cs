/*
 * Named number-format codes that can be assigned to exported Excel cells.
 */
using System;

namespace Devart.SytaTor.DataExport.Excel
{
	internal enum CellFormats
	{
		General = 0,

		Int = 1,

		Decimal = 2,

		Currency = 5,

		Percent = 10,

		Scentific = 11,

		Fraction = 13,

		Date = 14,

		Time = 0x2E,

		DateTime = 22,

		Text = 0x31
	}
}
