/*
 * A record with no body fields, tagged with the EXCEL9FILE type; the copying constructor only runs
 * Read after the base copy.
 */
namespace DataImportWizards
{
    using System;
    using Devart.SytaTor.DataExport.Excel;

    internal class Excel9FileRecord : BiffRecord
    {
        public Excel9FileRecord()
        {
            Type = RecordTypes.EXCEL9FILE;
        }

        internal Excel9FileRecord(BiffRecord a)
            : base(a)
        {
            Read();
        }

    }
}
