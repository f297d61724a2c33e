/*
 * Boolean record that defaults to true when created for writing; ToString reports whether the
 * print-gridlines option has been changed.
 */
using System;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
    class GridSet : BiffValue
    {
        public GridSet()
            : base(ValueTypes.Bool)
        {
            Type = RecordTypes.GRIDSET;
            ValueBool = true;
        }

        /// <summary>
        /// Adds nothing beyond the BiffValue constructor; the true default applies only to the
        /// parameterless constructor.
        /// </summary>
        public GridSet(BiffRecord record)
            : base(record)
        {
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("[GridSet]");

            if (ValueBool == false)
            {
                builder.AppendLine("0 = Print grid lines option never changed");
            }
            else
            {
                builder.AppendLine("1 = Print grid lines option changed");
            }
            return base.ToString() + builder.ToString();
        }
    }
}
