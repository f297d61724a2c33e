/*
 * Emits PDF content-stream operators for one page's graphics: colors, lines, filled rectangles,
 * text, table grid lines and page header and footer bands, each written as a line to the shared
 * StreamWriter. Stroke and fill colors are cached, so a color operator is written only when the
 * color changes. Static helpers measure text through one GDI+ Graphics made for the desktop
 * window. SplitRow uses them to format and wrap a row's cell values to column widths before
 * drawing. The first write records where this graphics output began in the stream, and Length
 * measures from that point.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Drawing;
using DataImportWizards;

namespace Devart.SytaTor.DataExport.Pdf
{
    internal class PdfGraphics
	{
		private StreamWriter _writer;
		/// <summary>
		/// Stays -1 until the first WriteString; Length is only meaningful after that.
		/// </summary>
		private long _startGraphics = -1;
		/// <summary>
		/// Both start black, the PDF default, so a first black request writes nothing.
		/// </summary>
		private Color _lineColor = Color.Black;
		private Color _fillColor = Color.Black;

		/// <summary>
		/// Shared by all instances and used only for measuring text.
		/// </summary>
		static System.Drawing.Graphics gx = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);

		public PdfGraphics(StreamWriter  writer)
		{
			_writer = writer;
		}

		public long Length
		{
			get
			{
				return _writer.BaseStream.Length - _startGraphics;
			}
		}

		public StreamWriter StreamWriter
		{
			get
			{
				return _writer;
			}
		}

		internal static SizeF MeasureString(string str, PdfFont pdffont)
		{
			Font font = PdfFont.ToGdi(pdffont);
			return MeasureString(str, font);
		}

		internal static SizeF MeasureString(string str, Font fontGdi)
		{
			// Measures with a font three quarters of the given size, so 12 becomes 9.
			return gx.MeasureString(str, new Font(fontGdi.FontFamily.Name, fontGdi.Size - fontGdi.Size/4f));
		}

		internal void SetLineColor(Color color)
		{
			// Skips the operator when the stroke color is unchanged.
			if (color == _lineColor)
				return;
			else
				_lineColor = color;

			byte r=color.R, g=color.G, b=color.B;

			// RG sets the stroke color from components in 0..1 with two decimals, so (255, 128, 0)
			// gives "1.00 0.50 0.00 RG".
			string LineColor = string.Format(CultureInfo.InvariantCulture, "{0:f2} {1:f2} {2:f2} RG", (float)r / 255, (float)g / 255, (float)b / 255);
			LineColor = LineColor.Replace(",", ".");
			WriteString(LineColor);
		}

		internal void SetFillColor(Color color)
		{
			if (color == _fillColor)
				return;
			else
				_fillColor = color;
			
			byte r=color.R, g=color.G, b=color.B;

			// Lowercase rg sets the fill color, which text also uses.
			string FillColor = string.Format(CultureInfo.InvariantCulture, "{0:f2} {1:f2} {2:f2} rg", (float)r / 255, (float)g / 255, (float)b / 255);
			FillColor = FillColor.Replace(",", ".");
			WriteString(FillColor);
		}

		internal void FillRectangle(double x1, double y1, double Width, double Height, Color color)
		{
			SetFillColor(color);
			
			// re adds an x, y, width, height rectangle and f fills it with the current fill color.
			string figure = string.Format(CultureInfo.InvariantCulture, "{0:f1} {1:f1} {2:f1} {3:f1} re {4}", x1, y1, Width, Height, 'f');
			figure = figure.Replace(",", ".");
			WriteString(figure);
		}

		internal void Line(double x1, double y1, double x2, double y2, Color color, int width)
		{
			SetLineColor(color);
			
			// Moves to the start, adds a line to the end, sets the line width and strokes; width 1
			// writes "1.0 w".
			string Line = string.Format(CultureInfo.InvariantCulture, "{0:f1} {1:f1} m\r\n{2:f1} {3:f1} l\r\n{4:f1} w\r\nS", x1, y1, x2, y2, width);
			Line = Line.Replace(",", ".");
			WriteString(Line);
		}

		internal void DrawString(string text, int x, int y, PdfFont font, Color col)
		{
			// Backslash is escaped first, because escaping it later would double the backslashes
			// added for the other characters. Each character becomes an octal escape, so
			// parentheses cannot end the string literal early.
			if (text.Contains("\\"))
				text = text.Replace("\\", "\\134");
			if (text.Contains("@"))
				text = text.Replace("@", "\\100");
			if (text.Contains("&"))
				text = text.Replace("&", "\\46");
			if (text.Contains("("))
				text = text.Replace("(", "\\50");
			if (text.Contains(")"))
				text = text.Replace(")", "\\51");

			SetFillColor(col);			
			// BT and ET wrap one text object: Tf selects the resource font name and size, Td moves
			// to x, y and Tj shows the string.
			string str = string.Format(CultureInfo.InvariantCulture, "BT\r\n/{0} {1} Tf\r\n{2} {3} Td\r\n({4}) Tj\r\nET", font.Name, font.Size, x,  y, text);
			WriteString(str);
		}

		internal void DrawString(string strText, Rectangle rect, PdfFont pdffont, Color col, StringAlignment align)
		{
			Font font = PdfFont.ToGdi(pdffont);
			SizeF strSize = MeasureString(strText, font);

			int sideOffset = 5;
			int x = 0;

			// Near starts 5 points in from the left. Center uses (Left + Width) / 2 minus half the
			// text, so Left 40, Width 500 and text 60 give 240. Far ends the text at rect.Width,
			// which the header and footer callers set to the trim box's right edge.
			switch (align)
			{
				case StringAlignment.Near:
					x = rect.Left + sideOffset;
					break;

				case StringAlignment.Center:
					x = (rect.Left + rect.Width) / 2 - (int)strSize.Width / 2;
					break;

				case StringAlignment.Far:
					x = rect.Width - (int)strSize.Width;
					break;
			}

			// rect.Top is passed as the text's y position; rect.Height is not used.
			DrawString(strText, x, rect.Top, pdffont, col);
		}

		internal void DrawHorisontalLines(Rectangle trimBox, PdfTableStyle tabStyle, List<int> rowsY)
		{
			// A negative width turns these lines off, and with no rows there is nothing to draw.
			if (tabStyle.GridLineHorWidthDots < 0)
				return;

			if (rowsY.Count == 0)
				return;

			int GridLineHorWidthDots = tabStyle.GridLineHorWidthDots;

			// Draws one full-width line per recorded row position.
			for (int i = 0; i < rowsY.Count; i++)
			{
				Line(trimBox.Left, rowsY[i], trimBox.Left + trimBox.Width, rowsY[i], tabStyle.GridLineColor,
					 GridLineHorWidthDots);
			}
		}


		internal void DrawTableBorder(Rectangle trimBox, PdfTableStyle tabStyle, List<int> rowsY, Dictionary<ColumnInfo, float> widths)
		{
			if (tabStyle.LineWidth < 0)
				return;

			if (rowsY.Count == 0)
				return;

			Color BorderColor = tabStyle.BorderColor;
			int LineWidth = tabStyle.LineWidth;
			// For borders wider than 1, vertical sides move in by half the width at each end;
			// width 3 gives 1.5.
			float LineOffset = (LineWidth > 1) ? LineWidth / 2f : 0;

			int x = trimBox.Left;
			float sum=0;
			// The sum of the widths gives the table's right edge at x + sum.
			foreach (float width in widths.Values)
				sum += width;

			Line(x, rowsY[0] + LineOffset, x, rowsY[rowsY.Count - 1] - LineOffset, BorderColor, LineWidth);
			Line(x + sum, rowsY[0] + LineOffset, x + sum, rowsY[rowsY.Count - 1] - LineOffset, BorderColor, LineWidth);

			Line(x, rowsY[0], x + sum, rowsY[0], BorderColor, LineWidth);
			Line(x, rowsY[rowsY.Count - 1], x + sum, rowsY[rowsY.Count - 1], BorderColor, LineWidth);
		}

		internal void DrawVerticalLines(Rectangle trimBox, PdfTableStyle tabStyle, List<int> rowsY, Dictionary<ColumnInfo, float> widths)
		{
			if (tabStyle.GridLineVerWidthDots < 0)
				return;

			if (rowsY.Count == 0)
				return;

			int GridLineVerWidthDots = tabStyle.GridLineVerWidthDots;
			Color GridLineColor = tabStyle.GridLineColor;

			float x = trimBox.Left;
			// Cumulative widths put one line at each column's right edge; the last one coincides
			// with the border's right side.
			foreach (float width in widths.Values)
			{
				x += width;
				Line(x, rowsY[0], x, rowsY[rowsY.Count - 1], GridLineColor, GridLineVerWidthDots);
			}
		}

		internal void DrawPageHeaderLines(int y, int offset1, int offset2, Color col, Rectangle trimBox)
		{
			int left = trimBox.Left;
			int right = trimBox.Width + trimBox.Left;
			// Width 0 is the thinnest line a viewer can draw; the two end ticks run from y +
			// offset1 down to y - offset2.
			Line(left, y, right, y, col, 0);
			Line(left, y + offset1, left, y - offset2, col, 0);
			Line(right, y + offset1, right, y - offset2, col, 0);
		}

		internal static List<List<string>> SplitRow(object[] values, Dictionary<ColumnInfo, float> colsWidths, PdfFont ft, DataExportTableMap columns, MetaData metaData, CultureInfo culture, out float rowHeight, out int maxLinesCount, Encoding encoding)
		{
			List<List<string>> cellLines = new List<List<string>>(values.Length);

			// calc height for one symbol
			float sym_height = 0f;

			rowHeight = 0;
			maxLinesCount = 0;

			// Line height is the measured height of one character, so row height is line count
			// times this; 3 lines of 10 give 30.
			sym_height = PdfGraphics.MeasureString("!", ft).Height;

			int i = 0;
			// Walks the width map's values in step with values by index, so values needs at least
			// one entry per column.
			foreach (float width in colsWidths.Values)
			{
				float w = (float)width;
				string val = string.Empty;
				if (metaData == null)
				{
					val = values[i].ToString();
				}
				else
				{
					DataColumnMapping colInfo = metaData[metaData[i]];
					val = ExportHelpers.Format(values[i], columns.ResolveFormatString(colInfo), culture, columns.Options.NullText, columns.Options.GetTrueText(), columns.Options.GetFalseText(), encoding);
				}			
				// Wraps to the column width, clamped to at least 1 for zero or negative widths;
				// maxLinesCount keeps the tallest cell's line count.
				List<string> value_lines = MiscUtils.SplitLines(val, gx, ft.FontGDI, Math.Max((int)w, 1));
				rowHeight = Math.Max(rowHeight, value_lines.Count * sym_height);
				maxLinesCount = Math.Max(maxLinesCount, value_lines.Count);

				cellLines.Add(value_lines);
				i++;
			}
			return cellLines;
		}

		internal void DrawHeader(PageHeader header, PdfFont pdfFont, Rectangle trimBox, int pageNum)
		{
			//Draw header
			SizeF FontSize = MeasureString(" ", pdfFont);

			int right = trimBox.Width + trimBox.Left;
			// The header baseline sits half a top margin past the trim box's far edge, so Top 40
			// and Height 700 give 760; the rule is half a font height lower.
			int bottom = trimBox.Top + (trimBox.Height) + trimBox.Top / 2;
			Rectangle strRect = new Rectangle(trimBox.Left, bottom, right, bottom - trimBox.Height);

			if (!string.IsNullOrEmpty(header.Text))
				DrawString(header.Text, strRect, pdfFont, header.Color, StringAlignment.Near);

			if (header.DrawLine)
			{
				int y = trimBox.Top + (trimBox.Height) + trimBox.Top / 2 - (int)(FontSize.Height / 2);
				DrawPageHeaderLines(y, 7, 3, header.Color, trimBox);
			}

			if (header.PageNumbers)
				DrawString(pageNum.ToString(), strRect, pdfFont, header.Color, StringAlignment.Far);
		}

		internal void DrawFooter(PageHeader footer, PdfFont pdfFont, Rectangle trimBox, int pageNum)
		{
			//Draw footer
			SizeF FontSize = MeasureString(" ", pdfFont);

			// Footer text sits a font height below half the top margin, so Top 40 and height 10
			// give 10; the rule is at 25, half a font height above half the margin.
			int bottom = trimBox.Top / 2 - (int)FontSize.Height;
			Rectangle strRect = new Rectangle(trimBox.Left, bottom, trimBox.Left + trimBox.Width, trimBox.Top);

			if (!string.IsNullOrEmpty(footer.Text))
				DrawString(footer.Text, strRect, pdfFont, footer.Color, StringAlignment.Near);

			if (footer.DrawLine)
			{
				int y = trimBox.Top / 2 + (int)FontSize.Height / 2;
				DrawPageHeaderLines(y, 3, 7, footer.Color, trimBox);
			}

			if (footer.PageNumbers)
				DrawString(pageNum.ToString(), strRect, pdfFont, footer.Color, StringAlignment.Far);
		}
		private void WriteString(string str)
		{
			// Records the stream length at the first write as the start of this graphics output.
			if (_startGraphics == -1)
			{
				_startGraphics = this.StreamWriter.BaseStream.Length;
			}
			StreamWriter.WriteLine(str);
		}
	}
}
