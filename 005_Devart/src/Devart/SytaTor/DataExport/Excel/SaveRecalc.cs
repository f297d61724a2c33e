using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class SaveRecalc : BiffValue
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SaveRecalc() : base(ValueTypes.Bool)
		{
			Type = RecordTypes.SAVERECALC;
			ValueBool = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SaveRecalc(BiffRecord record) : base(record)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.AppendLine("[SaveRecalc]");

			if (!ValueBool)
			{
				sb.AppendLine(@"0 = Do not recalculate");
			}
			else
			{
				sb.AppendLine(@"1 = Recalculate before saving the document");
			}

			return base.ToString() + sb.ToString();
		}
	}
}
