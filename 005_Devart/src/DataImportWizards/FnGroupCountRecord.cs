/*
 * Wraps a 16-bit value record that new instances set to 14; the copying constructor adds no
 * parsing of its own. ToString prints the value in decimal and hexadecimal, so 14 appears as
 * "14(E)", after the base record text.
 */
namespace DataImportWizards
{
    using System;
    using System.Globalization;
    using System.Text;
    using Devart.SytaTor.DataExport.Excel;

    internal class FnGroupCountRecord : ValueRecord
    {
        public FnGroupCountRecord()
            : base(BoolRecordKind.Short)
        {
            Type = RecordTypes.FNGROUPCOUNT;
            SetShortValue((ushort)14);
        }

        internal FnGroupCountRecord(BiffRecord record)
            : base(record)
        {
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("[FnGroupCount]");
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Value:\t{0}({1:X})", GetShortValue(), GetShortValue()));

            return base.ToString() + builder.ToString();
        }
    }
}
