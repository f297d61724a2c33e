using System;
using System.Text.RegularExpressions;

namespace Devart.Shell.Common.Utils
{
  /// <summary>Date and time helpers of the editors.</summary>
  public static class DateTimeUtils
  {
    private static readonly Regex FractionRun = new Regex(@"\.?[fF]+");

    /// <summary>DateTimeOffset exists on every framework the program runs on.</summary>
    public static bool IsDateTimeOffsetSupported { get { return true; } }

    public static bool IsDateTimeOffset(this Type type) { return type == typeof(DateTimeOffset); }

    public static object GetDateTimeOffset(DateTime value, TimeSpan offset)
    {
      return new DateTimeOffset(DateTime.SpecifyKind(value, DateTimeKind.Unspecified), offset);
    }

    /// <summary>
    /// Gives the format with precision digits of fractional seconds: -1 keeps the format, 0 drops
    /// the fraction, otherwise the fraction gets that many digits (added after the seconds when
    /// the format has none).
    /// </summary>
    public static string OverridePrecision(int precision, string format)
    {
      if (precision < 0 || format == null)
        return format;
      string fraction = precision == 0 ? string.Empty : "." + new string('f', precision);
      if (FractionRun.IsMatch(format))
        return FractionRun.Replace(format, fraction, 1);
      int seconds = format.LastIndexOf("ss", StringComparison.Ordinal);
      return seconds < 0 ? format : format.Insert(seconds + 2, fraction);
    }

    /// <summary>
    /// The custom pattern of a standard TimeSpan format ("c", "g", "G"), so that an edit mask and an escaped custom
    /// format can be made from it; with days the day count leads. Any other format is already custom and is returned
    /// as it is.
    /// </summary>
    public static string ExpandTimeFormat(string format, bool withDays)
    {
      switch (format)
      {
        case "c":
          return (withDays ? "d." : string.Empty) + "hh:mm:ss.fffffff";
        case "g":
          return (withDays ? "d:" : string.Empty) + "h:mm:ss.FFFFFFF";
        case "G":
          return (withDays ? "d:" : string.Empty) + "hh:mm:ss.fffffff";
        default:
          return format;
      }
    }

    // Date and time helpers that the data export and import (005) call.

    /// <summary>The type of date, time and offset values.</summary>
    public static Type GetDateTimeOffsetType() { return typeof(DateTimeOffset); }

    /// <summary>The date and time of a value: a DateTimeOffset gives its local date and time, anything else is converted.</summary>
    public static DateTime GetDateTime(this object value)
    {
      if (value is DateTimeOffset offset)
        return offset.DateTime;
      return Convert.ToDateTime(value);
    }
  }
}
