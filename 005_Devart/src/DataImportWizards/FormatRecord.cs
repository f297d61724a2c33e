/*
 * Pairs a 16-bit format index with a format string and serializes them as the index followed by
 * the string with a 16-bit length prefix. The integer id given to the constructors is only stored
 * and returned by GetFormatId; it is never written, and a parsed record leaves it at 0. Build a
 * writable record with the three-argument constructor, because WriteBody takes the string's Length
 * and needs a non-null string.
 */
namespace DataImportWizards
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using Devart.SytaTor.DataExport.Excel;

    internal class FormatRecord : BiffRecord
    {
        private ushort _index;
        private string _formatString;
        private int _formatId;

        public int GetFormatId()
        {
            return _formatId;
        }

        public ushort Index
        {
            get { return _index; }
        }

        public string FormatString
        {
            get { return _formatString; }
        }

        public FormatRecord(int index)
            : base()
        {
            _formatId = index;

            Type = RecordTypes.FORMATNUMBER;
        }

        internal FormatRecord(BiffRecord record)
            : base(record)
        {
            Read();
        }

        internal FormatRecord(int index, ushort auchs, string value)
            : this(index)
        {
            _index = auchs;
            _formatString = value;
        }

        internal override ushort ComputeSize()
        {
            // The extra 2 bytes are the index written ahead of the string.
            return (ushort)(base.ComputeSize() + GetStringLength(_formatString, LengthSize.Bit16, true) + 2);
        }

        internal override void WriteBody(BinaryWriter writer)
        {
            base.WriteBody(writer);
            writer.Write(_index);
            WriteString(_formatString, _formatString.Length, writer, LengthSize.Bit16, true);
        }

        internal override void Read()
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(Data), Encoding.Unicode);
            _index = reader.ReadUInt16();
            // The index has to be read first because the string starts right after those 2 bytes.
            _formatString = ReadString(reader, LengthSize.Bit16);
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("[Format]");
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Index:\t{0}", Index));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Format:\t{0}", FormatString));

            return base.ToString() + builder.ToString();
        }
    }
}
