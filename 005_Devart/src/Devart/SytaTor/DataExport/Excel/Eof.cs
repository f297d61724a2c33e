/*
 * End-of-stream marker record with no fields of its own; parsing uses the inherited Read.
 */
using System;

namespace Devart.SytaTor.DataExport.Excel
{
    class Eof: BiffRecord
    {
        public Eof()
        {
            Type = RecordTypes.EOF;
        }

        public Eof(BiffRecord record)
            : base(record)
        {
            Read();
        }
    }
}
