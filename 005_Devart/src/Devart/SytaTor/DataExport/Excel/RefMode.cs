/*
 * Wraps the REFMODE boolean BIFF record, which defaults to true for a new record; ToString appends
 * a line reading true as A1 mode and false as RC mode after the base text.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class RefMode : BiffValue
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RefMode() : base(ValueTypes.Bool)
		{
			Type = RecordTypes.REFMODE;
			ValueBool = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RefMode(BiffRecord record) : base(record)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.AppendLine("[RefMode]");

			if (!ValueBool)
			{
				sb.AppendLine(@"0 = RC mode;");
			}
			else
			{
				sb.AppendLine(@"1 = A1 mode;");
			}

			return base.ToString() + sb.ToString();
		}
	}
}
