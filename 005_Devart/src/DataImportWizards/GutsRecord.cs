/*
 * Reads and writes an 8-byte body of four 16-bit values, in this order: row outline width, column
 * outline height, outline levels and visible levels. The fields have getters only, so a new record
 * writes four zeros, and real values come only from parsing Data in the copying constructor.
 * ComputeSize, WriteBody and Read must keep the same count and order of fields.
 */
namespace DataImportWizards
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using Devart.SytaTor.DataExport.Excel;

    internal class GutsRecord : BiffRecord
    {
        private ushort _rowOutlinesWidth;
        public ushort GetRowOutlinesWidth()
        {
            return _rowOutlinesWidth;
        }

        private ushort _colOutlinesHeight;
        public ushort GetColOutlinesHeight()
        {
            return _colOutlinesHeight;
        }

        private ushort _outlinesLevels;
        public ushort GetOutlinesLevels()
        {
            return _outlinesLevels;
        }

        private ushort _visibleLevels;
        public ushort GetVisibleLevels()
        {
            return _visibleLevels;
        }

        public GutsRecord()
            : base()
        {
            Type = RecordTypes.GUTS;
        }

        public GutsRecord(BiffRecord record)
            : base(record)
        {
            Read();
        }

        internal override ushort ComputeSize()
        {
            // Four fields of 2 bytes each add 8 bytes to the base size.
            return (ushort)(base.ComputeSize() +
                         2 +  // RowOutlinesWidth 
                         2 +  // ColOutlinesHeight
                         2 +  // OutlinesLevels
                         2);  // VisibleLevels
        }

        internal override void WriteBody(BinaryWriter writer)
        {
            base.WriteBody(writer);

            writer.Write(_rowOutlinesWidth);
            writer.Write(_colOutlinesHeight);
            writer.Write(_outlinesLevels);
            writer.Write(_visibleLevels);
        }

        internal override void Read()
        {
            // Data shorter than 8 bytes makes a read throw EndOfStreamException after the earlier
            // fields have been set.
            BinaryReader reader = new BinaryReader(new MemoryStream(Data));

            _rowOutlinesWidth = reader.ReadUInt16();
            _colOutlinesHeight = reader.ReadUInt16();
            _outlinesLevels = reader.ReadUInt16();
            _visibleLevels = reader.ReadUInt16();
        }

        /// <summary>
        /// Prints the four values with invariant culture, after the base record text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("[Guts]");
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "RowOutlinesWidth:\t{0}", GetRowOutlinesWidth()));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "ColOutlinesHeight:\t{0}", GetColOutlinesHeight()));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "OutlinesLevels:\t{0}", GetOutlinesLevels()));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "VisibleLevels:\t{0}", GetVisibleLevels()));

            return base.ToString() + builder.ToString();
        }
    }
}
