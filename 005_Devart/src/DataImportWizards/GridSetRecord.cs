/*
 * Wraps a flag value record that new instances set; the copying constructor does no parsing of its
 * own. ToString states whether the print grid lines option was changed (flag set) or never changed
 * (flag cleared), after the base record text.
 */
namespace DataImportWizards
{
    using System;
    using System.Text;
    using Devart.SytaTor.DataExport.Excel;

    internal class GridSetRecord : ValueRecord
    {
        public GridSetRecord()
            : base(BoolRecordKind.Flag)
        {
            Type = RecordTypes.GRIDSET;
            SetFlag(true);
        }

        public GridSetRecord(BiffRecord record)
            : base(record)
        {
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("[GridSet]");
            if (IsSet() == false)
            {
                builder.AppendLine(@"0 = Print grid lines option never changed");
            }
            else
            {
                builder.AppendLine(@"1 = Print grid lines option changed");
            }

            return base.ToString() + builder.ToString();
        }
    }
}
