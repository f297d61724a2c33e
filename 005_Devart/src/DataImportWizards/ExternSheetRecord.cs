/*
 * Writes a record whose body is always the same 8 bytes taken from the reserved array, and
 * ComputeSize's 8 must match that array's length. It has no Read override and no copying
 * constructor, so it is only built for output.
 */
namespace DataImportWizards
{
    using System;
    using System.IO;
    using Devart.SytaTor.DataExport.Excel;

    internal class ExternSheetRecord : BiffRecord
    {
        private byte[] reserved = new byte[] { 0x01, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        public ExternSheetRecord()
            : base()
        {
            Type = RecordTypes.EXTERNSHEET;
        }

        internal override ushort ComputeSize()
        {
            return (ushort)(base.ComputeSize() +
                         8);  // reserved 8 bytes
        }

        internal override void WriteBody(BinaryWriter writer)
        {
            base.WriteBody(writer);

            writer.Write(reserved);
        }
    }
}
