/*
 * Holds four 16-bit outline measurements in an 8-byte record body, in this order: row outline
 * width, column outline height, outline levels and visible levels. The properties are read-only,
 * so a Guts created for writing emits four zero words. Only the record constructor fills the
 * fields, and it does so by decoding Data at once. Read and WriteBody share one field order, so
 * reading and then writing reproduces the same body.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;

namespace Devart.SytaTor.DataExport.Excel
{
    class Guts : BiffRecord
    {
        private ushort rowOutlinesWidth;
		private ushort colOutlinesHeight;
		private ushort outlinesLevels;
		private ushort visibleLevels;

        public Guts()
        {
            Type = RecordTypes.GUTS;
        }

        public Guts(BiffRecord record)
            : base(record)
        { 
            Read();
        }

        public ushort RowOutlinesWidth
        {
            get { return rowOutlinesWidth; }
        }

        public ushort ColOutlinesHeight
        {
            get { return colOutlinesHeight; }
        }

        public ushort OutlinesLevels
        {
            get { return outlinesLevels; }
        }

        public ushort VisibleLevels
        {
            get { return visibleLevels; }
        }

        internal override ushort ComputeSize()
        {
            // Four 2-byte fields give 8 bytes, matching what WriteBody emits.
            return (ushort)(base.ComputeSize() + 8);
        }

        internal override void WriteBody(System.IO.BinaryWriter writer)
        {
            base.WriteBody(writer);
            writer.Write(rowOutlinesWidth);
            writer.Write(colOutlinesHeight);
            writer.Write(outlinesLevels);
            writer.Write(visibleLevels);
        }

        internal override void Read()
        {
            // Data shorter than 8 bytes makes BinaryReader throw EndOfStreamException; bytes
            // beyond 8 are ignored.
            System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(Data));
            rowOutlinesWidth = reader.ReadUInt16();
            colOutlinesHeight = reader.ReadUInt16();
            outlinesLevels = reader.ReadUInt16();
            visibleLevels = reader.ReadUInt16();
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("[Guts]");
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "RowOutlinesWidth:\t{0}", RowOutlinesWidth));
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "ColOutlinesHeight:\t{0}", ColOutlinesHeight));
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "OutlinesLevels:\t{0}", OutlinesLevels));
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "VisibleLevels:\t{0}", VisibleLevels));
            return base.ToString() + builder.ToString();
        }
    }
}
