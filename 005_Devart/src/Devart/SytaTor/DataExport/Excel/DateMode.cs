/*
 * Represents the boolean record that selects the date base; a new instance defaults to false, and
 * ToString spells out which base each value selects.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class DateMode : BiffValue
	{
		[MethodImpl]
		public DateMode()
			: base(ValueTypes.Bool)
		{
			Type = RecordTypes.DATEMODE;
			// False is the default, which ToString shows as the 1899-Dec-31 base.
			ValueBool = false;
		}

		[MethodImpl]
		public DateMode(BiffRecord record)
			: base(record)
		{
		}

		[MethodImpl]
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("[DateMode]");
			if (!ValueBool)
			{
				stringBuilder.AppendLine("0 = Base date is 1899-Dec-31 (the cell value 1 represents 1900-Jan-01)");
			}
			else
			{
				stringBuilder.AppendLine("1 = Base date is 1904-Jan-01 (the cell value 1 represents 1904-Jan-02)");
			}
			return base.ToString() + stringBuilder.ToString();
		}
	}
}
