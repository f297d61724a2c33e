/*
 * Writes PDF page content-stream operators as text lines through a StreamWriter, and measures text
 * with one shared screen Graphics so callers can lay out table rows. Every drawing call ends in
 * WriteCommand, which records the stream length on the first write so that CurrentLength counts
 * only the bytes written after it. Stroke and fill colours are cached, so a colour operator is
 * written only when the colour changes. The table helpers take row positions and column widths
 * computed by the caller and draw the border and grid lines. WrapRowValues formats and wraps one
 * row into per-column lines and reports the row height.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using Devart.SytaTor.DataExport;
using Devart.SytaTor.DataExport.Pdf;

namespace DataImportWizards
{
	internal class PdfContentWriter
	{
		public PdfContentWriter(StreamWriter writer)
		{
			this.writer = writer;
		}

		/// <summary>
		/// Before the first command, startPosition is still -1, so the result is the full stream
		/// length plus one.
		/// </summary>
		public long CurrentLength()
		{
			return this.writer.BaseStream.Length - this.startPosition;
		}

		public StreamWriter GetWriter()
		{
			return this.writer;
		}

		/// <summary>
		/// Converts the PDF font to a GDI+ font and measures it at the reduced size that
		/// MeasureStringSize uses.
		/// </summary>
		internal static SizeF MeasureText(string text, PdfFont pdfFont)
		{
			Font font = PdfFont.ToFont(pdfFont);
			return PdfContentWriter.MeasureStringSize(text, font);
		}

		internal static SizeF MeasureStringSize(string text, Font font)
		{
			// Measures at three quarters of the font size; for example, a 12-point font is
			// measured at 9 points.
			return PdfContentWriter.measureGraphics.MeasureString(text, new Font(font.FontFamily.Name, font.Size - font.Size / 4f));
		}

		/// <summary>
		/// Writes the RG stroke operator, with each channel scaled to 0..1 and two decimals. For
		/// example, pure red gives 1.00 0.00 0.00 RG. Nothing is written when the colour equals the
		/// cached one.
		/// </summary>
		internal void SetStrokeColor(Color color)
		{
			if (color == this.strokeColor)
			{
				return;
			}
			this.strokeColor = color;
			byte r = color.R;
			byte g = color.G;
			byte b = color.B;
			string text = string.Format(CultureInfo.InvariantCulture, "{0:f2} {1:f2} {2:f2} RG", new object[]
			{
				(float)r / 255f,
				(float)g / 255f,
				(float)b / 255f
			});
			text = text.Replace(",", ".");
			this.WriteCommand(text);
		}

		internal void SetFillColor(Color color)
		{
			// The cached fill starts as black, matching the default fill color of a PDF page.
			if (color == this.fillColor)
			{
				return;
			}
			this.fillColor = color;
			byte r = color.R;
			byte g = color.G;
			byte b = color.B;
			// The lowercase rg operator sets the fill colour, as opposed to the stroke colour set
			// by RG.
			string text = string.Format(CultureInfo.InvariantCulture, "{0:f2} {1:f2} {2:f2} rg", new object[]
			{
				(float)r / 255f,
				(float)g / 255f,
				(float)b / 255f
			});
			text = text.Replace(",", ".");
			this.WriteCommand(text);
		}

		/// <summary>
		/// The re operator takes x, y, width and height to one decimal, and f fills the rectangle
		/// with the current fill colour.
		/// </summary>
		internal void DrawRectangle(double x, double y, double width, double height, Color color)
		{
			this.SetFillColor(color);
			string text = string.Format(CultureInfo.InvariantCulture, "{0:f1} {1:f1} {2:f1} {3:f1} re {4}", new object[]
			{
				x,
				y,
				width,
				height,
				'f'
			});
			text = text.Replace(",", ".");
			this.WriteCommand(text);
		}

		/// <summary>
		/// Builds a path from (x1,y1) to (x2,y2) with m and l, sets the line width with w and
		/// strokes it with S. A width of 0 is written as 0.0.
		/// </summary>
		internal void DrawLine(double x1, double y1, double x2, double y2, Color color, int lineWidth)
		{
			this.SetStrokeColor(color);
			string text = string.Format(CultureInfo.InvariantCulture, "{0:f1} {1:f1} m\r\n{2:f1} {3:f1} l\r\n{4:f1} w\r\nS", new object[]
			{
				x1,
				y1,
				x2,
				y2,
				lineWidth
			});
			text = text.Replace(",", ".");
			this.WriteCommand(text);
		}

		/// <summary>
		/// Backslash is escaped first, so the backslashes added by later replacements are not
		/// escaped again. The parentheses become octal escapes so they cannot close the PDF string
		/// literal early, and @ and &amp; are written as octal escapes too.
		/// </summary>
		internal void DrawText(string text, int x, int y, PdfFont font, Color color)
		{
			if (text.Contains("\\"))
			{
				text = text.Replace("\\", "\\134");
			}
			if (text.Contains("@"))
			{
				text = text.Replace("@", "\\100");
			}
			if (text.Contains("&"))
			{
				text = text.Replace("&", "\\046");
			}
			if (text.Contains("("))
			{
				text = text.Replace("(", "\\050");
			}
			if (text.Contains(")"))
			{
				text = text.Replace(")", "\\051");
			}
			this.SetFillColor(color);
			// BT and ET enclose one text object: Tf selects the font resource and size, Td moves
			// to (x, y), and Tj shows the string.
			string value = string.Format(CultureInfo.InvariantCulture, "BT\r\n/{0} {1} Tf\r\n{2} {3} Td\r\n({4}) Tj\r\nET", new object[]
			{
				font.GetResourceName(),
				font.GetFontSize(),
				x,
				y,
				text
			});
			this.WriteCommand(value);
		}

		/// <summary>
		/// Near starts 5 points inside bounds.Left. Center computes (Left + Width) / 2 minus half
		/// the text width; for example, Left 40, Width 500 and text 100 wide give 220. Far computes
		/// Width minus the text width, which gives 400 for the same numbers. Text is always drawn
		/// at bounds.Top.
		/// </summary>
		internal void DrawAlignedText(string text, Rectangle bounds, PdfFont pdfFont, Color color, StringAlignment alignment)
		{
			Font font = PdfFont.ToFont(pdfFont);
			SizeF sizeF = PdfContentWriter.MeasureStringSize(text, font);
			int num = 5;
			int num2 = 0;
			switch (alignment)
			{
			case StringAlignment.Near:
				num2 = bounds.Left + num;
				break;
			case StringAlignment.Center:
				num2 = (bounds.Left + bounds.Width) / 2 - (int)sizeF.Width / 2;
				break;
			case StringAlignment.Far:
				num2 = bounds.Width - (int)sizeF.Width;
				break;
			}
			this.DrawText(text, num2, bounds.Top, pdfFont, color);
		}

		/// <summary>
		/// Draws one line across the bounds at each row position. A negative width turns the lines
		/// off, while zero still draws them.
		/// </summary>
		internal void DrawHorizontalGridLines(Rectangle bounds, PdfTableStyle style, List<int> rowPositions)
		{
			if (style.GridLineHorWidthDots < 0)
			{
				return;
			}
			if (rowPositions.Count == 0)
			{
				return;
			}
			int gridLineHorWidthDots = style.GridLineHorWidthDots;
			for (int i = 0; i < rowPositions.Count; i++)
			{
				this.DrawLine((double)bounds.Left, (double)rowPositions[i], (double)(bounds.Left + bounds.Width), (double)rowPositions[i], style.GridLineColor, gridLineHorWidthDots);
			}
		}

		internal void DrawTableBorder(Rectangle bounds, PdfTableStyle style, List<int> rowPositions, Dictionary<ColumnInfo, float> columnWidths)
		{
			if (style.LineWidth < 0)
			{
				return;
			}
			if (rowPositions.Count == 0)
			{
				return;
			}
			Color borderColor = style.BorderColor;
			int lineWidth = style.LineWidth;
			// For widths above 1, the vertical border lines are shortened at each end by half the
			// width; a width of 4 trims 2 points at both ends.
			float num = (lineWidth > 1) ? (lineWidth / 2f) : 0f;
			int left = bounds.Left;
			float num2 = 0f;
			// The table width is the sum of all column widths, not bounds.Width.
			foreach (float num3 in columnWidths.Values)
			{
				num2 += num3;
			}
			this.DrawLine((double)left, (double)((float)rowPositions[0] + num), (double)left, (double)((float)rowPositions[rowPositions.Count - 1] - num), borderColor, lineWidth);
			this.DrawLine((double)((float)left + num2), (double)((float)rowPositions[0] + num), (double)((float)left + num2), (double)((float)rowPositions[rowPositions.Count - 1] - num), borderColor, lineWidth);
			this.DrawLine((double)left, (double)rowPositions[0], (double)((float)left + num2), (double)rowPositions[0], borderColor, lineWidth);
			this.DrawLine((double)left, (double)rowPositions[rowPositions.Count - 1], (double)((float)left + num2), (double)rowPositions[rowPositions.Count - 1], borderColor, lineWidth);
		}

		internal void DrawVerticalGridLines(Rectangle bounds, PdfTableStyle style, List<int> rowPositions, Dictionary<ColumnInfo, float> columnWidths)
		{
			if (style.GridLineVerWidthDots < 0)
			{
				return;
			}
			if (rowPositions.Count == 0)
			{
				return;
			}
			int gridLineVerWidthDots = style.GridLineVerWidthDots;
			Color gridLineColor = style.GridLineColor;
			float num = (float)bounds.Left;
			// One line is drawn at the right edge of each column, including the last, and each
			// spans from the first to the last row position.
			foreach (float num2 in columnWidths.Values)
			{
				num += num2;
				this.DrawLine((double)num, (double)((float)rowPositions[0]), (double)num, (double)rowPositions[rowPositions.Count - 1], gridLineColor, gridLineVerWidthDots);
			}
		}

		/// <summary>
		/// Draws a width-0 rule at y across the bounds, with vertical ticks at both ends that reach
		/// heightAbove above y and heightBelow below it.
		/// </summary>
		internal void DrawHeaderFrame(int y, int heightAbove, int heightBelow, Color color, Rectangle bounds)
		{
			int left = bounds.Left;
			int num = bounds.Width + bounds.Left;
			this.DrawLine((double)left, (double)y, (double)num, (double)y, color, 0);
			this.DrawLine((double)left, (double)(y + heightAbove), (double)left, (double)(y - heightBelow), color, 0);
			this.DrawLine((double)num, (double)(y + heightAbove), (double)num, (double)(y - heightBelow), color, 0);
		}

		/// <summary>
		/// Each value is formatted with its mapping's format string when metaData is given, and
		/// with ToString otherwise, then wrapped to its column width (at least 1). Values pair with
		/// columns by position in the enumeration order of columnWidths. rowHeight is the largest
		/// line count times the height of "!" in the font, and lineCount is that largest count; for
		/// example, 3 lines at 10 points give 30.
		/// </summary>
		internal static List<List<string>> WrapRowValues(object[] values, Dictionary<ColumnInfo, float> columnWidths, PdfFont font, DataExportTableMap tableMap, MetaData metaData, CultureInfo culture, out float rowHeight, out int lineCount, Encoding encoding)
		{
			List<List<string>> list = new List<List<string>>(values.Length);
			float num = 0f;
			rowHeight = 0f;
			lineCount = 0;
			num = PdfContentWriter.MeasureText("!", font).Height;
			int num2 = 0;
			foreach (float num3 in columnWidths.Values)
			{
				object obj = num3;
				string text = string.Empty;
				if (metaData == null)
				{
					text = values[num2].ToString();
				}
				else
				{
					DataColumnMapping mapping = metaData[metaData[num2]];
					text = ExportHelpers.Format(values[num2], tableMap.ResolveFormatString(mapping), culture, tableMap.Options.NullText, tableMap.Options.GetFormatFlags(), tableMap.Options.GetBinaryFormat(), encoding);
				}
				float num4 = (float)obj;
				List<string> list2 = ExportHelpers.WrapTextMeasured(text, PdfContentWriter.measureGraphics, font.GetFont(), Math.Max((int)num4, 1));
				rowHeight = Math.Max(rowHeight, (float)list2.Count * num);
				lineCount = Math.Max(lineCount, list2.Count);
				list.Add(list2);
				num2++;
			}
			return list;
		}

		/// <summary>
		/// The footer line sits half a top margin below the bottom of the content area. The
		/// optional rule is placed half a text height above that line.
		/// </summary>
		internal void DrawFooter(PageHeader footer, PdfFont font, Rectangle bounds, int pageNumber)
		{
			SizeF sizeF = PdfContentWriter.MeasureText(" ", font);
			int num = bounds.Width + bounds.Left;
			int num2 = bounds.Top + bounds.Height + bounds.Top / 2;
			Rectangle textBounds = new Rectangle(bounds.Left, num2, num, num2 - bounds.Height);
			if (!string.IsNullOrEmpty(footer.Text))
			{
				this.DrawAlignedText(footer.Text, textBounds, font, footer.Color, StringAlignment.Near);
			}
			if (footer.DrawLine)
			{
				int num3 = bounds.Top + bounds.Height + bounds.Top / 2 - (int)sizeF.Height / 2;
				this.DrawHeaderFrame(num3, 7, 3, footer.Color, bounds);
			}
			if (footer.PageNumbers)
			{
				this.DrawAlignedText(pageNumber.ToString(), textBounds, font, footer.Color, StringAlignment.Far);
			}
		}

		/// <summary>
		/// Header text starts one text height above the middle of the top margin. The optional rule
		/// sits half a text height past that middle.
		/// </summary>
		internal void DrawHeader(PageHeader header, PdfFont font, Rectangle bounds, int pageNumber)
		{
			SizeF sizeF = PdfContentWriter.MeasureText(" ", font);
			int y = bounds.Top / 2 - (int)sizeF.Height;
			Rectangle textBounds = new Rectangle(bounds.Left, y, bounds.Left + bounds.Width, bounds.Top);
			if (!string.IsNullOrEmpty(header.Text))
			{
				this.DrawAlignedText(header.Text, textBounds, font, header.Color, StringAlignment.Near);
			}
			if (header.DrawLine)
			{
				int num = bounds.Top / 2 + (int)sizeF.Height / 2;
				this.DrawHeaderFrame(num, 3, 7, header.Color, bounds);
			}
			if (header.PageNumbers)
			{
				this.DrawAlignedText(pageNumber.ToString(), textBounds, font, header.Color, StringAlignment.Far);
			}
		}

		/// <summary>
		/// This is the only place startPosition is set, and only on the first command, so
		/// CurrentLength counts from there.
		/// </summary>
		private void WriteCommand(string command)
		{
			if (this.startPosition == -1L)
			{
				this.startPosition = this.GetWriter().BaseStream.Length;
			}
			this.GetWriter().WriteLine(command);
		}

		private StreamWriter writer;

		private long startPosition = -1L;

		private Color strokeColor = Color.Black;

		private Color fillColor = Color.Black;

		/// <summary>
		/// A single measuring surface shared by every instance, created from the screen's device
		/// context.
		/// </summary>
		private static Graphics measureGraphics = Graphics.FromHwnd(IntPtr.Zero);
	}
}
