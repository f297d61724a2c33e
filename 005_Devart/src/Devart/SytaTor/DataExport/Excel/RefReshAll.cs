/*
 * Wraps the REFRESHALL record as a 16-bit BIFF value that starts at zero when built fresh or comes
 * from a parsed record; ToString adds the number, in the invariant culture, after the base text.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class RefResHall : BiffValue
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RefResHall() : base(ValueTypes.UInt16)
		{
			Type = RecordTypes.REFRESHALL;
			ValueInt = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RefResHall(BiffRecord record) : base(record)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.AppendLine("[RefResHall]");
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Value = {0}", ValueInt));
			return base.ToString() + sb.ToString();
		}
	}
}
