using System;


using System.Data;
using System.Globalization;

using Devart.SytaTor;
using Devart.Shell.Common.Utils;
namespace Devart.SytaTor.DataExport.Dbf
{
	/// <summary>
	/// Format value of some field
	/// </summary>
	internal class DbfTypeFormater
	{
		/// <summary>
		/// Format value
		/// </summary>
		/// <param name="val">Raw value</param>
		/// <param name="col">For width and precission</param>
		/// <returns>Formatted value</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static string Format(object val, DbfColumn col, CultureInfo culture)
		{
			// Null is checked first so a null in a logical or numeric column never reaches a cast.
			if (val.GetType() == typeof(DBNull))
			{
				return Format((DBNull)val, col);
			}
			if (col.IsLogical())
			{
				return Format((bool)val);
			}
			if (col.IsNumeric())
			{
				try
				{
					string rv = val as string;
					if (rv != null)
					{
						// Numeric text is parsed with the export culture, so separators must match
						// it or a FormatException is rethrown with the export message.
						return Format(double.Parse(rv, culture), col);
					}

					if (val is float || val is double || val is float)
					{
						return Format(Convert.ToDouble(val), col);
					}
					if (val is decimal || (val is ulong && (ulong)val > long.MaxValue))
					{
						return Format(Convert.ToDecimal(val), col);
					}
					// Any other numeric type is converted to a 64-bit integer, so fractions of
					// other types are rounded off.
					return Format(Convert.ToInt64(val), col);
				}
				catch (FormatException ex)
				{
					throw new FormatException(DataExportImportSR.LongDoubleValue, ex);
				}
			}
			if (col.IsDate())
			{
				return Format(DateTimeUtils.GetDateTime(val));
			}
			if (col.IsChar())
			{
				return Format(Convert.ToString(val), col);
			}
			return string.Empty;
		}
		/// <summary>
		/// Format DBNull (NULL) value
		/// </summary>
		/// <param name="dbNull">null value placeholder</param>
		/// <param name="col">destination col</param>
		/// <returns>Formatted value</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string Format(DBNull dbNull, DbfColumn col)
		{
			// A null becomes spaces filling the whole field width.
			return string.Empty.PadRight(col.Len).Remove(col.Len, 0);
		}

		/// <summary>
		/// Format timespan value
		/// </summary>
		/// <param name="span">timespan to export</param>
		/// <param name="col">destination col</param>
		/// <returns>Formatted value</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string Format(TimeSpan span, DbfColumn col)
		{
			// Hours are not padded and minutes are right-aligned to two places with a space, then
			// the result is padded or cut to the column width.
			return string.Format(CultureInfo.InvariantCulture
				 , "{0}:{1,2:D}:{2}", span.Hours, span.Minutes
				 , span.Seconds).PadRight(col.Len).Remove(col.Len, 0);
		}
		/// <summary>
		/// Format datetime value
		/// </summary>
		/// <param name="date">Raw datetime value</param>
		/// <returns>Formatted value</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string Format(DateTime date)
		{
			// Dates are written as eight digits, year first, as the date field width requires.
			return date.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// Format char values
		/// </summary>
		/// <param name="val">Raw value</param>
		/// <param name="col">For width and precission</param>
		/// <returns>Formatted value</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string Format(string val, DbfColumn col)
		{
			string tmp = val;
			if (val.Length < col.Len)
			{
				tmp = tmp.PadRight(col.Len, ' ');
			}
			else
			{
				// Text longer than the field is cut to the field width.
				tmp = tmp.Remove(col.Len, tmp.Length - col.Len);
			}
			return tmp;
		}
		/// <summary>
		/// Format double values
		/// </summary>
		/// <param name="val">Raw value</param>
		/// <param name="col">For width and precission</param>
		/// <returns>Formatted value</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string Format(double val, DbfColumn col)
		{
			return FormatFloat(val, col);
		}

		/// <summary>
		/// Format decimal values
		/// </summary>
		/// <param name="val">Raw value</param>
		/// <param name="col">For width and precission</param>
		/// <returns>Formatted value</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string Format(decimal val, DbfColumn col)
		{
			return FormatFloat(val, col);
		}
		/// <summary>
		/// Format double or decimal
		/// </summary>
		/// <param name="val">Raw value</param>
		/// <param name="col">For width and precission</param>
		/// <returns>Formatted value</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string FormatFloat(object val, DbfColumn col)
		{
			string strFormat = string.Format(CultureInfo.InvariantCulture
				, "{{0,{0}:F{1}}}", col.Len, col.Decimal);
			string buf = string.Format(CultureInfo.InvariantCulture, strFormat, val);
			// Values wider than the column lose their rightmost characters, so the fractional
			// digits go first.
			buf = buf.Remove(col.Len, (buf.Length - col.Len));
			buf = buf.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
			// A cut that leaves a trailing point drops it and adds a leading zero to keep the
			// width: "  123." becomes "0  123".
			if (buf.EndsWith("."))
			{
				buf = buf.Remove(buf.Length - 1, 1);
				buf = buf.PadLeft(buf.Length + 1, '0');
			}
			return buf;
		}
		/// <summary>
		/// Format integert values
		/// </summary>
		/// <param name="val">Raw value</param>
		/// <param name="col">For width and precission</param>
		/// <returns>Formatted value </returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string Format(long val, DbfColumn col)
		{
			// One digit is reserved for the minus sign so a padded negative fits: -5 in width 4 is
			// "-005".
			int colSize = val < 0 ? col.Len - 1 : col.Len;//for minus sign
			string strFormat = string.Format(CultureInfo.InvariantCulture, "{{0:D{0}}}", colSize);//colSize for form size
			string tmp = string.Format(CultureInfo.InvariantCulture, strFormat, val);
			// Numbers longer than the width keep their leftmost digits.
			tmp = tmp.Remove(col.Len, (tmp.Length - col.Len));
			return tmp;
		}
		/// <summary>
		/// Format boolean values
		/// </summary>
		/// <param name="val">Raw value</param>
		/// <returns>Formatted value</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static string Format(bool val)
		{
			if (!val)
			{
				return "F";
			}
			return "T";
		}
	}
}
