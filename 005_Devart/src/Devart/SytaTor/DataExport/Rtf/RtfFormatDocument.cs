/*
 * Writes the pieces of an RTF document as text to a StreamWriter. RtfHeader opens the document
 * group with the code page, default font and page geometry taken from the options. Its static
 * WritePageHead adds the page header and footer groups, built from RtfParagraph objects.
 * RtfParagraph writes one formatted text run that refers to font and color slots by index, and
 * RtfSizeConverter converts lengths to and from twips.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace Devart.SytaTor.DataExport.Rtf
{
	/// <summary>
	/// Represents a rtf header
	/// </summary>
	internal class RtfHeader
	{
		/// <summary>
		/// Copies the page size, margins and orientation once, so later edits to the options do not
		/// reach a header that is already built.
		/// </summary>
		public RtfHeader(RtfOptions Options)
		{
			_paperWidth = Options.PageOptions.GetWidthValue();
			_paperHeight = Options.PageOptions.GetHeightValue();
			_marginLeft = Options.PageOptions.GetMarginLeftValue();
			_marginRight = Options.PageOptions.GetMarginRightValue();
			_marginBottom = Options.PageOptions.GetMarginBottomValue();
			_marginTop = Options.PageOptions.GetMarginTopValue();
			_orientation = Options.PageOptions.Orientation;
		}

		/// <summary>
		/// Returns a left margin size in twips
		/// </summary>
		public int LeftMargin
		{
			get
			{
				return _marginLeft;
			}
		}

		/// <summary>
		/// Returns a right margin size in twips
		/// </summary>
		public int RightMargin
		{
			get
			{
				return _marginRight;
			}
		}

		/// <summary>
		/// Returns a top margin size in twips
		/// </summary>
		public int TopMargin
		{
			get
			{
				return _marginTop;
			}
		}

		/// <summary>
		/// Returns a bottom margin size in twips
		/// </summary>
		public int BottomMargin
		{
			get
			{
				return _marginBottom;
			}
		}

		/// <summary>
		/// Returns a paper width in twips
		/// </summary>
		public int PaperWidth
		{
			get { return _paperWidth; }
		}

		/// <summary>
		/// Returns a paper height in twips
		/// </summary>
		public int PaperHeight
		{
			get
			{
				return _paperHeight;
			}
		}

		/// <summary>
		/// Emits a \header or \footer group only when it has text, a page number or a rule line.
		/// Inside each group, an optional page-number paragraph is written next to the text
		/// paragraph, and it takes its font and color from that header or footer paragraph.
		/// </summary>
		public static void WritePageHead(StreamWriter writer, RtfParagraph pageHeader, bool headerNumeration, bool drawHeaderLine, RtfParagraph pageFooter, bool footerNumeration, bool drawFooterLine)
		{
			RtfParagraph headerNumerationParagraph = new RtfParagraph();
			RtfParagraph footerNumerationParagraph = new RtfParagraph();
			// A PAGE field, which the reader recomputes on each page. The 1 is only the cached
			// result shown until fields update.
			string pageNumerationField = "{\\field{\\*\\fldinst { PAGE }}{\\fldrslt {\\noproof 1}}}";

			if (headerNumeration)
			{
				headerNumerationParagraph.RtfColor = pageHeader.RtfColor;
				headerNumerationParagraph.RtfFont = pageHeader.RtfFont;
				headerNumerationParagraph.Text = pageNumerationField;
			}

			if (footerNumeration)
			{
				footerNumerationParagraph.RtfColor = pageFooter.RtfColor;
				footerNumerationParagraph.RtfFont = pageFooter.RtfFont;
				footerNumerationParagraph.Text = pageNumerationField;
			}

			if (!string.IsNullOrEmpty(pageHeader.Text) || headerNumeration || drawHeaderLine)
			{
				writer.Write("{\\header ");
				writer.Write("\\pard\\plain \\nowidctlpar\\pvpara\\phmrg\\posxr\\posyt");
				writer.Write("\\aspalpha\\aspnum\\faauto\\adjustright\\cgrid");

				if (headerNumeration)
					headerNumerationParagraph.Write(writer);

				writer.WriteLine("{ \\par}\\pard\\plain \\nowidctlpar");

				// A single bottom border 10 twips thick and 20 twips from the text draws the rule
				// under the header text.
				if (drawHeaderLine)
					writer.WriteLine("\\brdrb\\brdrs\\brdrw10\\brsp20");

				writer.WriteLine("\\aspalpha\\aspnum\\faauto\\adjustright{");

				if (!string.IsNullOrEmpty(pageHeader.Text))
					pageHeader.Write(writer);

				writer.Write("}{ \\par}\\pard\\plain");
				writer.WriteLine(" \\nowidctlpar\\aspalpha\\aspnum\\faauto\\adjustright");
				// Writes an empty 4-point paragraph (\fs counts half-points), then the brace that
				// closes the \header group.
				writer.Write("{\\fs8\\par}}");
			}

			if (!string.IsNullOrEmpty(pageFooter.Text) || footerNumeration || drawFooterLine)
			{
				writer.Write("{\\footer ");
				writer.Write("\\pard\\plain \\nowidctlpar");

				// Unlike the header rule, the footer rule is a bottom border on an empty 4-point
				// paragraph written before the text, so it sits above the text.
				if (drawFooterLine)
					writer.Write("\\brdrb\\brdrs\\brdrw10\\brsp20\\aspalpha\\aspnum\\faauto\\adjustright\\cgrid\\fs8{ \\par}");

				writer.Write("\\pard\\plain \\nowidctlpar");
				writer.Write("\\pvpara\\phmrg\\posxr\\posyt\\aspalpha\\aspnum\\faauto\\adjustright");

				if (footerNumeration)
					footerNumerationParagraph.Write(writer);

				writer.Write("{ \\par}\\pard\\plain");
				writer.Write(" \\nowidctlpar\\aspalpha\\aspnum\\faauto\\adjustright{");

				if (!string.IsNullOrEmpty(pageFooter.Text))
					pageFooter.Write(writer);

				writer.Write("\\par}}");
			}
		}

		/// <summary>
		/// Writes a rtf header into a stream
		/// </summary>
		/// <param name="writer">A writer to use</param>
		public void Write(StreamWriter writer)
		{
			// Opens the outer document group and leaves it open, so the whole document must end
			// with a matching }. With version 1 this starts {\rtf1.
			writer.Write("{\\");
			writer.Write("rtf{0}", DefaultRtfVersion);
			// The code page follows the writer's encoding. \deff0 makes font slot 0 the default,
			// \deftab720 sets half-inch tabs and \fs20 sets a 10-point size.
			writer.Write(string.Format(CultureInfo.InvariantCulture,
				"\\ansi\\ansicpg{0}\\deff0\\deftab720\\f0\\fs20", writer.Encoding.CodePage));

			// Landscape only adds the flag. Width and height are written as read from the options,
			// not swapped.
			if (_orientation == PageOrientation.Landscape)
			{
				writer.Write("\\landscape");
			}

			writer.Write("\\paperw{0}\\paperh{1}", PaperWidth, PaperHeight);
			writer.Write("\\margl{0}\\margr{1}\\margt{2}\\margb{3}",
				LeftMargin, RightMargin, TopMargin, BottomMargin);
			writer.WriteLine();
		}

		#region Private Fields

		int DefaultRtfVersion = 1;

		int _marginBottom;

		int _marginLeft;

		int _marginRight;

		int _marginTop;

		int _paperHeight;

		int _paperWidth;

		PageOrientation _orientation;
		#endregion
	}

	/// <summary>
	/// Represents a rtf paragraph
	/// </summary>
	internal class RtfParagraph
	{
		/// <summary>
		/// Gets or sets the paragraph horizontal alignment
		/// </summary>
		public HorizontalAlignment HorizontalAlignment
		{
			get { return _horizontalAlignment; }
			set { _horizontalAlignment = value; }
		}

		/// <summary>
		/// Gets or sets the paragraph text
		/// </summary>
		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}

		/// <summary>
		/// Gets or sets a <see cref="Devart.SytaTor.DataExport.Rtf.RtfFont"/> object
		/// that represents a paragraph font
		/// </summary>
		public RtfFont RtfFont
		{
			get { return _rtfFont; }
			set { _rtfFont = value; }
		}

		/// <summary>
		/// Gets or sets a <see cref="Devart.SytaTor.DataExport.Rtf.RtfColor"/> object
		/// that represents a foreground paragraph color
		/// </summary>
		public RtfColor RtfColor
		{
			get { return _rtfColor; }
			set { _rtfColor = value; }
		}

		/// <summary>
		/// Writes a paragraph into a stream
		/// </summary>
		/// <param name="writer">A writer to use</param>
		public virtual void Write(StreamWriter writer)
		{
			// Indices 1 and 2 are the Header and Footer slots of RtfFontTable. Only those start
			// their own paragraph, with 120 twips of space before and after.
			if (_rtfFont.FontIndex == 1 || _rtfFont.FontIndex == 2)
				writer.Write(@"\pard\sb120\sa120");

			writer.Write(@"\q");

			switch (HorizontalAlignment)
			{
				case HorizontalAlignment.Center:
					writer.Write('c');
					break;
				case HorizontalAlignment.Left:
					writer.Write('l');
					break;
				case HorizontalAlignment.Right:
					writer.Write('r');
					break;
			}

			writer.Write(@"\f");
			writer.Write(_rtfFont.FontIndex);
			writer.Write(@"\fs");
			// \fs counts half-points. The size is rounded first, so 10.5 rounds to even 10 and
			// gives 20, not 21.
			int fontSize = (int)Math.Round(_rtfFont.Font.Size) * 2;
			writer.Write(fontSize);

			writer.Write(@"\cf");
			// A missing color gives \cf0, the auto entry of the color table.
			if (_rtfColor != null)
				writer.Write(_rtfColor.ColorIndex);
			else
				writer.Write("0");

			if (_rtfFont.Font.Italic) writer.Write(@"\i");
			if (_rtfFont.Font.Bold) writer.Write(@"\b");
			if (_rtfFont.Font.Underline) writer.Write(@"\ul");

			// The space ends the last control word. The text goes out unchanged, so it must
			// already be valid RTF, which is what lets the page-number field pass through as Text.
			writer.Write(" " + _text);

			if (_rtfFont.Font.Italic) writer.Write(@"\i0");
			if (_rtfFont.Font.Bold) writer.Write(@"\b0");
			if (_rtfFont.Font.Underline) writer.Write(@"\ul0");
			// Slot 1 ends its own paragraph. Slot 2 writes a closing brace, so a group must
			// already be open for it, and other slots add nothing.
			if (_rtfFont.FontIndex == 1)
				writer.Write(@"\par");
			else if (_rtfFont.FontIndex == 2)
				writer.Write(@"}");
		}

		#region Private Fields

		HorizontalAlignment _horizontalAlignment;

		string _text = string.Empty;

		RtfFont _rtfFont = RtfFontTable.DefaultRtfFont;

		RtfColor _rtfColor;

		#endregion
	}

	internal class RtfSizeConverter
	{
		const float TwipPerInch = 1440f;

		/// <summary>
		/// Inches are truncated and the metric units rounded: 1.0001 in gives 1440, 10 mm gives
		/// 566.93 rounded to 567, and 2.5 cm gives 1417. Any other unit gives 0.
		/// </summary>
		public static int ToTwips(RtfSizeUnit sizeUnit, float size)
		{
			int result = 0;
			switch (sizeUnit)
			{
				case RtfSizeUnit.Inch:
					result = (int)(size * TwipPerInch);
					break;
				case RtfSizeUnit.Millimeter:
					result = (int)Math.Round(size * TwipPerInch / 25.4);
					break;
				case RtfSizeUnit.Twip:
					result = (int)size;
					break;
				case RtfSizeUnit.Centimeter:
					result = (int)Math.Round(size * TwipPerInch / 2.54);
					break;
			}

			return result;
		}

		/// <summary>
		/// Any unit not listed returns 0. Centimetres keep their fraction too, so 1417 twips gives
		/// about 2.4994.
		/// </summary>
		public static float FromTwips(RtfSizeUnit sizeUnit, int twipsSize)
		{
			float result = 0.0f;
			switch (sizeUnit)
			{
				case RtfSizeUnit.Inch:
					result = twipsSize / TwipPerInch;
					break;
				case RtfSizeUnit.Millimeter:
					// The millimetre result keeps its fraction: 567 twips gives 10.0013.
					result = twipsSize * 25.4f / TwipPerInch;
					break;
				case RtfSizeUnit.Centimeter:
					result = (float)(twipsSize * 2.54f / TwipPerInch);
					break;
				case RtfSizeUnit.Twip:
					result = twipsSize;
					break;
			}

			return result;
		}
	}
}
