/*
 * Represents a default column width stored as a single UInt16 value; a new instance holds 16, and
 * ToString prints the value.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class DefColWidth : BiffValue
	{
		[MethodImpl]
		public DefColWidth()
			: base(ValueTypes.UInt16)
		{
			Type = RecordTypes.DEFCOLWIDTH;
			// 16 is the width written for a newly created record.
			ValueInt = 16;
		}

		[MethodImpl]
		public DefColWidth(BiffRecord record)
			: base(record)
		{
		}

		[MethodImpl]
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("[DefColWidth]");
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Width = {0}", ValueInt));
			return base.ToString() + stringBuilder.ToString();
		}
	}
}
