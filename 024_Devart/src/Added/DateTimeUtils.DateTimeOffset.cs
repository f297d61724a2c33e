using System;

namespace Devart.Shell.Common.Utils
{
  /// <summary>Date and time helpers that the data export and import (005) call.</summary>
  public static partial class DateTimeUtils
  {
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
