/*
 * Streams the rows of one worksheet into a temporary part with OpenXmlWriter, counting rows and
 * tracking the widest row as they arrive. Save ends that stream and adds a second worksheet part
 * registered under the workbook's Sheets element. It copies the rows into that part, framed by the
 * sheet dimension, column widths, margins, page setup and header/footer, then deletes the
 * temporary part. Columns, PageSetup, PageMargins and HeaderFooter can be changed until Save.
 * Every AddRow call must come before Save, because Save closes the writer.
 */
using Devart.SytaTor.DataExport.Excel;
using Devart.SytaTor.Excel;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Drawing;
using System.Linq;
using PageSetup = DocumentFormat.OpenXml.Spreadsheet.PageSetup;
using Row = DocumentFormat.OpenXml.Spreadsheet.Row;
using Sheet = DocumentFormat.OpenXml.Spreadsheet.Sheet;

namespace Devart.SytaTor.DataExport.Excel2007
{
	internal class Excel2007Sheet
	{
		#region Constructors
		public Excel2007Sheet(SpreadsheetDocument document, uint sheetId, string name)
		{
			this.sheetId = sheetId;
			this.name = name;
			this.document = document;

			this.worksheetPart = this.document.WorkbookPart.AddNewPart<WorksheetPart>();
			this.writer = OpenXmlWriter.Create(this.worksheetPart);
			// Worksheet and SheetData stay open here and are closed at the start of Save, so rows
			// written in between land inside SheetData.
			this.writer.WriteStartElement(new Worksheet());
			this.writer.WriteStartElement(new SheetData());

			Columns = new ExcelColumns();

			this.PageMargins = new PageMargins();

			this.PageSetup = new PageSetup();
			this.PageSetup.Scale = 100U;
			this.PageSetup.FirstPageNumber = 1U;
			this.PageSetup.FitToWidth = 1U;
			this.PageSetup.FitToHeight = 1U;
			this.PageSetup.PageOrder = PageOrderValues.DownThenOver;
			this.PageSetup.UsePrinterDefaults = false;
			this.PageSetup.BlackAndWhite = false;
			this.PageSetup.Draft = false;
			this.PageSetup.CellComments = CellCommentsValues.None;
			this.PageSetup.UseFirstPageNumber = true;
			this.PageSetup.HorizontalDpi = 300U;
			this.PageSetup.VerticalDpi = 300U;
			this.PageSetup.Copies = 1U;

			this.HeaderFooter = new HeaderFooter();
			this.HeaderFooter.DifferentFirst = false;
			this.HeaderFooter.DifferentOddEven = false;
		}
		#endregion

		public ExcelColumns Columns { get; private set; }
		public PageSetup PageSetup { get; private set; }
		public PageMargins PageMargins { get; private set; }
		public HeaderFooter HeaderFooter { get; private set; }

		public string Name
		{
			get { return name; }
		}

		public int RowsCount
		{
			get { return rowsCount; }
		}

		public void AddRow(Row row)
		{
			// 1048576 is Excel's row limit per sheet; the check runs before writing, so the row
			// that would pass the limit is not written.
			if (RowsCount >= 1048576)
				throw new SheetSizeException(DataExportImportSR.ExcelSheetSizeException);
			writer.WriteElement(row);
			// The row's child count is its cell count, and the largest seen sets the column extent
			// of the dimension.
			int column = row.Count();
			if (maxColumnIndex < column)
				maxColumnIndex = column;
			rowsCount++;
		}

		public void Save()
		{
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.Close();

			WorksheetPart worksheetPart = this.document.WorkbookPart.AddNewPart<WorksheetPart>();
			Sheets sheets = this.document.WorkbookPart.Workbook.GetFirstChild<Sheets>();
			if (sheets == null)
				sheets = this.document.WorkbookPart.Workbook.AppendChild(new Sheets());

			Sheet sheet = new Sheet() { Id = this.document.WorkbookPart.GetIdOfPart(worksheetPart), SheetId = this.sheetId, Name = this.name };
			sheets.Append(sheet);


			using (OpenXmlReader reader = OpenXmlReader.Create(this.worksheetPart))
			using (writer = OpenXmlWriter.Create(worksheetPart))
			{
				writer.WriteStartElement(new Worksheet());
				// Both coordinates are zero-based: a sheet whose widest row has 3 cells and that
				// holds 10 rows gives Point(2, 9) as the bottom-right corner.
				SheetDimension dimension = new SheetDimension() { Reference = string.Format("A1:{0}", ExcelHelper.PointToExcelCoordinate(new Point(maxColumnIndex - 1, rowsCount - 1), true)) };
				writer.WriteElement(dimension);
				// Dimension, cols, sheetData, pageMargins, pageSetup and headerFooter are written
				// in the order the worksheet schema requires.
				writer.WriteElement(Columns.Columns);
				writer.WriteStartElement(new SheetData());
				// Only Row elements are copied; the temporary part's own Worksheet and SheetData
				// wrappers are replaced by the ones written here.
				while (reader.Read())
				{
					if (reader.ElementType == typeof(Row))
						writer.WriteElement(reader.LoadCurrentElement());
				}
				writer.WriteEndElement();
				writer.WriteElement(PageMargins);
				writer.WriteElement(PageSetup);
				writer.WriteElement(HeaderFooter);
				writer.WriteEndElement();
			}

			document.WorkbookPart.DeletePart(this.worksheetPart);
		}

		uint sheetId;
		int rowsCount;
		int maxColumnIndex;
		string name;
		SpreadsheetDocument document;
		OpenXmlWriter writer;
		WorksheetPart worksheetPart;
	}
}
