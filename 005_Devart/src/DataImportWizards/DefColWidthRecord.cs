/*
 * Wraps a single 16-bit value record, chosen through BoolRecordKind.Short, that new instances set
 * to 16. ToString prints the stored width after the base record text, using invariant culture.
 */
namespace DataImportWizards
{
    using System;
    using System.Globalization;
    using System.Text;
    using Devart.SytaTor.DataExport.Excel;

    internal class DefColWidthRecord : ValueRecord
    {
        public DefColWidthRecord()
            : base(BoolRecordKind.Short)
        {
            Type = RecordTypes.DEFCOLWIDTH;
            SetShortValue(16);
        }

        public DefColWidthRecord(BiffRecord a)
            : base(a)
        {
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("[DefColWidth]");
            builder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Width = {0}", GetShortValue()));

            return base.ToString() + builder.ToString();
        }
    }
}
