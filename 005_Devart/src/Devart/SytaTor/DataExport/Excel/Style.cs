/*
 * Represents a STYLE record: either a built-in style, given by a cell-style code and a level, or a
 * user style, given by a name, each tied to a format index. WriteBody packs the style's kind into
 * the top bit of the 16-bit index field and Read unpacks it, so the two must be changed together.
 */
namespace Devart.SytaTor.DataExport.Excel
{
	using System;
	using System.Globalization;
	using System.Text;
	using System.IO;

	internal class Style : BiffRecord
	{
        #region Fields
        private String userString;
        /// <summary>
        /// 0xFF is the level written for a built-in style unless Level is set.
        /// </summary>
        private Byte builtInLevel = 0xFF;
        private Boolean userStyle = false;
        private UInt16 styleIndex = 0;
        private Byte builtInCellStyle = 0;
        

        #endregion

        #region Constructors

		public Style() : base()
		{
			this.Type = RecordTypes.STYLE;
		}

		public Style( BiffRecord record ) : base( record )
		{
			this.Read();
		}

		#endregion

		#region Properties
        public CellStyles CellStyle
		{
            get { return (CellStyles)this.builtInCellStyle; }
            set { this.builtInCellStyle = (Byte)value; }
		}

		public Byte Level
		{
			get { return this.builtInLevel; }
			set { this.builtInLevel = value; }
		}

        public UInt16 Index
		{
			get { return this.styleIndex; }
			set { this.styleIndex = value; }
		}

        public Boolean UserStyle
		{
			get { return this.userStyle; }
			set { this.userStyle = value; }
		}

        public String UserString
		{
			get { return this.userString; }
			set { this.userString = value; }
		}
		#endregion

		#region Methods

		internal override UInt16 ComputeSize()
		{
			// 4 bytes for the built-in form; a user style counts the index and its name.
			return (UInt16)( base.ComputeSize() + (this.userStyle ? 2 + GetStringLength(this.userString, LengthSize.Bit16, true) : 4) );
		}

		internal override void WriteBody( BinaryWriter writer )
		{
            base.WriteBody(writer);

            // Built-in styles set bit 15, so index 15 is written as 0x800F; a user style with
            // index 15 is written as 0x000F.
            UInt16 ixfe = this.styleIndex;
            if (!this.userStyle)
                ixfe |= 0x8000;

            writer.Write(ixfe);

		    if (this.userStyle)
            {
                // A 16-bit character count, a flags byte and the characters, as Read reads it.
                WriteString(this.userString, this.userString.Length, writer, LengthSize.Bit16, true);
            }
            else
            {
                writer.Write(builtInCellStyle);
                writer.Write(builtInLevel);
            }
		}

		internal override void Read()
		{
            BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));
            UInt16 ixfe = reader.ReadUInt16();
            // Only the low 12 bits are kept as the index, so 0x800F reads back as 15.
            this.styleIndex = (UInt16)(ixfe & 0x0FFF);
            // Data[1] is the high byte of the little-endian index field; its top bit clear means a
            // user style, so 0x80 there marks a built-in style.
            this.userStyle = ((this.Data[1] >> 7) == 0);
            if (userStyle)
            {
                this.userString = ReadString(reader, LengthSize.Bit16);
            }
            else
            {
                // For a built-in style, the code and level are the third and fourth bytes, right
                // after the index.
                this.builtInCellStyle = this.Data[2];
                this.builtInLevel = this.Data[3];
            }
		}

        [System.Diagnostics.DebuggerNonUserCode]
		public override String ToString()
		{
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("[Style]");
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Index:\t{0}", this.Index));
            if (this.UserStyle)
                stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "User string:\t{0}", this.UserString));
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "{0}{1}", "Cell style:\t", this.CellStyle));
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Level:\t{0}", this.Level));

            return base.ToString() + stringBuilder.ToString();
		}
		#endregion
	};
}
