/*
 * Exports tabular data as an RTF document through the ExportBase lifecycle. BeginExport writes the
 * document header, the font and color tables, the page header and footer, the optional title and
 * the column-name row. RowExport writes one table row for each data row, and EndExport adds the
 * optional closing text and closes the writer. The state that BeginExport sets up (writer, tables,
 * reusable row and color flag) is read by every RowExport call, so the calls must come in that
 * order.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;


using Devart.SytaTor.DataExport.Rtf;
using DataImportWizards;

namespace Devart.SytaTor.DataExport.Rtf
{
	public class RtfExport : ExportBase<RtfOptions>
	{
		/// <summary>
		/// Either supplied by Export(Stream) or opened on the Destination file in BeginExport. It
		/// is closed in EndExport or when BeginExport fails.
		/// </summary>
		private StreamWriter writer;
		private RtfColorTable colorSheet;
		private RtfFontTable textStyleSheet;
		/// <summary>
		/// One table of numOfCol cells is reused for every row: each RowExport overwrites the cell
		/// texts and colors before writing.
		/// </summary>
		private RtfTable table;
		/// <summary>
		/// Flips after each data row. False selects the normal back and fore colors, true the
		/// alternating ones.
		/// </summary>
		private bool rowColorFlag;
		private bool alternatingStyleNull;
		private int numOfCol;

		public RtfExport()
		{
		}

		protected override bool NeedsTextRepresentation {
			get { return true; }
		}

		/// <summary>
		/// Uses the system default encoding. Closing the writer in EndExport also closes the
		/// caller's stream.
		/// </summary>
		public void Export(Stream stream)
		{
			ExportHelpers.ValidateNotNull(stream, "stream");
			Export(new StreamWriter(stream, Encoding.Default));
		}

		protected override void BeginExport()
		{
			// A closed StreamWriter reports a null BaseStream, so a writer left over from an
			// earlier export is replaced by a new one that overwrites the destination file.
			if (writer == null || writer.BaseStream == null)
			{
				writer = new StreamWriter((string)Destination, false, Encoding.Default);
			}

			try
			{
				// First, the document header.
				RtfPageLayout sheet = new RtfPageLayout(this.Options);
				// The width between the margins, in twips, which is shared equally among the
				// columns below.
				int textWidth = sheet.GetPageWidth() - sheet.GetMarginLeft() - sheet.GetMarginRight();
				sheet.WriteDocumentHeader(writer);

				// Now, the font table.
				this.textStyleSheet = new RtfFontTable(this.Options);
				this.textStyleSheet.WriteFontTable(writer);

				// Now, the color table.
				this.colorSheet = new RtfColorTable(this.Options);
				this.colorSheet.WriteTable(writer);

                RtfParagraph header = new RtfParagraph();
				header.SetFontColor(this.colorSheet.GetPageHeaderColor());
				header.SetFormat(this.textStyleSheet.GetPageHeaderFont());
				header.Text = Encode(this.Options.PageOptions.PageHeader.Text, this.Options.UseUnicode);

				RtfParagraph footer = new RtfParagraph();
				footer.SetFontColor(this.colorSheet.GetPageFooterColor());
				footer.SetFormat(this.textStyleSheet.GetPageFooterFont());
				footer.Text = Encode(this.Options.PageOptions.PageFooter.Text, this.Options.UseUnicode);

				RtfPageLayout.WriteHeaderFooter(writer,
				    header, Options.PageOptions.PageHeader.PageNumbers, Options.PageOptions.PageHeader.DrawLine,
				   footer, Options.PageOptions.PageFooter.PageNumbers, Options.PageOptions.PageFooter.DrawLine);

				if (!string.IsNullOrEmpty(Options.HeaderText))
				{
				    RtfParagraph textHeader = new RtfParagraph(){Text = Encode(Options.HeaderText, this.Options.UseUnicode)};
					textHeader.SetFormat(this.textStyleSheet.Header);
					textHeader.SetFontColor(this.colorSheet.Header);

				    textHeader.WriteContent(writer);
				}

				RtfRowDefinition rtfRow = new RtfRowDefinition();

				numOfCol = MetaData.Count;

				int[] cellWidths = new int[numOfCol];

				// With no columns the width stays 0 and the arrays are empty, which avoids
				// dividing by zero.
				int widthCol = 0;
                if (numOfCol > 0)
                    widthCol = textWidth / numOfCol;

                int cellWidth = widthCol;
				// Each entry is a running total, not a single width. For example, textWidth 9001
				// with 3 columns gives widthCol 3000 and cellWidths {3000, 6000, 9000}, and the
				// remainder is dropped.
				for (int columnStyle = 0; columnStyle < numOfCol; columnStyle++)
					{
					cellWidths[columnStyle] = cellWidth;
					cellWidth += widthCol;
				}

				// Write out the table.
				int borderWidth = 0;
				// Scales the line width by 20, so the default LineWidth of 1 gives 20.
				borderWidth = (int)(Options.TableStyle.LineWidth * 20);

				rtfRow.SetBorderWidth(borderWidth);
				rtfRow.SetVerticalAlignment(Options.TableStyle.VerticalAlignment);
				rtfRow.SetUseCellShading(true);
				// This first row definition, shaded with the header back color, is written before
				// the column-name row. RepeatTableHeader decides whether that row is flagged as a
				// header row.
				rtfRow.SetHeaderRow(Options.PageOptions.RepeatTableHeader);
				rtfRow.SetBackgroundColor(colorSheet.GetHeaderBackColor());
				rtfRow.SetBorderColor(colorSheet.GetBorderColor());
				rtfRow.SetCellWidths(cellWidths);
				rtfRow.WriteRowStart(writer);

				table = new RtfTable(numOfCol);

				if (Options.TableStyle.PrintHeader)
				{
					for (int i = 0; i < numOfCol; i++)
					{
					    table[i].Text = Encode(this.MetaData[i].ColumnName, this.Options.UseUnicode);
					}
					table.SetFormat(textStyleSheet.GetTableHeaderFont());
					table.SetTextColor(colorSheet.GetTableHeaderColor());
					table.WriteRows(writer);
				}

                RtfRowDefinition dataRow = new RtfRowDefinition();
                dataRow.SetBorderColor(colorSheet.GetBorderColor());
                dataRow.SetVerticalAlignment(Options.TableStyle.VerticalAlignment);
                dataRow.SetCellWidths(cellWidths);
                dataRow.SetBorderWidth(borderWidth);

				if (Options.TableStyle.AlternatingBackColor == Options.TableStyle.BackColor)
				{
					// There are no alternating colors or effects, but there may be a different background color.

					if (Options.TableStyle.BackColor != Color.White)
					{
						// Equal back colors mean there is no alternation. Shading is turned on
						// only for a non-white background, so a plain white table writes no cell
						// shading.
						dataRow.SetUseCellShading(true);
						dataRow.SetBackgroundColor(colorSheet.GetBackColor());
					}

					alternatingStyleNull = true;
				}
				else
				{
					alternatingStyleNull = false;
					// When colors alternate, the shared definition has no shading and RowExport
					// sets each row's color.
					dataRow.SetUseCellShading(false);
				}

				dataRow.WriteRowStart(writer);

				rowColorFlag = false;
			}
			catch
			{
				// Releases the destination before the exception propagates. The closed writer has
				// a null BaseStream, so the next BeginExport opens a new one.
				writer.Close();
				throw;
			}
		}

		protected override void RowExport(object[] values)
		{
			for (int i = 0; i < values.Length; i++)
			{
				// Maps position i to its column info and then to its mapping, which gives the
				// format string for that column.
				DataColumnMapping mapping = this.MetaData[this.MetaData[i]];
				// UseUnicode picks UTF-8 or the default encoding for the formatted value.
				string val = ExportHelpers.Format(values[i],
					this.Columns.ResolveFormatString(mapping), CultureInfo,
					Columns.Options.NullText, Columns.Options.GetTrueText(), 
					Columns.Options.GetFalseText(), Options.UseUnicode ? Encoding.UTF8 : Encoding.Default);
				table[i].Text = Encode(val, this.Options.UseUnicode);

				table[i].SetAlignment(Options.TableStyle.HorizontalAlignment);
			}

			table.SetFormat(textStyleSheet.GetTableFont());

			if (!alternatingStyleNull)
			{
				table.SetHeaderRow(true);
			}
			if (rowColorFlag)
			{
				table.SetHeaderRowColor(colorSheet.GetAlternatingBackColor());
				table.SetTextColor(colorSheet.GetAlternatingForeColor());
			}
			else
			{
				table.SetHeaderRowColor(colorSheet.GetBackColor());
				table.SetTextColor(colorSheet.GetTableForeColor());
			}
			// The flag is toggled after the colors are chosen, so rows 1, 3 and 5 use BackColor
			// and TableForeColor, and rows 2, 4 and 6 use the alternating pair.
			rowColorFlag = !rowColorFlag;

			table.WriteRows(writer);
		}

		protected override void EndExport()
		{
			if (this.writer != null)
			{
				// Without closing text, a single brace ends the group opened by "{\rtf1" in the
				// document header.
				if (!String.IsNullOrEmpty(Options.FooterText))
				{
				    RtfParagraph item = new RtfParagraph(){Text = Encode(Options.FooterText, this.Options.UseUnicode)};
					item.SetFormat(this.textStyleSheet.GetParagraphFont());
					item.SetFontColor(this.colorSheet.GetParagraphColor());

				    item.WriteContent(writer);
				}
				else
				{
					writer.Write("}");
				}
				writer.Close();
			}
			base.EndExport();
		}

        #region Utils
        /// <summary>
        /// Stores the writer before ExportInternal runs, so BeginExport finds it and does not open
        /// the Destination file.
        /// </summary>
        private void Export(StreamWriter writer)
		{
			this.writer = writer;
			this.ExportInternal();
		}

        #endregion


        /// <summary>
        /// Backslashes are escaped first so those added for braces are not doubled again.
        /// Environment.NewLine is replaced before "\n" so that a CR LF pair yields one \par. Null
        /// becomes an empty string.
        /// </summary>
        private static string Encode(string text, bool useUnicode)
		{
			if (text == null)
			{
				text = string.Empty;
			}
			StringBuilder sb = new StringBuilder(text);
			text = sb.Replace(@"\", @"\\").Replace("{", @"\{").Replace("}", @"\}").Replace(Environment.NewLine, @"\par ").Replace("\n", @"\par ").ToString();
			// Replace changes the builder in place, so sb already holds the escaped text.
			if(!useUnicode)
			{
				return sb.ToString();
			}
			sb.Length = 0;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c > 127)
				{
					sb.AppendFormat("\\u{0}?", (short)c);
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}
}
