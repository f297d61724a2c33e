/*
 * Converts between .NET DateTime and TimeSpan values and spreadsheet serial numbers, in which the
 * whole part counts days and the fraction is the time of day. The public ToExcelDate and
 * FromExcelDate methods delegate to tick-level methods. Those methods validate their input, work
 * in whole milliseconds, and rethrow OverflowException as ConversionException. The static
 * constructor sets the limits that the validators and callers compare against. Only the DateTime
 * paths add or remove a one-day shift for serials above 59; the TimeSpan paths use plain day
 * counts.
 */
using System;
using System.Runtime.CompilerServices;
using DataImportWizards;

namespace Devart.SytaTor.DataExportImport
{
	internal static class OleDateTimeConverter
	{
		/// <summary>
		/// ValidateExcelDate rejects serial numbers outside these bounds before any arithmetic
		/// runs.
		/// </summary>
		public static readonly double MaxExcelDateAsDouble;

		public static readonly double MinExcelDateAsDouble;

		private static DateTime baseExcelDate;

		private static DateTime minExcelDate;

		private static TimeSpan minExcelTimeSpan;

		private static TimeSpan maxExcelTimeSpan;

		private static DateTime maxExcelDate;

		public static DateTime BaseExcelDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return baseExcelDate;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				baseExcelDate = value;
			}
		}

		public static DateTime MinExcelDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return minExcelDate;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				minExcelDate = value;
			}
		}

		public static TimeSpan MinExcelTimeSpan
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return minExcelTimeSpan;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				minExcelTimeSpan = value;
			}
		}

		public static TimeSpan MaxExcelTimeSpan
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return maxExcelTimeSpan;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				maxExcelTimeSpan = value;
			}
		}

		public static DateTime MaxExcelDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return maxExcelDate;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				maxExcelDate = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static OleDateTimeConverter()
		{
			MaxExcelDateAsDouble = 10675199.116730059;
			MinExcelDateAsDouble = -10675200.883269941;
			BaseExcelDate = new DateTime(1899, 12, 31);
			MinExcelDate = DateTime.MinValue;
			// Removing 9999 ticks from MaxValue leaves a whole number of milliseconds, matching
			// the millisecond precision of the conversions.
			MaxExcelDate = DateTime.MaxValue.AddTicks(-9999L);
			// Subtracting each limit's remainder modulo 10000 ticks trims it to whole
			// milliseconds. For MaxValue the remainder is 5807 and for MinValue it is -5808.
			MinExcelTimeSpan = TimeSpan.MinValue - new TimeSpan(TimeSpan.MinValue.Ticks % 10000L);
			MaxExcelTimeSpan = TimeSpan.MaxValue - new TimeSpan(TimeSpan.MaxValue.Ticks % 10000L);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double ToExcelDate(DateTime value)
		{
			return OleDateTimeConverter.DateTimeTicksToExcelDate(value.Ticks);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double ToExcelDate(TimeSpan value)
		{
			return OleDateTimeConverter.TimeSpanTicksToExcelDate(value.Ticks);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime FromExcelDateToDateTime(double value, DateTime baseExcelDate)
		{
			return new DateTime(OleDateTimeConverter.ExcelDateToDateTimeTicks(value, baseExcelDate));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TimeSpan FromExcelDateToTimeSpan(double value)
		{
			return new TimeSpan(OleDateTimeConverter.ExcelDateToTimeSpanTicks(value));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double DateTimeTicksToExcelDate(long value)
		{
			OleDateTimeConverter.ValidateTicks(value);
			try
			{
				// Ticks are shifted by a fixed offset and truncated toward zero to whole
				// milliseconds. The checked subtraction turns out-of-range input into
				// OverflowException, which is rethrown below.
				long milliseconds = checked(value - 599265216000000000L) / 10000L;
				// A negative value that has a time part is remapped so the whole part counts days
				// back while the fraction stays a forward time of day. For example, -21600000 ms
				// (-0.25 day) becomes -21600000 - (86400000 - 21600000) * 2 = -151200000, which is
				// -1.75.
				if (milliseconds < 0L)
				{
					long dayRemainder = milliseconds % 86400000L;
					if (dayRemainder != 0L)
					{
						milliseconds = checked(milliseconds - (86400000L + dayRemainder) * 2L);
					}
				}
				double days = milliseconds / 86400000.0;
				// Day counts above 59 gain one day, so 59.5 elapsed days gives 60.5.
				// ExcelDateToDateTimeTicks takes that day off again.
				if (days > 59.0)
				{
					days += 1.0;
				}
				return days;
			}
			catch (OverflowException e)
			{
				throw new ConversionException(e.Message, e);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double TimeSpanTicksToExcelDate(long value)
		{
			OleDateTimeConverter.ValidateTicks(value);
			try
			{
				// Uses the same negative remapping as the DateTime path but with no offset and no
				// day shift, so a span of -6 hours gives -1.75.
				long milliseconds = value / 10000L;
				if (milliseconds < 0L)
				{
					long dayRemainder = milliseconds % 86400000L;
					if (dayRemainder != 0L)
					{
						milliseconds = checked(milliseconds - (86400000L + dayRemainder) * 2L);
					}
				}
				return milliseconds / 86400000.0;
			}
			catch (OverflowException e)
			{
				throw new ConversionException(e.Message, e);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long ExcelDateToDateTimeTicks(double value, DateTime baseExcelTime)
		{
			OleDateTimeConverter.ValidateExcelDate(value);
			// Reverses the one-day shift that DateTimeTicksToExcelDate adds for serials above 59.
			if (value > 59.0)
			{
				value--;
			}
			try
			{
				// Adding ±0.5 before the truncating cast rounds half away from zero to the nearest
				// millisecond.
				long num = checked((long)(value * 86400000.0 + ((value >= 0.0) ? 0.5 : (-0.5))));
				if (num < 0L)
				{
					// Undoes the negative remapping: -151200000 minus (-64800000 * 2) gives back
					// -21600000.
					num = checked(num - num % 86400000L * 2L);
				}
				// The base date is truncated to whole milliseconds before it is added, so the
				// result is always a multiple of 10000 ticks.
				return checked((num + baseExcelTime.Ticks / 10000L) * 10000L);
			}
			catch (OverflowException e)
			{
				throw new ConversionException(e.Message, e);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static long ExcelDateToTimeSpanTicks(double value)
		{
			OleDateTimeConverter.ValidateExcelDate(value);
			try
			{
				// NaN passes ValidateExcelDate, but this checked cast overflows on it, so NaN
				// still ends in ConversionException.
				long num = checked((long)(value * 86400000.0 + ((value >= 0.0) ? 0.5 : (-0.5))));
				if (num < 0L)
				{
					num = checked(num - num % 86400000L * 2L);
				}
				return checked(num * 10000L);
			}
			catch (OverflowException e)
			{
				throw new ConversionException(e.Message, e);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ValidateExcelDate(double value)
		{
			// NaN makes both comparisons false, so it is not rejected here.
			if (value > OleDateTimeConverter.MaxExcelDateAsDouble || value < OleDateTimeConverter.MinExcelDateAsDouble)
			{
				throw new ConversionException();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void ValidateTicks(long value)
		{
			if (value < TimeSpan.MinValue.Ticks)
			{
				throw new ConversionException();
			}
		}
	}
}
