/*
 * Turns a .NET-style date and time format string into an ordered list of mask elements that
 * display and edit a generic struct date value through a shared DbDateTimeElementEditor. The
 * constructor expands a one-letter standard format into its full pattern, then Parse cuts the
 * pattern into groups and CreateElement builds an element for each one. Editable elements work in
 * pairs: CreateElementEditor reads one part of the value into a DevExpress numeric or AM/PM
 * editor, and ApplyElement writes the edited number back through the same editor. Literal and
 * non-editable elements only produce text. Format joins the text of the elements in order.
 */
using System;
using System.Collections.Generic;
using DevExpress.Data.Mask;
using System.Globalization;

namespace Devart.SytaTor
{
  /// <summary>
  /// Edits fractional seconds with one to six digits, using microseconds as the base unit. The mask
  /// length sets both the digit count and the scale, so each digit shown is a decimal place of a
  /// second.
  /// </summary>
  public class DbDateTimeMaskFormatElement_Millisecond<DbDateTime> : DbDateTimeNumericRangeFormatElementEditable<DbDateTime> where DbDateTime : struct
  {
    public DbDateTimeMaskFormatElement_Millisecond(string mask, DateTimeFormatInfo dateTimeFormatInfo, DbDateTimeElementEditor<DbDateTime> editor)
      : base(mask, dateTimeFormatInfo, DateTimePart.Time, editor) { }

    /// <summary>
    /// Largest value that fits in Mask.Length digits, for example 999 for "fff". The fallback of
    /// 999 is only reached for lengths outside 1 to 6.
    /// </summary>
    private int GetMax()
    {
      switch (Mask.Length)
      {
        case 1:
          return 9;
        case 2:
          return 99;
        case 3:
          return 999;
        case 4:
          return 9999;
        case 5:
          return 99999;
        case 6:
          return 999999;
      }
      return 999;
    }
    /// <summary>
    /// Microseconds per unit of the last shown digit. For example, "ff" gives 10000, so one unit is
    /// a hundredth of a second.
    /// </summary>
    private int GetSpeed()
    {
      switch (Mask.Length)
      {
        case 1:
          return 100000;
        case 2:
          return 10000;
        case 3:
          return 1000;
        case 4:
          return 100;
        case 5:
          return 10;
        case 6:
          return 1;
      }
      return 1;
    }

    public override DateTimeElementEditor CreateElementEditor(DbDateTime editedDateTime)
    {
      // Scales the microseconds down to the mask's precision. For example, 123456 µs with "fff" is
      // 123456 / 1000 = 123, shown in exactly 3 digits. Integer division drops the finer digits.
      return new DateTimeNumericRangeElementEditor(Editor.GetMicroseconds(editedDateTime) / GetSpeed(), 0, GetMax(), Mask.Length, Mask.Length);
    }

    public override DbDateTime ApplyElement(int result, DbDateTime editedDateTime)
    {
      // Scales back up. For example, 123 with "fff" becomes 123000 µs, so the digits below the
      // mask's precision are sent to SetMicroseconds as zero.
      return Editor.SetMicroseconds(result * GetSpeed(), editedDateTime);
    }
  }

  /// <summary>
  /// Same scheme as the millisecond element, but it uses nanoseconds and supports up to nine
  /// digits.
  /// </summary>
  public class DbDateTimeMaskFormatElement_Nanosecond<DbDateTime> : DbDateTimeNumericRangeFormatElementEditable<DbDateTime> where DbDateTime : struct
  {
    public DbDateTimeMaskFormatElement_Nanosecond(string mask, DateTimeFormatInfo dateTimeFormatInfo, DbDateTimeElementEditor<DbDateTime> editor)
      : base(mask, dateTimeFormatInfo, DateTimePart.Time, editor) { }

    private int GetMax()
    {
      switch (Mask.Length)
      {
        case 1:
          return 9;
        case 2:
          return 99;
        case 3:
          return 999;
        case 4:
          return 9999;
        case 5:
          return 99999;
        case 6:
          return 999999;
        case 7:
          return 9999999;
        case 8:
          return 99999999;
        case 9:
          return 999999999;
      }
      return 999;
    }
    /// <summary>
    /// Nanoseconds per unit of the last shown digit. For example, a 3-digit mask gives 1000000, so
    /// 123 shown means 123000000 ns.
    /// </summary>
    private int GetSpeed()
    {
      switch (Mask.Length)
      {
        case 1:
          return 100000000;
        case 2:
          return 10000000;
        case 3:
          return 1000000;
        case 4:
          return 100000;
        case 5:
          return 10000;
        case 6:
          return 1000;
        case 7:
          return 100;
        case 8:
          return 10;
        case 9:
          return 1;
      }
      return 1;
    }

    public override DateTimeElementEditor CreateElementEditor(DbDateTime editedDateTime)
    {
      // For example, 123456789 ns with a 6-digit mask is 123456789 / 1000 = 123456.
      return new DateTimeNumericRangeElementEditor(Editor.GetNanoseconds(editedDateTime) / GetSpeed(), 0, GetMax(), Mask.Length, Mask.Length);
    }

    public override DbDateTime ApplyElement(int result, DbDateTime editedDateTime)
    {
      return Editor.SetNanoseconds(result * GetSpeed(), editedDateTime);
    }
  }

  /// <summary>
  /// Fixed text inside the mask, such as separators or quoted text. It shows the same string
  /// whatever the value is and cannot be edited.
  /// </summary>
  public class DbDateTimeMaskFormatElementLiteral<DbDateTime> : DbDateTimeMaskFormatElement<DbDateTime> where DbDateTime : struct
  {
    private readonly string _literal;

    /// <summary>
    /// The mask argument is stored as the final display text. For quoted groups, CreateElement has
    /// already removed the quotes before passing it in.
    /// </summary>
    public DbDateTimeMaskFormatElementLiteral(string mask, DateTimeFormatInfo dateTimeFormatInfo, DbDateTimeElementEditor<DbDateTime> editor)
      : base(dateTimeFormatInfo, DateTimePart.None, editor)
    {
      _literal = mask;
    }

    public override bool Editable
    {
      get { return false; }
    }

    public string Literal
    {
      get { return _literal; }
    }

    public override string Format(DbDateTime formattedDateTime)
    {
      return Literal;
    }
  }

  public class DbDateTimeMaskFormatElement_Year<DbDateTime> : DbDateTimeNumericRangeFormatElementEditable<DbDateTime> where DbDateTime : struct
  {
    public DbDateTimeMaskFormatElement_Year(string mask, DateTimeFormatInfo dateTimeFormatInfo, DbDateTimeElementEditor<DbDateTime> editor)
      : base(mask, dateTimeFormatInfo, DateTimePart.Date, editor) { }

    public override DateTimeElementEditor CreateElementEditor(DbDateTime editedDateTime)
    {
      // Unlike the other numeric elements, the year uses a dedicated editor that is bounded by the
      // editor's MinYear and MaxYear. Mask.Length is passed so it knows how many digits to show.
      return new DbDateTimeYearElementEditor(Editor.GetYears(editedDateTime), Mask.Length, Editor.MinYear, Editor.MaxYear, DateTimeFormatInfo);
    }

    public override DbDateTime ApplyElement(int result, DbDateTime editedDateTime)
    {
      return Editor.SetYears(result, editedDateTime);
    }
  }

  public class DbDateTimeMaskFormatElement_h12<DbDateTime> : DbDateTimeNumericRangeFormatElementEditable<DbDateTime> where DbDateTime : struct
  {
    public DbDateTimeMaskFormatElement_h12(string mask, DateTimeFormatInfo dateTimeFormatInfo, DbDateTimeElementEditor<DbDateTime> editor)
      : base(mask, dateTimeFormatInfo, DateTimePart.Time, editor) { }

    public override DateTimeElementEditor CreateElementEditor(DbDateTime editedDateTime)
    {
      // Turns 24-hour time into 12-hour display, with 0 shown as 12. For example, 0 → 12, 13 → 1,
      // 12 → 12. The minimum width is 1 digit for "h" and 2 digits otherwise.
      int hours = Editor.GetHours(editedDateTime) % 12;
      if (hours == 0)
        hours = 12;
      return new DateTimeNumericRangeElementEditor(hours, 0, 12, Mask.Length == 1 ? 1 : 2, 2);
    }

    public override DbDateTime ApplyElement(int result, DbDateTime editedDateTime)
    {
      // Changes the hour but keeps the current AM/PM half. An entry of 12 means 0 within the half.
      // For example, at 15:00 entering 4 gives res 4 and shift 4 - 3 = 1, so the hour becomes 16.
      // At 15:00 entering 12 gives shift 0 - 3 = -3, so the hour becomes 12.
      int res = result == 12 ? 0 : result;
      int shift = res - Editor.GetHours(editedDateTime) % 12;
      int newHours = Editor.GetHours(editedDateTime) + shift;
      return Editor.SetHours(newHours, editedDateTime);
    }
  }

  public class DbDateTimeMaskFormatElement_H24<DbDateTime> : DbDateTimeNumericRangeFormatElementEditable<DbDateTime> where DbDateTime : struct
  {
    public DbDateTimeMaskFormatElement_H24(string mask, DateTimeFormatInfo dateTimeFormatInfo, DbDateTimeElementEditor<DbDateTime> editor)
      : base(mask, dateTimeFormatInfo, DateTimePart.Time, editor) { }

    public override DateTimeElementEditor CreateElementEditor(DbDateTime editedDateTime)
    {
      // Hours are shown as they are, from 0 to 23. "H" allows one digit and "HH" pads to two.
      return new DateTimeNumericRangeElementEditor(Editor.GetHours(editedDateTime), 0, 23, Mask.Length == 1 ? 1 : 2, 2);
    }

    public override DbDateTime ApplyElement(int result, DbDateTime editedDateTime)
    {
      return Editor.SetHours(result, editedDateTime);
    }
  }

  public class DbDateTimeMaskFormatElement_Min<DbDateTime> : DbDateTimeNumericRangeFormatElementEditable<DbDateTime> where DbDateTime : struct
  {
    public DbDateTimeMaskFormatElement_Min(string mask, DateTimeFormatInfo dateTimeFormatInfo, DbDateTimeElementEditor<DbDateTime> editor)
      : base(mask, dateTimeFormatInfo, DateTimePart.Time, editor) { }

    public override DateTimeElementEditor CreateElementEditor(DbDateTime editedDateTime)
    {
      // Minutes, 0 to 59. The minimum width is 1 for "m" and 2 for longer groups.
      return new DateTimeNumericRangeElementEditor(Editor.GetMinutes(editedDateTime), 0, 59, Mask.Length == 1 ? 1 : 2, 2);
    }

    public override DbDateTime ApplyElement(int result, DbDateTime editedDateTime)
    {
      return Editor.SetMinutes(result, editedDateTime);
    }
  }

  public class DbDateTimeMaskFormatElement_s<DbDateTime> : DbDateTimeNumericRangeFormatElementEditable<DbDateTime> where DbDateTime : struct
  {
    public DbDateTimeMaskFormatElement_s(string mask, DateTimeFormatInfo dateTimeFormatInfo, DbDateTimeElementEditor<DbDateTime> editor)
      : base(mask, dateTimeFormatInfo, DateTimePart.Time, editor) { }

    public override DateTimeElementEditor CreateElementEditor(DbDateTime editedDateTime)
    {
      // Seconds, 0 to 59. The width follows the same rule as minutes.
      return new DateTimeNumericRangeElementEditor(Editor.GetSeconds(editedDateTime), 0, 59, Mask.Length == 1 ? 1 : 2, 2);
    }

    public override DbDateTime ApplyElement(int result, DbDateTime editedDateTime)
    {
      return Editor.SetSeconds(result, editedDateTime);
    }
  }

  /// <summary>
  /// Switches the time between AM and PM. It derives from the general editable base, not the
  /// numeric one, because its editor works with designator strings.
  /// </summary>
  public class DbDateTimeMaskFormatElement_AmPm<DbDateTime> : DbDateTimeMaskFormatElementEditable<DbDateTime> where DbDateTime : struct
  {
    public DbDateTimeMaskFormatElement_AmPm(string mask, DateTimeFormatInfo dateTimeFormatInfo, DbDateTimeElementEditor<DbDateTime> editor)
      : base(mask, dateTimeFormatInfo, DateTimePart.Time, editor) { }

    public override DateTimeElementEditor CreateElementEditor(DbDateTime editedDateTime)
    {
      // Hours / 12 gives the current half: 0 for hours 0 to 11 and 1 for hours 12 to 23. The
      // culture's AM and PM designators are the choices shown.
      return new DateTimeElementEditorAmPm(Mask, Editor.GetHours(editedDateTime) / 12, DateTimeFormatInfo.AMDesignator, DateTimeFormatInfo.PMDesignator);
    }

    public override DbDateTime ApplyElement(int result, DbDateTime editedDateTime)
    {
      int oldHours = Editor.GetHours(editedDateTime);
      // Moves the hour by 12 for each step the half changes. For example, at 9:00 a result of 1
      // gives shift 12 * (1 - 0) = 12, so the hour becomes 21. At 21:00 a result of 0 gives -12,
      // so the hour becomes 9.
      int shift = 12 * (result - oldHours / 12);
      int newHours = oldHours + shift;
      // If the result would fall outside 0 to 23, it is clamped to that range.
      if (newHours < 0 || newHours > 23)
      {
        newHours = Math.Max(0, newHours);
        newHours = Math.Min(23, newHours);
      }
      return Editor.SetHours(newHours, editedDateTime);
    }
  }

  /// <summary>
  /// The ordered, read-only set of elements built from a mask, which can be enumerated and indexed.
  /// Formatting a value walks these elements in order.
  /// </summary>
  public class DbDateTimeMaskFormatInfo<DbDateTime> : IEnumerable<DbDateTimeMaskFormatElement<DbDateTime>> where DbDateTime : struct
  {
    /// <summary>
    /// Set once by the constructor from Parse and not changed afterwards.
    /// </summary>
    readonly protected IList<DbDateTimeMaskFormatElement<DbDateTime>> innerList;
    
    public int Count
    {
      get { return innerList.Count; }
    }

    #region IEnumerable<DbDateTimeMaskFormatElement<DbDateTime>> Members

    IEnumerator<DbDateTimeMaskFormatElement<DbDateTime>> IEnumerable<DbDateTimeMaskFormatElement<DbDateTime>>.GetEnumerator()
    {
      return innerList.GetEnumerator();
    }

    #endregion

    #region IEnumerable Members

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return innerList.GetEnumerator();
    }

    #endregion

    /// <summary>
    /// Index order is mask order. An index out of range fails in the underlying list.
    /// </summary>
    public DbDateTimeMaskFormatElement<DbDateTime> this[int index]
    {
      get { return innerList[index]; }
    }

    #region Parse mask

    /// <summary>
    /// Gets the length of the group of characters beginning at the start of the specified mask which represents a single element.
    /// </summary>
    /// <param name="mask">A DateFormat mask</param>
    /// <returns>The length in characters of the first group.</returns>
    /// <remarks>Elements in the mask like Date, Month, Year, and Day correspond to a group. This group is processed as a single element accounting for formatting and editing.</remarks>
    protected virtual int GetGroupLength(string mask)
    {
      // A quoted group runs up to the matching closing quote. Escaped quotes and double
      // backslashes are first replaced by two-character placeholders, so the indexes still match
      // the original mask. For example, 'a\'b' becomes 'a--b', the closing quote is found at 5,
      // and the group length is 6.
      if (mask.StartsWith("'") || mask.StartsWith("\""))
      {
        string maskWithoutdoubleMetaSequence = RemoveMetaSequence(mask);
        // The search starts at 1 so the opening quote is skipped. It returns -1 when there is no
        // closing quote, which the check below rejects.
        int endIndex = maskWithoutdoubleMetaSequence.IndexOf(mask[0], 1);
        if (endIndex <= 0)
          throw new ArgumentException(string.Format("Incorrect mask ({0}): closing quote expected", mask));
        return endIndex + 1;
      }
      // A backslash and the character after it form one two-character group. A lone trailing
      // backslash falls through to the one-character case, and CreateElement then rejects it.
      if (mask.StartsWith("\\") && mask.Length >= 2)
        return 2;
      // Any other non-specifier character is a group of 1. A specifier group is the run of
      // identical leading characters, capped as CreateElement caps it, so "yyyy" is one group of 4
      // and "yyMM" yields 2.
      if ("dFfghHmMstyz".IndexOf(mask[0]) < 0)
        return 1;
      // Month runs are capped at 4 and fraction runs at 7, which matches the caps in
      // CreateElement. Other letters have no cap, so "ddddd" is one group of 5.
      int maxLength = mask[0] == 'M' ? 4 : (mask[0] == 'f' || mask[0] == 'F') ? 7 : mask.Length;
      // Returns the index of the first character that differs. For example, "HH:mm" gives 2.
      for (int i = 1; i < Math.Min(mask.Length, maxLength); ++i)
      {
        if (mask[i] != mask[0])
          return i;
      }
      return Math.Min(mask.Length, maxLength);
    }

    /// <summary>
    /// Parses the specified mask.
    /// </summary>
    /// <param name="mask">The date format mask.</param>
    /// <param name="dateTimeFormatInfo">The DateTimeFormatInfo instance to be used.</param>
    /// <returns>A collection of MaskFormatElements which are retreived from the mask</returns>
    /// <remarks>The complete mask should be syntactically correct in order to be parsed correctly.</remarks>
    private IList<DbDateTimeMaskFormatElement<DbDateTime>> Parse(string mask, DateTimeFormatInfo dateTimeFormatInfo)
    {
      // One context is shared by every element of this mask. Day, month and year elements record
      // on it that they were seen.
      List<DbDateTimeMaskFormatElement<DbDateTime>> elements = new List<DbDateTimeMaskFormatElement<DbDateTime>>();
      string work = mask;
      DateTimeMaskFormatGlobalContext context = new DateTimeMaskFormatGlobalContext();
      while (work.Length > 0)
      {
        // The loop advances by GetGroupLength's result. Any change CreateElement makes to its own
        // elementLength does not affect the loop, so both methods must agree on where each group
        // ends.
        int groupLength = GetGroupLength(work);
        // The full mask is passed along only so that error messages can quote it.
        DbDateTimeMaskFormatElement<DbDateTime> element = CreateElement(mask, work, groupLength, dateTimeFormatInfo, context);
        elements.Add(element);
        work = work.Substring(groupLength);
      }
      return elements;
    }

    /// <summary>
    /// Creates an element described in a date format mask at the beginning of the specified input.
    /// </summary>
    /// <param name="mask">The date format mask which is used to build format info object</param>
    /// <param name="work">The input string which is currently parsed.</param>
    /// <param name="elementLength">The length of the element in characters from the input string.</param>
    /// <returns>An element of the mask created from the input string</returns>
    /// <remarks>
    /// Method analyzes the work string and corresponding mask.
    /// </remarks>
    protected virtual DbDateTimeMaskFormatElement<DbDateTime> CreateElement(string mask, string work, int elementLength, DateTimeFormatInfo dateTimeFormatInfo, DateTimeMaskFormatGlobalContext context)
    {
      DbDateTimeMaskFormatElement<DbDateTime> element;
      switch (work[0])
      {
        case 'd':
          // "ddd" and "dddd" are day names, which are shown but cannot be edited. "d" and "dd" are
          // day numbers that can be edited and are tied to the shared context.
          if (elementLength > 2)
          {
            element = new DbDateTimeMaskFormatElementNonEditable<DbDateTime>(work.Substring(0, elementLength), dateTimeFormatInfo, DateTimePart.Date, Editor);
          }
          else
          {
            element = new DbDateTimeMaskFormatElementDay<DbDateTime>(work.Substring(0, elementLength), dateTimeFormatInfo, context.Value, Editor);
            context.Value.DayProcessed = true;
          }
          break;
        case 'F':
        case 'f':
          // Up to six fraction digits can be edited as microseconds. A seventh digit, going beyond
          // microseconds, is shown through a non-editable element.
          if (elementLength > 7)
          {
            elementLength = 7;
          }
          if (elementLength > 6)
          {
            element = new DbDateTimeMaskFormatElementNonEditable<DbDateTime>(work.Substring(0, elementLength), dateTimeFormatInfo, DateTimePart.Time, Editor);
          }
          else
          {
            element = new DbDateTimeMaskFormatElement_Millisecond<DbDateTime>(work.Substring(0, elementLength), dateTimeFormatInfo, Editor);
          }
          break;
        case 'g':
          // Era text is display only.
          element = new DbDateTimeMaskFormatElementNonEditable<DbDateTime>(work.Substring(0, elementLength), dateTimeFormatInfo, DateTimePart.Date, Editor);
          break;
        case 'h':
          element = new DbDateTimeMaskFormatElement_h12<DbDateTime>(work.Substring(0, elementLength), dateTimeFormatInfo, Editor);
          break;
        case 'H':
          element = new DbDateTimeMaskFormatElement_H24<DbDateTime>(work.Substring(0, elementLength), dateTimeFormatInfo, Editor);
          break;
        case 'm':
          element = new DbDateTimeMaskFormatElement_Min<DbDateTime>(work.Substring(0, elementLength), dateTimeFormatInfo, Editor);
          break;
        case 'M':
          if (elementLength > 4)
          {
            elementLength = 4;
          }
          // The month element receives the whole context, while the day element receives only
          // context.Value. The month flag is set after the element is built.
          element = new DbDateTimeMaskFormatElement_Month<DbDateTime>(work.Substring(0, elementLength), dateTimeFormatInfo, context, Editor);
          context.Value.MonthProcessed = true;
          break;
        case 's':
          element = new DbDateTimeMaskFormatElement_s<DbDateTime>(work.Substring(0, elementLength), dateTimeFormatInfo, Editor);
          break;
        case 't':
          element = new DbDateTimeMaskFormatElement_AmPm<DbDateTime>(work.Substring(0, elementLength), dateTimeFormatInfo, Editor);
          break;
        case 'y':
          element = new DbDateTimeMaskFormatElement_Year<DbDateTime>(work.Substring(0, elementLength), dateTimeFormatInfo, Editor);
          context.Value.YearProcessed = true;
          break;
        case 'z':
          // The time zone offset is display only. It is marked as touching both the date and time
          // parts.
          element = new DbDateTimeMaskFormatElementNonEditable<DbDateTime>(work.Substring(0, elementLength), dateTimeFormatInfo, DateTimePart.Both, Editor);
          break;
        // The time and date separators are single characters, kept as non-editable elements of the
        // time or date part.
        case ':':
          elementLength = 1;
          element = new DbDateTimeMaskFormatElementNonEditable<DbDateTime>(work.Substring(0, elementLength), dateTimeFormatInfo, DateTimePart.Time, Editor);
          break;
        case '/':
          elementLength = 1;
          element = new DbDateTimeMaskFormatElementNonEditable<DbDateTime>(work.Substring(0, elementLength), dateTimeFormatInfo, DateTimePart.Date, Editor);
          break;
        case '"':
        case '\'':
          {
            // This repeats the quote search from GetGroupLength, so a missing closing quote is
            // also reported here.
            string maskWithoutMetasequence = RemoveMetaSequence(work);
            int idx = maskWithoutMetasequence.IndexOf(work[0], 1);
            if (idx <= 0)
              throw new ArgumentException(string.Format("Incorrect mask ({0}): closing quote expected", mask));
            string maskSubstring = work.Substring(0, idx + 1);
            string formatSubstring;
            // Formatting DateTime.MinValue with only the quoted text makes .NET remove the quotes
            // and resolve escapes, giving the plain literal. For example, 'at' becomes at.
            formatSubstring = DateTime.MinValue.ToString(maskSubstring, dateTimeFormatInfo);
            element = new DbDateTimeMaskFormatElementLiteral<DbDateTime>(formatSubstring, dateTimeFormatInfo, Editor);
            elementLength = idx + 1;
          }
          break;
        case '\\':
          if (work.Length >= 2)
          {
            // The escaped character alone becomes the literal, without the backslash.
            element = new DbDateTimeMaskFormatElementLiteral<DbDateTime>(work.Substring(1, 1), dateTimeFormatInfo, Editor);
            elementLength = 2;
            
          }
          else
          {
            throw new ArgumentException(string.Format("Incorrect mask ({0}): character expected after '\\'", mask));
          }
          break;
        default:
          // Any character that is not a specifier is kept as a single-character literal.
          elementLength = 1;
          element = new DbDateTimeMaskFormatElementLiteral<DbDateTime>(work.Substring(0, 1), dateTimeFormatInfo, Editor);
          break;
      }
      return element;
    }

    /// <summary>
    /// Expands the standard date format.
    /// </summary>
    /// <param name="format">The date format string.</param>
    /// <param name="info">The DateTimeFormatInfo instance to be used.</param>
    /// <returns>An expanded date format.</returns>
    protected virtual string ExpandFormat(string format, DateTimeFormatInfo info)
    {
      // A null or empty format is treated as "G", which is the short date followed by the long
      // time.
      if (format == null || format.Length == 0)
        format = "G";
      // A single letter is a standard format and is replaced by the matching pattern of the given
      // culture. Letters that are not listed here fall through and are returned as they are.
      if (format.Length == 1)
      {
        switch (format[0])
        {
          case 'd':
            return info.ShortDatePattern;
          case 'D':
            return info.LongDatePattern;
          case 't':
            return info.ShortTimePattern;
          case 'T':
            return info.LongTimePattern;
          case 'f':
            return info.LongDatePattern + " " + info.ShortTimePattern;
          case 'F':
            return info.FullDateTimePattern;
          case 'g':
            return info.ShortDatePattern + " " + info.ShortTimePattern;
          case 'G':
            return info.ShortDatePattern + " " + info.LongTimePattern;
          case 'M':
          case 'm':
            return info.MonthDayPattern;
          case 'R':
          case 'r':
            return info.RFC1123Pattern;
          case 's':
            return info.SortableDateTimePattern;
          case 'u':
            return info.UniversalSortableDateTimePattern;
          case 'Y':
          case 'y':
            return info.YearMonthPattern;
        }
      }

      // "%x" is the .NET way to use a single custom specifier on its own. For example, "%d" is
      // reduced to "d" and parsed as a day element, not as the short date pattern.
      if (format.Length == 2 && format[0] == '%')
      {
        format = format.Substring(1);
      }

      return format;
    }
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="DbDateTimeMaskFormatInfo{DbDateTime}"/> class with the specified mask.
    /// </summary>
    /// <param name="mask">Mask which format info should be built to.</param>
    /// <param name="dateTimeFormatInfo">DateTimeFormatInfo used in the mask.</param>
    /// <param name="editor">Editor.</param>
    public DbDateTimeMaskFormatInfo(string mask, DateTimeFormatInfo dateTimeFormatInfo, DbDateTimeElementEditor<DbDateTime> editor)
    {
      // The editor must be assigned before Parse runs, because CreateElement passes Editor to
      // every element it builds.
      this.editor = editor;
      string formatString = ExpandFormat(mask, dateTimeFormatInfo);
      innerList = Parse(formatString, dateTimeFormatInfo);
    }

    private readonly DbDateTimeElementEditor<DbDateTime> editor;

    protected DbDateTimeElementEditor<DbDateTime> Editor
    {
      get { return editor; }
    }

    /// <summary>
    /// Returns formatted value of the specified date time value.
    /// </summary>
    /// <param name="formatted">A value to be formatted.</param>
    /// <returns>Formatted value.</returns>
    public string Format(DbDateTime formatted)
    {
      // With no elements, Count - 1 is -1, so the loop does not run and an empty string is
      // returned.
      return Format(formatted, 0, Count - 1);
    }

    #region Format
    /// <summary>
    /// Both indexes are inclusive. For example, Format(v, 0, 2) joins the text of the first three
    /// elements.
    /// </summary>
    public string Format(DbDateTime formatted, int startFormatIndex, int endFormatIndex)
    {
      string res = string.Empty;
      for (int i = startFormatIndex; i <= endFormatIndex; i++)
      {
        res += this[i].Format(formatted);
      }
      return res;
    }
    #endregion

    public DateTimePart DateTimeParts
    {
      get
      {
        // Combines the part flags of all elements, so a mask containing only time specifiers
        // reports Time. Literals add None.
        DateTimePart res = DateTimePart.None;
        foreach (DbDateTimeMaskFormatElement<DbDateTime> element in this)
          res |= element.DateTimePart;
        return res;
      }
    }

    /// <summary>
    /// Replaces escaped backslashes and escaped quote characters in the mask fragment with "--".
    /// </summary>
    /// <param name="maskFragment">Mask fragment.</param>
    /// <returns>Updated mask.</returns>
    private string RemoveMetaSequence(string maskFragment)
    {
      // Double backslashes are replaced first, so that in \\' the backslash pair is not read as
      // escaping the quote. Each replacement keeps the length at two characters, so indexes found
      // in the result still point into the original fragment. The fragment's first character is
      // used as the quote character, so the fragment must not be empty.
      return maskFragment.Replace("\\\\", @"--")
        .Replace(@"\" + maskFragment[0], @"--");
    }
  }
}
