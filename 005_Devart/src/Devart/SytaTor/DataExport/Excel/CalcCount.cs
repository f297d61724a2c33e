/*
 * Represents an iteration-count setting stored as a single UInt16 value; a new instance starts at
 * 100.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class CalcCount : BiffValue
	{
		[MethodImpl]
		public CalcCount()
			: base(ValueTypes.UInt16)
		{
			Type = RecordTypes.CALCCOUNT;
			// 100 is the count written for a newly created record; ToString prints it as the
			// number of iterations.
			ValueInt = 100;
		}

		[MethodImpl]
		public CalcCount(BiffRecord record)
			: base(record)
		{
		}

		[MethodImpl]
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("[CalcCount]");
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Iterations = {0}", ValueInt));
			return base.ToString() + stringBuilder.ToString();
		}
	}
}
