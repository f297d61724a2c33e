/*
 * Record with no fields of its own; the record constructor runs the inherited Read on the copied
 * data.
 */
using System;

namespace Devart.SytaTor.DataExport.Excel
{
    class Excel9File: BiffRecord
    {
        public Excel9File()
        {
            Type = RecordTypes.EXCEL9FILE;
        }

        internal Excel9File(BiffRecord record)
            : base(record)
        {
            Read();
        }
    }
}
