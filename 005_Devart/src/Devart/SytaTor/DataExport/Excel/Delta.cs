/*
 * Represents a double-valued record for the maximum change between iterations; a new instance
 * defaults to 0.001.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class Delta : BiffValue
	{
		[MethodImpl]
		public Delta()
			: base(ValueTypes.Double)
		{
			Type = RecordTypes.DELTA;
			ValueDouble = 0.001;
		}

		[MethodImpl]
		public Delta(BiffRecord record)
			: base(record)
		{
			// Unlike the other BiffValue constructors in this group, this one calls Read itself
			// after base(record).
			Read();
		}

		[MethodImpl]
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("[Delta]");
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Maximum change in iteration = {0}", ValueDouble));
			return base.ToString() + stringBuilder.ToString();
		}
	}
}
