/*
 * Writes a PDF to a StreamWriter as it goes. The constructor writes an opening line.
 * StartFirstPage opens each page's content stream and draws the page header, the page footer and,
 * when enabled, the table caption row. FinishDocument writes the last page, the shared objects and
 * the cross-reference table, then closes the stream. Every object takes its number from one shared
 * counter, so the order in which objects are numbered must match the order in which
 * CreateXrefWriter reads their offsets. Column widths are computed once, when the first page
 * starts, and reused for every later page.
 */
using DataImportWizards;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;

namespace DataImportWizards
{
	internal class PdfDocumentWriter
	{
		private StreamWriter writer;

		private PdfCatalog catalog;

		private PdfPage currentPage;

		private PdfResources resources;

		private Devart.SytaTor.DataExport.Pdf.PdfOptions options;

		private Devart.SytaTor.DataExport.MetaData metaData;

		private Devart.SytaTor.DataExport.DataExportTableMap columns;

		private Dictionary<Devart.SytaTor.DataExport.ColumnInfo, float> columnWidths;

		private CultureInfo cultureInfo;

		private PdfDocumentInfo documentInfo;

		/// <summary>
		/// Last object number handed out. It starts at 0, so the first object gets number 1.
		/// </summary>
		private int lastObjectIndex;

		/// <summary>
		/// Set once the caption row has been drawn on the first page. Later pages repeat that row
		/// only when this is true.
		/// </summary>
		private bool tableHeaderPrinted;

		/// <summary>
		/// Set by FinishDocument so that any page started from then on gets no repeated caption
		/// row.
		/// </summary>
		private bool isFinishing;

		public CultureInfo CultureInfo
		{
			get
			{
				return this.cultureInfo;
			}
		}

		internal Devart.SytaTor.DataExport.DataExportTableMap Columns
		{
			get
			{
				return this.columns;
			}
		}

		public Devart.SytaTor.DataExport.Pdf.PdfOptions Options
		{
			get
			{
				return this.options;
			}
		}

		public PdfDocumentWriter(StreamWriter writer, Devart.SytaTor.DataExport.Pdf.PdfOptions options, Devart.SytaTor.DataExport.Pdf.PdfExport exporter, CultureInfo cultureInfo)
		{
			this.options = options;
			this.writer = writer;
			this.metaData = exporter.MetaData;
			this.columns = exporter.Columns;
			this.cultureInfo = cultureInfo;
			this.documentInfo = new PdfDocumentInfo(options.DocumentInfo);
			this.resources = new PdfResources();
			this.catalog = new PdfCatalog();
			// Written before any object, so it always comes first in the output.
			this.writer.WriteLine(PdfObjectIds.Yv1n);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal Devart.SytaTor.DataExport.MetaData GetMetaData()
		{
			return this.metaData;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public PdfResources GetFonts()
		{
			return this.resources;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public PdfPage GetCurrentPage()
		{
			return this.currentPage;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public Dictionary<Devart.SytaTor.DataExport.ColumnInfo, float> GetColumnWidths()
		{
			return this.columnWidths;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public PdfDocumentInfo GetDocumentInfo()
		{
			return this.documentInfo;
		}

		/// <summary>
		/// Each call returns the next number in sequence (1, 2, 3…), so no two objects share a
		/// number.
		/// </summary>
		private int NextObjectIndex()
		{
			this.lastObjectIndex = this.lastObjectIndex + 1;
			return this.lastObjectIndex;
		}

		/// <summary>
		/// Does nothing before a page exists. The table style is applied with the shared column
		/// widths before the page's content stream is written out.
		/// </summary>
		internal void WriteCurrentPage()
		{
			if (this.currentPage == null)
			{
				return;
			}
			this.currentPage.ApplyTableStyle(this.Options.TableStyle, this.columnWidths);
			this.currentPage.GetContent().WriteStream(this.writer);
		}

		/// <summary>
		/// Measures the printed form of a sample value in the data font, then widens the result
		/// when the caption measured in the caption font is wider. If the data type matches none of
		/// the checks below, the sample stays 0.
		/// </summary>
		private float CalculateNumericColumnWidth(Devart.SytaTor.DataExport.ColumnInfo column)
		{
			object obj = 0;
			if (column.DataType == typeof(char))
			{
				obj = -32768;
			}
			if (column.DataType == typeof(byte))
			{
				obj = -32768;
			}
			if (column.DataType == typeof(short))
			{
				obj = -32768;
			}
			else if (column.DataType == typeof(int))
			{
				obj = -2147483648;
			}
			else if (column.DataType == typeof(long))
			{
				obj = -2147483648;
			}
			else if (column.DataType == typeof(decimal))
			{
				obj = -2147483648;
			}
			else if (column.DataType == typeof(float))
			{
				obj = float.MinValue;
			}
			else if (column.DataType == typeof(double))
			{
				obj = double.MinValue;
			}
			float width = PdfContentWriter.MeasureText(obj.ToString(), this.resources.GetFont(PdfObjectIds.Jv1Q)).Width;
			float captionWidth = PdfContentWriter.MeasureText(column.ColumnName, this.resources.GetFont(PdfObjectIds.Nv1h)).Width;
			// A caption more than twice as wide as the value adds half the value's width. For
			// example, a value width of 40 with a caption of 90 gives 60.
			if (captionWidth > width * 2f)
			{
				width += width / 2f;
			}
			else
			{
				float charWidth = PdfContentWriter.MeasureText("W", this.resources.GetFont(PdfObjectIds.Jv1Q)).Width;
				// A caption only a little wider than the value (by less than two "W" widths) adds
				// two "W" widths. With a value width of 40, a "W" width of 8 and a caption of 45,
				// the width becomes 56. A caption of 70 exceeds the value by 30, which is not less
				// than 16, so the width stays 40.
				if (captionWidth > width && captionWidth - width < charWidth * 2f)
				{
					width += charWidth * 2f;
				}
			}
			return width;
		}

		/// <summary>
		/// Numeric columns get their measured widths. The print-area width left over is shared
		/// equally among the other columns. If one of those shares falls below 20 units, or every
		/// column is numeric, all columns get the same width instead.
		/// </summary>
		internal void CalculateColumnWidths()
		{
			float numericWidth = 0f;
			int minColumnWidth = 20;
			// Same rectangle StartFirstPage gives each page. Its width is the page width minus the
			// sum of two page option values, and its height is worked out the same way.
			Rectangle printArea = new Rectangle((int)this.Options.PageOptions.GvT5(), (int)this.Options.PageOptions.dvT4(), (int)(this.Options.PageOptions.svTm() - (this.Options.PageOptions.mvTK() + this.Options.PageOptions.GvT5())), (int)(this.Options.PageOptions.YvTc() - (this.Options.PageOptions.NvTD() + this.Options.PageOptions.dvT4())));
			int numericCount = 0;
			this.columnWidths = new Dictionary<Devart.SytaTor.DataExport.ColumnInfo, float>(this.metaData.Count);
			foreach (Devart.SytaTor.DataExport.ColumnInfo column in this.metaData)
			{
				if (Devart.SytaTor.DataExport.ColumnInfoCollection.IsNumeric(column.DataType))
				{
					this.columnWidths.Add(column, this.CalculateNumericColumnWidth(column));
					numericWidth += this.columnWidths[column];
					numericCount++;
				}
				else
				{
					this.columnWidths.Add(column, 0f);
				}
			}
			bool tooNarrow = false;
			for (int i = 0; i < this.metaData.Count; i++)
			{
				Devart.SytaTor.DataExport.ColumnInfo key = this.metaData[i];
				if (!Devart.SytaTor.DataExport.ColumnInfoCollection.IsNumeric(key.DataType))
				{
					if (this.columnWidths.Count > 0)
					{
						// Example: a width of 500, four columns and two numeric columns totalling
						// 100 give each non-numeric column (500 − 100) / 2 = 200.
						this.columnWidths[key] = (float)(printArea.Width - numericWidth) / (float)(this.metaData.Count - numericCount);
					}
					else
					{
						this.columnWidths[key] = (float)printArea.Width / (float)this.metaData.Count;
					}
					// One share under 20 is enough to stop the loop and switch every column to
					// equal widths.
					if (this.columnWidths[key] < (float)minColumnWidth)
					{
						tooNarrow = true;
						break;
					}
				}
			}
			bool allNumeric = numericCount == this.metaData.Count;
			if (tooNarrow || allNumeric)
			{
				// Example: a width of 500 with four columns gives each column 125, overwriting the
				// numeric measurements.
				float equalWidth = (float)printArea.Width / (float)this.metaData.Count;
				foreach (Devart.SytaTor.DataExport.ColumnInfo column in this.metaData)
				{
					this.columnWidths[column] = equalWidth;
				}
			}
		}

		/// <summary>
		/// Offsets are added in object-number order: each page's stream, length and page object,
		/// then the outlines, fonts, resources, page tree, catalog and document info. This matches
		/// the numbering, and the table is only valid while the two orders agree.
		/// </summary>
		private PdfXrefWriter CreateXrefWriter()
		{
			PdfXrefWriter xrefWriter = new PdfXrefWriter();
			for (int i = 0; i < this.catalog.GetPages().pvla(); i++)
			{
				xrefWriter.AddOffset(this.catalog.GetPages().fvlM(i).GetContent().GetOffset());
				xrefWriter.AddOffset(this.catalog.GetPages().fvlM(i).GetContent().GetLengthObject().GetOffset());
				xrefWriter.AddOffset(this.catalog.GetPages().fvlM(i).GetOffset());
			}
			xrefWriter.AddOffset(this.catalog.GetOutlines().GetOffset());
			for (int k = 0; k < this.resources.GetFontCount(); k++)
			{
				xrefWriter.AddOffset(this.resources.GetFont(k).GetOffset());
			}
			xrefWriter.AddOffset(this.resources.GetOffset());
			xrefWriter.AddOffset(this.catalog.GetPages().GetOffset());
			xrefWriter.AddOffset(this.catalog.GetOffset());
			xrefWriter.AddOffset(this.documentInfo.GetOffset());
			return xrefWriter;
		}

		/// <summary>
		/// The write order here sets the object numbers, which CreateXrefWriter assumes. The
		/// catalog is written after the outlines and the page tree because it refers to them. The stream
		/// writer is closed at the end, so nothing can be written afterwards.
		/// </summary>
		internal void FinishDocument()
		{
			// Must run after StartFirstPage, because the current page is used without a null
			// check.
			this.isFinishing = true;
			PdfPage page = this.currentPage;
			// Moves the cursor down by twice the footer font size before the footer text.
			page.SetCurrentY(page.GetCurrentY() + this.resources.GetFont(PdfObjectIds.Gv1I).GetFontSize() * 2);
			if (!string.IsNullOrEmpty(this.Options.FooterText))
			{
				this.currentPage.AddText(this.Options.FooterText, this.resources.GetFont(PdfObjectIds.Gv1I), this.Options.Paragraph.Color);
			}
			this.WriteCurrentPage();
			// These numbers follow the ones already given to the pages' streams, length objects
			// and page objects.
			this.catalog.GetOutlines().Index = this.NextObjectIndex();
			this.catalog.GetOutlines().WriteContent(this.writer);
			for (int i = 0; i < this.resources.GetFontCount(); i++)
			{
				this.resources.GetFont(i).Index = this.NextObjectIndex();
				this.resources.GetFont(i).WriteContent(this.writer);
			}
			this.resources.Index = this.NextObjectIndex();
			this.resources.WriteContent(this.writer);
			this.catalog.GetPages().Index = this.NextObjectIndex();
			this.catalog.GetPages().WriteContent(this.writer);
			// Pages are written after the page tree because each page needs the tree's number as
			// its parent. Each page also receives the resources object's number.
			for (int j = 0; j < this.catalog.GetPages().pvla(); j++)
			{
				this.catalog.GetPages().fvlM(j).SetParentIndex(this.catalog.GetPages().Index);
				this.catalog.GetPages().fvlM(j).SetContentIndex(this.resources.Index);
				this.catalog.GetPages().fvlM(j).WriteContent(this.writer);
			}
			this.catalog.Index = this.NextObjectIndex();
			this.catalog.WriteContent(this.writer);
			// The document-info object is numbered and written only when it holds something.
			if (!this.documentInfo.IsEmpty())
			{
				this.documentInfo.Index = this.NextObjectIndex();
				this.documentInfo.WriteContent(this.writer);
			}
			PdfXrefWriter xrefWriter = this.CreateXrefWriter();
			xrefWriter.WriteCrossReferenceTable(this.writer, this.catalog, this.documentInfo);
			this.writer.WriteLine(PdfObjectIds.uv1i);
			this.writer.Close();
		}

		/// <summary>
		/// Runs for every new page, not only the first. Column widths are computed when no page
		/// exists yet; otherwise the previous page is written out first.
		/// </summary>
		internal void StartFirstPage()
		{
			bool isFirstPage = this.currentPage == null;
			if (isFirstPage)
			{
				this.CalculateColumnWidths();
			}
			else
			{
				this.WriteCurrentPage();
			}
			// The page number is the count of pages already in the tree plus one.
			PdfPage page = new PdfPage(this.catalog.GetPages().pvla() + 1, this, this.columnWidths);
			// Each page takes three consecutive numbers: content stream, length object, then page
			// object. For example, the first page uses 1, 2 and 3, the same order CreateXrefWriter
			// reads offsets in.
			page.SetContent(new PdfContentStream(this.NextObjectIndex(), this.writer));
			page.GetContent().SetLengthObject(new PdfLengthObject(this.NextObjectIndex()));
			page.GetContent().WriteStreamHeader(this.writer);
			this.catalog.GetPages().QvlL(page);
			page.Index = this.NextObjectIndex();
			// The media box spans the full page size. The print area is that size reduced by the
			// page option values.
			page.SetMediaBox(new Rectangle(0, 0, (int)this.Options.PageOptions.svTm(), (int)this.Options.PageOptions.YvTc()));
			page.SetPrintArea(new Rectangle((int)this.Options.PageOptions.GvT5(), (int)this.Options.PageOptions.dvT4(), (int)(this.Options.PageOptions.svTm() - (this.Options.PageOptions.mvTK() + this.Options.PageOptions.GvT5())), (int)(this.Options.PageOptions.YvTc() - (this.Options.PageOptions.NvTD() + this.Options.PageOptions.dvT4()))));
			this.currentPage = page;
			this.currentPage.GetContent().GetWriter().DrawHeader(this.Options.PageOptions.PageFooter, this.resources.GetFont(PdfObjectIds.Jv1p), this.currentPage.GetPrintArea(), this.currentPage.GetPageNumber());
			this.currentPage.GetContent().GetWriter().DrawFooter(this.Options.PageOptions.PageHeader, this.resources.GetFont(PdfObjectIds.lv1E), this.currentPage.GetPrintArea(), this.currentPage.GetPageNumber());
			if (isFirstPage && this.Options.TableStyle.PrintHeader)
			{
				PdfFont headerFont = this.resources.GetFont(PdfObjectIds.bv1k);
				if (!string.IsNullOrEmpty(this.Options.HeaderText))
				{
					PdfPage titlePage = this.currentPage;
					titlePage.SetCurrentY(titlePage.GetCurrentY() + headerFont.GetFontSize());
					this.currentPage.AddText(this.Options.HeaderText, headerFont, this.Options.Paragraph.Color);
				}
				// With no columns there is no caption row, so tableHeaderPrinted stays false and
				// no later page repeats one.
				if (this.metaData.Count == 0)
				{
					return;
				}
				this.currentPage.AddRowBreak((int)this.currentPage.GetRemainingHeight());
				this.currentPage.AddHeaderRow(this.metaData, this.GetColumnWidths(), this.Options.TableStyle);
				this.tableHeaderPrinted = true;
				return;
			}
			else
			{
				this.currentPage.AddRowBreak((int)this.currentPage.GetRemainingHeight());
				// The caption row is repeated only if the option is on, the first page printed
				// one, and the document is not being finished.
				if (this.Options.PageOptions.RepeatTableHeader && this.tableHeaderPrinted && !this.isFinishing)
				{
					this.currentPage.AddHeaderRow(this.metaData, this.GetColumnWidths(), this.Options.TableStyle);
				}
				return;
			}
		}
	}
}
