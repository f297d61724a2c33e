/*
 * Holds a sheet's used-cell range as a 14-byte record body: first and last row as 32-bit values,
 * first and last column as 16-bit values, then one more 16-bit word. A new instance is meant for
 * writing, and only the last row and column can be changed afterwards, so the first row and column
 * stay zero unless the record was parsed. The other constructor copies an existing record and
 * decodes its Data at once. WriteBody and Read use the same field order, so reading and then
 * writing keeps every field, including the last word.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;

namespace Devart.SytaTor.DataExport.Excel
{
    class Dimensions: BiffRecord
    {
        uint firstUsedRow;
		uint lastUsedRow;
		ushort firstUsedColumn;
		ushort lastUsedColumn;
		/// <summary>
		/// Kept so that the last word of the body survives a read followed by a write.
		/// </summary>
		ushort notUsed2;

        
        public Dimensions()
        {
            Type = RecordTypes.DIMENSIONS;
        }

        public Dimensions(BiffRecord record)
            : base(record)
        { 
            Read();
        }



        public uint FirstUsedRow
        {
            get { return firstUsedRow; }
        }

        public uint LastUsedRow
        {
            get { return lastUsedRow; }
            set { lastUsedRow = value; }
        }

        public ushort FirstUsedColumn
        {
            get { return firstUsedColumn; }
        }

        public ushort LastUsedColumn
		{
            get { return lastUsedColumn; }
            set { lastUsedColumn = value; }
		}


        internal override ushort ComputeSize()
        {
            // 4 + 4 + 2 + 2 + 2 = 14 bytes, which must match what WriteBody emits.
            return (ushort)(base.ComputeSize() + 14);
        }

        internal override void WriteBody(System.IO.BinaryWriter writer)
        {
            base.WriteBody(writer);
            writer.Write(firstUsedRow);
            writer.Write(lastUsedRow);
            writer.Write(firstUsedColumn);
            writer.Write(lastUsedColumn);
            writer.Write(notUsed2);
        }

        internal override void Read()
        {
            // Data must hold at least 14 bytes, or BinaryReader throws EndOfStreamException; any
            // bytes beyond 14 are ignored.
            System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(Data));
            this.firstUsedRow = reader.ReadUInt32();
            this.lastUsedRow = reader.ReadUInt32();
            this.firstUsedColumn = reader.ReadUInt16();
            this.lastUsedColumn = reader.ReadUInt16();
            this.notUsed2 = reader.ReadUInt16();
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("[Dimensions]");
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "FirstUsedRow:\t{0}", FirstUsedRow));
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "LastUsedRow:\t{0}", LastUsedRow));
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "FirstUsedColumn:\t{0}", FirstUsedColumn));
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "LastUsedColumn:\t{0}", LastUsedColumn));
            return base.ToString() + builder.ToString();
        }
    }
}
