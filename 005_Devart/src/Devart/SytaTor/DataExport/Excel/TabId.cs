/*
 * Holds the TABID record, one 16-bit id per sheet. SetSheetsCount or the record-copy constructor
 * must fill the array before ComputeSize or WriteBody use it.
 */
namespace Devart.SytaTor.DataExport.Excel
{
    using System;
    using System.IO;
    using System.Text;

    internal class TabId : BiffRecord
    {
        #region Fields
        private UInt16[] tabIds;
        #endregion

        #region Constructors

		[System.Diagnostics.DebuggerNonUserCode]
        public TabId() : base()
		{
			this.Type = RecordTypes.TABID;
		}

		[System.Diagnostics.DebuggerNonUserCode]
        internal TabId( BiffRecord record ) : base( record )
		{
			this.Read();
		}

		#endregion

		#region Not Static Methods

		[System.Diagnostics.DebuggerNonUserCode]
        internal void SetSheetsCount(Int32 count)
        {
            // Ids run from 1 upward: a count of 3 gives 1, 2, 3 and a 6-byte body.
            this.tabIds = new UInt16[count];
            for (Int32 i = 1; i <= count;i++)
                this.tabIds[i-1] = (UInt16)i;
        }

		[System.Diagnostics.DebuggerNonUserCode]
        internal override UInt16 ComputeSize()
        {
            return (UInt16)(base.ComputeSize() + 2 * tabIds.Length);
        }

		[System.Diagnostics.DebuggerNonUserCode]
        internal override void WriteBody(BinaryWriter writer)
        {
            base.WriteBody(writer);
            foreach (UInt16 i in tabIds)
                writer.Write(i);
        }

		[System.Diagnostics.DebuggerNonUserCode]
        internal override void Read()
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));
            // Each id takes two bytes, so an odd trailing byte is ignored.
            Int32 count = this.Data.Length / 2;
            this.tabIds = new UInt16[count];

            for (Int32 i = 0; i < count; i++)
            {
                this.tabIds[i] = reader.ReadUInt16();
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
		public override String ToString()
		{
            StringBuilder stringBuilder = new StringBuilder();
            // Only the record name is printed, not the ids.
            stringBuilder.AppendLine("[TabId]");

            return base.ToString() + stringBuilder.ToString();
		}
		#endregion
    }
}
