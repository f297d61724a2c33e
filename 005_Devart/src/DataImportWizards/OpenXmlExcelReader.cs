/*
 * Reads cells from an Office Open XML workbook using forward-only OpenXmlReader passes over its
 * parts. LoadSheets lists the sheets from the workbook part and switches to the 1904 date base
 * when the workbook properties ask for it. Each sheet's range comes from its dimension element or,
 * failing that, from its first and last cells. LoadFormats collects number format codes and the
 * cell format list. BeginSheet opens a reader over one worksheet part, and each ReadCell call
 * advances it to the next cell and converts that cell into a record.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

using Devart.SytaTor;
using Devart.SytaTor.Excel;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using CellFormats = DocumentFormat.OpenXml.Spreadsheet.CellFormats;

namespace DataImportWizards
{
    internal class OpenXmlExcelReader : ExcelWorkbookReader
    {
        /// <summary>
        /// Opens the package read-only. Cell values use a period as the decimal separator, so
        /// numbers are parsed with a copy of the current culture that forces it; for example, "2.5"
        /// reads as 2.5 even where the culture uses a comma. The date base starts at the OLE epoch
        /// and may be changed by LoadSheets.
        /// </summary>
        public OpenXmlExcelReader(string fileName) : base(fileName)
        {
            document = SpreadsheetDocument.Open(fileName, false);
            numberCulture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            numberCulture.NumberFormat.NumberDecimalSeparator = ".";
            SetBaseDate(OleDateConverter.GetOleEpoch());
        }

        /// <summary>
        /// Maps opening failures to MessageException. I/O errors keep their text, while format and
        /// package errors get the invalid-file message.
        /// </summary>
        public static OpenXmlExcelReader Create(string fileName)
        {      
            try
            {
                return new OpenXmlExcelReader(fileName);
            }
            catch (IOException e)
            {
                throw new Devart.Shell.MessageException(e.Message, e);
            }
            catch (System.FormatException)
            {
                throw new Devart.Shell.MessageException(DataExportImportSR.InvalidExcelFile);
            }
            catch (OpenXmlPackageException)
            {
                throw new Devart.Shell.MessageException(DataExportImportSR.InvalidExcelFile);
            }
        }

        /// <summary>
        /// Nulls the document after disposing it, so a second call does nothing.
        /// </summary>
        public override void Close()
        {
            if (document != null)
            {
                document.Dispose();
                document = null;
            }
        }

        /// <summary>
        /// Streams the shared string part into the string table; an XML error becomes the
        /// invalid-file message.
        /// </summary>
        protected override void EnsureSharedStrings()
        {
            Stream sharedStringStream = document.WorkbookPart.SharedStringTablePart.GetStream();
            try
            {
                using (OpenXmlReader xmlReader = OpenXmlReader.Create(sharedStringStream))
                    SetSharedStrings(new OpenXmlSharedStringTable(xmlReader));
            }
            catch (XmlException e)
            {
                throw new Devart.Shell.MessageException(DataExportImportSR.InvalidExcelFile, e);
            }
        }

        protected override void LoadSheets()
        {
            // The sheet list is rebuilt from scratch on each call.
            SetSheets(new List<SheetDescriptor>());
            Stream workbookStream = document.WorkbookPart.GetStream();
            OpenXmlReader xmlReader = null;
            try
            {
                using (xmlReader = OpenXmlReader.Create(workbookStream))
                {
                    while (xmlReader.Read())
                    {
                        // The 1904 date base is set only when the flag is present and true;
                        // otherwise the OLE epoch set by the constructor stays.
                        if (xmlReader.IsStartElement && xmlReader.ElementType == typeof(WorkbookProperties))
                        {
                            WorkbookProperties workbookProperties = (WorkbookProperties)xmlReader.LoadCurrentElement();
                            if (workbookProperties.Date1904 != null && workbookProperties.Date1904.Value)
                                SetBaseDate(new DateTime(1904, 1, 1));
                        }
                        if (xmlReader.IsStartElement && xmlReader.ElementType == typeof(Sheet))
                        {
                            Sheet sheet = (Sheet)xmlReader.LoadCurrentElement();
                            // The sheet's relationship id is stored in the descriptor, and
                            // GetRangeText later returns it for GetPartById to find the worksheet
                            // part.
                            GetSheets().Add(new SheetDescriptor(sheet.Name, sheet.Id));
                        }
                    }
                }

                foreach (SheetDescriptor _sheet in GetSheets())
                {
                    bool sizeFromAttribute = false;
                    // Each worksheet part is read only up to its first dimension element, whose
                    // reference becomes the sheet range.
                    using (xmlReader = OpenXmlReader.Create(document.WorkbookPart.GetPartById(_sheet.GetRangeText()).GetStream()))
                    {
                        while (xmlReader.Read())
                        {
                            if (xmlReader.IsStartElement && xmlReader.ElementType == typeof(SheetDimension))
                            {
                                SheetDimension sheetDimension = (SheetDimension)xmlReader.LoadCurrentElement();
                                _sheet.SetRange(sheetDimension.Reference);
                                sizeFromAttribute = true;
                                break;
                            }
                        }
                    }
                    // Without a dimension element, the worksheet is loaded whole and the range
                    // runs from the first cell of the first row to the last cell of the last row;
                    // for example, A1 and D20 give A1:D20. Parts that are not worksheets are
                    // skipped.
                    if (!sizeFromAttribute)
                    {
                        WorksheetPart wsPart = document.WorkbookPart.GetPartById(_sheet.GetRangeText()) as WorksheetPart;
                        if (wsPart == null)
                            continue;
                        SheetData sheetData = wsPart.Worksheet.Elements<SheetData>().FirstOrDefault();
                        int rowsCount = sheetData.Elements<Row>().Count();
                        Row firstRow = sheetData.Elements<Row>().FirstOrDefault();
                        Row lastRow = sheetData.Elements<Row>().LastOrDefault();
                        if (firstRow != null && lastRow != null)
                        {
                            int firstRowCellsCount = firstRow.Elements<Cell>().Count();
                            string startCell = firstRow.Elements<Cell>().FirstOrDefault()?.CellReference;
                            string endCell = lastRow.Elements<Cell>().LastOrDefault()?.CellReference;
                            if (rowsCount > 0 && firstRowCellsCount > 0 && !string.IsNullOrEmpty(startCell) && !string.IsNullOrEmpty(endCell))
                            {
                                string rangeString = startCell + ':' + endCell;
                                SheetDimension sheetDimension = new SheetDimension() { Reference = rangeString };
                                // The computed dimension is appended to the loaded worksheet in
                                // memory, and its reference becomes the sheet range.
                                wsPart.Worksheet.Append(sheetDimension);
                                _sheet.SetRange(sheetDimension.Reference);
                            }
                        }
                    }
                }
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new Devart.Shell.MessageException(DataExportImportSR.InvalidExcelFile, e);
            }
            catch (XmlException e)
            {
                throw new Devart.Shell.MessageException(DataExportImportSR.InvalidExcelFile, e);
            }
        }

        /// <summary>
        /// Reads the styles part, keying custom format codes by their number format id. Each cell
        /// format adds its number format id to the extended format list in document order.
        /// </summary>
        protected override void LoadFormats()
        {
            base.LoadFormats();
            try
            {
                using (OpenXmlReader xmlReader = OpenXmlReader.Create(document.WorkbookPart.WorkbookStylesPart.GetStream()))
                {
                    bool numberFormatsLoaded = false;
                    bool cellFormatsLoaded = false;
                    while (xmlReader.Read())
                    {
                        // The scan stops once both sections are loaded; if one of them is absent,
                        // the whole part is read.
                        if (numberFormatsLoaded && cellFormatsLoaded)
                            break;
                        if (xmlReader.IsStartElement && xmlReader.ElementType == typeof(NumberingFormats))
                        {
                            foreach (OpenXmlElement numberingFormat in (NumberingFormats)xmlReader.LoadCurrentElement())
                            {
                                NumberingFormat xNumberingFormat = (NumberingFormat)numberingFormat;
                                GetFormatCodes().Add(xNumberingFormat.NumberFormatId.Value, xNumberingFormat.FormatCode.Value);
                            }
                            numberFormatsLoaded = true;
                        }
                        if (xmlReader.IsStartElement && xmlReader.ElementType == typeof(CellFormats))
                        {
                            foreach (OpenXmlElement cellFormat in (CellFormats)xmlReader.LoadCurrentElement())
                            {
                                CellFormat xCellFormat = (CellFormat)cellFormat;
                                GetExtendedFormats().Add(new FormatIndexHolder(xCellFormat.NumberFormatId.Value));
                            }
                            cellFormatsLoaded = true;
                        }
                    }
                }
            }
            catch (XmlException e)
            {
                throw new Devart.Shell.MessageException(DataExportImportSR.InvalidExcelFile, e);
            }
        }

        internal override void BeginSheet(SheetDescriptor sheet)
        {
            base.BeginSheet(sheet);
            try
            {
                Stream sheetStream = document.WorkbookPart.GetPartById(sheet.GetRangeText()).GetStream();
                sheetReader = OpenXmlReader.Create(sheetStream);
                // Starting at -1 means the first row element brings the row counter to 0.
                rowIndex = -1;
                columnIndex = 0;
            }
            catch(XmlException ex)
            {
                throw new Devart.Shell.MessageException(DataExportImportSR.InvalidExcelFile, ex);
            }
        }

        /// <summary>
        /// Closing and clearing the sheet reader makes ReadCell return null until BeginSheet opens
        /// another.
        /// </summary>
        protected override void Reset()
        {
            base.Reset();
            if (sheetReader != null)
            {
                sheetReader.Close();
                sheetReader = null;
            }
        }

        /// <summary>
        /// Advances the sheet reader to the next cell element and turns it into a record. Returns
        /// null when there is no reader or it is exhausted.
        /// </summary>
        internal override CellRecord ReadCell()
        {
            if (!IsSheetOpen() || sheetReader == null)
                return null;
            try
            {
                while (sheetReader.Read())
                {
                    // Each row start resets the column counter and counts the row, which gives a
                    // fallback position for cells without a reference.
                    if (sheetReader.IsStartElement && sheetReader.ElementType == typeof(Row))
                    {
                        columnIndex = 0;
                        rowIndex++;
                    }
                    if (sheetReader.IsStartElement && sheetReader.ElementType == typeof(Cell))
                    {
                        Cell cell = (Cell)sheetReader.LoadCurrentElement();
                        CellRecord record = null;

                        // The counters are used only when the cell has no reference. For example,
                        // the third cell of the first row without one gets column 2, row 0.
                        Point pt = new Point(columnIndex, rowIndex);
                        if (cell.CellReference != null)
                            pt = ExcelHelper.ExcelCoordinateToPoint(cell.CellReference.Value, true);

                        uint styleIndex = 0;
                        if (cell.StyleIndex != null)
                            styleIndex = cell.StyleIndex.Value;

                        EnumValue<CellValues> dateType = cell.DataType;
                        // A cell without a type attribute is typed here. With no value it gets an
                        // empty record; with a value it is treated as text or number according to
                        // the type derived from its style's format.
                        if (cell.DataType == null)
                        {
                            if (cell.CellValue == null)
                            {
                                record = new CellRecord();
                                // This enum holds no value, so none of the typed branches below
                                // runs and the empty record receives only its coordinates.
                                dateType = new EnumValue<CellValues>();
                            }
                            else
                            {
                                Type cellType = GetCellType(GetCellFormat((int)styleIndex));
                                if (cellType == null || cellType == typeof(string))
                                    dateType = new EnumValue<CellValues>(CellValues.String);
                                else
                                    dateType = new EnumValue<CellValues>(CellValues.Number);
                            }
                        }

                        if (dateType.HasValue)
                        {
                            if (dateType.Value == CellValues.SharedString)
                            {
                                LabelSstRecord2 recordSST = new LabelSstRecord2();
                                uint index = 0;
                                // A value that is not an unsigned integer leaves the string index
                                // unset.
                                if (uint.TryParse(cell.CellValue.Text, out index))
                                    recordSST.SetSstIndex(index);
                                record = recordSST;
                            }
                            else if (dateType.Value == CellValues.String || dateType.Value == CellValues.InlineString)
                            {
                                LabelRecord recordLabel = new LabelRecord();
                                // Inline strings have no value element, so their inner text is
                                // used instead.
                                recordLabel.SetText(cell.CellValue == null ? cell.InnerText : cell.CellValue.Text);
                                record = recordLabel;
                            }
                            else if (dateType.Value == CellValues.Error)
                            {
                                BoolErrorCellRecord recordBoolerr = new BoolErrorCellRecord();
                                recordBoolerr.SetIsBoolean(false);
                                // Only error text equal to NullErrorText becomes DBNull; other
                                // error texts leave the value unset.
                                if (cell.CellValue.Text == BoolErrorCellRecord.NullErrorText)
                                    recordBoolerr.SetValue(System.DBNull.Value);
                                record = recordBoolerr;
                            }
                            else if (dateType.Value == CellValues.Boolean)
                            {
                                BoolErrorCellRecord recordBoolerr = new BoolErrorCellRecord();
                                recordBoolerr.SetIsBoolean(true);
                                byte booleanValue;
                                // Text such as 1 or 0 parses to that byte; other text leaves the
                                // value unset.
                                if (byte.TryParse(cell.CellValue.Text, out booleanValue))
                                    recordBoolerr.SetValue(booleanValue);
                                record = recordBoolerr;
                            }
                            else
                            {
                                // Every other type, including Number and Date, is parsed as a
                                // double with the period-decimal culture. Text that does not parse
                                // yields 0, because TryParse sets its output to 0 on failure.
                                NumberRecord2 recordNumber = new NumberRecord2();
                                double value = 0;
                                double.TryParse(cell.CellValue.Text, NumberStyles.Any, numberCulture, out value);
                                recordNumber.SetValue(value);
                                record = recordNumber;
                            }
                        }
                        record.SetRowIndex((uint)pt.Y);
                        record.SetColumnIndex((uint)pt.X);
                        // The style index is stored as the record's format index.
                        record.SetFormatIndex((ushort)styleIndex);
                        // Counts this cell for the fallback column of the next cell in the same
                        // row.
                        columnIndex++;
                        return record;
                    }
                }
            }
            catch (XmlException ex)
            {
                throw new Devart.Shell.MessageException(DataExportImportSR.InvalidExcelFile, ex);
            }
            return null;
        }

        private SpreadsheetDocument document;
        private OpenXmlReader sheetReader;
        /// <summary>
        /// Copy of the current culture with a period as decimal separator, used only to parse
        /// numeric cell values.
        /// </summary>
        private CultureInfo numberCulture;
        /// <summary>
        /// Fallback row and column counters, reset by BeginSheet and, for the column, by each row.
        /// </summary>
        private int rowIndex;
        private int columnIndex;
    }
}
