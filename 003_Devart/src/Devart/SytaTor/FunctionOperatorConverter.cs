/*
 * Rewrites a grid view's column filters so that date functions are replaced by fixed dates or
 * date-range comparisons, computed from the local clock at the moment of the call.
 * FunctionOperatorToCriteriaOperator walks every column filter and hands its criteria to
 * ReplaceFunctionOperator. That method recurses through group and binary operators and sends each
 * function operator it meets to ConvertFunctionToCriteriaOperator. The converter either yields a
 * constant date or builds bounds through one of the Get* builders, which rely on the week and
 * month helpers at the end. Week boundaries follow the current culture's first day of week, with
 * Sunday handled apart from every other setting.
 */
using System;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Columns;
using DevExpress.Data.Filtering;
using DevExpress.XtraGrid;
using System.Globalization;

namespace Devart.SytaTor
{
    /// <summary>
    /// Converts function operators to criteria operators
    /// </summary>
    public static class FunctionOperatorConverter
    {
        /// <summary>
        /// Converts function operators in all the column filters into criteria operators.
        /// </summary>
        /// <param name="viewFilter">View filter</param>
        public static void FunctionOperatorToCriteriaOperator(ViewFilter viewFilter)
        {
            // Each column's filter is visited by index; the loop only reassigns filters and never
            // adds or removes entries, so the count stays stable.
            for (int i = 0; i < viewFilter.Count; i++)
            {
                ViewColumnFilterInfo fi = viewFilter[i];
                // A non-null result means the whole criteria was a function operator and must be
                // swapped. Null means either nothing matched, or any matches inside group and
                // binary operators were written into those operators directly.
                CriteriaOperator so = ReplaceFunctionOperator(fi.Filter.FilterCriteria);
                if (so != null)
                {
                    // The filter is rebuilt around the new criteria because only the root operator
                    // changed.
                    fi.Filter = new ColumnFilterInfo(so);
                }
            }
        }


        /// <summary>
        /// Returns a replacement only when co itself is a function operator. For group and binary
        /// operators it recurses into the children, stores any replacement in the parent's operand
        /// slot, and still returns null so the caller keeps the parent. Other operator kinds, and
        /// null, fall through with no change.
        /// </summary>
        static CriteriaOperator ReplaceFunctionOperator(CriteriaOperator co)
        {
            CriteriaOperator so = null;

            //Replacing function with criteria operation
            FunctionOperator fo = co as FunctionOperator;
            // A function operator is converted as a whole; its arguments are not searched, so
            // functions nested inside it stay as they are.
            if (fo != null)
            {
                // This may return null when the function type has no mapping, which the caller
                // treats as no change.
                return ConvertFunctionToCriteriaOperator(fo);
            }

            //Check each function operator in group and replace if possible
            GroupOperator gro = co as GroupOperator;
            if (gro != null)
            {
                // Operands are replaced by index, so the group keeps its order and its And/Or
                // type.
                for (int i = 0; i < gro.Operands.Count; i++)
                {
                    so = ReplaceFunctionOperator(gro.Operands[i]);
                    if (so != null)
                    {
                        gro.Operands[i] = so;
                    }
                }
            }
            else
            {
                // Only binary operators are descended into here; any other operator kind is left
                // as it is without visiting its children.
                BinaryOperator bo = co as BinaryOperator;
                if (bo != null)
                {
                    // Both sides are checked, so a comparison such as Column >=
                    // LocalDateTimeThisMonth() becomes Column >= a fixed first-of-month date.
                    so = ReplaceFunctionOperator(bo.LeftOperand);
                    if (so != null)
                    {
                        bo.LeftOperand = so;
                    }
                    so = ReplaceFunctionOperator(bo.RightOperand);
                    if (so != null)
                    {
                        bo.RightOperand = so;
                    }
                }
            }
            // Null is returned for group, binary and unmatched inputs alike, even when children
            // were replaced.
            return null;
        }


        /// <summary>
        /// Maps one function operator to its replacement. The LocalDateTime cases yield a single
        /// constant date value. The IsOutlookInterval cases return one comparison, or an And group
        /// of two, on the function's first argument. Any other function type yields null and is
        /// left unchanged by the caller.
        /// </summary>
        static CriteriaOperator ConvertFunctionToCriteriaOperator(FunctionOperator fo)
        {
            CriteriaOperator so = null; //criteria operator
            // Midnight of the local current day; every constant except LocalDateTimeNow is derived
            // from it, so those values carry no time part.
            DateTime today = DateTime.Now.Date; //today
            
            switch (fo.OperatorType)
            {
                case FunctionOperatorType.LocalDateTimeNextWeek:
                    // Start of the next week under the current culture; with Monday as first day,
                    // on a Wednesday this is five days ahead.
                    so = new OperandValue( GetNextWeekStart(today) );

                    break;

                case FunctionOperatorType.LocalDateTimeNextMonth:
                    so = new OperandValue(GetMonthAfter(today));

                    break;

                case FunctionOperatorType.LocalDateTimeNextYear:
                    // January 1 of the following year, the exclusive end of the current year.
                    so = new OperandValue( new DateTime( today.Year + 1, 1, 1 ) );

                    break;

                case FunctionOperatorType.LocalDateTimeThisWeek:
                    so = new OperandValue( GetThisWeekStart(today) );

                    break;

                case FunctionOperatorType.LocalDateTimeThisMonth:
                    so = new OperandValue( new DateTime( today.Year, today.Month, 1 ) );
                    
                    break;

                case FunctionOperatorType.LocalDateTimeThisYear:
                    so = new OperandValue( new DateTime( today.Year, 1, 1 ) );

                    break;

                case FunctionOperatorType.LocalDateTimeNow:
                    // Unlike the other cases, this keeps the current time of day, taken from a
                    // fresh clock read.
                    so = new OperandValue( DateTime.Now );

                    break;

                case FunctionOperatorType.LocalDateTimeToday:
                    so = new OperandValue( today );

                    break;

                case FunctionOperatorType.LocalDateTimeTomorrow:
                    so = new OperandValue(today.AddDays(1));

                    break;

                case FunctionOperatorType.LocalDateTimeYesterday:
                    so = new OperandValue(today.AddDays(-1));

                    break;

                case FunctionOperatorType.LocalDateTimeDayAfterTomorrow:
                    so = new OperandValue(today.AddDays(2));

                    break;

                case FunctionOperatorType.LocalDateTimeLastWeek:
                    so = new OperandValue( GetLastWeekStart(today) );

                    break;

                // With Monday as first day, on a Wednesday this is 5 + 7 = 12 days ahead.
                case FunctionOperatorType.LocalDateTimeTwoWeeksAway:
                    // Start of the week after next.
                    so = new OperandValue( GetNextWeekStart(today).AddDays(7) );

                    break;
                
                // Interval checks return at once. Each builder compares fo.Operands[0], so these
                // functions must carry the tested value as their first argument.
                case FunctionOperatorType.IsOutlookIntervalBeyondThisYear:
                    return GetBeyondThisYear(fo);

                case FunctionOperatorType.IsOutlookIntervalEarlierThisMonth:
                    return GetEarlierThisMonth(fo);

                case FunctionOperatorType.IsOutlookIntervalEarlierThisWeek:
                    return GetEarlierThisWeek(fo);

                case FunctionOperatorType.IsOutlookIntervalEarlierThisYear:
                    return GetEarlierThisYear(fo);

                case FunctionOperatorType.IsOutlookIntervalLastWeek:
                    return GetLastWeek(fo);

                case FunctionOperatorType.IsOutlookIntervalLaterThisMonth:
                    return GetLaterThisMonth(fo);

                case FunctionOperatorType.IsOutlookIntervalLaterThisWeek:
                    return GetLaterThisWeek(fo);

                case FunctionOperatorType.IsOutlookIntervalLaterThisYear:
                    return GetLaterThisYear(fo);

                case FunctionOperatorType.IsOutlookIntervalNextWeek:
                    return GetNextWeek(fo);

                case FunctionOperatorType.IsOutlookIntervalPriorThisYear:
                    return GetPriorThisYear(fo);

                case FunctionOperatorType.IsOutlookIntervalToday:
                    return GetToday(fo);

                case FunctionOperatorType.IsOutlookIntervalTomorrow:
                    return GetTomorrow(fo);

                case FunctionOperatorType.IsOutlookIntervalYesterday:
                    return GetYesterday(fo);
            }

            // Still null unless one of the LocalDateTime cases above assigned a value.
            return so;
        }

        /// <summary>
        /// A single upper bound: values strictly before January 1 of the current year match, with
        /// no lower limit.
        /// </summary>
        static CriteriaOperator GetPriorThisYear(FunctionOperator fo)
        {
            DateTime today = DateTime.Now.Date; //today

            BinaryOperator bo1 = new BinaryOperator(); //value < start of this year
            bo1.OperatorType = BinaryOperatorType.Less;
            bo1.LeftOperand = fo.Operands[0];
            bo1.RightOperand = new DateTime(today.Year, 1, 1);

            return bo1;
        }

        /// <summary>
        /// A single lower bound: anything from January 1 of next year onward matches, with no upper
        /// limit.
        /// </summary>
        static CriteriaOperator GetBeyondThisYear(FunctionOperator fo)
        {
            DateTime today = DateTime.Now.Date; //today

            BinaryOperator bo1 = new BinaryOperator(); //value >= start of next year
            bo1.OperatorType = BinaryOperatorType.GreaterOrEqual;
            bo1.LeftOperand = fo.Operands[0];
            bo1.RightOperand = new DateTime(today.Year + 1, 1, 1);

            return bo1;
        }

        /// <summary>
        /// Half-open range from the first of the month up to, but excluding, today's midnight. On
        /// the first day of a month both bounds are the same date, so nothing matches.
        /// </summary>
        static CriteriaOperator GetEarlierThisMonth(FunctionOperator fo)
        {
            DateTime today = DateTime.Now.Date; //today

            BinaryOperator bo1 = new BinaryOperator(); //value >= start of this month
            bo1.OperatorType = BinaryOperatorType.GreaterOrEqual;
            bo1.LeftOperand = fo.Operands[0];
            bo1.RightOperand = new DateTime( today.Year, today.Month, 1 );

            BinaryOperator bo2 = new BinaryOperator(); //value < today
            bo2.OperatorType = BinaryOperatorType.Less;
            bo2.LeftOperand = fo.Operands[0];
            bo2.RightOperand = today;

            // Both comparisons share the function's operand object, and the And group requires
            // both bounds to hold.
            return new GroupOperator(GroupOperatorType.And, new CriteriaOperator[] { bo1, bo2 });
        }

        /// <summary>
        /// On the first day of the week the start equals today, so the range is empty.
        /// </summary>
        static CriteriaOperator GetEarlierThisWeek(FunctionOperator fo)
        {
            DateTime today = DateTime.Now.Date; //today

            BinaryOperator bo1 = new BinaryOperator(); //value >= start of this week
            bo1.OperatorType = BinaryOperatorType.GreaterOrEqual;
            bo1.LeftOperand = fo.Operands[0];
            DateTime weekStart = GetThisWeekStart(today);
            bo1.RightOperand = weekStart;

            BinaryOperator bo2 = new BinaryOperator(); //value < today
            bo2.OperatorType = BinaryOperatorType.Less;
            bo2.LeftOperand = fo.Operands[0];
            bo2.RightOperand = today;

            return new GroupOperator(GroupOperatorType.And, new CriteriaOperator[] { bo1, bo2 });
        }

        /// <summary>
        /// On January 1 both bounds are the same date, so nothing matches.
        /// </summary>
        static CriteriaOperator GetEarlierThisYear(FunctionOperator fo)
        {
            DateTime today = DateTime.Now.Date; //today

            BinaryOperator bo1 = new BinaryOperator(); //value >= start of this year
            bo1.OperatorType = BinaryOperatorType.GreaterOrEqual;
            bo1.LeftOperand = fo.Operands[0];
            DateTime yearStart = new DateTime(today.Year, 1, 1);
            bo1.RightOperand = yearStart;

            BinaryOperator bo2 = new BinaryOperator(); //value < today
            bo2.OperatorType = BinaryOperatorType.Less;
            bo2.LeftOperand = fo.Operands[0];
            bo2.RightOperand = today;

            return new GroupOperator(GroupOperatorType.And, new CriteriaOperator[] { bo1, bo2 });
        }

        /// <summary>
        /// Covers the whole previous week: from the week start seven days before this week's start,
        /// up to this week's start, excluded.
        /// </summary>
        static CriteriaOperator GetLastWeek(FunctionOperator fo)
        {
            DateTime today = DateTime.Now.Date; //today

            BinaryOperator bo1 = new BinaryOperator(); //value >= start of last week
            bo1.OperatorType = BinaryOperatorType.GreaterOrEqual;
            bo1.LeftOperand = fo.Operands[0];
            bo1.RightOperand = GetLastWeekStart(today);

            BinaryOperator bo2 = new BinaryOperator(); //value < start of this week
            bo2.OperatorType = BinaryOperatorType.Less;
            bo2.LeftOperand = fo.Operands[0];
            bo2.RightOperand = GetThisWeekStart(today);

            return new GroupOperator(GroupOperatorType.And, new CriteriaOperator[] { bo1, bo2 });
        }

        /// <summary>
        /// Starts from tomorrow, so today is excluded. On the last day of a month tomorrow equals
        /// the start of next month, giving an empty range.
        /// </summary>
        static CriteriaOperator GetLaterThisMonth(FunctionOperator fo)
        {
            DateTime today = DateTime.Now.Date; //today

            BinaryOperator bo1 = new BinaryOperator(); //value >= tomorrow
            bo1.OperatorType = BinaryOperatorType.GreaterOrEqual;
            bo1.LeftOperand = fo.Operands[0];
            bo1.RightOperand = today.AddDays(1);

            BinaryOperator bo2 = new BinaryOperator(); //value < start of next month
            bo2.OperatorType = BinaryOperatorType.Less;
            bo2.LeftOperand = fo.Operands[0];
            bo2.RightOperand = GetMonthAfter(today);

            return new GroupOperator(GroupOperatorType.And, new CriteriaOperator[] { bo1, bo2 });
        }

        /// <summary>
        /// On the last day of the week, tomorrow equals next week's start, so the range is empty.
        /// </summary>
        static CriteriaOperator GetLaterThisWeek(FunctionOperator fo)
        {
            DateTime today = DateTime.Now.Date; //today

            BinaryOperator bo1 = new BinaryOperator(); //value >= tomorrow
            bo1.OperatorType = BinaryOperatorType.GreaterOrEqual;
            bo1.LeftOperand = fo.Operands[0];
            bo1.RightOperand = today.AddDays(1);

            BinaryOperator bo2 = new BinaryOperator(); //value < start of next week
            bo2.OperatorType = BinaryOperatorType.Less;
            bo2.LeftOperand = fo.Operands[0];
            bo2.RightOperand = GetNextWeekStart(today);

            return new GroupOperator(GroupOperatorType.And, new CriteriaOperator[] { bo1, bo2 });
        }

        /// <summary>
        /// On December 31, tomorrow equals January 1 of next year, so the range is empty.
        /// </summary>
        static CriteriaOperator GetLaterThisYear(FunctionOperator fo)
        {
            DateTime today = DateTime.Now.Date; //today

            BinaryOperator bo1 = new BinaryOperator(); //value >= tomorrow
            bo1.OperatorType = BinaryOperatorType.GreaterOrEqual;
            bo1.LeftOperand = fo.Operands[0];
            bo1.RightOperand = today.AddDays(1);

            BinaryOperator bo2 = new BinaryOperator(); //value < start of next year
            bo2.OperatorType = BinaryOperatorType.Less;
            bo2.LeftOperand = fo.Operands[0];
            bo2.RightOperand = new DateTime(today.Year + 1, 1, 1);

            return new GroupOperator(GroupOperatorType.And, new CriteriaOperator[] { bo1, bo2 });
        }

        /// <summary>
        /// The upper bound is the day after next week's last day, which is the start of the week
        /// after next, so every time on that last day is included.
        /// </summary>
        static CriteriaOperator GetNextWeek(FunctionOperator fo)
        {
            DateTime today = DateTime.Now.Date; //today

            BinaryOperator bo1 = new BinaryOperator(); //value >= start of next week
            bo1.OperatorType = BinaryOperatorType.GreaterOrEqual;
            bo1.LeftOperand = fo.Operands[0];
            bo1.RightOperand = GetNextWeekStart(today);

            BinaryOperator bo2 = new BinaryOperator(); //value < day after the end of next week
            bo2.OperatorType = BinaryOperatorType.Less;
            bo2.LeftOperand = fo.Operands[0];
            bo2.RightOperand = GetNextWeekEnd(today).AddDays(1);

            return new GroupOperator(GroupOperatorType.And, new CriteriaOperator[] { bo1, bo2 });
        }

        /// <summary>
        /// The range runs from today's midnight to tomorrow's, excluded, so it matches any time of
        /// day today.
        /// </summary>
        static CriteriaOperator GetToday(FunctionOperator fo)
        {
            DateTime today = DateTime.Now.Date; //today

            BinaryOperator bo1 = new BinaryOperator(); //value >= today
            bo1.OperatorType = BinaryOperatorType.GreaterOrEqual;
            bo1.LeftOperand = fo.Operands[0];
            bo1.RightOperand = today;

            BinaryOperator bo2 = new BinaryOperator(); //value < tomorrow
            bo2.OperatorType = BinaryOperatorType.Less;
            bo2.LeftOperand = fo.Operands[0];
            bo2.RightOperand = today.AddDays(1);

            return new GroupOperator(GroupOperatorType.And, new CriteriaOperator[] { bo1, bo2 });
        }

        /// <summary>
        /// One full day: from tomorrow's midnight up to, but excluding, the day after.
        /// </summary>
        static CriteriaOperator GetTomorrow(FunctionOperator fo)
        {
            DateTime today = DateTime.Now.Date; //today

            BinaryOperator bo1 = new BinaryOperator(); //value >= tomorrow
            bo1.OperatorType = BinaryOperatorType.GreaterOrEqual;
            bo1.LeftOperand = fo.Operands[0];
            bo1.RightOperand = today.AddDays(1);

            BinaryOperator bo2 = new BinaryOperator(); //value < day after tomorrow
            bo2.OperatorType = BinaryOperatorType.Less;
            bo2.LeftOperand = fo.Operands[0];
            bo2.RightOperand = today.AddDays(2);

            return new GroupOperator(GroupOperatorType.And, new CriteriaOperator[] { bo1, bo2 });
        }

        /// <summary>
        /// One full day: from yesterday's midnight up to today's midnight, excluded.
        /// </summary>
        static CriteriaOperator GetYesterday(FunctionOperator fo)
        {
            DateTime today = DateTime.Now.Date; //today

            BinaryOperator bo1 = new BinaryOperator(); //value >= yesterday
            bo1.OperatorType = BinaryOperatorType.GreaterOrEqual;
            bo1.LeftOperand = fo.Operands[0];
            bo1.RightOperand = today.AddDays(-1);

            BinaryOperator bo2 = new BinaryOperator(); //value < today
            bo2.OperatorType = BinaryOperatorType.Less;
            bo2.LeftOperand = fo.Operands[0];
            bo2.RightOperand = today;

            return new GroupOperator(GroupOperatorType.And, new CriteriaOperator[] { bo1, bo2 });
        }

        #region Helper date methods

        /// <summary>
        /// Steps back to the first day of value's week. Only Sunday is treated as a distinct first
        /// day; any other culture setting is handled as Monday. For a Wednesday (DayOfWeek 3),
        /// Sunday-first subtracts 3 days and Monday-first subtracts 2. The time part of value is
        /// kept, so callers pass a date already at midnight.
        /// </summary>
        static DateTime GetThisWeekStart(DateTime value)
        {
            int day = (int)value.DayOfWeek;
            DayOfWeek d = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            if (d == DayOfWeek.Sunday )
            {
                return value.Subtract(new TimeSpan(day, 0, 0, 0));
            }
            // Day 0 is Sunday, the seventh day of a Monday week, hence 6 days back; other days go
            // back day - 1.
            return value.Subtract(new TimeSpan(day == 0 ? 6 : day - 1, 0, 0, 0));
        
        }

        static DateTime GetLastWeekStart(DateTime value)
        {
            return GetWeekStartBefore(value, 1);
        }

        /// <summary>
        /// Goes back the given number of whole weeks before the start of the current week. With
        /// weeks = 1 on a Wednesday, Sunday-first subtracts 3 + 7 = 10 days and Monday-first
        /// subtracts 3 - 1 + 7 = 9. On a Sunday, Monday-first subtracts 7 - 1 + 7 = 13.
        /// </summary>
        static DateTime GetWeekStartBefore(DateTime value, int weeks)
        {
            var res = value.Date; //for case when value contains time
            int day = (int)res.DayOfWeek;
            DayOfWeek d = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            if (d == DayOfWeek.Sunday)
            {
                return res.Subtract(new TimeSpan(day + (7 * weeks), 0, 0, 0));
            }
            return res.Subtract(new TimeSpan((day == 0 ? 7 : day) - 1 + (7 * weeks), 0, 0, 0));
        }

        /// <summary>
        /// Returns the last day of next week at midnight. Sunday-first on a Wednesday adds 13 - 3 =
        /// 10, landing on the next week's Saturday. Monday-first adds 14 - 3 = 11, a Sunday; on a
        /// Sunday, Monday-first adds 14 - 7 = 7.
        /// </summary>
        static DateTime GetNextWeekEnd(DateTime value)
        {            
            var res = value.Date; //for case when value contains time
            int day = (int)res.DayOfWeek;
            DayOfWeek d = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            if (d == DayOfWeek.Sunday)
            {
                return res.AddDays(13 - day);
            }
            return res.AddDays(14 - (day == 0 ? 7 : day));
 
        }

        /// <summary>
        /// Returns the first day of the next week at midnight, always at least one day ahead.
        /// Sunday-first on a Wednesday adds 7 - 3 = 4, and on a Sunday adds 7. Monday-first on a
        /// Wednesday adds 8 - 3 = 5, and on a Sunday 8 - 7 = 1.
        /// </summary>
        static DateTime GetNextWeekStart(DateTime value)
        {
            var res = value.Date; //for case when value contains time
            int day = (int)res.DayOfWeek;
            DayOfWeek d = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            if (d == DayOfWeek.Sunday)
            {
                return res.AddDays(7 - day);
            }
            return res.AddDays(8 - (day == 0 ? 7 : day));
        }

        /// <summary>
        /// First of the following month; month 12 rolls over to January of the next year instead of
        /// forming an invalid month 13.
        /// </summary>
        static DateTime GetMonthAfter(DateTime value)
        {
            return new DateTime(value.Month == 12 ? value.Year + 1 : value.Year,
                                value.Month == 12 ? 1 : value.Month + 1,
                                1);
        }

        #endregion
    }
}
