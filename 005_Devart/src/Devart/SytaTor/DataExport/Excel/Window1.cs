/*
 * Represents the WINDOW1 record as nine 16-bit fields with fixed defaults for new records. The
 * properties only expose these fields, and only Read replaces them. WriteBody and Read handle the
 * fields in the same order, and ComputeSize counts 9 × 2 = 18 bytes, so adding or reordering a
 * field means changing all three methods.
 */
namespace Devart.SytaTor.DataExport.Excel
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;

    internal class Window1 : BiffRecord
    {
        #region Fields
        /// <summary>
        /// The position pair is written as the first two fields, before the size pair.
        /// </summary>
        private Int16 xWn = 120;
        private Int16 yWn = 120;

        /// <summary>
        /// The width and height defaults are written third and fourth.
        /// </summary>
        private Int16 dxWn = 23820;
        private Int16 dyWn = 15720;

        /// <summary>
        /// The default 56 is 0x38 = 0x08 + 0x10 + 0x20, so ToString reports HScrollVisible,
        /// VScrollVisible and WorksheetVisible as true and Visible and Minimized as false.
        /// </summary>
        private Int16 grbit = 56;

        /// <summary>
        /// itabCur, itabFirst and ctabSel follow the flags in this order; of the three, only
        /// ctabSel defaults to 1.
        /// </summary>
        private Int16 itabCur = 0;
        private Int16 itabFirst = 0;
        private Int16 ctabSel = 1;

        /// <summary>
        /// Written last, as the ninth field.
        /// </summary>
        private Int16 wTabRatio = 600;
        #endregion

        #region Constructors
		[System.Diagnostics.DebuggerNonUserCode]
        public Window1()
            : base()
        {
            this.Type = RecordTypes.WINDOW1;
        }

		[System.Diagnostics.DebuggerNonUserCode]
        public Window1( BiffRecord record ) : base( record )
		{
			this.Read();
		}

		#endregion

		#region Not Static Properties
		[System.Diagnostics.DebuggerNonUserCode]
        public Int16 HorisontalPos
		{
			get { return this.xWn; }
		}

		/// <summary>
		/// Returns yWn, which is written second, right after the horizontal position.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
        public Int16 VerticalPos
		{
			get { return this.yWn; }
		}

		[System.Diagnostics.DebuggerNonUserCode]
        public Int16 Width
		{
			get { return this.dxWn; }
		}

		[System.Diagnostics.DebuggerNonUserCode]
        public Int16 Height
		{
			get { return this.dyWn; }
		}

		[System.Diagnostics.DebuggerNonUserCode]
        public Int16 Settings
		{
			get { return this.grbit; }
		}

		[System.Diagnostics.DebuggerNonUserCode]
        public Int16 ActiveSheet
		{
			get { return this.itabCur; }
		}

		[System.Diagnostics.DebuggerNonUserCode]
        public Int16 FirstVisibleTab
		{
			get { return this.itabFirst; }
		}

        [System.Diagnostics.DebuggerNonUserCode]
		public Int16 SelectedTabsCount
		{
			get { return this.ctabSel; }
		}

		[System.Diagnostics.DebuggerNonUserCode]
        public Int16 TabsWidth
		{
			get { return this.wTabRatio; }
		}
		#endregion

		#region Not Static Methods
		[System.Diagnostics.DebuggerNonUserCode]
        internal override ushort ComputeSize()
        {
            return (ushort)(base.ComputeSize() + 18);
        }

		[System.Diagnostics.DebuggerNonUserCode]
        internal override void WriteBody(BinaryWriter writer)
        {
            base.WriteBody(writer);

            writer.Write(xWn);
            writer.Write(yWn);
            writer.Write(dxWn);
            writer.Write(dyWn);
            writer.Write(grbit);
            writer.Write(itabCur);
            writer.Write(itabFirst);
            writer.Write(ctabSel);
            writer.Write(wTabRatio);
        }

		[System.Diagnostics.DebuggerNonUserCode]
        internal override void Read()
        {
            // Fields are read in the order WriteBody writes them; a body shorter than 18 bytes
            // makes ReadInt16 throw an EndOfStreamException.
            BinaryReader reader = new BinaryReader(new MemoryStream(this.Data));
            xWn  = reader.ReadInt16();
            yWn = reader.ReadInt16();
            dxWn = reader.ReadInt16();
            dyWn = reader.ReadInt16();
            grbit = reader.ReadInt16();
            itabCur = reader.ReadInt16();
            itabFirst = reader.ReadInt16();
            ctabSel = reader.ReadInt16();
            wTabRatio = reader.ReadInt16();
        }

        [System.Diagnostics.DebuggerNonUserCode]
		public override String ToString()
		{
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("[Window1]");
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Horisontal pos:\t{0}", this.HorisontalPos));
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Vertical pos:\t{0}", this.VerticalPos));
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Width:\t{0}", this.Width));
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Height:\t{0}", this.Height));
            // Settings is printed in decimal and hex, so the default shows as 56(0x38); each flag
            // line below then tests its own mask.
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Settings:\t{0}(0x{1:X})", this.Settings, this.Settings));
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Visible:\t{0}", (this.Settings & 0x1) == 0x1));
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Minimized:\t{0}", (this.Settings & 0x2) == 0x2));
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "HScrollVisible:\t{0}", (this.Settings & 0x8) == 0x8));
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "VScrollVisible:\t{0}", (this.Settings & 0x10) == 0x10));
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "WorksheetVisible:\t{0}", (this.Settings & 0x20) == 0x20));
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Active sheet:\t{0}", this.ActiveSheet));
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "First visible tab:\t{0}", this.FirstVisibleTab));
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Selected tabs count:\t{0}", this.SelectedTabsCount));
            stringBuilder.AppendLine(String.Format(CultureInfo.InvariantCulture, "Tabs width:\t{0}", this.TabsWidth));

            return base.ToString() + stringBuilder.ToString();
		}
        #endregion
    }
}
