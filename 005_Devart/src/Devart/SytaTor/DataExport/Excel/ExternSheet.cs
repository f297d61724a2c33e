using System;
using System.IO;

namespace Devart.SytaTor.DataExport.Excel
{
    /// <summary>
    /// EXTERNSHEET record with a fixed 8-byte body. Its first 16-bit word is 1, followed by six
    /// zero bytes.
    /// </summary>
    class ExternSheet : BiffRecord
    {
        byte[] data = new byte[] {
		    0x01, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
	    };

        /// <summary>
        /// Creates new instance of <see cref="ExternSheet"/>
        /// </summary>
        /// <remarks>
        /// Creates record of <see cref="RecordTypes.EXTERNSHEET"/> type.
        /// </remarks>
        public ExternSheet()
        {
            Type = RecordTypes.EXTERNSHEET;
        }

        /// <summary>
        /// See <see cref="BiffRecord.CalcSize"/>.
        /// </summary>
        internal override ushort ComputeSize()
        {
            // The size follows the fixed array, so changing the array keeps CalcSize and
            // ProcessWrite consistent.
            return (ushort)(base.ComputeSize() + data.Length);
        }

        /// <summary>
        /// See <see cref="BiffRecord.ProcessWrite"/>.
        /// </summary>
        internal override void WriteBody(BinaryWriter writer)
        {
            base.WriteBody(writer);
            writer.Write(data);
        }
    }
}
