/*
 * Parses the prefix that cell records share: the payload starts with row, column and format index
 * as three 16-bit values. A subclass reads its own fields in the Read(BinaryReader) overload, with
 * the reader already placed after those 6 bytes.
 */
using System;
using System.IO;

using Devart.SytaTor.Excel;

namespace DataImportWizards
{
    internal class CellRecord : BiffRecord2
    {
        public CellRecord() : base()
        {
            SetRecordKind(RecordTypes.BLANK);
        }

        public CellRecord(BiffRecord2 rec) : base(rec)
        {
            // Read() is virtual and runs here, so a subclass override runs before the subclass
            // constructor body.
            Read();
        }
        #region Properties
        public UInt32 RowIndex()
        {
            return mRow;
        }

        public void SetRowIndex(UInt32 value)
        {
            mRow = value;
        }
        
        public UInt32 ColumnIndex()
        {
            return mColumn;
        }

        public void SetColumnIndex(UInt32 value)
        {
            mColumn = value;
        }

        public UInt16 FormatIndex()
        {
            return mStyleIndex;
        }

        public void SetFormatIndex(UInt16 value)
        {
            mStyleIndex = value;
        }
        #endregion
        
        public override void Read()
        {
            // Row and column are read as 16-bit values and widened into the 32-bit fields.
            BinaryReader reader = new BinaryReader(new MemoryStream(Data));            
            mRow = reader.ReadUInt16();
            mColumn = reader.ReadUInt16();
            mStyleIndex = reader.ReadUInt16();
            Read(reader);
        }

        public virtual void Read(BinaryReader reader)
        { }

        private uint mRow;
        private uint mColumn;
        private ushort mStyleIndex;
    }
}
