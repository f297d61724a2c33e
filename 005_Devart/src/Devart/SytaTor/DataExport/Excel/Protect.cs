/*
 * Wraps the PROTECT record as a boolean BIFF value that defaults to false when built from scratch;
 * ToString appends a line giving the stored value as 0 or 1 after the base record's text.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class Protect : BiffValue
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Protect() : base(ValueTypes.Bool)
		{
			Type = RecordTypes.PROTECT;
			ValueBool = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Protect(BiffRecord record) : base(record)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.AppendLine("[Protect]");

			if (!ValueBool)
			{
				sb.AppendLine(@"Value = 0; Not protected;");
			}
			else
			{
				sb.AppendLine(@"Value = 1; Protected");
			}

			return base.ToString() + sb.ToString();
		}
	}
}
