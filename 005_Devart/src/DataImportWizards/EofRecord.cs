/*
 * A record with no body fields, tagged with the EOF type; the copying constructor only runs Read
 * on the copied record.
 */
namespace DataImportWizards
{
    using System;
    using Devart.SytaTor.DataExport.Excel;

    internal class EofRecord : BiffRecord
    {

        public EofRecord()
            : base()
        {
            Type = RecordTypes.EOF;
        }

        public EofRecord(BiffRecord record)
            : base(record)
        {
            Read();
        }
    }
}
