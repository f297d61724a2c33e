using System;
using System.IO;

using Devart.SytaTor.Excel;

namespace DataImportWizards
{
    /// <summary>
    /// Represents a boolean or error cell record
    /// </summary>
    internal class BoolErrorCellRecord : CellRecord
    {
        public BoolErrorCellRecord()
            : base()
        {
            SetRecordKind(RecordTypes.BOOLERR);
        }

        public BoolErrorCellRecord(BiffRecord2 rec)
            : base(rec)
        {
            this.Read();
        }

        #region Properties
        /// <summary>
        /// This returns true when the second payload byte, the error flag, is zero, which is what
        /// tells a boolean apart from an error.
        /// </summary>
        public Boolean IsBoolean()
        {
            return mHasNull;
        }

        public void SetIsBoolean(Boolean value)
        {
            mHasNull = value;
        }

        public Object Value()
        {
            return mValue;
        }

        public void SetValue(Object value)
        {
            mValue = value;
        }
        #endregion

        public override void Read(BinaryReader reader)
        {
            // The value is kept as a raw byte. For an error cell it is a code, not text.
            mValue = reader.ReadByte();
            mHasNull = reader.ReadByte() == 0;
        }

        private bool mHasNull;
        private object mValue;

        public static string NullErrorText = "#NULL!";
    }
}
