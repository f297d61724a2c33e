/*
 * Wraps a double value record that new instances set to 0.001, while the copying constructor
 * re-parses the bytes with Read. ToString prints the value after the base text with invariant
 * culture, so the decimal separator is always a dot.
 */
namespace DataImportWizards
{
    using System;
    using System.Globalization;
    using System.Text;
    using Devart.SytaTor.DataExport.Excel;

    internal class DeltaRecord : ValueRecord
    {
        public DeltaRecord()
            : base(BoolRecordKind.Double)
        {
            Type = RecordTypes.DELTA;
            SetDoubleValue(0.001);
        }

        public DeltaRecord(BiffRecord record)
            : base(record)
        {
            Read();
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("[Delta]");
            builder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Maximum change in iteration = {0}", GetDoubleValue()));

            return base.ToString() + builder.ToString();
        }
    }
}
