/*
 * Serializes a 14-byte body of two 32-bit row bounds, two 16-bit column bounds and a 16-bit
 * reserved word, in the same order for Read and WriteBody. Only the last row and last column have
 * setters, so on a new record the first row and first column stay 0; they change only when the
 * copying constructor parses Data. ToString prints the four bounds after the base record text and
 * leaves out the reserved word.
 */
namespace DataImportWizards
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using Devart.SytaTor.DataExport.Excel;

    internal class DimensionsRecord : BiffRecord
    {
        private uint _firstUsedRow;
        public uint GetFirstUsedRow()
        {
            return _firstUsedRow;
        }

        private uint _lastUsedRow;
        public uint GetLastUsedRow()
        {
            return _lastUsedRow;
        }

        public void SetLastUsedRow(uint value)
        {
            _lastUsedRow = value;
        }

        private ushort _firstUsedColumn;
        public ushort GetFirstUsedColumn()
        {
            return _firstUsedColumn;
        }

        private ushort _lastUsedColumn;
        public ushort GetLastUsedColumn()
        {
            return _lastUsedColumn;
        }

        public void SetLastUsedColumn(ushort value)
        {
            _lastUsedColumn = value;
        }

        /// <summary>
        /// Keeps the value Read found, so a parsed record writes back the same reserved word; a new
        /// record writes 0.
        /// </summary>
        private ushort _reserved;

        public DimensionsRecord()
            : base()
        {
            Type = RecordTypes.DIMENSIONS;
        }

        public DimensionsRecord(BiffRecord a)
            : base(a)
        {
            Read();
        }

        internal override ushort ComputeSize()
        {
            // 4 + 4 + 2 + 2 + 2 = 14 bytes are added to the base size, one term for each of the
            // five writes in WriteBody.
            return (ushort)(base.ComputeSize() +
                         4 +    // First used row
                         4 +    // Last used row
                         2 +    // First used column
                         2 +    // Last used column
                         2);    // Reserved
        }

        internal override void WriteBody(BinaryWriter a)
        {
            base.WriteBody(a);

            a.Write(_firstUsedRow);
            a.Write(_lastUsedRow);
            a.Write(_firstUsedColumn);
            a.Write(_lastUsedColumn);
            a.Write(_reserved);	//	reserved
        }

        internal override void Read()
        {
            // Read needs at least 14 bytes of Data. Shorter data raises EndOfStreamException
            // partway through, after some fields have already been set.
            BinaryReader a = new BinaryReader(new MemoryStream(Data));
            _firstUsedRow = a.ReadUInt32();
            _lastUsedRow = a.ReadUInt32();
            _firstUsedColumn = a.ReadUInt16();
            _lastUsedColumn = a.ReadUInt16();
            _reserved = a.ReadUInt16();	//	reserved
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("[Dimensions]");

            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "FirstUsedRow:\t{0}", GetFirstUsedRow()));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "LastUsedRow:\t{0}", GetLastUsedRow()));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "FirstUsedColumn:\t{0}", GetFirstUsedColumn()));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "LastUsedColumn:\t{0}", GetLastUsedColumn()));

            return base.ToString() + builder.ToString();
        }
    }
}
