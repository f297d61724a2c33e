/*
 * Represents a UInt16 code-page identifier record; a new instance holds 1200, and ToString
 * resolves the stored identifier to an encoding name.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
	internal class CodePage : BiffValue
	{
		[MethodImpl]
		public CodePage()
			: base(ValueTypes.UInt16)
		{
			Type = RecordTypes.CODEPAGE;
			ValueInt = 1200;
		}

		[MethodImpl]
		internal CodePage(BiffRecord record)
			: base(record)
		{
		}

		[MethodImpl]
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Encoding.GetEncoding throws for identifiers the platform does not support, so
			// ToString fails when the stored value is not one of them.
			Encoding encoding = Encoding.GetEncoding(ValueInt);
			stringBuilder.AppendLine("[CodePage]");
			stringBuilder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Code id:\t{0}(0x{1:X})({2})", ValueInt, ValueInt, encoding.EncodingName));
			return base.ToString() + stringBuilder.ToString();
		}
	}
}
