/*
 * Stores an optional footer string and serializes it with a 16-bit length prefix, or as an empty
 * body when the string is null or empty. ComputeSize and WriteBody test the same condition, so the
 * reported size matches what is written. Read turns an empty body back into null, so an empty
 * string that is written out comes back as null.
 */
namespace Devart.SytaTor.DataExport.Excel
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;

    public class Footer : BiffRecord
    {
        private string _footerString;
        public string FooterString
        {
            get { return _footerString; }
            set { _footerString = value; }
        }

        public Footer()
            : base()
        {
            Type = RecordTypes.FOOTER;
        }

        public Footer(BiffRecord record)
            : base(record)
        {
            Read();
        }

        internal override ushort ComputeSize()
        {
            // Null and "" both count as 0 bytes, matching WriteBody, which then writes nothing
            // after the base part.
            int footerStringSize = string.IsNullOrEmpty(_footerString)
                ? 0 : GetStringLength(_footerString, LengthSize.Bit16, true);

            return (ushort)(base.ComputeSize() + footerStringSize);
        }

        internal override void WriteBody(BinaryWriter writer)
        {
            base.WriteBody(writer);

            if (!string.IsNullOrEmpty(_footerString))
            {
                WriteString(_footerString, _footerString.Length, writer, LengthSize.Bit16, true);
            }
        }

        internal override void Read()
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(Data));
            // An empty body means no footer string was written.
            _footerString = reader.BaseStream.Position < reader.BaseStream.Length
                ? ReadString(reader, LengthSize.Bit16) : null;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("[Footer]");
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "FooterString:\t{0}", FooterString));

            return base.ToString() + builder.ToString();
        }
    }
}
