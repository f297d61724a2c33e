/*
 * Reads cells from an .xlsx workbook through the Open XML SDK for the ExcelReaderBase import flow.
 * The constructor opens the package read-only. The Init overrides load the shared string table,
 * the sheet list with each sheet's range and the 1904 date setting, and the number formats and
 * cell styles. BeginRead opens a forward-only reader on one worksheet part. ReadNextCell then
 * returns one cell per call until that part ends, EndRead closes the reader, and Close disposes
 * the document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Devart.SytaTor.Excel;
using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
	using System.Xml;

	using Blank = Devart.SytaTor.Excel.Blank;
	using Devart.SytaTor.DataExportImport;
	using Label = Devart.SytaTor.Excel.Label;

	internal class Excel2007Reader : ExcelReaderBase
	{
		private SpreadsheetDocument document;
		private OpenXmlReader reader;
		private CultureInfo numberCulture;
		/// <summary>
		/// These counters give a cell's position only when the cell has no reference. BeginRead
		/// sets the row to -1, so the first Row element makes it 0.
		/// </summary>
		private int currentRowIndex;
		private int currentColumnIndex;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Excel2007Reader(string fileName)
			: base(fileName)
		{
			this.document = SpreadsheetDocument.Open(fileName, false);
			this.numberCulture = (CultureInfo)(System.Globalization.CultureInfo.CurrentCulture).Clone();
			// This is a copy of the current culture with a dot as decimal separator, so stored
			// text such as 3.25 parses the same under any user locale.
			this.numberCulture.NumberFormat.NumberDecimalSeparator = ".";
			// InitSheets replaces this with 1904-01-01 when the workbook sets Date1904.
			this.BaseDate = OleDateTimeConverter.BaseExcelDate;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Excel2007Reader Create(string fileName)
		{
			// IO errors keep their own message, while format and package errors become the generic
			// invalid-file message.
			try
			{
				return new Excel2007Reader(fileName);
			}
			catch (IOException exc)
			{
				throw new MessageException(exc.Message, exc);
			}
			catch (FormatException)
			{
				throw new MessageException(DataExportImportSR.InvalidExcelFile);
			}
			catch (OpenXmlPackageException)
			{
				throw new MessageException(DataExportImportSR.InvalidExcelFile);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Close()
		{
			if (document != null)
			{
				document.Dispose();
				// Nulling the field makes a second Close call do nothing.
				document = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void InitSst()
		{
			// A workbook without a shared string part gets an empty shared string table.
			SharedStringTablePart sstPart = this.document.WorkbookPart.SharedStringTablePart;
			try
			{
				using (OpenXmlReader reader = sstPart == null ? OpenXmlReader.Create(new SharedStringTable()) : OpenXmlReader.Create(sstPart.GetStream()))
				{
					this.Sst = new Sst2007(reader);
				}
			}
			catch (XmlException exc)
			{
				throw new MessageException(DataExportImportSR.InvalidExcelFile, exc);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void InitSheets()
		{
			this.Sheets = new List<SheetInfo>();
			Stream stream = this.document.WorkbookPart.GetStream();
			OpenXmlReader reader = null;
			try
			{
				using (reader = OpenXmlReader.Create(stream))
				{
					// One pass over the workbook part picks up both the workbook properties and
					// the sheet entries. Each sheet keeps its relationship id, which later
					// resolves its worksheet part.
					while (reader.Read())
					{
						if (reader.IsStartElement && reader.ElementType == typeof(WorkbookProperties))
						{
							WorkbookProperties workbookProperties = (WorkbookProperties)reader.LoadCurrentElement();
							if (workbookProperties.Date1904 != null && (bool)workbookProperties.Date1904)
								this.BaseDate = new DateTime(1904, 1, 1);
						}
						if (reader.IsStartElement && reader.ElementType == typeof(Sheet))
						{
							Sheet sheet = (Sheet)reader.LoadCurrentElement();
							this.Sheets.Add(new SheetInfo(sheet.Name, sheet.Id));
						}
					}
				}

				foreach (SheetInfo sheet in this.Sheets)
				{
					bool dimentionsExist = false;
					using (reader = OpenXmlReader.Create(this.document.WorkbookPart.GetPartById(sheet.ReferenceId).GetStream()))
					{
						// Only the first SheetDimension matters, so the scan stops once it is
						// found.
						while (reader.Read())
						{
							if (reader.IsStartElement && reader.ElementType == typeof(SheetDimension))
							{
								SheetDimension sheetDimension = (SheetDimension)reader.LoadCurrentElement();
								sheet.InitSheetDimentions(sheetDimension.Reference);
								dimentionsExist = true;
								break;
							}
						}
					}

					// Without a dimension element, the range joins the first cell of the first row
					// with the last cell of the last row. For example, A1 and D20 give A1:D20. A
					// sheet with no rows, or whose end cells lack references, keeps no dimensions.
					if (!dimentionsExist)
					{
						WorksheetPart worksheetPart = (WorksheetPart)this.document.WorkbookPart.GetPartById(sheet.ReferenceId);
						SheetData sheetData = worksheetPart.Worksheet.Elements<SheetData>().FirstOrDefault();
						int rowCount = sheetData.Elements<Row>().Count();
						Row firstRow = sheetData.Elements<Row>().FirstOrDefault();
						Row lastRow = sheetData.Elements<Row>().LastOrDefault();
						if (firstRow != null && lastRow != null)
						{
							int colCount = firstRow.Elements<Cell>().Count();
							string firstCell = firstRow.Elements<Cell>().FirstOrDefault()?.CellReference;
							string lastCell = lastRow.Elements<Cell>().LastOrDefault()?.CellReference;

							if (rowCount > 0 && colCount > 0 && !string.IsNullOrEmpty(firstCell) && !string.IsNullOrEmpty(lastCell))
							{
								string dimensionRangeStr = firstCell + ":" + lastCell;
								SheetDimension el = new SheetDimension { Reference = dimensionRangeStr };
								worksheetPart.Worksheet.Append(el);
								sheet.InitSheetDimentions(el.Reference);
							}
						}
					}
				}
			}
			catch (ArgumentOutOfRangeException exc)
			{
				throw new MessageException(DataExportImportSR.InvalidExcelFile, exc);
			}
			catch (XmlException exc)
			{
				throw new MessageException(DataExportImportSR.InvalidExcelFile, exc);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void InitXfList()
		{
			// Custom formats are added to FormatList keyed by their numFmtId. One Xf2007 per
			// cellXfs entry is added to XfList in document order.
			base.InitXfList();

			try
			{
				using (OpenXmlReader reader = OpenXmlReader.Create(this.document.WorkbookPart.WorkbookStylesPart.GetStream()))
				{
					bool foundFormats = false;
					bool foundStyles = false;
					while (reader.Read())
					{
						// Reading stops once both lists are found, so the rest of the styles part
						// is not read.
						if (foundFormats && foundStyles)
							break;

						if (reader.IsStartElement && reader.ElementType == typeof(NumberingFormats))
						{
							foreach (OpenXmlElement element in (NumberingFormats)reader.LoadCurrentElement())
							{
								NumberingFormat numberingFormat = (NumberingFormat)element;
								this.FormatList.Add(numberingFormat.NumberFormatId.Value, numberingFormat.FormatCode.Value);
							}
							foundFormats = true;
						}
						if (reader.IsStartElement && reader.ElementType == typeof(CellFormats))
						{
							foreach (OpenXmlElement element in (CellFormats)reader.LoadCurrentElement())
							{
								DocumentFormat.OpenXml.Spreadsheet.CellFormat cellFormat = (DocumentFormat.OpenXml.Spreadsheet.CellFormat)element;
								this.XfList.Add(new Devart.SytaTor.Excel.Xf2007(cellFormat.NumberFormatId.Value));
							}
							foundStyles = true;
						}
					}
				}
			}
			catch (XmlException exc)
			{
				throw new MessageException(DataExportImportSR.InvalidExcelFile, exc);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void BeginRead(SheetInfo sheet)
		{
			base.BeginRead(sheet);
			try
			{
				Stream stream = this.document.WorkbookPart.GetPartById(sheet.ReferenceId).GetStream();
				this.reader = OpenXmlReader.Create(stream);
				this.currentRowIndex = -1;
				this.currentColumnIndex = 0;
			}
			catch (XmlException exc)
			{
				throw new MessageException(DataExportImportSR.InvalidExcelFile, exc);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void EndRead()
		{
			base.EndRead();

			// The reader is nulled so ReadNextCell returns null until the next BeginRead.
			if (this.reader != null)
			{
				this.reader.Close();
				this.reader = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override Blank ReadNextCell()
		{
			if (!this.CanRead || this.reader == null)
				return null;

			try
			{
				// Row start elements reset the column and advance the row. The first Cell start
				// element found is loaded and returned, and the reader stays just past it for the
				// next call.
				while (this.reader.Read())
				{
					if (this.reader.IsStartElement && this.reader.ElementType == typeof(Row))
					{
						this.currentColumnIndex = 0;
						this.currentRowIndex++;
					}

					if (this.reader.IsStartElement && this.reader.ElementType == typeof(Cell))
					{
						Cell cell = (Cell)this.reader.LoadCurrentElement();
						Blank blank = null;
						Point point = new Point(this.currentColumnIndex, this.currentRowIndex);
						// An explicit cell reference overrides the counted position. The point's X
						// is the column and its Y is the row.
						if (cell.CellReference != null)
							point = ExcelHelper.ExcelCoordinateToPoint(cell.CellReference.Value, true);

						uint xfIndex = 0;
						if (cell.StyleIndex != null)
							xfIndex = cell.StyleIndex.Value;

						EnumValue<CellValues> cellType = cell.DataType;
						// An untyped cell with no value becomes an empty Blank with a valueless
						// type, so the typed branches below are skipped. An untyped cell with a
						// value is typed from its style's number format: no format or a string
						// format makes it String, and any other format makes it Number.
						if (cell.DataType == null)
						{
							if (cell.CellValue == null)
							{
								blank = new Blank();
								cellType = new EnumValue<CellValues>();
							}
							else
							{
								Type cellFormatType = this.GetTypeByFormat(this.GetCellFormat((int)xfIndex));
								if (cellFormatType == null || cellFormatType == typeof(string))
									cellType = new EnumValue<CellValues>(CellValues.String);
								else
									cellType = new EnumValue<CellValues>(CellValues.Number);
							}
						}

						if (cellType.HasValue)
						{
							if (cellType.Value == CellValues.SharedString)
							{
								LabelSst label = new LabelSst();
								uint index = 0;
								// If the index text fails to parse, SstIndex is left at its
								// default.
								if (uint.TryParse((cell.CellValue).Text, out index))
									label.SstIndex = index;
								blank = label;
							}
							else if (cellType.Value == CellValues.String || cellType.Value == CellValues.InlineString)
							{
								// Inline strings carry no CellValue, so the cell's inner text is
								// used.
								blank = new Label { StringValue = cell.CellValue == null ? cell.InnerText : cell.CellValue.Text };
							}
							else if (cellType.Value == CellValues.Error)
							{
								Boolerr boolErr = new Boolerr();
								boolErr.IsError = true;
								// Only the text equal to Boolerr.NullString sets DBNull. Any other
								// error text leaves BoolErrValue at its default.
								if (cell.CellValue.Text == Boolerr.NullString)
									boolErr.BoolErrValue = DBNull.Value;

								blank = boolErr;
							}
							else if (cellType.Value == CellValues.Boolean)
							{
								Boolerr boolErr = new Boolerr();
								boolErr.IsError = false;

								byte num;
								// Boolean text such as "1" or "0" is parsed as a byte.
								if (byte.TryParse(cell.CellValue.Text, out num))
									boolErr.BoolErrValue = num;

								blank = boolErr;
							}
							else
							{
								Number number = new Number();
								double returnValue;
								// With NumberStyles.Any, "1.5E3" parses to 1500. A failed parse
								// leaves 0.
								double.TryParse(cell.CellValue.Text, NumberStyles.Any, this.numberCulture, out returnValue);
								number.Value = returnValue;
								blank = number;
							}
						}

						// Position and style index are stamped on the cell whichever branch built
						// it.
						blank.Row = (uint)point.Y;
						blank.Col = (uint)point.X;
						blank.XfIndex = (ushort)xfIndex;

						// The counter moves so that the next unreferenced cell falls in the next
						// column.
						this.currentColumnIndex++;
						return blank;
					}
				}
			}
			catch (XmlException exc)
			{
				throw new MessageException(DataExportImportSR.InvalidExcelFile, exc);
			}

			// Null means the worksheet stream is exhausted.
			return null;
		}
	}
}
