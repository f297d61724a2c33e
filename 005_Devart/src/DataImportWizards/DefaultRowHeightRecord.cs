/*
 * Reads and writes a 4-byte record body made of a 16-bit option flags word followed by a 16-bit
 * default row height. New instances start with flags 0 and height 0xFF; the copying constructor
 * replaces both by parsing Data. ComputeSize adds exactly those 4 bytes, so WriteBody and Read
 * must keep the order flags first, then height.
 */
namespace DataImportWizards
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using Devart.SytaTor.DataExport.Excel;

    internal class DefaultRowHeightRecord : BiffRecord
    {
        private ushort _optionFlags;
        public ushort GetOptionFlags()
        {
            return _optionFlags;
        }

        public void SetOptionFlags(ushort value)
        {
            _optionFlags = value;
        }

        /// <summary>
        /// Stays 0xFF only until Read or SetDefaultHeight overwrites it.
        /// </summary>
        private ushort _defaultHeight = 0xFF; // 255 is excel default
        public ushort GetDefaultHeight()
        {
            return _defaultHeight;
        }

        public void SetDefaultHeight(ushort value)
        {
            _defaultHeight = value;
        }

        public DefaultRowHeightRecord()
            : base()
        {
            Type = RecordTypes.DEFAULTROWHEIGHT;
        }

        public DefaultRowHeightRecord(BiffRecord a)
            : base(a)
        {
            Read();
        }

        internal override ushort ComputeSize()
        {
            return (ushort)(base.ComputeSize() +
                         4);
        }

        internal override void WriteBody(BinaryWriter a)
        {
            base.WriteBody(a);

            a.Write(_optionFlags);
            a.Write(_defaultHeight);
        }

        internal override void Read()
        {
            // Data must hold at least 4 bytes; with fewer, BinaryReader throws
            // EndOfStreamException, possibly after the flags are already set.
            BinaryReader a = new BinaryReader(new MemoryStream(Data));
            SetOptionFlags(a.ReadUInt16());
            SetDefaultHeight(a.ReadUInt16());
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("[DefaultRowHeight]");
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "OptionFlags:\t{0}", GetOptionFlags()));
            builder.AppendLine(
                string.Format(CultureInfo.InvariantCulture, "DefaultHeight:\t{0}", GetDefaultHeight()));

            return base.ToString() + builder.ToString();
        }
    }
}
