/*
 * Writes tabular rows into an Excel 2007 (Open XML) workbook through an Excel2007Document, with
 * one styled cell per column value. BeginExport opens the document on the supplied stream or on a
 * newly created one. It then registers fonts, fills, borders and per-column cell formats, adds the
 * first sheet, and writes the optional title cell and the optional column caption row. Each
 * RowExport call converts one value array into a row, and EndExport adds the optional footer cell
 * and closes the document and the stream. Cells refer to styles by string keys registered in
 * FormatWorkbook, and the index field counts written rows so that a new sheet starts at every
 * multiple of 1048576.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.IO;
using System.Drawing;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.ComponentModel;
using Devart.SytaTor.Excel;
using Devart.SytaTor.DataExport.Excel;
using Devart.SytaTor.DataExport;
using DataImportWizards;
using Color = DocumentFormat.OpenXml.Spreadsheet.Color;
using Row = DocumentFormat.OpenXml.Spreadsheet.Row;
using Sheet = DocumentFormat.OpenXml.Spreadsheet.Sheet;
using CellFormats = DocumentFormat.OpenXml.Spreadsheet.CellFormats;
using LineStyles = Devart.SytaTor.DataExport.Excel.LineStyles;

namespace Devart.SytaTor.DataExport.Excel2007
{
	/// <summary>
	/// Export to Excel 2007.
	/// </summary>
	public class Excel2007Export : ExportBase<ExcelOptions>
	{
        /// <summary>
        /// Output stream. It is either set by Export or opened from Destination in BeginExport, and
        /// EndExport closes it in either case.
        /// </summary>
        private Stream stream;
        /// <summary>
        /// Document wrapper created in BeginExport. Every later method reaches styles, shared
        /// strings and the active sheet through it, so none of them may run before BeginExport.
        /// </summary>
        private Excel2007Document xlDoc;
        /// <summary>
        /// Rows added to the workbook so far. It counts the title, caption and footer rows as well
        /// as data rows, and RowExport uses it to decide when to start a new sheet.
        /// </summary>
        private int index;
        /// <summary>
        /// Data rows written so far. Its parity selects the plain or alternate row style, and it is
        /// also passed to the date conversion.
        /// </summary>
        private int alternating;

        #region Public methods

        /// <summary>
        /// Entry point for writing to a caller-supplied stream. The stream is stored in the field
        /// so that BeginExport uses it instead of opening a file, and then ExportInternal from the
        /// base class drives the export.
        /// </summary>
        public void Export(Stream stream)
        {
            ExportHelpers.ValidateNotNull(stream, "stream");

            this.stream = stream;
            ExportInternal();
        }

        #endregion Public methods

        #region Overrides of ExportBase

        #region BeginExport

        protected override void BeginExport()
        {
            //в Excel2007 не нужно закрывать старый файл, но нужно его создать, если его нет
            if (stream == null || stream.CanWrite == false)
                stream = new FileStream(Destination as string, FileMode.Create);

            // Inner grid lines are forced to the outer line style and color, which overwrites
            // these Options values. Afterwards every border edge built in FormatWorkbook shares
            // one style, and its line-style test reduces to LineWidth not being None.
            Options.TableStyle.HorLinesStyle = Options.TableStyle.LineWidth;
            Options.TableStyle.VerLinesStyle = Options.TableStyle.LineWidth;
            Options.TableStyle.GridLineColor = Options.TableStyle.BorderColor;
            // Both counters restart here, so a reused exporter begins on a fresh first sheet with
            // the first data row counted as alternating row zero.
            alternating = 0;
            index = 0;

            xlDoc = new Excel2007Document(stream);

            // Styles must be registered before any cell is built, because each cell looks up its
            // StyleIndex by key in CellFormats.
            FormatWorkbook();

            // и создать новый
            NewWorksheet();

            // The title cell is written before the caption row, so when both are present the title
            // row comes first on the sheet.
            CreateHeaderCell();

            if (Options.TableStyle.PrintHeader)
                CreateHeaderRow();
        }

        #endregion BeginExport

        #region EndExport

        protected override void EndExport()
        {
            // The footer must be added while the document is still open, so it comes before Close.
            CreateFooterRow();

            // The finally block closes the stream even if closing or disposing the document
            // throws. In that case the exception propagates and base.EndExport is skipped.
            try
            {
                if (xlDoc != null)
                {
                    xlDoc.Close();
                    xlDoc.Dispose();
                }
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            base.EndExport();
        }

        #endregion EndExport

        #region RowExport

        protected override void RowExport(object[] values)
        {
            // A new sheet starts whenever index reaches a positive multiple of 1048576. Header
            // rows also count, so with a title and a caption row index is 2 before the first data
            // row, and the first sheet takes 1048574 data rows. The next sheet gets no caption row
            // and holds 1048576 data rows.
            if (index % 1048576 == 0 && index > 0)
                NewWorksheet();

            // When alternating is even (the first, third, fifth data row and so on) the alternate
            // format keys are used; the other rows use the plain keys.
            WriteRow(values, alternating % 2 == 0);

            alternating++;
            index++;
        }

        #endregion RowExport

        #endregion Overrides of ExportBase

        #region Private methods

        /// <summary>
        /// Добавление строки заголовка
        /// </summary>
        private void CreateHeaderCell()
        {
            // Without title text no row is added and index stays unchanged.
            if (string.IsNullOrEmpty(Options.HeaderText)) return;

            int shareStringId;
            shareStringId = xlDoc.Workbook.AddStringToSst(Options.HeaderText);

            Row headerRow = new Row();
            Cell headerCell = new Cell();
            // The cell stores the index into the shared string table rather than the text itself,
            // which matches the SharedString data type set next.
            headerCell.CellValue = new CellValue(shareStringId.ToString());
            headerCell.DataType = new EnumValue<CellValues>(CellValues.SharedString);
            headerCell.StyleIndex = (UInt32Value)xlDoc.Workbook.Styles.CellFormats.GetStyleIndex(ExcelStrings.XfHeaderKey);
            headerCell.CellReference = new StringValue(ExcelHelper.PointToExcelCoordinate(new Point(0, xlDoc.Workbook.ActiveSheet.RowsCount), true));
            headerRow.AppendChild(headerCell);

            xlDoc.Workbook.ActiveSheet.AddRow(headerRow);

            // Counted so that the row-limit check in RowExport includes this row.
            index++;
        }

        /// <summary>
        /// Добавление строки подвала
        /// </summary>
        private void CreateFooterRow()
        {
            if (string.IsNullOrEmpty(Options.FooterText)) return;

            int shareStringId;
            shareStringId = xlDoc.Workbook.AddStringToSst(Options.FooterText);

            Row footerRow = new Row();
            Cell footerCell = new Cell();
            footerCell.CellValue = new CellValue(shareStringId.ToString());
            footerCell.DataType = new EnumValue<CellValues>(CellValues.SharedString);
            // The footer reuses the format registered under XfHeaderKey, the same format as the
            // title cell.
            footerCell.StyleIndex = (UInt32Value)xlDoc.Workbook.Styles.CellFormats.GetStyleIndex(ExcelStrings.XfHeaderKey);
            footerCell.CellReference = new StringValue(ExcelHelper.PointToExcelCoordinate(new Point(0, xlDoc.Workbook.ActiveSheet.RowsCount), true));
            footerRow.AppendChild(footerCell);

            xlDoc.Workbook.ActiveSheet.AddRow(footerRow);

            index++;
        }

        /// <summary>
        /// Добавление строки заголовка
        /// </summary>
        private void CreateHeaderRow()
        {
            Row headerRow = new Row();
            // One caption cell is written per metadata column, in column order, so caption i lines
            // up with value i in WriteRow.
            for (int i = 0; i < this.MetaData.Count; i++)
            {
                Cell headerCell = new Cell();
                int shareStringId;
                shareStringId = xlDoc.Workbook.AddStringToSst(this.MetaData[i].ColumnName);

                headerCell.CellValue = new CellValue(shareStringId.ToString());
                // Every caption cell uses the CaptionLabel format built by CreateHeaderCellFormat,
                // which carries the header fill, the caption font and the header border.
                headerCell.StyleIndex = (UInt32Value)xlDoc.Workbook.Styles.CellFormats.GetStyleIndex(ExcelStrings.CaptionLabel);
                headerCell.DataType = new EnumValue<CellValues>(CellValues.SharedString);
                headerCell.CellReference = new StringValue(ExcelHelper.PointToExcelCoordinate(new Point(i, xlDoc.Workbook.ActiveSheet.RowsCount), true));
                headerRow.AppendChild(headerCell);
            }
            xlDoc.Workbook.ActiveSheet.AddRow(headerRow);

            index++;
        }

        /// <summary>
        /// Builds one row from values and replaces entries of the caller's array in place during
        /// conversion. NewRowNeeded chooses between the alternate and the plain per-column format
        /// keys.
        /// </summary>
        private void WriteRow(object[] values, bool NewRowNeeded)
        {
            Row xlRow = new Row();

            string activeStyleitem = (NewRowNeeded) ? ExcelStrings.ColumnAltNameFormat : ExcelStrings.ColumnNameFormat;
            for (int i = 0; i < values.Length; i++)
            {
                // A null becomes an empty string only for string or byte[] columns, and that value
                // then takes the empty-string path below.
                if (values[i] == null)
                {
                    if (MetaData[i].DataType == typeof (string) || MetaData[i].DataType == typeof (byte[]))
                        values[i] = "";
                }

                Cell xlCell = null;

                Type t = values[i].GetType();

                // DBNull is written as the configured null text and is then handled as a string.
                if (t == typeof(DBNull))
                {
                    values[i] = Columns.Options.NullText;
                    t = typeof (string);
                }

                // Binary data becomes text. It is decoded with the configured encoding when the
                // column's format alias is "FormatString", and is rendered as a hex string
                // otherwise.
                if (t == typeof(byte[]))
                {
                    if (Columns[i].FormatStringAlias == "FormatString")
                        values[i] = Columns.Options.BinaryEncoding.GetString((byte[])values[i]);
                    else
                        values[i] = ExportHelpers.ToHexString((byte[])values[i], true);

                    t = typeof (string);
                }

                // Booleans are written as the configured true or false text through the shared
                // string table, not as Excel boolean cells.
                if (t == typeof(bool))
                {
                    bool bValue = (bool)values[i];
                    xlCell = new Cell
                    {
                        CellValue = new CellValue(xlDoc.Workbook.AddStringToSst(bValue ? Columns.Options.GetTrueText() : Columns.Options.GetFalseText()).ToString()),
                        DataType = new EnumValue<CellValues>(CellValues.SharedString)
                    };
                }
                else if (t == typeof(char) || t == typeof(string) || t == typeof(Guid) || t == typeof(object))
                {
                    string s = values[i].ToString();
                    // Longer strings are cut to their first 32536 characters.
                    if (s.Length > 32536)
                        s = s.Remove(32536);

                    // An empty string is stored inline as an empty String cell, which keeps empty
                    // entries out of the shared string table.
                    if (s.Length == 0)
                        xlCell = new Cell
                        {
                            CellValue = new CellValue(String.Empty),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        };
                    else
                        xlCell = new Cell
                        {
                            CellValue = new CellValue(xlDoc.Workbook.AddStringToSst(s).ToString()),
                            DataType = new EnumValue<CellValues>(CellValues.SharedString)
                        };
                }
                else if (t == typeof(DateTime) || t == typeof(TimeSpan) || Devart.Shell.Common.Utils.DateTimeUtils.IsDateTimeOffset(t))
                {
                    // Date and time values, including DateTimeOffset, are converted to an OLE
                    // Automation date number and stored as a numeric cell. The column name and the
                    // row counter are passed to the converter along with the value.
                    double fValue = ExcelExport.ConvertDateTimeToOADate(values[i], this.MetaData[i].ColumnName, alternating);

                    // The Replace turns a comma decimal separator produced by the current culture
                    // into the dot that the cell value needs. For example, 1.5 printed as "1,5" is
                    // stored as "1.5".
                    xlCell = new Cell
                    {
                        CellValue = new CellValue(fValue.ToString().Replace(',', '.')),
                        DataType = new EnumValue<CellValues>(CellValues.Number)
                    };
                }
                // convert value
                else if (TypeDescriptor.GetConverter(t).CanConvertTo(typeof(double)))
                {
                    xlCell = new Cell
                    {
                        CellValue = new CellValue(Convert.ToDouble(values[i]).ToString().Replace(',', '.')),
                        DataType = new EnumValue<CellValues>(CellValues.Number)
                    };
                }
                else
                {
                    // Any other type falls back to its ToString text, stored in the shared string
                    // table.
                    xlCell = new Cell
                    {
                        CellValue = new CellValue(xlDoc.Workbook.AddStringToSst(values[i].ToString()).ToString()),
                        DataType = new EnumValue<CellValues>(CellValues.SharedString)
                    };
                }
                // The per-column key, such as the alternate format combined with column 3, selects
                // the format FormatWorkbook registered for that column and banding. That format
                // carries the fill, font, number format, alignment and border.
                xlCell.StyleIndex = (UInt32Value)xlDoc.Workbook.Styles.CellFormats.GetStyleIndex(string.Format(activeStyleitem, i));
                xlCell.CellReference = new StringValue(ExcelHelper.PointToExcelCoordinate(new Point(i, xlDoc.Workbook.ActiveSheet.RowsCount), true));

                xlRow.AppendChild(xlCell);
            }

            // The active sheet's RowsCount is read for every cell before this AddRow, so all cells
            // of the row share one row number.
            xlDoc.Workbook.ActiveSheet.AddRow(xlRow);
        }

        private void NewWorksheet()
        {
            // The previous sheet is saved before a new one becomes active; on the first call there
            // is none.
            if (xlDoc.Workbook.ActiveSheet != null)
                xlDoc.Workbook.ActiveSheet.Save();

            // Sheet names come from PartLabelFormat with the next ordinal, so with one sheet
            // already present the new sheet gets 2.
            xlDoc.Workbook.AddSheet(string.Format(ExcelStrings.PartLabelFormat, xlDoc.Workbook.SheetsCount + 1u));
            #region SheetView
            // Column definitions are rebuilt for each sheet, one per metadata column, with the
            // header font passed along.
            xlDoc.Workbook.ActiveSheet.Columns.Clear();
            for (int i = 0; i < this.MetaData.Count; i++)
            {
                xlDoc.Workbook.ActiveSheet.Columns.Add(this.MetaData[i].ColumnName, (uint)i, Options.TableStyle.HeaderFont);
            }
            #endregion SheetView

            #region PageOption
            // Margins, header and footer offsets, orientation and page header and footer text are
            // copied from the page options onto each new sheet, so every sheet prints with the
            // same setup.
            xlDoc.Workbook.ActiveSheet.PageMargins.Top = (DoubleValue)Options.PageOptions.ReadMarginTop();
            xlDoc.Workbook.ActiveSheet.PageMargins.Bottom = (DoubleValue)Options.PageOptions.ReadMarginBottom();
            xlDoc.Workbook.ActiveSheet.PageMargins.Left = (DoubleValue)Options.PageOptions.ReadMarginLeft();
            xlDoc.Workbook.ActiveSheet.PageMargins.Right = (DoubleValue)Options.PageOptions.ReadMarginRight();
            xlDoc.Workbook.ActiveSheet.PageMargins.Header = (DoubleValue)Options.PageOptions.ReadHeaderOffset();
            xlDoc.Workbook.ActiveSheet.PageMargins.Footer = (DoubleValue)Options.PageOptions.ReadFooterOffset();
            xlDoc.Workbook.ActiveSheet.PageSetup.Orientation = (EnumValue<OrientationValues>)(Options.PageOptions.Orientation == PageOrientation.Portrait ? OrientationValues.Portrait : OrientationValues.Landscape);
            if (!string.IsNullOrEmpty(Options.PageOptions.PageHeader.Text))
                xlDoc.Workbook.ActiveSheet.HeaderFooter.OddHeader = new OddHeader(Options.PageOptions.PageHeader.Text);
            if (!string.IsNullOrEmpty(Options.PageOptions.PageFooter.Text))
                xlDoc.Workbook.ActiveSheet.HeaderFooter.OddFooter = new OddFooter(Options.PageOptions.PageFooter.Text);

            // Each listed page format maps to a numeric paper size code, and any other format
            // leaves PaperSize unset.
            switch (Options.PageOptions.Format)
            {
                case PageFormat.A3:
                    xlDoc.Workbook.ActiveSheet.PageSetup.PaperSize = 8u;
                    break;
                case PageFormat.A4:
                    xlDoc.Workbook.ActiveSheet.PageSetup.PaperSize = 9u;
                    break;
                case PageFormat.Executive:
                    xlDoc.Workbook.ActiveSheet.PageSetup.PaperSize = 7u;
                    break;
                case PageFormat.Legal:
                    xlDoc.Workbook.ActiveSheet.PageSetup.PaperSize = 5u;
                    break;
                case PageFormat.Letter:
                    xlDoc.Workbook.ActiveSheet.PageSetup.PaperSize = 1u;
                    break;
            }

            #endregion PageOption
        }

        /// <summary>
        /// Форматирование таблицы
        /// </summary>
        private void FormatWorkbook()
        {
            // Four fonts are registered: body, alternate body, column captions, and the title and
            // footer paragraph. Their keys are what the cell formats below look up.
            xlDoc.Workbook.Styles.Fonts.Add(ExcelStrings.TableFontKey, Options.TableStyle.Font, Options.TableStyle.ForeColor);
            xlDoc.Workbook.Styles.Fonts.Add(ExcelStrings.TableAltFontKey, Options.TableStyle.Font, Options.TableStyle.AlternatingForeColor);
            xlDoc.Workbook.Styles.Fonts.Add(ExcelStrings.TableCaptionFontKey, Options.TableStyle.HeaderFont, Options.TableStyle.HeaderForeColor);
            xlDoc.Workbook.Styles.Fonts.Add(ExcelStrings.HeaderKey, Options.Paragraph.Font, Options.TableStyle.ForeColor);

            // The odd-rows fill backs the plain formats and the even-rows fill backs the alternate
            // formats. WriteRow picks the alternate formats for the first data row.
            xlDoc.Workbook.Styles.Fills.Add(ExcelStrings.TableOddRowsFillKey, Options.TableStyle.BackColor);
            xlDoc.Workbook.Styles.Fills.Add(ExcelStrings.TableEvenRowsFillKey, Options.TableStyle.AlternatingBackColor);
            xlDoc.Workbook.Styles.Fills.Add(ExcelStrings.TableHeaderFillKey, Options.TableStyle.HeaderBackColor);

            // These three formats depend on the fonts and fills added above.
            // CreateHeaderCellFormat also registers the header border itself.
            xlDoc.Workbook.Styles.CellFormats.Add(ExcelStrings.XfHeaderKey, CreateParagraphCellFormat());
            xlDoc.Workbook.Styles.CellFormats.Add(ExcelStrings.XfFooterKey, CreateFooterCellFormat());
            xlDoc.Workbook.Styles.CellFormats.Add(ExcelStrings.CaptionLabel, CreateHeaderCellFormat());

            CellFormat ExcelCellFormat = null;

            // The three border sets differ only on their outer edges. The left set has the outer
            // style and border color on its left edge, the right set has them on its right edge,
            // and the inner set uses the grid style on both sides; top and bottom always use the
            // horizontal style.
            if (Options.TableStyle.LineWidth != LineStyles.None || Options.TableStyle.VerLinesStyle != LineStyles.None
                                      || Options.TableStyle.HorLinesStyle != LineStyles.None)
            {
                Border border;
                border = new Border();
                border.LeftBorder = new LeftBorder { Style = (DocumentFormat.OpenXml.EnumValue<BorderStyleValues>)StyleValueMapper.ToOpenXmlBorderStyle(Options.TableStyle.LineWidth) };
                border.LeftBorder.Color = new Color();
                border.LeftBorder.Color.Rgb = StyleValueMapper.ToOpenXmlHexColor(Options.TableStyle.BorderColor);

                border.RightBorder = new RightBorder { Style = (DocumentFormat.OpenXml.EnumValue<BorderStyleValues>)StyleValueMapper.ToOpenXmlBorderStyle(Options.TableStyle.VerLinesStyle) };
                border.RightBorder.Color = new Color();
                border.RightBorder.Color.Rgb = StyleValueMapper.ToOpenXmlHexColor(Options.TableStyle.GridLineColor);

                border.TopBorder = new TopBorder { Style = (DocumentFormat.OpenXml.EnumValue<BorderStyleValues>)StyleValueMapper.ToOpenXmlBorderStyle(Options.TableStyle.HorLinesStyle) };
                border.TopBorder.Color = new Color();
                border.TopBorder.Color.Rgb = StyleValueMapper.ToOpenXmlHexColor(Options.TableStyle.GridLineColor);

                border.BottomBorder = new BottomBorder { Style = (DocumentFormat.OpenXml.EnumValue<BorderStyleValues>)StyleValueMapper.ToOpenXmlBorderStyle(Options.TableStyle.HorLinesStyle) };
                border.BottomBorder.Color = new Color();
                border.BottomBorder.Color.Rgb = StyleValueMapper.ToOpenXmlHexColor(Options.TableStyle.GridLineColor);

                xlDoc.Workbook.Styles.Borders.Add(ExcelStrings.TableLeftRowBorderKey, border);

                border = new Border();
                border.LeftBorder = new LeftBorder { Style = (DocumentFormat.OpenXml.EnumValue<BorderStyleValues>)StyleValueMapper.ToOpenXmlBorderStyle(Options.TableStyle.VerLinesStyle) };
                border.LeftBorder.Color = new Color();
                border.LeftBorder.Color.Rgb = StyleValueMapper.ToOpenXmlHexColor(Options.TableStyle.GridLineColor);

                border.RightBorder = new RightBorder { Style = (DocumentFormat.OpenXml.EnumValue<BorderStyleValues>)StyleValueMapper.ToOpenXmlBorderStyle(Options.TableStyle.LineWidth) };
                border.RightBorder.Color = new Color();
                border.RightBorder.Color.Rgb = StyleValueMapper.ToOpenXmlHexColor(Options.TableStyle.BorderColor);

                border.TopBorder = new TopBorder { Style = (DocumentFormat.OpenXml.EnumValue<BorderStyleValues>)StyleValueMapper.ToOpenXmlBorderStyle(Options.TableStyle.HorLinesStyle) };
                border.TopBorder.Color = new Color();
                border.TopBorder.Color.Rgb = StyleValueMapper.ToOpenXmlHexColor(Options.TableStyle.GridLineColor);

                border.BottomBorder = new BottomBorder { Style = (DocumentFormat.OpenXml.EnumValue<BorderStyleValues>)StyleValueMapper.ToOpenXmlBorderStyle(Options.TableStyle.HorLinesStyle) };
                border.BottomBorder.Color = new Color();
                border.BottomBorder.Color.Rgb = StyleValueMapper.ToOpenXmlHexColor(Options.TableStyle.GridLineColor);

                xlDoc.Workbook.Styles.Borders.Add(ExcelStrings.TableRightRowBorderKey, border);

                border = new Border();
                border.LeftBorder = new LeftBorder { Style = (DocumentFormat.OpenXml.EnumValue<BorderStyleValues>)StyleValueMapper.ToOpenXmlBorderStyle(Options.TableStyle.VerLinesStyle) };
                border.LeftBorder.Color = new Color();
                border.LeftBorder.Color.Rgb = StyleValueMapper.ToOpenXmlHexColor(Options.TableStyle.GridLineColor);

                border.RightBorder = new RightBorder { Style = (DocumentFormat.OpenXml.EnumValue<BorderStyleValues>)StyleValueMapper.ToOpenXmlBorderStyle(Options.TableStyle.VerLinesStyle) };
                border.RightBorder.Color = new Color();
                border.RightBorder.Color.Rgb = StyleValueMapper.ToOpenXmlHexColor(Options.TableStyle.GridLineColor);

                border.TopBorder = new TopBorder { Style = (DocumentFormat.OpenXml.EnumValue<BorderStyleValues>)StyleValueMapper.ToOpenXmlBorderStyle(Options.TableStyle.HorLinesStyle) };
                border.TopBorder.Color = new Color();
                border.TopBorder.Color.Rgb = StyleValueMapper.ToOpenXmlHexColor(Options.TableStyle.GridLineColor);

                border.BottomBorder = new BottomBorder { Style = (DocumentFormat.OpenXml.EnumValue<BorderStyleValues>)StyleValueMapper.ToOpenXmlBorderStyle(Options.TableStyle.HorLinesStyle) };
                border.BottomBorder.Color = new Color();
                border.BottomBorder.Color.Rgb = StyleValueMapper.ToOpenXmlHexColor(Options.TableStyle.GridLineColor);

                xlDoc.Workbook.Styles.Borders.Add(ExcelStrings.TableRowBorderKey, border);
            }

            // Each column gets two formats, plain and alternate, keyed by column index so that
            // WriteRow can find them. The first column takes the left border set, the last takes
            // the right set and the rest take the inner set; with a single column only the first
            // branch runs.
            for (int i = 0; i < this.MetaData.Count; i++)
            {
                // The column mapping is looked up by the metadata entry itself. It resolves to a
                // format string, which is registered here before SetNumberType asks for its index.
                DataColumnMapping dataColumn = this.MetaData[this.MetaData[i]];
                string formatStyle = Columns.ResolveFormatString(dataColumn);

                xlDoc.Workbook.Styles.DataFormats.Add(formatStyle);
                if (i == 0)
                {
                    // Body

                    ExcelCellFormat = new CellFormat();
                    ExcelCellFormat.ApplyFill = true;
                    ExcelCellFormat.FillId = (UInt32Value)xlDoc.Workbook.Styles.Fills.GetFillIndex(ExcelStrings.TableOddRowsFillKey);

                    ExcelCellFormat.ApplyFont = true;
                    ExcelCellFormat.FontId = (UInt32Value)xlDoc.Workbook.Styles.Fonts.GetFontIndex(ExcelStrings.TableFontKey);

                    SetNumberType(ExcelCellFormat, formatStyle, this.MetaData[i].DataType);
                    SetCellAlignment(ExcelCellFormat, Options.TableStyle.HorizontalAlignment, Options.TableStyle.VerticalAlignment);

                    ExcelCellFormat.BorderId = (UInt32Value)xlDoc.Workbook.Styles.Borders.GetBorderIndex(ExcelStrings.TableLeftRowBorderKey);

                    xlDoc.Workbook.Styles.CellFormats.Add(string.Format(ExcelStrings.ColumnNameFormat, i), ExcelCellFormat);

                    // BodyAlternate
                    ExcelCellFormat = new CellFormat();
                    ExcelCellFormat.ApplyFill = true;
                    ExcelCellFormat.FillId = (UInt32Value)xlDoc.Workbook.Styles.Fills.GetFillIndex(ExcelStrings.TableEvenRowsFillKey);

                    ExcelCellFormat.ApplyFont = true;
                    ExcelCellFormat.FontId = (UInt32Value)xlDoc.Workbook.Styles.Fonts.GetFontIndex(ExcelStrings.TableAltFontKey);

                    SetNumberType(ExcelCellFormat, formatStyle, this.MetaData[i].DataType);
                    SetCellAlignment(ExcelCellFormat, Options.TableStyle.HorizontalAlignment, Options.TableStyle.VerticalAlignment);

                    ExcelCellFormat.BorderId = (UInt32Value)xlDoc.Workbook.Styles.Borders.GetBorderIndex(ExcelStrings.TableLeftRowBorderKey);

                    xlDoc.Workbook.Styles.CellFormats.Add(string.Format(ExcelStrings.ColumnAltNameFormat, i), ExcelCellFormat);
                }
                else if (i == this.MetaData.Count - 1)
                {
                    // Body
                    ExcelCellFormat = new CellFormat();
                    ExcelCellFormat.ApplyFill = true;
                    ExcelCellFormat.FillId = (UInt32Value)xlDoc.Workbook.Styles.Fills.GetFillIndex(ExcelStrings.TableOddRowsFillKey);

                    ExcelCellFormat.ApplyFont = true;
                    ExcelCellFormat.FontId = (UInt32Value)xlDoc.Workbook.Styles.Fonts.GetFontIndex(ExcelStrings.TableFontKey);

                    SetNumberType(ExcelCellFormat, formatStyle, this.MetaData[i].DataType);
                    SetCellAlignment(ExcelCellFormat, Options.TableStyle.HorizontalAlignment, Options.TableStyle.VerticalAlignment);

                    ExcelCellFormat.BorderId = (UInt32Value)xlDoc.Workbook.Styles.Borders.GetBorderIndex(ExcelStrings.TableRightRowBorderKey);

                    xlDoc.Workbook.Styles.CellFormats.Add(string.Format(ExcelStrings.ColumnNameFormat, i), ExcelCellFormat);

                    // BodyAlternate
                    ExcelCellFormat = new CellFormat();
                    ExcelCellFormat.ApplyFill = true;
                    ExcelCellFormat.FillId = (UInt32Value)xlDoc.Workbook.Styles.Fills.GetFillIndex(ExcelStrings.TableEvenRowsFillKey);

                    ExcelCellFormat.ApplyFont = true;
                    ExcelCellFormat.FontId = (UInt32Value)xlDoc.Workbook.Styles.Fonts.GetFontIndex(ExcelStrings.TableAltFontKey);

                    SetNumberType(ExcelCellFormat, formatStyle, this.MetaData[i].DataType);
                    SetCellAlignment(ExcelCellFormat, Options.TableStyle.HorizontalAlignment, Options.TableStyle.VerticalAlignment);

                    ExcelCellFormat.BorderId = (UInt32Value)xlDoc.Workbook.Styles.Borders.GetBorderIndex(ExcelStrings.TableRightRowBorderKey);

                    xlDoc.Workbook.Styles.CellFormats.Add(string.Format(ExcelStrings.ColumnAltNameFormat, i), ExcelCellFormat);
                }
                else
                {
                    // Body
                    ExcelCellFormat = new CellFormat();
                    ExcelCellFormat.ApplyFill = true;
                    ExcelCellFormat.FillId = (UInt32Value)xlDoc.Workbook.Styles.Fills.GetFillIndex(ExcelStrings.TableOddRowsFillKey);

                    ExcelCellFormat.ApplyFont = true;
                    ExcelCellFormat.FontId = (UInt32Value)xlDoc.Workbook.Styles.Fonts.GetFontIndex(ExcelStrings.TableFontKey);

                    SetNumberType(ExcelCellFormat, formatStyle, this.MetaData[i].DataType);
                    SetCellAlignment(ExcelCellFormat, Options.TableStyle.HorizontalAlignment, Options.TableStyle.VerticalAlignment);

                    ExcelCellFormat.BorderId = (UInt32Value)xlDoc.Workbook.Styles.Borders.GetBorderIndex(ExcelStrings.TableRowBorderKey);

                    xlDoc.Workbook.Styles.CellFormats.Add(string.Format(ExcelStrings.ColumnNameFormat, i), ExcelCellFormat);

                    // BodyAlternate
                    ExcelCellFormat = new CellFormat();
                    ExcelCellFormat.ApplyFill = true;
                    ExcelCellFormat.FillId = (UInt32Value)xlDoc.Workbook.Styles.Fills.GetFillIndex(ExcelStrings.TableEvenRowsFillKey);

                    ExcelCellFormat.ApplyFont = true;
                    ExcelCellFormat.FontId = (UInt32Value)xlDoc.Workbook.Styles.Fonts.GetFontIndex(ExcelStrings.TableAltFontKey);

                    SetNumberType(ExcelCellFormat, formatStyle, this.MetaData[i].DataType);
                    SetCellAlignment(ExcelCellFormat, Options.TableStyle.HorizontalAlignment, Options.TableStyle.VerticalAlignment);

                    ExcelCellFormat.BorderId = (UInt32Value)xlDoc.Workbook.Styles.Borders.GetBorderIndex(ExcelStrings.TableRowBorderKey);

                    xlDoc.Workbook.Styles.CellFormats.Add(string.Format(ExcelStrings.ColumnAltNameFormat, i), ExcelCellFormat);
                }
            }
        }

        private void SetNumberType(CellFormat excelCellFormat, string formatStyle, Type dataType)
        {
            excelCellFormat.ApplyNumberFormat = true;
            // A non-empty format string uses its registered data format index. An empty one falls
            // back to a code derived from the column's .NET type.
            excelCellFormat.NumberFormatId = (UInt32Value)(!string.IsNullOrEmpty(formatStyle) ? xlDoc.Workbook.Styles.DataFormats.GetDataFormatIndex(formatStyle) : ExcelBinaryHelpers.GetCellTypeCode(dataType));
        }

        private void SetCellAlignment(CellFormat excelCellFormat, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            excelCellFormat.Alignment = new Alignment();
            // Wrapping is switched on for every body cell, so long text is wrapped within the cell
            // instead of running into neighbouring cells.
            excelCellFormat.Alignment.WrapText = true;
            excelCellFormat.Alignment.Horizontal = (DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.HorizontalAlignmentValues>)StyleValueMapper.ToOpenXmlHorizontalAlignment(horizontalAlignment);
            excelCellFormat.Alignment.Vertical = (DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.VerticalAlignmentValues>)StyleValueMapper.ToOpenXmlVerticalAlignment(verticalAlignment);
        }

        private CellFormat CreateHeaderCellFormat()
        {
            // style for header cell
            if (Options.TableStyle.LineWidth != LineStyles.None)
            {
                Border border;
                border = new Border();
                border.LeftBorder = new LeftBorder();
                border.LeftBorder.Color = new Color();
                border.LeftBorder.Style = (DocumentFormat.OpenXml.EnumValue<BorderStyleValues>)StyleValueMapper.ToOpenXmlBorderStyle(Options.TableStyle.LineWidth);
                border.LeftBorder.Color.Rgb = StyleValueMapper.ToOpenXmlHexColor(Options.TableStyle.BorderColor);

                border.RightBorder = new RightBorder();
                border.RightBorder.Color = new Color();
                border.RightBorder.Style = (DocumentFormat.OpenXml.EnumValue<BorderStyleValues>)StyleValueMapper.ToOpenXmlBorderStyle(Options.TableStyle.LineWidth);
                border.RightBorder.Color.Rgb = StyleValueMapper.ToOpenXmlHexColor(Options.TableStyle.BorderColor);

                border.TopBorder = new TopBorder();
                border.TopBorder.Style = (DocumentFormat.OpenXml.EnumValue<BorderStyleValues>)StyleValueMapper.ToOpenXmlBorderStyle(Options.TableStyle.LineWidth);
                border.TopBorder.Color = new Color();
                border.TopBorder.Color.Rgb = StyleValueMapper.ToOpenXmlHexColor(Options.TableStyle.BorderColor);

                border.BottomBorder = new BottomBorder();
                border.BottomBorder.Color = new Color();
                border.BottomBorder.Style = (DocumentFormat.OpenXml.EnumValue<BorderStyleValues>)StyleValueMapper.ToOpenXmlBorderStyle(Options.TableStyle.LineWidth);
                border.BottomBorder.Color.Rgb = StyleValueMapper.ToOpenXmlHexColor(Options.TableStyle.BorderColor);

                xlDoc.Workbook.Styles.Borders.Add(ExcelStrings.TableHeaderBorderKey, border);
            }
            // NumberFormatId 0 is the General format, so captions show their text as is.
            CellFormat ExcelHeaderCellFormat = new CellFormat
            {
                ApplyFill = true,
                FillId = (UInt32Value)xlDoc.Workbook.Styles.Fills.GetFillIndex(ExcelStrings.TableHeaderFillKey),
                ApplyFont = true,
                FontId = (UInt32Value)xlDoc.Workbook.Styles.Fonts.GetFontIndex(ExcelStrings.TableCaptionFontKey),
                FormatId = 0u,
                NumberFormatId = 0u,
                BorderId = (UInt32Value)xlDoc.Workbook.Styles.Borders.GetBorderIndex(ExcelStrings.TableHeaderBorderKey)
            };

            return ExcelHeaderCellFormat;
        }

        private CellFormat CreateFooterCellFormat()
        {
            // The settings match the paragraph format: paragraph font, no fill and no alignment
            // override.
            CellFormat ExcelFooterCellFormat = new CellFormat
            {
                ApplyFill = false,
                ApplyFont = true,
                FontId = (UInt32Value)xlDoc.Workbook.Styles.Fonts.GetFontIndex(ExcelStrings.HeaderKey),
                FormatId = 0u,
                NumberFormatId = 0u,
                ApplyAlignment = false
            };

            return ExcelFooterCellFormat;
        }

        private CellFormat CreateParagraphCellFormat()
        {
            // The result is registered under XfHeaderKey and used by the title and footer cells.
            // It applies only the paragraph font.
            CellFormat ExcelParagraphCellFormat = new CellFormat
            {
                ApplyFill = false,
                ApplyFont = true,
                FontId = (UInt32Value)xlDoc.Workbook.Styles.Fonts.GetFontIndex(ExcelStrings.HeaderKey),
                FormatId = 0u,
                NumberFormatId = 0u,
                ApplyAlignment = false
            };

            return ExcelParagraphCellFormat;
        }

        #endregion Private methods
    }
}
