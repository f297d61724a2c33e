/*
 * Writes the opening of an RTF document: the `{\rtf1` group with code page, orientation, paper
 * size and margins, then the optional page header and footer groups. Page size and margins are
 * copied from the options once, in the constructor. BeginExport calls WriteDocumentHeader first,
 * writes the font and color tables, and only then calls WriteHeaderFooter, whose paragraphs refer
 * by index to entries in those tables. The document group opened here is left open for everything
 * written after it.
 */
using System;
using System.IO;
using System.Globalization;
using System.Text;

using Devart.SytaTor.CompoundFile;
using Devart.SytaTor;
using Devart.SytaTor.DataExport;
using Devart.SytaTor.DataExport.Rtf;

namespace DataImportWizards
{
	internal class RtfPageLayout
	{
		private int rtfver = 1;
		private int pageWidth, pageHeight;
		private int marginLeft, marginRight;
		private int marginTop, marginBottom;
		private PageOrientation pageOrientation;

		/// <summary>
		/// The option values are already in twips, so they go straight into the \paperw and \marg
		/// control words.
		/// </summary>
		public RtfPageLayout(RtfOptions options)
		{
			pageWidth = options.PageOptions.GetWidthValue();
			pageHeight = options.PageOptions.GetHeightValue();
			marginLeft = options.PageOptions.GetMarginLeftValue();
			marginRight = options.PageOptions.GetMarginRightValue();
			marginBottom = options.PageOptions.GetMarginBottomValue();
			marginTop = options.PageOptions.GetMarginTopValue();
			pageOrientation = options.PageOptions.Orientation;
		}

		public int GetMarginLeft()
		{
			return marginLeft;
		}

		public int GetMarginRight()
		{
			return marginRight;
		}

		public int GetMarginTop()
		{
			return marginTop;
		}

		public int GetMarginBottom()
		{
			return marginBottom;
		}

		public int GetPageWidth()
		{
			return pageWidth;
		}

		public int GetPageHeight()
		{
			return pageHeight;
		}

		public static void WriteHeaderFooter(StreamWriter writer, RtfParagraph headerItem, bool showHeaderPageNumber, bool showHeaderSeparator,
			RtfParagraph footerItem, bool showFooterPageNumber, bool showFooterSeparator)
		{
			RtfParagraph header = new RtfParagraph();
			RtfParagraph footer = new RtfParagraph();
			// An RTF PAGE field; readers replace the stored result "1" with the actual page number
			// on each page.
			string pageNumber = @"{\field{\*\fldinst { PAGE }}{\fldrslt {\noproof 1}}}";

			// These extra paragraphs only carry the page number. They borrow the font and color of
			// the user's header or footer item so the number matches that text.
			if (showHeaderPageNumber)
			{
				header.SetFontColor(headerItem.GetFontColor());
				header.SetFormat(headerItem.GetFormat());
				header.Text = pageNumber;
			}
			if (showFooterPageNumber)
			{
				footer.SetFontColor(footerItem.GetFontColor());
				footer.SetFormat(footerItem.GetFormat());
				footer.Text = pageNumber;
			}

			// Write out the header.
			if (!String.IsNullOrEmpty(headerItem.Text) || showHeaderPageNumber || showHeaderSeparator)
			{
				writer.Write(@"{\header ");
				// The page number goes in a positioned frame (\pvpara\phmrg\posxr\posyt) that is
				// placed at the right edge, relative to the margin.
				writer.Write(@"\pard\plain \nowidctlpar\pvpara\phmrg\posxr\posyt");
				writer.Write(@"\aspalpha\aspnum\faauto\adjustright\cgrid");
				if (showHeaderPageNumber)
				{
					header.WriteContent(writer);
				}
				writer.WriteLine(@"{ \par}\pard\plain \nowidctlpar");
				if (showHeaderSeparator)
				{
					// A bottom border, single and 10 twips wide with 20 twips spacing, on the
					// header text paragraph that follows draws the separator line.
					writer.WriteLine(@"\brdrb\brdrs\brdrw10\brsp20");
				}
				writer.WriteLine(@"\aspalpha\aspnum\faauto\adjustright{");
				if (!String.IsNullOrEmpty(headerItem.Text))
				{
					headerItem.WriteContent(writer);
				}
				writer.Write(@"}{ \par}\pard\plain");
				writer.WriteLine(@" \nowidctlpar\aspalpha\aspnum\faauto\adjustright");
				// The closing paragraph uses \fs8, which is 4 points because \fs counts
				// half-points, so the gap below the header stays small.
				writer.Write(@"{\fs8\par}}");
			}

			// Write out the footer.
			if (!String.IsNullOrEmpty(footerItem.Text) || showFooterPageNumber || showFooterSeparator)
			{
				writer.Write(@"{\footer ");
				writer.Write(@"\pard\plain \nowidctlpar");
				// In the footer the separator comes first, as an empty 4-point paragraph with a
				// bottom border, so the line sits above the page number and text.
				if (showFooterSeparator)
				{
					writer.Write(@"\brdrb\brdrs\brdrw10\brsp20");
					writer.Write(@"\aspalpha\aspnum\faauto\adjustright\cgrid\fs8");
					writer.Write(@"{ \par}");
				}
				writer.Write(@"\pard\plain \nowidctlpar");
				writer.Write(@"\pvpara\phmrg\posxr\posyt\aspalpha\aspnum\faauto\adjustright");
				if (showFooterPageNumber)
				{
					footer.WriteContent(writer);
				}
				writer.Write(@"{ \par}\pard\plain");
				writer.Write(@" \nowidctlpar\aspalpha\aspnum\faauto\adjustright{");
				if (!String.IsNullOrEmpty(footerItem.Text))
				{
					footerItem.WriteContent(writer);
				}
				writer.Write(@"\par}}");
			}
		}

		/// <summary>
		/// Opens the outer document group without closing it, e.g. "{\rtf1\ansi\ansicpg1252..." for
		/// a writer whose code page is 1252.
		/// </summary>
		public void WriteDocumentHeader(StreamWriter writer)
		{
			writer.Write(@"{\");
			writer.Write("rtf{0}", rtfver);
			// The code page is read from the writer's own encoding so the declared \ansicpg
			// matches the bytes written. \deff0 makes font table entry 0 the default, and \fs20
			// sets 10 points.
			writer.Write(string.Format(CultureInfo.InvariantCulture, @"\ansi\ansicpg{0}\deff0\deftab720\f0\fs20", writer.Encoding.CodePage));
			if (pageOrientation == PageOrientation.Landscape)
			{
				writer.Write(@"\landscape");
			}
			// Width and height already follow the orientation, because RtfPageOptions swaps them
			// when Format is set.
			writer.Write(@"\paperw{0}\paperh{1}", this.GetPageWidth(), this.GetPageHeight());
			writer.Write(@"\margl{0}\margr{1}\margt{2}\margb{3}", this.GetMarginLeft(), this.GetMarginRight(), this.GetMarginTop(),
				this.GetMarginBottom());
			writer.WriteLine();
		}
	}
}
