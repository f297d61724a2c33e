/*
 * Reads the first 16-bit value of a DATE1904 payload. Any nonzero value selects 1904-01-01 as
 * BaseDate, and zero selects the OLE epoch from OleDateConverter.
 */
using System;
using System.IO;

namespace DataImportWizards
{
    /// <summary>
    /// Represents the DATE1904 record
    /// </summary>
    internal class DateSystemRecord : BiffRecord2
    {
        public DateSystemRecord(BiffRecord2 rec) : base(rec)
        {
            Read();
        }
        #region Properties
        public DateTime BaseDate()
        {
            if (is1904)
                return new DateTime(1904, 1, 1);

            return OleDateConverter.GetOleEpoch();
        }
        #endregion
        public override void Read()
        {
            // The base hook is empty, so only the lines below parse.
            base.Read();
            BinaryReader reader = new BinaryReader(new MemoryStream(Data));
            is1904 = Convert.ToBoolean(reader.ReadUInt16());
        }

        private bool is1904;
    }
}
