/*
 * Wraps a single flag value record that new instances clear. ToString reports whether only the
 * BIFF8 Workbook stream is present (flag cleared) or an additional BIFF5 Book stream exists (flag
 * set), after the base record text.
 */
namespace DataImportWizards
{
    using System;
    using System.Text;
    using Devart.SytaTor.DataExport.Excel;

    internal class DsfRecord : ValueRecord
    {
        public DsfRecord()
            : base(BoolRecordKind.Flag)
        {
            Type = RecordTypes.DSF;
            SetFlag(false);
        }

        public DsfRecord(BiffRecord record)
            : base(record)
        {
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("[Dsf]");
            if (IsSet() == false)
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
