/*
 * Parses a DIMENSIONS payload. It holds a 32-bit first and last row, a 16-bit first and last
 * column, and a reserved 16-bit value, in that order, for 14 bytes in all. The copy constructor
 * parses at once, so Data needs at least 14 bytes, or BinaryReader throws EndOfStreamException.
 */
using System.IO;

using Devart.SytaTor.Excel;

namespace DataImportWizards
{
    /// <summary>
    /// Represents a DIMENSIONS record
    /// </summary>
    internal class DimensionsRecord2 : BiffRecord2
    {
        public DimensionsRecord2()
            : base()
        {
            SetRecordKind(RecordTypes.DIMENSIONS);
        }

        public DimensionsRecord2(BiffRecord2 rec)
            : base(rec)
        {
            Read();
        }
        #region Properties
        public uint FirstRowIndex()
        {
            return rangeStart;
        }

        public uint LastRowIndex()
        {
            return mRangeEnd;
        }

        /// <summary>
        /// Only the last row and last column have setters; the first indexes come from the payload
        /// alone.
        /// </summary>
        public void SetLastRowIndex(uint value)
        {
            mRangeEnd = value;
        }

        public ushort FirstColumnIndex()
        {
            return colStart;
        }

        public ushort LastColumnIndex()
        {
            return mColEnd;
        }

        public void SetLastColumnIndex(ushort value)
        {
            mColEnd = value;
        }
        #endregion
        public override void Read()
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(Data));
            rangeStart = reader.ReadUInt32();
            mRangeEnd = reader.ReadUInt32();
            colStart = reader.ReadUInt16();
            mColEnd = reader.ReadUInt16();
            // The reserved value is read only to complete the layout and is not exposed.
            reserved = reader.ReadUInt16();
        }
        #region Private fields
        private uint rangeStart;
        private uint mRangeEnd;
        private ushort colStart;
        private ushort mColEnd;
        private ushort reserved;
        #endregion
    }
}
