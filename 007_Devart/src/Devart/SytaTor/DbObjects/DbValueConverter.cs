using System;
using System.Globalization;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>
  /// The conversions a provider's value converter joins to its type names: each turns a value (its own type, or text
  /// written in the invariant culture, binary as 0x hex) into the CLR type of the column, or says it can't.
  /// </summary>
  public static class DbValueConverter
  {
    public delegate bool ConvertFunction(object value, out object convertedValue);

    public static bool ConvertToBoolean(object value, out object convertedValue)
    {
      string text = value as string;
      if (text != null && (text.Trim() == "1" || text.Trim() == "0"))
        convertedValue = text.Trim() == "1";
      else
        convertedValue = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
      return true;
    }

    public static bool ConvertToByte(object value, out object convertedValue)
    {
      convertedValue = System.Convert.ToByte(value, CultureInfo.InvariantCulture);
      return true;
    }

    public static bool ConvertToShort(object value, out object convertedValue)
    {
      convertedValue = System.Convert.ToInt16(value, CultureInfo.InvariantCulture);
      return true;
    }

    public static bool ConvertToInteger(object value, out object convertedValue)
    {
      convertedValue = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
      return true;
    }

    public static bool ConvertToLong(object value, out object convertedValue)
    {
      convertedValue = System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
      return true;
    }

    public static bool ConvertToFloat(object value, out object convertedValue)
    {
      convertedValue = System.Convert.ToSingle(value, CultureInfo.InvariantCulture);
      return true;
    }

    public static bool ConvertToDouble(object value, out object convertedValue)
    {
      convertedValue = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
      return true;
    }

    public static bool ConvertToDecimal(object value, out object convertedValue)
    {
      convertedValue = System.Convert.ToDecimal(value, CultureInfo.InvariantCulture);
      return true;
    }

    public static bool ConvertToString(object value, out object convertedValue)
    {
      convertedValue = System.Convert.ToString(value, CultureInfo.InvariantCulture);
      return true;
    }

    public static bool ConvertToGuid(object value, out object convertedValue)
    {
      convertedValue = value is Guid ? value : new Guid(value.ToString());
      return true;
    }

    public static bool ConvertToTimeSpan(object value, out object convertedValue)
    {
      if (value is TimeSpan)
        convertedValue = value;
      else if (value is DateTime)
        convertedValue = ((DateTime)value).TimeOfDay;
      else
        convertedValue = TimeSpan.Parse(value.ToString(), CultureInfo.InvariantCulture);
      return true;
    }

    public static bool ConvertToDateTime(object value, out object convertedValue)
    {
      convertedValue = value is string ? DateTime.Parse((string)value, CultureInfo.InvariantCulture) : System.Convert.ToDateTime(value, CultureInfo.InvariantCulture);
      return true;
    }

    public static bool ConvertToDateTimeOffset(object value, out object convertedValue)
    {
      if (value is DateTimeOffset)
        convertedValue = value;
      else if (value is DateTime)
        convertedValue = new DateTimeOffset((DateTime)value);
      else
        convertedValue = DateTimeOffset.Parse(value.ToString(), CultureInfo.InvariantCulture);
      return true;
    }

    public static bool ConvertToByteArray(object value, out object convertedValue)
    {
      if (value is byte[])
        convertedValue = value;
      else if (value is string && MiscUtils.IsHex(((string)value).Replace(MiscUtils.HexPrefix, string.Empty)))
        convertedValue = HexStringToByteArray((string)value);
      else
      {
        convertedValue = null;
        return false;
      }
      return true;
    }

    /// <summary>The bytes of hex text, with or without the 0x prefix.</summary>
    public static byte[] HexStringToByteArray(string text)
    {
      return MiscUtils.FromHex(text);
    }
  }
}

namespace Devart.SytaTor
{
  /// <summary>Turns a value read from a file or grid into the value a column of a type takes (registered per provider).</summary>
  public interface IDbValueConverter
  {
    /// <summary>False when the value can't be one of the type; nulls pass as they are.</summary>
    bool Convert(IDbColumnType columnType, object value, out object convertedValue);
  }
}
