/*
 * Writes and reads a USESELFS record whose body is a single 16-bit value, 1 unless a parsed record
 * supplies another.
 */
namespace Devart.SytaTor.DataExport.Excel
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;

    internal class UsesElfs : BiffRecord
    {
        #region Fields
        /// <summary>
        /// This default is what new records write; Read replaces it with the first two bytes of the
        /// source data.
        /// </summary>
        private UInt16 usesElfs = 0x0001;
        #endregion

        #region Constructors
        [System.Diagnostics.DebuggerNonUserCode]
        public UsesElfs() : base()
		{
			this.Type = RecordTypes.USESELFS;
		}

        [System.Diagnostics.DebuggerNonUserCode]
        internal UsesElfs( BiffRecord record ) : base( record )
		{
			this.Read();
		}

		#endregion

		#region Methods
		[System.Diagnostics.DebuggerNonUserCode]
        internal override UInt16 ComputeSize()
        {
            // The body size is the size of this one field, matching the single Write in WriteBody.
            return (UInt16)(base.ComputeSize() + MiscUtils.SizeOf(this.usesElfs));
        }

		[System.Diagnostics.DebuggerNonUserCode]
        internal override void WriteBody(BinaryWriter writer)
        {
            base.WriteBody(writer);
            writer.Write(this.usesElfs);
        }

		[System.Diagnostics.DebuggerNonUserCode]
        internal override void Read()
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));
            this.usesElfs = reader.ReadUInt16();
        }

        [System.Diagnostics.DebuggerNonUserCode]
		public override String ToString()
		{
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("[UsesElfs]");
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "usesElfs:\t{0}", this.usesElfs));

            return base.ToString() + stringBuilder.ToString();
		}
        #endregion
    }
}
