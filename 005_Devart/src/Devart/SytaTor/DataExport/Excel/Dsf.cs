/*
 * Boolean flag record that defaults to false when created for writing; ToString turns the flag
 * into a line saying whether only the BIFF8 workbook stream is present or an extra BIFF5 stream is
 * there too.
 */
using System;
using System.Text;

namespace Devart.SytaTor.DataExport.Excel
{
    class Dsf: BiffValue
    {
        public Dsf()
            : base(ValueTypes.Bool)
        {
            Type = RecordTypes.DSF;
            ValueBool = false;
        }
		
        /// <summary>
        /// Adds nothing beyond the BiffValue constructor; the false default applies only to the
        /// parameterless constructor.
        /// </summary>
        public Dsf(BiffRecord record)
            : base(record)
        {
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("[Dsf]");

            if (ValueBool == false)
            {
                builder.AppendLine("DsFlag: Only the BIFF8 “Workbook” stream is present");
            }
            else
            {
                builder.AppendLine("DsFlag: Additional BIFF5 “Book” stream is in the file");
            }
            return base.ToString() + builder.ToString();
        }
    }
}
