/*
 * Boolean record that defaults to false, meaning left-aligned printing; ToString reports whether
 * the sheet prints left aligned or centred horizontally.
 */
using System;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
    class HCenter : BiffValue
    {
        public HCenter()
            : base(ValueTypes.Bool)
        {
            Type = RecordTypes.HCENTER;
            ValueBool = false;
        }

        /// <summary>
        /// Adds nothing beyond the BiffValue constructor; the false default applies only to the
        /// parameterless constructor.
        /// </summary>
        public HCenter(BiffRecord record)
            : base(record)
        {
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("[HCenter]");

            if (ValueBool == false)
            {
                builder.AppendLine("0 = Print sheet left aligned");
            }
            else
            {
                builder.AppendLine("1 = Print sheet centered horizontally");
            }
            return base.ToString() + builder.ToString();
        }
    }
}
