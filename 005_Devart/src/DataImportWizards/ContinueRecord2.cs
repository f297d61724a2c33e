/*
 * Wraps a CONTINUE record; its payload is left unparsed in Data.
 */
using Devart.SytaTor.Excel;

namespace DataImportWizards
{
    internal class ContinueRecord2 : BiffRecord2
    {
        public ContinueRecord2()
            : base()
        {
            SetRecordKind(RecordTypes.CONTINUE);
        }

        public ContinueRecord2(BiffRecord2 rec)
            : base(rec)
        {
            Read();
        }
    }
}
