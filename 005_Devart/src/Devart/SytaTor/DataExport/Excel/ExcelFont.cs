/*
 * Represents a font record and converts it between objects and a byte body of five 16-bit values,
 * four single bytes and a name with an 8-bit length prefix. FromFont maps a System.Drawing font
 * onto the record. It converts size to twentieths of a point, bold to a weight and a style bit,
 * italic, underline and strikeout to further style bits, and copies the GDI character set. Parsed
 * fonts come from the copying constructor, which runs Read. ComputeSize, WriteBody and Read share
 * one field order, so a change to one must be made in all three.
 */
namespace Devart.SytaTor.DataExport.Excel
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Text;

    public class ExcelFont : BiffRecord
    {
        private ushort _height; // height in units of 1/20 of a point
        public ushort Height
        {
            get { return _height; }
            set { _height = value; }
        }

        private ushort _style; // any combination of bold(1), italic(2), underlined(4) and struckout(8)
        public ushort Style
        {
            get { return _style; }
            set { _style = value; }
        }

        private ushort _colorIndex;
        public ushort ColorIndex
        {
            get { return _colorIndex; }
            set { _colorIndex = value; }
        }

        private ushort _weight;
        public ushort Weight
        {
            get { return _weight; }
            set { _weight = value; }
        }

        /// <summary>
        /// There is no setter, so new fonts write 0 here; only Read gives it another value.
        /// </summary>
        private ushort _escapement;
        public EscTypes EscType
        {
            get { return (EscTypes)_escapement; }
        }

        private byte _underline;
        public UnderlineTypes UnderlineType
        {
            get { return (UnderlineTypes)_underline; }
            set { _underline = (byte)value; }
        }

        private byte _family;
        public FontFamilys FontFamily
        {
            get { return (FontFamilys)_family; }
            set { _family = (byte)value; }
        }

        private byte _charSet;
        public byte CharSet
        {
            get { return _charSet; }
            set { _charSet = value; }
        }

        /// <summary>
        /// Written as the last of the four single-byte fields, and replaced by whatever byte Read
        /// finds there.
        /// </summary>
        private byte _reserved = 70;
        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Set only by the index constructor and never written to the body, so a parsed font keeps
        /// 0.
        /// </summary>
        private int _listIndex;
        public int ListIndex
        {
            get { return _listIndex; }
        }

        public ExcelFont(int index)
            : base()
        {
            Type = RecordTypes.FONT;
            // New fonts start with this color index, and FromFont does not change it.
            _colorIndex = 0x7FFF;
            _listIndex = index;
        }

        public ExcelFont(BiffRecord record)
            : base(record)
        {
            Read();
        }

        public static ExcelFont FromFont(Font gdiFont, int index)
        {
            ExcelFont font = new ExcelFont(index);

            font.Name = gdiFont.Name;
            font.FontFamily = FontFamilys.None;
            // The product is truncated to ushort. For example, 10 pt gives 200, 10.5 pt gives 210,
            // and 9.33 pt gives 186.6, stored as 186.
            font.Height = (ushort)(gdiFont.SizeInPoints * 20);
            // The weight is 700 for bold and 400 otherwise. Style bit 1 is also set below, so both
            // fields carry boldness.
            font.Weight = gdiFont.Bold ? (ushort)700 : (ushort)400;
            font.CharSet = gdiFont.GdiCharSet;
            if (gdiFont.Bold)
            {
                font.Style |= 1;
            }
            if (gdiFont.Italic)
            {
                font.Style |= 2;
            }
            if (gdiFont.Underline)
            {
                font.Style |= 4;
                // Only a single underline is mapped; when the font is not underlined, the
                // underline type keeps its default.
                font.UnderlineType = UnderlineTypes.Single;
            }
            if (gdiFont.Strikeout)
            {
                font.Style |= 8;
            }

            return font;
        }

        internal override ushort ComputeSize()
        {
            // 5 * 2 + 4 * 1 = 14 fixed bytes come before the name.
            return (ushort)(base.ComputeSize() +
                         14 +	//	14 unchanged bytes
                         GetStringLength(_name, LengthSize.Bit8, true)
            );
        }

        internal override void WriteBody(BinaryWriter writer)
        {
            base.WriteBody(writer);

            writer.Write(_height);
            writer.Write(_style);
            writer.Write(_colorIndex);
            writer.Write(_weight);
            writer.Write(_escapement);
            writer.Write(_underline);
            writer.Write(_family);
            writer.Write(_charSet);
            writer.Write(_reserved);
            // Name must be set before writing, because its Length is taken here.
            WriteString(_name, _name.Length, writer, LengthSize.Bit8, true);
        }

        internal override void Read()
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(Data), Encoding.Unicode);
            _height = reader.ReadUInt16();
            _style = reader.ReadUInt16();
            _colorIndex = reader.ReadUInt16();
            _weight = reader.ReadUInt16();
            _escapement = reader.ReadUInt16();
            _underline = reader.ReadByte();
            _family = reader.ReadByte();
            _charSet = reader.ReadByte();
            _reserved = reader.ReadByte();
            _name = ReadString(reader, LengthSize.Bit8);
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("[Font]");
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Height: {0}", this.Height));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Style: {0}", this.Style));
            // Each style line tests one bit, matching the values FromFont sets: 1, 2, 8 and 4.
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Style bold: {0}", (this.Style & 1) == 1));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Style italic: {0}", (this.Style & 2) == 2));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Style struck out: {0}", (this.Style & 8) == 8));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Style underlined: {0}", (this.Style & 4) == 4));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "ColorIndex: {0}", this.ColorIndex));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Weight: {0}", this.Weight));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "EscType: {0}", this.EscType));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "UnderlineType: {0}", this.UnderlineType));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "FontFamily: {0}", this.FontFamily));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "CharSet: {0}", this.CharSet));
            builder.AppendLine(
               string.Format(CultureInfo.InvariantCulture, "Name: {0}", this.Name));

            return base.ToString() + builder.ToString();
        }
    }
}
