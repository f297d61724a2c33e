/*
 * Builds and parses a record that lists string portions: a 16-bit count of strings per portion,
 * then one 8-byte entry per portion. Each entry holds a 32-bit absolute position, a 16-bit
 * first-string position and a 16-bit reserved zero. Callers set the portion size and call
 * AddPortion once per portion, in order; ComputeSize and WriteBody then cover every entry added.
 * The RevisionStamp struct is reused to hold each entry: its Revision field carries the absolute
 * position and its Flags field the first-string position.
 */
namespace DataImportWizards
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using Devart.SytaTor.DataExport.Excel;

    internal class ExtSstRecord : BiffRecord
    {
        /// <summary>
        /// Defaults to 8 until SetStringsInPortion or Read changes it.
        /// </summary>
        private ushort _stringsInPortion = 8;
        private List<RevisionStamp> _portions = new List<RevisionStamp>();

        internal ExtSstRecord()
            : base()
        {
            Type = RecordTypes.EXTSST;
        }

        internal ExtSstRecord(BiffRecord record)
            : base(record)
        {
            Read();
        }

        internal ushort GetStringsInPortion()
        {
            return _stringsInPortion;
        }

        internal void SetStringsInPortion(ushort value)
        {
            _stringsInPortion = value;
        }

        internal void AddPortion(long absolutePosition, ushort firstStringPosition)
        {
            RevisionStamp portion = new RevisionStamp();
            // The long position is cast to uint, which keeps only its low 32 bits.
            portion.Revision = (uint)absolutePosition;
            portion.Flags = firstStringPosition;
            _portions.Add(portion);
        }

        internal override ushort ComputeSize()
        {
            return (ushort)(base.ComputeSize() +
                         2 +                     // strings in portion
                         8 * _portions.Count);  // 8 bytes per portion
        }

        internal override void WriteBody(BinaryWriter writer)
        {
            base.WriteBody(writer);

            writer.Write(_stringsInPortion);
            foreach (RevisionStamp portion in _portions)
            {
                writer.Write(portion.Revision);
                writer.Write(portion.Flags);
                writer.Write((ushort)0);	//	reserved
            }
        }

        internal override void Read()
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(Data), Encoding.Unicode);
            _stringsInPortion = reader.ReadUInt16();
            // Reads 8-byte entries until Data ends. For example, 26 bytes are 2 + 3 * 8, giving 3
            // portions; a trailing partial entry makes a read throw EndOfStreamException.
            while (reader.BaseStream.Position < Data.Length)
            {
                RevisionStamp portion = new RevisionStamp();
                portion.Revision = reader.ReadUInt32();
                portion.Flags = reader.ReadUInt16();
                reader.ReadUInt16();	//	reserved
                _portions.Add(portion);
            }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder("ExtSst");

            builder.AppendFormat("StringsInPortion = {0}\r\n", _stringsInPortion);
            foreach (RevisionStamp portion in _portions)
            {
                builder.AppendLine();
                builder.AppendFormat("absolutePosition = {0}\r\n", portion.Revision);
                builder.AppendFormat("firstStringPosition = {0}\r\n", portion.Flags);
            }

            return builder.ToString();
        }
    }

    internal struct RevisionStamp
    {
        public uint Revision;
        public ushort Flags;
    }
}
