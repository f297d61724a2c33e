/*
 * Parses a BOUNDSHEET payload that describes one sheet. It holds a 32-bit stream offset, a
 * visibility byte, a sheet-type byte, then the name as a string with an 8-bit length prefix and
 * flags byte. Kind and Visibility cast the raw bytes unchecked, so unknown values pass through.
 */
using System.IO;

using Devart.SytaTor.Excel;

namespace DataImportWizards
{
    /// <summary>
    /// Represents a BOUNDSHEET record
    /// </summary>
    internal class SheetRecord : BiffRecord2
    {
        public SheetRecord()
            : base()
        {
            SetRecordKind(RecordTypes.BOUNDSHEET);
        }

        public SheetRecord(BiffRecord2 rec)
            : base(rec)
        {
            Read();
        }
        #region Properties
        public SheetTypes Kind()
        {
            return (SheetTypes)mSheetState;
        }

        public void SetKind(SheetTypes value)
        {
            mSheetState = (byte)value;
        }

        public string Name()
        {
            return mSheetTitle;
        }

        public void SetName(string value)
        {
            mSheetTitle = value;
        }

        /// <summary>
        /// The offset is returned as read and is not checked against the stream length.
        /// </summary>
        public uint StreamPosition()
        {
            return mOffset;
        }

        public Visibility Visibility()
        {
            return (Visibility)visState;
        }

        public void SetVisibility(Visibility value)
        {
            visState = (byte)value;
        }
        #endregion
        
        public override void Read()
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(Data));
            mOffset = reader.ReadUInt32();
            visState = reader.ReadByte();
            mSheetState = reader.ReadByte();
            // The name is read with a fresh state, so a name split across a CONTINUE record comes
            // back cut at the end of this payload.
            mSheetTitle = ReadString(reader, Devart.SytaTor.Excel.LengthSize.Bit8);
        }
        #region Fieds
        private uint mOffset;
        byte visState;
        private byte mSheetState;
        private string mSheetTitle;
        #endregion
    }
}
