/*
 * Turns one value into the fixed-width text of a DBF field, choosing the layout from the column
 * kind: blanks for DBNull, T or F for logicals, padded numbers, yyyyMMdd dates, and padded or cut
 * text. The public Format dispatches to private overloads, each of which sizes its output to
 * col.GetLength().
 */
using System;
using System.Globalization;
using Devart.SytaTor;

namespace DataImportWizards
{
	class ValueFormatter
	{
		public static string Format(object val, DbfField2 col, CultureInfo culture)
		{
			// DBNull is tested before the column kind, so a missing value in a column of any kind
			// becomes a field of spaces.
			if (val.GetType() == typeof(DBNull))
				return Format((DBNull)val, col);
			if (col.IsLogical())
				return Format((bool)val);
			if (col.IsNumeric())
				try
				{
					string strVal = val as string;
					if (strVal != null)
						return Format(double.Parse(strVal, culture), col);
					if (val is float || val is double || val is float)
						return Format(Convert.ToDouble(val), col);
					// A ulong above long.MaxValue would overflow Convert.ToInt64, so it is
					// formatted through decimal instead.
					if (val is decimal || (val is ulong && (ulong)val > long.MaxValue))
						return Format(Convert.ToDecimal(val), col);
					
					return Format(Convert.ToInt64(val), col); 
				}
				catch (FormatException e)
				{
					throw new FormatException(Devart.SytaTor.DataExportImportSR.LongDoubleValue, e);
				}
			if (col.IsDate())
				return Format(Devart.Shell.Common.Utils.DateTimeUtils.GetDateTime(val));
			if (col.IsCharacter())
				return Format(Convert.ToString(val), col);
			
			return string.Empty;
		}

		static string Format(DBNull dbNull, DbfField2 col)
		{
			return String.Empty.PadRight(col.GetLength(), ' ');
		}

		static string Format(TimeSpan span, DbfField2 col)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}:{1,2:D}:{2}", 
				span.Hours, span.Minutes, span.Seconds).PadRight(col.GetLength(), ' ');
		}		

		static string Format(DateTime date)
		{
			return date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
		}

		static string Format(string val, DbfField2 col)
		{
			var res = val;
			// For a length of 5, "abc" becomes "abc  " and "abcdefg" is cut to "abcde".
			if (val.Length < col.GetLength())
				res = res.PadRight(col.GetLength(), ' ');
			else
				res = res.Remove(col.GetLength(), res.Length - col.GetLength());

			return res;
		}

		static string Format(double val, DbfField2 col)
		{
			return FormatFloat(val, col);
		}

		static string Format(decimal val, DbfField2 col)
		{
			return FormatFloat(val, col);
		}

		static string FormatFloat(object val, DbfField2 col)
		{
			string formatStr = string.Format(CultureInfo.InvariantCulture, "{{0,{0}:F{1}}}", col.GetLength(), col.Decimal);
			string res = string.Format(CultureInfo.InvariantCulture, formatStr, val);
			res = res.Remove(col.GetLength(), res.Length - col.GetLength());		
			res = res.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
			// Truncation can leave a trailing point: a length of 6 cuts "12345.67" to "12345.", so
			// the point is dropped and a leading 0 restores the width, giving "012345".
			if (res.EndsWith("."))
			{
				res = res.Remove(res.Length - 1, 1);
				res = res.PadLeft(res.Length + 1, '0');
			}
						
			return res;
		}
		
		static string Format(long val, DbfField2 col)
		{
			// One digit is given up for the minus sign: with a length of 6, -42 gets D5 and
			// becomes "-00042", which is six characters.
			int j = val < 0 ? col.GetLength() - 1 : col.GetLength();
			string formatStr = string.Format(CultureInfo.InvariantCulture, "{{0:D{0}}}", j);			
			string res = string.Format(CultureInfo.InvariantCulture, formatStr, val);
			res = res.Remove(col.GetLength(), res.Length - col.GetLength());
			return res;
		}

		static string Format(bool val)
		{
			return val ? "T" : "F";
		}
	}
}
