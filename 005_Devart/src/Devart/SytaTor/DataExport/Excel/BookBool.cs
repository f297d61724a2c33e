/*
 * Represents a boolean workbook option record; a new instance defaults to false, and ToString
 * turns the flag into a readable line.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class BookBool : BiffValue
	{
		[MethodImpl]
		public BookBool()
			: base(ValueTypes.Bool)
		{
			Type = RecordTypes.BOOKBOOL;
			// False is the default, and ToString shows it as the option that saves external linked
			// values.
			ValueBool = false;
		}

		[MethodImpl]
		public BookBool(BiffRecord record)
			: base(record)
		{
		}

		[MethodImpl]
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("[BookBool]");
			if (!ValueBool)
			{
				stringBuilder.AppendLine("0 = Save external linked values");
			}
			else
			{
				stringBuilder.AppendLine("1 = Do not save external linked values");
			}
			return base.ToString() + stringBuilder.ToString();
		}
	}
}
