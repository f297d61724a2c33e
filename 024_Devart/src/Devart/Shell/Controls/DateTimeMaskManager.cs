/*
 * Lets a date-time mask edit fractional seconds finer than milliseconds. The format info parses
 * the mask with each "fff" collapsed to "f". It then swaps the last millisecond element for a
 * microsecond element built from the original f-run, which converts between a DateTime's
 * sub-second ticks and an integer scaled by the run's length.
 */
using System;
using System.Globalization;
using DevExpress.Data.Mask;

namespace Devart.Shell.Controls
{
    public class CustomDateTimeMaskFormatInfo : DateTimeMaskFormatInfo
    {
        public CustomDateTimeMaskFormatInfo(string mask, DateTimeFormatInfo dateTimeFormatInfo) : base(mask.Replace("fff", "f"), dateTimeFormatInfo)
        {
            int pos = mask.IndexOf("f");
            if (pos < 0)
                return;

            // The length of the span from the first f to the last f sets the digit count.
            mask = mask.Substring(pos, mask.LastIndexOf("f") - pos + 1);

            // Scans from the end, so only the last millisecond element is replaced.
            for (int i = Count - 1; i >= 0; i--)
            {
                if (this[i] is DateTimeMaskFormatElement_Millisecond)
                {
                    innerList[i] = new DateTimeMaskFormatElementMicrosecond(mask, dateTimeFormatInfo);
                    break;
                }
            }
        }
    }
    public class DateTimeMaskFormatElementMicrosecond : DateTimeNumericRangeFormatElementEditable
    {
        public DateTimeMaskFormatElementMicrosecond(string mask, DateTimeFormatInfo dateTimeFormatInfo) : base(mask, dateTimeFormatInfo, DateTimePart.Time) { }

        /// <summary>
        /// For a run of length n capped at 6, values run from 0 to 10^n-1 and each unit is 10^(7-n)
        /// ticks; for example, n=3 gives 0 to 999 in steps of 10000 ticks, or 1 ms.
        /// </summary>
        public int EditorMaxValue { get { return (int)Math.Pow(10.0, Math.Min(Mask.Length, 6)) - 1; } }
        public int EditorCoeff { get { return (int)Math.Pow(10.0, 7 - Math.Min(Mask.Length, 6)); } }

        public override DateTimeElementEditor CreateElementEditor(DateTime editedDateTime)
        {
            var newEditedDateTime = new DateTime(editedDateTime.Year, editedDateTime.Month, editedDateTime.Day, editedDateTime.Hour, editedDateTime.Minute, editedDateTime.Second);
            // Divides the sub-second ticks by the coefficient: 0.1234567 s is 1234567 ticks, which
            // gives 123 when n=3.
            return new DateTimeNumericRangeElementEditor((int)(editedDateTime.Ticks - newEditedDateTime.Ticks) / EditorCoeff, 0, EditorMaxValue, Mask.Length, Mask.Length);
        }
        public override DateTime ApplyElement(int result, DateTime editedDateTime)
        {
            // Truncates to whole seconds before adding the edited fraction back.
            var newEditedDateTime = new DateTime(editedDateTime.Year, editedDateTime.Month, editedDateTime.Day, editedDateTime.Hour, editedDateTime.Minute, editedDateTime.Second);
            return newEditedDateTime.AddTicks(result * EditorCoeff);
        }
    }
}
