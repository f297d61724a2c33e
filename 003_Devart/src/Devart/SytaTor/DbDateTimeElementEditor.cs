/*
 * Defines the component-wise get and set operations that a database-specific date/time struct must
 * supply. It also defines equality, parsing, formatting and creation from a DateTime. Nanoseconds
 * are optional: the base versions throw NotSupportedException unless overridden. The year and
 * month editors build on a numeric range editor. The year editor clamps the initial year and
 * limits short masks to 0..99. The month editor can display month names and pick a month from
 * typed text.
 */
using System;
using DevExpress.Data.Mask;
using System.Globalization;

namespace Devart.SytaTor
{
    #region Base

    /// <summary>
    /// This element editor should be used as a base for any database-specific element editor implementations
    /// </summary>
    /// <typeparam name="DbDateTime">Structure of specific DateTime data type associated with the current database</typeparam>
    public abstract class DbDateTimeElementEditor<DbDateTime>
        where DbDateTime: struct
    {
        /// <summary>
        /// Each setter returns a new value rather than changing its argument, because the struct is
        /// passed by copy.
        /// </summary>
        public abstract int GetMicroseconds(DbDateTime value);
        public abstract DbDateTime SetMicroseconds(int microseconds, DbDateTime value);

        public abstract int GetSeconds(DbDateTime value);
        public abstract DbDateTime SetSeconds(int seconds, DbDateTime value);

        public abstract int GetMinutes(DbDateTime value);
        public abstract DbDateTime SetMinutes(int minutes, DbDateTime value);

        public abstract int GetHours(DbDateTime value);
        public abstract DbDateTime SetHours(int hours, DbDateTime value);

        public abstract int GetDays(DbDateTime value);
        public abstract DbDateTime SetDays(int days, DbDateTime value);

        public abstract int GetMonths(DbDateTime value);
        public abstract DbDateTime SetMonths(int months, DbDateTime value);

        public abstract int GetYears(DbDateTime value);
        public abstract DbDateTime SetYears(int years, DbDateTime value);


        /// <summary>
        /// Callers may use nanoseconds only with subclasses that override both members.
        /// </summary>
        public virtual int GetNanoseconds(DbDateTime value)
        {
            throw new NotSupportedException();
        }

        public virtual DbDateTime SetNanoseconds(int nanoseconds, DbDateTime value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The defaults are DateTime's own limits, 1 through 9999.
        /// </summary>
        public virtual int MinYear
        {
            get { return DateTime.MinValue.Year; }
        }
        public virtual int MaxYear
        {
            get { return DateTime.MaxValue.Year; }
        }

        /// <summary>
        /// Both lower bounds default to 1 and are overridable.
        /// </summary>
        public virtual int MinMonthValue
        {
            get { return 1; }
        }
        public virtual int MinDayValue
        {
            get { return 1; }
        }

        public abstract bool Equals(DbDateTime? x, DbDateTime? y);
        public abstract DbDateTime Parse(string value, IFormatProvider formatProvider);
        public abstract string Format(DbDateTime formattedDateTime, string mask, DateTimeFormatInfo formatInfo);

        /// <summary>
        /// Creates a database-specific type with same value as source .NET's DateTime object instance
        /// </summary>
        /// <param name="initial">The initial DateTime value</param>
        /// <returns>DbDateTime initialized with same value as initial DateTime</returns>
        public abstract DbDateTime Create(DateTime initial);
    }

    #endregion

    #region Year
    /// <summary>
    /// This element editor can be used to enter/edit the year value using mask like 'yy' or 'yyyy'
    /// </summary>
    public class DbDateTimeYearElementEditor : DateTimeNumericRangeElementEditor
    {
        private readonly int _maskLength;
        private readonly DateTimeFormatInfo _dateTimeFormatInfo;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DbDateTimeYearElementEditor(int initialYear, int maskLength, int minYear, int maxYear, DateTimeFormatInfo dateTimeFormatInfo)
            : base(maskLength < 4 ? 0 : minYear, maskLength < 4 ? 99 : maxYear, maskLength == 2 ? 2 : 1, maskLength > 3 ? 4 : 2)
        {
            _maskLength = maskLength;
            _dateTimeFormatInfo = dateTimeFormatInfo;

            // The year is clamped to the full range first and then cut to two digits for short
            // masks: 2024 with a 'yy' mask becomes 24, and 12000 with a max of 9999 and a 4-digit
            // mask becomes 9999.
            int value = initialYear;
            value = Math.Min(value, maxYear);
            value = Math.Max(value, minYear);
            value = maskLength < 4 ? value % 100 : value;

            SetUntouchedValue(value);
        }

        public override int MinDigits
        {
            get
            {
                // Only an exact length of 4 follows the digits typed so far, clamped to 1..4. Two
                // digits entered give 2, and none gives 1. Every other length uses the base value.
                if (_maskLength == 4)
                {
                    if (this.digitsEntered < 1)
                        return 1;

                    if (this.digitsEntered > 4)
                        return 4;

                    return this.digitsEntered;
                }

                return base.MinDigits;
            }
        }
    }
    #endregion

    #region Month

    /// <summary>
    /// This element editor can be used to enter/edit the month value using mask like 'mm' or 'mmm'
    /// </summary>
    public class DbDateTimeMonthElementEditor : DateTimeNumericRangeElementEditor
    {
        private readonly string[] _monthsNames;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DbDateTimeMonthElementEditor(int initialValue, int minDigits, int minValue, string[] monthsNames)
            : base(initialValue, minValue, 12, minDigits, 2)
        {
            // Index 12 is read, so a non-null array needs at least 13 entries. A non-empty 13th
            // name, as in a 13-month calendar, drops the names and falls back to numbers.
            _monthsNames = monthsNames;
            if (_monthsNames != null && _monthsNames[12] != null && _monthsNames[12].Length > 0)
                _monthsNames = null;
        }

        public override string DisplayText
        {
            get 
            {
                // Values outside 1..12 show numeric text even when names are present.
                if (_monthsNames == null || CurrentValue < 1 || CurrentValue > 12)
                    return base.DisplayText;

                return _monthsNames[CurrentValue - 1];
            }
        }

        // Causes month name insert and moving to next value (Upper limit is 12, lower limit is "minValue")
        public override bool Insert(string inserted)
        {
            // Both searches start at the month after the current one and check the current month
            // last. With CurrentValue 3, the order is 4, 5, …, 12, 1, 2, 3.
            if (_monthsNames != null)
            {
                // Matching ignores case using the current culture's lowercasing.
                string str = inserted.ToLower();
                if (inserted.Length > 0)
                    for (int i = 0; i < 12; i++)
                    {
                        int b = ((CurrentValue + i) % 12) + 1;
                        if (_monthsNames[b - 1].ToLower() == str)
                        {
                            SetUntouchedValue(b);
                            return true;
                        }
                    }

                // A single letter steps through the months with that initial. With January
                // current, typing 'j' selects June, then July, then January again.
                if (str.Length == 1)
                    for (int i = 0; i < 12; i++)
                    {
                        int b = ((CurrentValue + i) % 12) + 1;
                        string s = _monthsNames[b - 1];
                        if (s.ToLower().Substring(0, 1) == str)
                        {
                            SetUntouchedValue(b);
                            return true;
                        }
                    }
            }

            // Reached when no names are set, the input is empty, or nothing matched, so digits are
            // handled by the base editor.
            return base.Insert(inserted);
        }
    }
    #endregion
}
