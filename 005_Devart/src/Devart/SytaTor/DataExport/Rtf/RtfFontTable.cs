/*
 * Builds the RTF font table: a shared default font in slot 0, then the paragraph, table and page
 * header/footer fonts from the options in fixed slots that the properties read back. Write emits
 * every slot as a \fonttbl group, slot 0 included, and each RtfFont writes an \fN entry with the
 * index that paragraphs use in \fN.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Devart.Shell;

namespace Devart.SytaTor.DataExport.Rtf
{
	internal class RtfFontTable
	{
		static RtfFontTable()
		{
			_defaultRtfFont = new RtfFont(0, VisualStyleConstants.FontUI);
		}

		public static RtfFont DefaultRtfFont
		{
			get { return _defaultRtfFont; }
		}

		public RtfFontTable(RtfOptions Options)
		{
			_fonts = new List<RtfFont>();
			// Slot 0 is the one static default font shared by every table and by each new
			// RtfParagraph, so setting its Font changes all of them.
			_fonts.Add(_defaultRtfFont);
			// Slots 1 and 2 hold the same font. RtfParagraph.Write uses the index, not the font,
			// to choose its spacing and how it ends.
			_fonts.Add(new RtfFont(1, Options.Paragraph.Font));
			_fonts.Add(new RtfFont(2, Options.Paragraph.Font));
			_fonts.Add(new RtfFont(3, Options.TableStyle.HeaderFont));
			_fonts.Add(new RtfFont(4, Options.TableStyle.Font));
			_fonts.Add(new RtfFont(5, Options.PageOptions.PageHeader.Font));
			_fonts.Add(new RtfFont(6, Options.PageOptions.PageFooter.Font));
		}

		public RtfFont Header
		{
			get { return _fonts[1]; }
		}

		public RtfFont Footer
		{
			get { return _fonts[2]; }
		}

		public RtfFont PageHeader
		{
			get { return _fonts[5]; }
		}

		public RtfFont PageFooter
		{
			get { return _fonts[6]; }
		}

		public RtfFont TableHeader
		{
			get { return _fonts[3]; }
		}

		public RtfFont TableBody
		{
			get { return _fonts[4]; }
		}

		public void Write(StreamWriter writer)
		{
			writer.Write("{\\fonttbl");

			foreach (RtfFont rtfFont in _fonts)
				rtfFont.Write(writer);

			writer.Write("}");
			writer.WriteLine();
		}

		#region Private Fields

		List<RtfFont> _fonts;

		static RtfFont _defaultRtfFont;

		#endregion
	}

	internal class RtfFont
	{
		public RtfFont(int fontIndex, Font font)
		{
			FontIndex = fontIndex;
			Font = font;
		}

		public Font Font
		{
			get { return _font; }
			set { _font = value; }
		}

		public int FontIndex
		{
			get { return _fontIndex; }
			private set { _fontIndex = value; }
		}

		public void Write(StreamWriter writer)
		{
			// For index 3 and a font named Arial, this writes {\f3\fnil Arial;}.
			writer.Write("{\\f");
			writer.Write(_fontIndex);
			writer.Write("\\fnil ");
			writer.Write(_font.Name);
			writer.Write(";}");
		}

		#region Private Fields

		int _fontIndex;

		Font _font;

		#endregion
	}
}
