using System;
using System.IO;
using System.Text;
using System.Globalization;

namespace Devart.SytaTor.DataExport.Excel
{
    /// <summary>
    /// FORMAT record mapping a number-format index to its format string. ListIndex is kept only in
    /// memory and is never written.
    /// </summary>
    class Format : BiffRecord
    {
        private ushort index;
        private string format;
        int listIndex;

        /// <summary>
        /// Creates new instance of <see cref="Format"/>.
        /// </summary>
        /// <param name="listIndex">Index of this record in format list.</param>
        /// <remarks>Creates record of <see cref="RecordTypes.FORMATNUMBER"/> type.</remarks>
        public Format(int listIndex)
        {
            // Index and format stay unset here, and ProcessWrite reads format.Length, so this
            // constructor needs the three-argument overload or a later assignment before writing.
            this.listIndex = listIndex;
            Type = RecordTypes.FORMATNUMBER;
        }

        /// <summary>
        /// Creates new instance of <see cref="Format"/>
        /// </summary>
        internal Format(BiffRecord record)
            : base(record)
        {
            Read();
        }

        /// <summary>
        /// Creates new instance of <see cref="Format"/>
        /// </summary>
        /// <param name="listIndex">Index of format in format list</param>
        /// <param name="index">Index of the number format</param>
        /// <param name="format">Format string</param>
        internal Format(int listIndex, ushort index, string format)
            : this(listIndex)
        {
            this.index = index;
            this.format = format;
        }

        /// <summary>
        /// Gets index of this format in format list
        /// </summary>
        public int ListIndex
        {
            get { return listIndex; }
        }

        /// <summary>
        /// Gets index of the number format
		/// </summary>
		public ushort Index
		{
			get { return index; }
		}

		/// <summary>
		/// Gets format string
		/// </summary>
		public string FormatString
		{
			get { return format; }
		}

        /// <summary>
        /// See <see cref="BiffRecord.CalcSize"/>.
        /// </summary>
        internal override ushort ComputeSize()
        {
            // The extra 2 bytes are the 16-bit index written ahead of the string. The string
            // length uses a 16-bit character count.
            return (ushort)(base.ComputeSize() + GetStringLength(format, LengthSize.Bit16, true) + 2);
        }

        /// <summary>
        /// See <see cref="BiffRecord.ProcessWrite"/>.
        /// </summary>
        internal override void WriteBody(BinaryWriter writer)
        {
            base.WriteBody(writer);
            writer.Write(index);
            // Writing the whole string keeps the byte count in step with GetStringLength in
            // CalcSize.
            WriteString(format, format.Length, writer, LengthSize.Bit16, true);
        }

        /// <summary>
        /// See <see cref="BiffRecord.Read"/>.
        /// </summary>
        internal override void Read()
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(Data), Encoding.Unicode);
            index = reader.ReadUInt16();
            format = ReadString(reader, LengthSize.Bit16);
        }

        /// <summary>
        /// Returns a <see cref="String"/> that represents the current <see cref="Object"/>.
        /// </summary>
        /// <returns>A <see cref="String"/> that represents the current <see cref="Object"/></returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("[Format]");
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Index:\t{0}", Index));
            builder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Format:\t{0}", FormatString));
            return base.ToString() + builder.ToString();
        }
    }
}
