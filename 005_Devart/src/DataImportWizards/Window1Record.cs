/*
 * Holds nine 16-bit window settings, taken from fixed defaults or parsed from a body, and writes
 * them in one fixed order that Read mirrors field for field.
 */
using System;
using System.IO;
using System.Text;
using Devart.SytaTor.DataExport.Excel;
using System.Globalization;

namespace DataImportWizards
{
	internal class Window1Record : BiffRecord
	{
		private Int16 horizontalPosition;
		private Int16 verticalPosition;
		private Int16 width;
		private Int16 height;
		private Int16 options;
		private Int16 activeSheet;
		private Int16 firstVisibleTab;
		private Int16 selectedTabCount;
		private Int16 tabsWidth;

		/// <summary>
		/// Defaults are position 120, 120, size 23820 by 15720, options 56, one selected tab and
		/// tab area width 600; active sheet and first visible tab stay 0.
		/// </summary>
		public Window1Record()
		{
			Type = RecordTypes.WINDOW1;
			horizontalPosition = 120;
			verticalPosition = 120;
			width = 23820;
			height = 15720;
			// 56 is 0x38, which sets bits 0x8, 0x10 and 0x20 and leaves 0x1 and 0x2 clear.
			// ToString therefore shows both scrollbars and the worksheet as visible, and Visible
			// and Minimized as false.
			options = 56;
			selectedTabCount = 1;
			tabsWidth = 600;
		}

		public Window1Record(BiffRecord rec) : base(rec)
		{
			Read();
		}

		public Int16 GetHorizontalPosition()
		{
			return horizontalPosition;
		}

		public Int16 GetVerticalPosition()
		{
			return verticalPosition;
		}

		public Int16 GetWidth()
		{
			return width;
		}

		public Int16 GetHeight()
		{
			return height;
		}

		public Int16 GetOptions()
		{
			return options;
		}

		public Int16 GetActiveSheet()
		{
			return activeSheet;
		}

		public Int16 GetFirstVisibleTab()
		{
			return firstVisibleTab;
		}

		public Int16 GetSelectedTabCount()
		{
			return selectedTabCount;
		}

		public Int16 GetTabsWidth()
		{
			return tabsWidth;
		}

		/// <summary>
		/// 18 bytes are nine Int16 fields of 2 bytes each; adding a field means changing this
		/// count, WriteBody and Read together.
		/// </summary>
		internal override ushort ComputeSize()
		{
			return (ushort)(base.ComputeSize() + 18);
		}

		internal override void WriteBody(BinaryWriter w)
		{
			base.WriteBody(w);

			w.Write(horizontalPosition);
			w.Write(verticalPosition);
			w.Write(width);
			w.Write(height);
			w.Write(options);
			w.Write(activeSheet);
			w.Write(firstVisibleTab);
			w.Write(selectedTabCount);
			w.Write(tabsWidth);
			return;
		}

		/// <summary>
		/// Reads exactly 18 bytes; a shorter body makes BinaryReader throw EndOfStreamException.
		/// </summary>
		internal override void Read()
		{
			BinaryReader br;

			br = new BinaryReader(new MemoryStream(Data));
			horizontalPosition = br.ReadInt16();
			verticalPosition = br.ReadInt16();
			width = br.ReadInt16();
			height = br.ReadInt16();
			options = br.ReadInt16();
			activeSheet = br.ReadInt16();
			firstVisibleTab = br.ReadInt16();
			selectedTabCount = br.ReadInt16();
			tabsWidth = br.ReadInt16();
		}

		public override string ToString()
		{
			StringBuilder SB = new StringBuilder();

			SB.AppendLine("[Window1]");
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "Horisontal pos:\t{0}", GetHorizontalPosition()));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "Vertical pos:\t{0}", GetVerticalPosition()));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "Width:\t{0}", GetWidth()));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "Height:\t{0}", GetHeight()));
			// The options value is shown in decimal and in hex, then decoded bit by bit using the
			// same masks the defaults rely on.
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "Settings:\t{0}(0x{1:X})", GetOptions(), GetOptions()));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "Visible:\t{0}", (GetOptions() & 0x1) == 1));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "Minimized:\t{0}", (GetOptions() & 0x2) == 2));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "HScrollVisible:\t{0}", (GetOptions() & 0x8) == 8));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "VScrollVisible:\t{0}", (GetOptions() & 0x10) == 0x10));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "WorksheetVisible:\t{0}", (GetOptions() & 0x20) == 0x20));

			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "Active sheet:\t{0}", GetActiveSheet()));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "First visible tab:\t{0}", GetFirstVisibleTab()));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "Selected tabs count:\t{0}", GetSelectedTabCount()));
			SB.AppendLine(string.Format(CultureInfo.InvariantCulture, "Tabs width:\t{0}", GetTabsWidth()));

			return base.ToString() + SB.ToString();
		}
	}
}
