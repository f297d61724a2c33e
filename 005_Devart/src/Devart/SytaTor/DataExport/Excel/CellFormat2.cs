/*
 * Models one XF (cell format) BIFF record and converts it between fields and its 20-byte body. A
 * new record is built with the list index constructor and filled through the properties and the
 * four XfStruct flag holders. ComputeSize and WriteBody then pack the fields into bit fields. A
 * record loaded from a file goes through the BiffRecord constructor, whose Read call unpacks Data
 * with the same masks and shifts. WriteBody and Read must keep the same field order and bit
 * layout, since each undoes the other, and ToString dumps the unpacked values for inspection.
 */
namespace Devart.SytaTor.DataExport.Excel
{
    /// <summary>
    /// Cell format (XF) record.
    /// </summary>
    public class CellFormat2 : BiffRecord
    {
        /// <summary>
        /// fontIndex and formatIndex are written as the first two 16-bit values of the body.
        /// </summary>
        private ushort fontIndex;
        private ushort formatIndex;
        private byte rotation;
        private byte sizeAndDirection;
        private byte leftLineStyle;
        private byte rightLineStyle;
        private byte topLineStyle;
        private byte bottomLineStyle;
        private byte leftLineColor;
        private byte rightLineColor;
        private byte topLineColor;
        private byte bottomLineColor;
        /// <summary>
        /// diagLineStyle is only filled by Read, from bits 21 to 24 of the second border word;
        /// WriteBody does not pack it, so those bits are written as zero.
        /// </summary>
        private byte diagLineStyle;
        /// <summary>
        /// fillPatern goes into the top six bits (26 to 31) of the second border word, and the
        /// PaternColor setter sets it to 1.
        /// </summary>
        private byte fillPatern;
        /// <summary>
        /// xfParentIndex is only set by Read and shown by ToString; WriteBody puts either styleXf
        /// or zero in those bits.
        /// </summary>
        private byte xfParentIndex;
        private byte textWrap;

        /// <summary>
        /// With no color set, the defaults are packed into the final 16-bit word as 64 | (65
        /// &lt;&lt; 7) = 0x20C0.
        /// </summary>
        private ushort patternColorIndex = 64;
        private ushort patternColorBackgroundIndex = 65;

        /// <summary>
        /// listIndex is only set by the index constructor; a record built from an existing
        /// BiffRecord keeps 0.
        /// </summary>
        private int listIndex;

        private XfStruct<UsedAttrib> usedAttributes = new XfStruct<UsedAttrib>();
        private XfStruct<CellProtection> cellProtection = new XfStruct<CellProtection>();
        private XfStruct<Excel.HorAlign> horAlign = new XfStruct<Excel.HorAlign>();
        private XfStruct<Excel.VerAlign> verAlign = new XfStruct<Excel.VerAlign>();

        private const ushort cellProtectionMask = 0x0007;
        /// <summary>
        /// unchecked is needed because ~0x000F is a negative int; as a ushort it is 0xFFF0, which
        /// sets all twelve bits above the four low protection bits.
        /// </summary>
        private const ushort styleXf = unchecked((ushort)~0x000F);

        /// <summary>
        /// The alignment byte holds horizontal alignment in bits 0 to 2, wrap in bit 3 and vertical
        /// alignment in bits 4 to 6.
        /// </summary>
        private const byte horAlignMask = 0x07;
        private const byte verAlignMask = 0x70;
        private const byte wrapTextMask = 0x08;

        /// <summary>
        /// patternMask and backGroundMask split the last 16-bit word into two 7-bit color indexes,
        /// in bits 0 to 6 and 7 to 13.
        /// </summary>
        private const ushort patternMask = 0x007F;
        private const ushort backGroundMask = 0x3F80;

        /// <summary>
        /// The first border word holds four 4-bit line styles in bits 0 to 15, then two 7-bit
        /// colors: left in bits 16 to 22 and right in bits 23 to 29.
        /// </summary>
        private const uint leftLineStyleMask = 0x0000000F;
        private const uint rightLineStyleMask = 0x000000F0;
        private const uint topLineStyleMask = 0x00000F00;
        private const uint bottomLineStyleMask = 0x0000F000;
        private const uint leftLineColorMask = 0x007F0000;
        private const uint rightLineColorMask = 0x3F800000;

        /// <summary>
        /// The second border word holds the top color in bits 0 to 6, the bottom color in bits 7 to
        /// 13 and the fill pattern in bits 26 to 31.
        /// </summary>
        private const uint topLineColorMask = 0x0000007F;
        private const uint bottomLineColorMask = 0x00003F80;
        private const uint fillPaternMask = 0xFC000000;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CellFormat2(int index)
            : base()
        {
            // TextWrap starts on, so new formats write the wrap bit unless it is later cleared.
            this.Type = RecordTypes.XF;

            listIndex = index;
            TextWrap = true;
        }

        public CellFormat2(BiffRecord record)
            : base(record)
        {
            // Read parses Data at once, so every field holds the stored record's values when the
            // constructor returns.
            Read();
        }

        public int ListIndex { get { return listIndex; } }

        public XfStruct<UsedAttrib> UsedAttributes
        {
            get { return usedAttributes; }
        }

        public XfStruct<HorAlign> HorAlign
        {
            get { return horAlign; }
        }

        public XfStruct<VerAlign> VerAlign
        {
            get { return verAlign; }
        }

        public XfStruct<CellProtection> CellProt
        {
            get { return cellProtection; }
        }

        public bool TextWrap
        {
            // The stored 0 or 1 is tested by WriteBody, and Read restores it from bit 3.
            set { textWrap = (byte)(value ? 1 : 0); }
        }

        public ushort FontIndex
        {
            get { return fontIndex; }
            set { fontIndex = value; }
        }

        public ushort FormatIndex
        {
            get { return formatIndex; }
            set { formatIndex = value; }
        }

        public byte Rotation
        {
            get { return rotation; }
        }

        public ushort PaternColor
        {
            get { return patternColorIndex; }
            set
            {
                patternColorIndex = value;
                // Assigning a pattern color also sets the fill pattern to 1, so a colored cell is
                // written with 1 in bits 26 to 31 instead of 0.
                fillPatern = 1;
            }
        }

        public ushort PaternColorBack
        {
            // There is no setter, so the value stays 65 for new records and changes only when Read
            // loads a stored one.
            get { return patternColorBackgroundIndex; }
        }

        public LineStyles LeftLineStyle
        {
            get { return (LineStyles)leftLineStyle; }
            set { leftLineStyle = (byte)value; }
        }

        public LineStyles RightLineStyle
        {
            get { return (LineStyles)rightLineStyle; }
            set { rightLineStyle = (byte)value; }
        }

        public LineStyles TopLineStyle
        {
            get { return (LineStyles)topLineStyle; }
            set { topLineStyle = (byte)value; }
        }

        public LineStyles BottomLineStyle
        {
            get { return (LineStyles)bottomLineStyle; }
            set { bottomLineStyle = (byte)value; }
        }

        public byte LeftLineColor
        {
            get { return leftLineColor; }
            set { leftLineColor = value; }
        }

        public byte RightLineColor
        {
            get { return rightLineColor; }
            set { rightLineColor = value; }
        }

        public byte TopLineColor
        {
            get { return topLineColor; }
            set { topLineColor = value; }
        }

        public byte BottomLineColor
        {
            get { return bottomLineColor; }
            set { bottomLineColor = value; }
        }

        internal override ushort ComputeSize()
        {
            // The 20 bytes are font 2, format 2, protection 2, alignment 1, rotation 1, size and
            // direction 1, used attributes 1, two border words of 4 each, and colors 2.
            return (ushort)(base.ComputeSize() + 20);
        }

        internal override void WriteBody(System.IO.BinaryWriter writer)
        {
            base.WriteBody(writer);

            writer.Write(fontIndex);
            writer.Write(formatIndex);

            ushort usSingleData = 0;
            // For a style XF all parent bits are set through styleXf, otherwise they stay zero;
            // the low three protection bits are merged in either case.
            if (cellProtection.GetFlag(Excel.CellProtection.StyleXF))
            {
                usSingleData = styleXf;
            }
            usSingleData |= (ushort)(cellProtection.GetData() & cellProtectionMask);

            writer.Write(usSingleData);

            byte textAlign = 0;
            // horAlign is ORed in without a mask, so its data must fit in bits 0 to 2 or it spills
            // into the wrap and vertical bits.
            textAlign |= horAlign.GetData();
            if (textWrap == 1)
            {
                textAlign |= wrapTextMask;
            }
            // For example horAlign 2, wrap on and verAlign 1 give 0x02 | 0x08 | 0x10 = 0x1A.
            textAlign |= (byte)(verAlign.GetData() << 4);

            writer.Write(textAlign);

            writer.Write(rotation);
            writer.Write(sizeAndDirection);

            // The used attribute flags sit in the top six bits of the byte, so they are shifted
            // left by 2 here and right by 2 in Read.
            byte usedAttributes = (byte)(this.usedAttributes.GetData() << 2);
            writer.Write(usedAttributes);

            uint uiLines = 0;

            // No field is masked, so styles must be at most 15 and colors at most 127 to stay in
            // their slots; left style 1, bottom style 2 and left color 8 give 1 | 0x2000 | 0x80000
            // = 0x00082001.
            uint temp = leftLineStyle;
            uiLines |= temp;
            temp = rightLineStyle;
            uiLines |= temp << 4;
            temp = topLineStyle;
            uiLines |= temp << 8;
            temp = bottomLineStyle;
            uiLines |= temp << 12;
            temp = leftLineColor;
            uiLines |= temp << 16;
            temp = rightLineColor;
            uiLines |= temp << 23;

            writer.Write(uiLines);

            uiLines = 0;
            temp = topLineColor;
            uiLines |= temp;
            temp = bottomLineColor;
            uiLines |= temp << 7;
            temp = fillPatern;
            // Bits 14 to 25 stay zero here.
            uiLines |= temp << 26;

            writer.Write(uiLines);

            ushort colors = 0;

            // The indexes are ORed without masks, so each must be at most 127 to stay in its seven
            // bits.
            colors |= patternColorIndex;
            colors |= (ushort)(patternColorBackgroundIndex << 7);

            writer.Write(colors);
        }

        internal override void Read()
        {
            // Data is read from offset 0 in the same order WriteBody writes it; if the body is
            // shorter than 20 bytes, BinaryReader throws at the end of the stream.
            System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(Data));

            fontIndex = reader.ReadUInt16();
            formatIndex = reader.ReadUInt16();

            ushort single_data = reader.ReadUInt16();
            cellProtection.Fill((byte)(single_data & cellProtectionMask));
            // The parent index is the 12-bit value above the protection bits, and the cast keeps
            // only its low eight bits, so a style XF written with all ones reads back as 0xFF.
            xfParentIndex = (byte)((single_data & styleXf) >> 4);

            byte bit_field = reader.ReadByte();
            verAlign.Fill((byte)((bit_field & verAlignMask) >> 4));
            horAlign.Fill((byte)(bit_field & horAlignMask));
            // Bit 3 shifted down gives textWrap 0 or 1, the same values the setter stores.
            textWrap = (byte)((bit_field & wrapTextMask) >> 3);

            rotation = reader.ReadByte();
            sizeAndDirection = reader.ReadByte();

            byte attribs = reader.ReadByte();
            usedAttributes.Fill((byte)(attribs >> 2));

            uint uiLines = reader.ReadUInt32();

            leftLineStyle = (byte)(uiLines & leftLineStyleMask);
            rightLineStyle = (byte)((uiLines & rightLineStyleMask) >> 4);
            topLineStyle = (byte)((uiLines & topLineStyleMask) >> 8);
            bottomLineStyle = (byte)((uiLines & bottomLineStyleMask) >> 12);
            leftLineColor = (byte)((uiLines & leftLineColorMask) >> 16);
            rightLineColor = (byte)((uiLines & rightLineColorMask) >> 23);

            uiLines = reader.ReadUInt32();
            topLineColor = (byte)(uiLines & topLineColorMask);
            bottomLineColor = (byte)((uiLines & bottomLineColorMask) >> 7);
            diagLineStyle = (byte)((uiLines & 0x1E00000) >> 21);
            fillPatern = (byte)((uiLines & fillPaternMask) >> 26);


            ushort colors = reader.ReadUInt16();
            patternColorIndex = (ushort)(colors & patternMask);
            // For the word 0x20C0 this gives 0x40 = 64 and 0x2080 >> 7 = 65.
            patternColorBackgroundIndex = (ushort)((colors & backGroundMask) >> 7);
        }

        public override string ToString()
        {
            System.Text.StringBuilder xfStr = new System.Text.StringBuilder();

            xfStr.AppendLine("[Xf]");

            // Every value is formatted with the invariant culture, so the dump reads the same
            // under any locale.
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Font:\t{0}", FontIndex));
            xfStr.AppendLine(string.Format(string.Format(System.Globalization.CultureInfo.InvariantCulture, "FormatIndex:\t{0}", FormatIndex)));

            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "CellProtection:\t{0}", cellProtection.GetData()));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "\tStyleXF:\t{0}", cellProtection.GetFlag(CellProtection.StyleXF)));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "\tFormulaHidden:\t{0}", cellProtection.GetFlag(CellProtection.FormulaHidden)));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "\tLocked:\t{0}", cellProtection.GetFlag(CellProtection.Locked)));

            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "xfParentIndex:\t{0}", xfParentIndex));

            // Alignment data is cast back to the HorAlign and VerAlign enums so that names are
            // shown instead of numbers.
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "HorAlign:\t{0}", (HorAlign)(horAlign.GetData())));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "VerAlign:\t{0}", (VerAlign)(verAlign.GetData())));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "TextWrap:\t{0}", textWrap));

            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Rotation:\t{0}", Rotation));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "SizeAndDirection:\t{0}", sizeAndDirection));

            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "UsedAttrib:\t{0}", usedAttributes.GetData()));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "\tBackStyle:\t{0}", usedAttributes.GetFlag(UsedAttrib.BackStyle)));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "\tBorderLines:\t{0}", usedAttributes.GetFlag(UsedAttrib.BorderLines)));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "\tCellProtection:\t{0}", usedAttributes.GetFlag(UsedAttrib.CellProtection)));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "\tFont:\t{0}", usedAttributes.GetFlag(UsedAttrib.Font)));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "\tNumberFormat:\t{0}", usedAttributes.GetFlag(UsedAttrib.NumberFormat)));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "\tTextFormat:\t{0}", usedAttributes.GetFlag(UsedAttrib.AlignAndWrap)));

            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "LeftLine:\t{0}", LeftLineStyle));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "RightLineStyle:\t{0}", RightLineStyle));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "TopLineStyle:\t{0}", TopLineStyle));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "BottomLineStyle:\t{0}", BottomLineStyle));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "LeftLineColor:\t{0}", LeftLineColor));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "RightLineColor:\t{0}", RightLineColor));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "TopLineColor:\t{0}", TopLineColor));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "BottomLineColor:\t{0}", BottomLineColor));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Diag line style:\t{0}", diagLineStyle));

            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Fill patern:\t{0}", fillPatern));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "PaternColor:\t{0}", PaternColor));
            xfStr.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "PaternColorBack:\t{0}", PaternColorBack));

            // The XF fields are appended after the base record's own text.
            return base.ToString() + xfStr.ToString();
        }
    }
}
