/*
 * Converts between .NET DateTime/TimeSpan tick counts and OLE-style double values, where the whole
 * part counts days and the fraction is the time of day, at millisecond precision. Public To/From
 * methods wrap the tick-level converters, which first check range and then do all arithmetic in
 * whole milliseconds. Overflow in any checked step is rethrown as ConversionException. The static
 * constructor fixes the OLE limits and the min/max values exposed through the getters, each
 * trimmed to whole milliseconds.
 */
using System;
using Devart.SytaTor;
namespace DataImportWizards
{
	internal static class OleDateConverter
	{
		private static DateTime oleEpoch;
		private static DateTime minDate;
		private static TimeSpan minTimeSpan;
		private static TimeSpan maxTimeSpan;
		private static DateTime maxDate;
		public static readonly double MaxOleDate;
		public static readonly double MinOleDate;
		static OleDateConverter()
		{
			OleDateConverter.MaxOleDate = 1.0675199116730059E+07;
			OleDateConverter.MinOleDate = -1.0675200883269941E+07;
			OleDateConverter.SetOleEpoch(new DateTime(1899, 12, 31));
			OleDateConverter.SetMinDate(DateTime.MinValue);
			DateTime maxDate = DateTime.MaxValue;
			// DateTime.MaxValue ends in 9999 sub-millisecond ticks, so taking off 9999 ticks
			// leaves the last whole millisecond.
			OleDateConverter.SetMaxDate(maxDate.AddTicks(-9999L));
			TimeSpan minValue = TimeSpan.MinValue;
			// For negative spans Ticks % 10000 is negative, so subtracting it moves the value
			// toward zero and drops the sub-millisecond part, as the max line does.
			OleDateConverter.SetMinTimeSpan(minValue - new TimeSpan(minValue.Ticks % 10000L));
			TimeSpan maxTimeSpan = TimeSpan.MaxValue;
			OleDateConverter.SetMaxTimeSpan(maxTimeSpan - new TimeSpan(maxTimeSpan.Ticks % 10000L));
		}
		public static DateTime GetOleEpoch()
		{
			return OleDateConverter.oleEpoch;
		}
		private static void SetOleEpoch(DateTime value)
		{
			OleDateConverter.oleEpoch = value;
		}
		public static DateTime GetMinDate()
		{
			return OleDateConverter.minDate;
		}
		private static void SetMinDate(DateTime value)
		{
			OleDateConverter.minDate = value;
		}
		public static TimeSpan GetMinTimeSpan()
		{
			return OleDateConverter.minTimeSpan;
		}
		private static void SetMinTimeSpan(TimeSpan value)
		{
			OleDateConverter.minTimeSpan = value;
		}
		public static TimeSpan GetMaxTimeSpan()
		{
			return OleDateConverter.maxTimeSpan;
		}
		private static void SetMaxTimeSpan(TimeSpan value)
		{
			OleDateConverter.maxTimeSpan = value;
		}
		public static DateTime GetMaxDate()
		{
			return OleDateConverter.maxDate;
		}
		private static void SetMaxDate(DateTime value)
		{
			OleDateConverter.maxDate = value;
		}
		public static double ToOleDate(DateTime dt)
		{
			return OleDateConverter.TicksToOleDate(dt.Ticks);
		}
		public static double ToOleTime(TimeSpan ts)
		{
			return OleDateConverter.TicksToOleTime(ts.Ticks);
		}
		public static DateTime FromOleDate(double d, DateTime baseDate)
		{
			return new DateTime(OleDateConverter.OleDateToTicks(d, baseDate));
		}
		public static TimeSpan FromOleTime(double d)
		{
			return new TimeSpan(OleDateConverter.OleTimeToTicks(d));
		}
		public static double TicksToOleDate(long ticks)
		{
			OleDateConverter.CheckTicks(ticks);
			double result;
			try
			{
				// Subtracts a fixed tick offset, then divides by 10000 ticks per millisecond,
				// truncating toward zero.
				long milliseconds = checked(ticks - 599265216000000000L) / 10000L;
				// Negative values are re-encoded so the whole part counts days back and the
				// fraction still counts forward within the day. For example, -43200000 ms (-0.5
				// day) has remainder -43200000 and becomes -43200000 - 43200000*2 = -129600000,
				// which is -1.5.
				if (milliseconds < 0L)
				{
					long dayRemainder = milliseconds % 86400000L;
					if (dayRemainder != 0L)
					{
						// Exact whole days (remainder 0) skip this step and stay as they are.
						milliseconds = checked(milliseconds - (86400000L + dayRemainder) * 2);
					}
				}
				double days = milliseconds / 86400000.0;
				// Day values above 59 are shifted up by one. OleDateToTicks takes that one day off
				// again, so 59.5 here becomes 60.5 and converts back to 59.5.
				if (days > 59.0)
				{
					days += 1.0;
				}
				result = days;
			}
			catch (OverflowException innerException)
			{
				// Overflow from the checked arithmetic is surfaced as the converter's own
				// exception type, keeping the original as the inner exception.
				throw new ConversionException(innerException.Message, innerException);
			}
			return result;
		}
		public static double TicksToOleTime(long ticks)
		{
			OleDateConverter.CheckTicks(ticks);
			double result;
			try
			{
				// Same steps as TicksToOleDate, but with no epoch offset and no day-59 shift, so a
				// span of zero ticks gives 0.0.
				long milliseconds = ticks / 10000L;
				if (milliseconds < 0L)
				{
					long dayRemainder = milliseconds % 86400000L;
					if (dayRemainder != 0L)
					{
						milliseconds = checked(milliseconds - (86400000L + dayRemainder) * 2);
					}
				}
				result = milliseconds / 86400000.0;
			}
			catch (OverflowException innerException)
			{
				throw new ConversionException(innerException.Message, innerException);
			}
			return result;
		}
		public static long OleDateToTicks(double d, DateTime baseDate)
		{
			// Values outside MinOleDate..MaxOleDate are rejected before any arithmetic.
			OleDateConverter.CheckOleDate(d);
			if (d > 59.0)
			{
				d -= 1.0;
			}
			long result;
			try
			{
				// Rounds to the nearest millisecond, with halves rounded away from zero.
				long num = checked((long)(d * 86400000.0 + ((d >= 0.0) ? 0.5 : -0.5)));
				// Undoes the negative re-encoding from TicksToOleDate: -129600000 has remainder
				// -43200000, so it becomes -129600000 + 86400000 = -43200000 (-0.5 day).
				if (num < 0L)
				{
					num = checked(num - num % 86400000L * 2);
				}
				// The result counts from the caller's baseDate, cut down to whole milliseconds,
				// and is then scaled back up to ticks.
				result = checked((num + baseDate.Ticks / 10000L) * 10000L);
			}
			catch (OverflowException innerException)
			{
				throw new ConversionException(innerException.Message, innerException);
			}
			return result;
		}
		public static long OleTimeToTicks(double d)
		{
			OleDateConverter.CheckOleDate(d);
			long result;
			try
			{
				// Same rounding and negative handling as OleDateToTicks, but with no base date and
				// no day-59 shift.
				long num = checked((long)(d * 86400000.0 + ((d >= 0.0) ? 0.5 : -0.5)));
				if (num < 0L)
				{
					num = checked(num - num % 86400000L * 2);
				}
				result = checked(num * 10000L);
			}
			catch (OverflowException innerException)
			{
				throw new ConversionException(innerException.Message, innerException);
			}
			return result;
		}
		private static void CheckOleDate(double d)
		{
			if (d > OleDateConverter.MaxOleDate || d < OleDateConverter.MinOleDate)
			{
				throw new ConversionException();
			}
		}
		private static void CheckTicks(long ticks)
		{
			if (ticks < TimeSpan.MinValue.Ticks)
			{
				throw new ConversionException();
			}
		}
	}
}
