/*
 * Holds one record made of a 32-bit start offset followed by a list of 16-bit offsets, and
 * converts it between that byte layout and objects. The copying constructor parses Data at once
 * through Read, while the parameterless one starts empty for building and writing. ComputeSize,
 * WriteBody and Read all assume the same field order, so a change to one must be made in the other
 * two.
 */
namespace DataImportWizards
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using Devart.SytaTor.DataExport.Excel;

    internal class DbCellRecord : BiffRecord
    {
        private uint _startOffset;
        /// <summary>
        /// GetOffsets returns this list itself, so callers fill it in place. Each entry adds 2
        /// bytes to ComputeSize and one write in WriteBody.
        /// </summary>
        private List<ushort> _offsets = new List<ushort>();

        internal uint GetStartOffset()
        {
            return _startOffset;
        }

        internal void SetStartOffset(uint value)
        {
            _startOffset = value;
        }

        internal List<ushort> GetOffsets()
        {
            return _offsets;
        }

        public DbCellRecord()
        {
            Type = RecordTypes.DBCELL;
        }

        internal DbCellRecord(BiffRecord a)
            : base(a)
        {
            Read();
        }

        internal override ushort ComputeSize()
        {
            return (ushort)(base.ComputeSize() +
                         ExportHelpers.GetTypeSize(_startOffset) +
                                _offsets.Count * 2); // offset count * 2 bytes
        }

        internal override void WriteBody(BinaryWriter a)
        {
            base.WriteBody(a);

            a.Write(_startOffset);
            for (int i = 0; i < _offsets.Count; i++)
            {
                a.Write(_offsets[i]);
            }
        }

        internal override void Read()
        {
            BinaryReader a = new BinaryReader(new MemoryStream(Data));
            _startOffset = a.ReadUInt32();

            // Read assumes a 4-byte start offset and takes every remaining whole 2-byte pair. For
            // example, 10 bytes give (10 - 4) / 2 = 3 offsets, and an odd 11th byte is ignored.
            int count = (Data.Length - 4) / 2; // 4 bytes StartOffset
            // Clearing first keeps a second Read from appending duplicate offsets.
            _offsets.Clear();
            for (int i = 0; i < count; i++)
            {
                _offsets.Add(a.ReadUInt16());
            }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("[DbCell]");

            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "StartOffset:\t{0}", _startOffset));
            builder.AppendLine();
            builder.AppendLine("----Offsets----");
            for (int i = 0; i < _offsets.Count; i++)
            {
                builder.AppendLine(
                    string.Format(CultureInfo.InvariantCulture, "Offset[{0}]:\t{1}", i, _offsets[i]));
            }
            return base.ToString() + builder.ToString();
        }
    }
}
