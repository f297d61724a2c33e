/*
 * Wraps the PROT4REVPASS record as a boolean BIFF value that is false when built fresh or comes
 * from a parsed record; ToString appends a line reading the flag as protected or not after the
 * base text.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class Prot4RevPass : BiffValue
	{ //Biff8
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Prot4RevPass() : base(ValueTypes.Bool)
		{
			Type = RecordTypes.PROT4REVPASS;
			ValueBool = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Prot4RevPass(BiffRecord record) : base(record)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.AppendLine("[Prot4RevPass]");
			if (!this.ValueBool)
			{
				sb.AppendLine(@"Shared workbook: 0 = not protected");
			}
			else
			{
				sb.AppendLine(@"Shared workbook: 1 = protected");
			}

			return base.ToString() + sb.ToString();
		}
	}
}
