/*
 * Models a record that holds one 16-bit code page. A new record starts with the default value and
 * the INTERFACEHDR type, while one wrapped from an existing record is parsed at once. ComputeSize
 * and WriteBody must stay in step, since the reported size has to cover exactly what the body
 * writes after the base part.
 */
using System;
using System.Text;
using System.IO;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Devart.SytaTor.DataExport.Excel
{
    #region INTERFACEHDR implementation

    internal class InterfaceHdr : BiffRecord
    {
        /// <summary>
        /// Default used when the record is created fresh rather than parsed; Read overwrites it.
        /// </summary>
        private ushort cv_nCodePage = 0x04B0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InterfaceHdr()
        {
            Type = RecordTypes.INTERFACEHDR;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal InterfaceHdr(BiffRecord record) : base(record)
		{
            this.Read();
		}
        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override ushort ComputeSize()
        {
            return (ushort)(base.ComputeSize() + MiscUtils.SizeOf(this.cv_nCodePage));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void WriteBody(BinaryWriter writer)
        {
            base.WriteBody(writer);
            writer.Write(this.cv_nCodePage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void Read()
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));
			// Takes the first two bytes of Data in little-endian order; shorter data makes
			// BinaryReader throw EndOfStreamException.
			this.cv_nCodePage = reader.ReadUInt16();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            StringBuilder strbuild = new StringBuilder();

            strbuild.AppendLine("[InterfaceHdr]");
            strbuild.AppendLine(string.Format(CultureInfo.InvariantCulture, "CodePage:\t{0}", this.cv_nCodePage));

            return base.ToString() + strbuild.ToString(); ;
        }
		
		#endregion
    }

    #endregion
}
