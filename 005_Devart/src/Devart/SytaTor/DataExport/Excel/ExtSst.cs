using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Devart.SytaTor.DataExport.Excel
{
    /// <summary>
    /// Represents 'Extended Shared String Table' Biff8 record.
    /// </summary>
    class ExtSst : BiffRecord
    {
        /// <summary>
        /// Indicates number of strings in single portion.
        /// </summary>
        private ushort stringsInPortion = 8;

        /// <summary>
        /// Records informations about strings in file.
        /// </summary>
        System.Collections.Generic.List<ExtSstItem> strings_ = new System.Collections.Generic.List<ExtSstItem>();

        /// <summary>
        /// Creates new instance of <see cref="ExtSst"/>
        /// </summary>
        /// <remarks>Creates record of <see cref="RecordTypes.EXTSST"/> type</remarks>
        internal ExtSst()
        {
            // Starts with 8 strings per portion and no locations; a location is added for each
            // portion.
            Type = RecordTypes.EXTSST;
        }

        /// <summary>
        /// Creates new instance of <see cref="ExtSst"/>.
        /// </summary>
        internal ExtSst(BiffRecord record)
            : base(record)
        {
            // The list is filled only by Read, so calling Read twice on one instance duplicates
            // the entries.
            Read();
        }

        /// <summary>
        /// Gets or sets number of strings in single portion
        /// </summary>
        internal ushort StringsInPortion
        {
            get { return stringsInPortion; }
            set { stringsInPortion = value; }
        }

        /// <summary>
        /// Adds new item to strings list.
        /// </summary>
        /// <param name="absolutePosition">Absolute offset in file</param>
        /// <param name="relativePosition">Relative offset after record header</param>
        internal void AddLocation(long absolutePosition, ushort relativePosition)
        {
            // The absolute position is cut to 32 bits, so offsets beyond 4 GB wrap.
            ExtSstItem item = new ExtSstItem();
            item.absolutePosition = (uint)absolutePosition;
            item.firstStringPosition = relativePosition;
            strings_.Add(item);
        }

        /// <summary>
        /// See <see cref="BiffRecord.CalcSize"/>.
        /// </summary>
        internal override ushort ComputeSize()
        {
            // Each item takes 8 bytes: a 4-byte absolute position, a 2-byte relative position and
            // 2 reserved bytes. For example, 3 items give 2 + 24 = 26 bytes plus the base size.
            return (ushort)(base.ComputeSize() + sizeof(ushort) + 8 * strings_.Count);
        }

        /// <summary>
        /// See <see cref="BiffRecord.ProcessWrite"/>.
        /// </summary>
        internal override void WriteBody(BinaryWriter writer)
        {
            base.WriteBody(writer);
            writer.Write(stringsInPortion);
            foreach (ExtSstItem item in strings_)
            {
                writer.Write(item.absolutePosition);
                writer.Write(item.firstStringPosition);
                writer.Write((UInt16)0);  // empty, for future use
            }
        }

        /// <summary>
        /// See <see cref="BiffRecord.Read"/>.
        /// </summary>
        internal override void Read()
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(Data), Encoding.Unicode);
            stringsInPortion = reader.ReadUInt16();
            // Reads whole 8-byte items until Data is used up. A trailing partial item makes
            // ReadUInt32 or ReadUInt16 throw.
            while (reader.BaseStream.Position < Data.Length)
            {
                ExtSstItem item = new ExtSstItem();
                item.absolutePosition = reader.ReadUInt32();
                item.firstStringPosition = reader.ReadUInt16();
                reader.ReadUInt16(); // empty, for future use
                strings_.Add(item);
            }
        }

        /// <summary>
        /// Returns a <see cref="String"/> that represents the current <see cref="Object"/>.
        /// </summary>
        /// <returns>A <see cref="String"/> that represents the current <see cref="Object"/></returns>
        public override string ToString()
        {
            // Unlike the other records, this output does not include base.ToString(), and the type
            // name is not followed by a newline.
            StringBuilder s = new StringBuilder("ExtSst");

            s.AppendFormat("StringsInPortion = {0}\r\n", stringsInPortion);
            foreach (ExtSstItem item in strings_)
            {
                s.AppendLine();
                s.AppendFormat("absolutePosition = {0}\r\n", item.absolutePosition);
                s.AppendFormat("firstStringPosition = {0}\r\n", item.firstStringPosition);
            }
            return s.ToString();
        }
    }
}
