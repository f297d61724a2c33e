namespace Devart.Shell.Common.Utils
{
  public static partial class DateTimeUtils
  {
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
  }
}
