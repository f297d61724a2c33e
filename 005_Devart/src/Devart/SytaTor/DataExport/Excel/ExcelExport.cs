/*
 * Writes tabular rows into an Excel workbook built by ExcelDocument, then to a stream or to a file
 * at Destination. BeginExport prepares the palette, fonts and cell styles (XF records) in a fixed
 * order, because each later step looks up entries that earlier steps registered by key or by
 * nearest color. RowExport turns each row's values into shared-string, numeric or blank cells.
 * Each cell is styled by its column and by row parity, and a new sheet opens every 65536 counted
 * rows. EndExport adds the footer, writes the whole document and closes the stream.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using DataImportWizards;
using Devart.Common;
using Devart.SytaTor;
using Devart.SytaTor.DataExport.Excel;
using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.DataExport.Excel
{
	/// <summary>
	/// Represents an object of exporting data to Excel format.
	/// </summary>
	public class ExcelExport : ExportBase<ExcelOptions>
	{
		internal static string TempFileExtension = ".$$$";		

		/// <summary>
		/// Exports into a stream the caller supplies instead of a file. A null stream is rejected
		/// before any state changes, and EndExport closes the stream when the export finishes.
		/// </summary>
		public void Export(Stream stream)
		{
			ExportHelpers.ValidateNotNull(stream, "stream");
			Stream = stream;
			ExportInternal();
		}
		/// <summary>
		/// Creates or overwrites the file named by Destination only when no writable stream was
		/// given, so a stream passed to Export(Stream) takes precedence over the path.
		/// </summary>
		protected override void BeginExport()
		{
			if (Stream == null || !Stream.CanWrite)
				Stream = new FileStream((string)Destination, FileMode.Create);
			// Copies the outer line width into the inner line styles and the border color into the
			// grid color. InitDefaultPalette and InitXfStructs read these derived values, so this
			// must come before them.
			Options.TableStyle.HorLinesStyle = Options.TableStyle.LineWidth;
			Options.TableStyle.VerLinesStyle = Options.TableStyle.LineWidth;
			Options.TableStyle.GridLineColor = Options.TableStyle.BorderColor;
			// Both counters restart here, so row parity and sheet splitting begin from zero on
			// each export.
			_rowsAdded = 0;
			_progressRowsAdded = 0;

			
			_document.Create();

			_document.Workbook.RepeateTableHeader = Options.PageOptions.RepeatTableHeader;
			
			_document.InitCacheFiles((string) Destination);
			
			// Order matters. The palette must hold the style colors before fonts and XFs pick
			// nearest colors, and fonts must be registered before XFs look them up by key.
			InitDefaultPalette();
			
			InitFonts();

			InitXfStructs();
			
			// The first sheet must exist before any header row is added, because those rows go to
			// ActiveSheet.
			InitNewSheet();	
			
			InsertHeader();
			
			if (Options.TableStyle.PrintHeader)
			{
				InsertColumnHeader();
			}
			// Runs once, so it sets the column formats only on the sheet that is active at this
			// point.
			UpdateFormatsList();
		}

		/// <summary>
		/// Adds the footer to the sheet active at the end, then serializes. The stream is closed
		/// even if writing throws, but base.EndExport runs only after a successful write, because
		/// the exception propagates past the finally block.
		/// </summary>
		protected override void EndExport()
        {
	        InsertFooter();
            try
            {
                _document.WriteDocument(Stream);
	            _document.Clear();
            }
            finally
            {
                if (Stream != null)
                    Stream.Close();
            }
			base.EndExport();
		}
		
		protected override void RowExport(object[] values)
		{
			// _progressRowsAdded counts header, column-header and data rows. A new sheet opens
			// each time it reaches a positive multiple of 65536, the row limit of an .xls sheet.
			// Example: with header text and a column header the count is 2 before the first data
			// row, so the first sheet takes 65534 data rows. Later sheets get no header or
			// column-header row.
			if (_progressRowsAdded % 65536 == 0 && _progressRowsAdded > 0)
			{
				InitNewSheet();
			}
			
			// Parity counts data rows only, across all sheets. The first data row (_rowsAdded 0)
			// passes even = true and gets the Alt style, and the second gets the plain one.
			InsertRow(values, _rowsAdded % 2 == 0);
			_rowsAdded++;
			_progressRowsAdded++;
		}
		
		/// <summary>
		/// Holds the whole workbook being built; BeginExport creates it and EndExport clears it
		/// after writing.
		/// </summary>
		private ExcelDocument _document = new ExcelDocument();
		/// <summary>
		/// Set by Export(Stream) or opened in BeginExport, and closed in EndExport.
		/// </summary>
		private Stream Stream = null;
		/// <summary>
		/// Data rows only; it drives style alternation and the row number reported in conversion
		/// errors.
		/// </summary>
		private int _rowsAdded = 0;
		/// <summary>
		/// Every row added, header and footer included; it drives sheet splitting.
		/// </summary>
		private int _progressRowsAdded = 0;

		/// <summary>
		/// Sets the one flag that matches the option; any other alignment value leaves the flags
		/// untouched.
		/// </summary>
		private static void InitHorAlign(XfStruct<HorAlign> xfStr, HorizontalAlignment alignment)
		{
			switch (alignment)
			{
				case HorizontalAlignment.Left:
					xfStr.SetFlag(HorAlign.Left, true);
					break;
				case HorizontalAlignment.Center:
					xfStr.SetFlag(HorAlign.Centred, true);
					break;
				case HorizontalAlignment.Right:
					xfStr.SetFlag(HorAlign.Right, true);
					break;				
			}
		}
		/// <summary>
		/// Vertical counterpart of InitHorAlign, with the same rule for unhandled values.
		/// </summary>
		private static void InitVerAlign(XfStruct<VerAlign> xfStr, VerticalAlignment alignment)
		{
			switch (alignment)
			{
				case VerticalAlignment.Top:
					xfStr.SetFlag(VerAlign.Top, true);
					break;
				case VerticalAlignment.Center:
					xfStr.SetFlag(VerAlign.Centred, true);
					break;
				case VerticalAlignment.Bottom:
					xfStr.SetFlag(VerAlign.Bottom, true);
					break;				
			}
		}

		/// <summary>
		/// Adds a one-cell row holding the header text, styled by the XfHeaderKey XF (built by
		/// CreateBaseXF), and counts it toward the sheet limit. Null or empty text adds nothing.
		/// </summary>
		private void InsertHeader()
		{
			if (string.IsNullOrEmpty(Options.HeaderText))
				return;

			int index = _document.Workbook.AddStringToSst(Options.HeaderText);
			XlsRowCollection collection = new XlsRowCollection();
			XlsCell cell = new XlsCell(index, _document.Workbook.GetIndex(WorkbookList.Xf, ExcelStrings.XfHeaderKey), CellTypes.SST);
			collection.Add(cell);
			_document.Workbook.ActiveSheet.AddRow(collection);
			_progressRowsAdded++;
			_document.Workbook.SheetHasHeader = true;			
		}
		/// <summary>
		/// Works like InsertHeader but uses the footer text and the XfFooterKey XF. The row goes to
		/// whichever sheet is active when EndExport runs.
		/// </summary>
		private void InsertFooter()
		{
			if (string.IsNullOrEmpty(Options.FooterText))
				return;

			int index = 0;
			
			XlsRowCollection collection = new XlsRowCollection();
			index = _document.Workbook.AddStringToSst(Options.FooterText);
			
			collection.Add(new XlsCell(index, _document.Workbook.GetIndex(WorkbookList.Xf, ExcelStrings.XfFooterKey), CellTypes.SST));
			_document.Workbook.ActiveSheet.AddRow(collection);
			_progressRowsAdded++;
			
		}
		/// <summary>
		/// Adds one caption cell per MetaData column, in column order, each styled by the
		/// CaptionLabel XF from CreateHeaderXF.
		/// </summary>
		private void InsertColumnHeader()
		{
			XlsRowCollection collection = new XlsRowCollection();
			for (int i = 0; i < this.MetaData.Count; i++)
			{
		
				XlsCell cell;
				cell = new XlsCell(_document.Workbook.AddStringToSst(MetaData[i].ColumnName), _document.Workbook.GetIndex(WorkbookList.Xf, ExcelStrings.CaptionLabel), CellTypes.SST);

				collection.Add(cell);
			}

			_document.Workbook.ActiveSheet.AddRow(collection);
			_progressRowsAdded++;
		}
		/// <summary>
		/// Builds one cell per value. Each cell's XF key comes from its column index and the parity
		/// alias, because the first and last columns have their own border styles. Values are
		/// rewritten in place in the caller's array.
		/// </summary>
		private void InsertRow(object[] values, bool even)
		{			
			XlsRowCollection xRow = new XlsRowCollection();
			string rowAlias = even ? ExcelStrings.ColumnAltNameFormat : ExcelStrings.ColumnNameFormat;

			for (int i = 0; i < values.Length; i++)
			{				
				// A null in a string or byte[] column becomes an empty string and so a blank cell.
				// Values in other columns must be non-null here, because GetType is called on them
				// next.
				if (values[i] == null)
					if (MetaData[i].DataType == typeof(string) ||
				        MetaData[i].DataType == typeof(byte[]) )
						values[i] = string.Empty;

				XlsCell newCell = null;
				Type valueType = values[i].GetType();
				// DBNull is replaced by the configured null text and is then handled as a string.
				if (valueType == typeof(DBNull))
				{
					values[i] = Columns.Options.NullText;
					valueType = typeof(string);
				}
				if (valueType == typeof(byte[]))
				{
					// Binary data is decoded as text with the configured encoding when the
					// column's format alias is FormatString, and written as hex otherwise. Either
					// way it continues as a string.
					if (MetaData[this.MetaData[i]].FormatStringAlias == "FormatString" )
						values[i] = Columns.Options.BinaryEncoding.GetString((byte[])values[i]);
					else
						values[i] = ExportHelpers.ToHexString((byte[])values[i], true);
					valueType = typeof(string);
				}
				// Booleans are stored as the configured true/false text, not as numbers.
				if(valueType == typeof(bool))
				{
					bool value = (bool) values[i];
					newCell = new XlsCell(_document.Workbook.AddStringToSst(value ? Columns.Options.GetTrueText() : Columns.Options.GetFalseText()), _document.Workbook.GetIndex(WorkbookList.Xf, string.Format(rowAlias, i)), CellTypes.SST);
				}
				else if (valueType == typeof(char) ||
				         valueType == typeof(string) ||
				         valueType == typeof(Guid) ||
				         valueType == typeof(object))
				{
					string value = values[i].ToString();
					// Text longer than 32536 characters is cut to its first 32536.
					if (value.Length > 32536)
						value = value.Substring(0, 32536);
					// An empty string gives a blank cell that still carries the column style, so
					// borders and background still show.
					if (value.Length == 0 )
						newCell = new XlsCell(null, _document.Workbook.GetIndex(WorkbookList.Xf,string.Format(rowAlias, i)), CellTypes.Blank);
					else
						newCell = new XlsCell(_document.Workbook.AddStringToSst(value), _document.Workbook.GetIndex(WorkbookList.Xf,string.Format(rowAlias, i)), CellTypes.SST);
				}
				else if (valueType == typeof(DateTime) ||
				         valueType == typeof(TimeSpan) ||
						 DateTimeUtils.IsDateTimeOffset(valueType))
				{
					// Dates, times and DateTimeOffset values become OLE automation numbers and are
					// displayed through the column's number format.
					newCell = new XlsCell(ConvertDateTimeToOADate(values[i], MetaData[i].ColumnName, _rowsAdded),_document.Workbook.GetIndex(WorkbookList.Xf,string.Format(rowAlias,i)) , CellTypes.Numeric);
				}
				else if (TypeDescriptor.GetConverter(valueType).CanConvertTo(typeof(double)))
				{
					// Any value whose converter can produce a double is passed as the raw value
					// and stored as a numeric cell.
					newCell = new XlsCell(values[i], _document.Workbook.GetIndex(WorkbookList.Xf,string.Format(rowAlias, i)), CellTypes.Numeric);
				}
				else
				{
					// All remaining types fall back to their ToString text.
					newCell = new XlsCell(_document.Workbook.AddStringToSst(values[i].ToString()), _document.Workbook.GetIndex(WorkbookList.Xf,string.Format(rowAlias, i)), CellTypes.SST);
				}

				xRow.Add(newCell);				
			}
			
			_document.Workbook.ActiveSheet.AddRow(xRow);

			// Whenever the active sheet holds ten rows, they are saved to the cache and cleared
			// from the sheet. Header rows count toward the ten: with header text and a column
			// header, the first flush comes after 8 data rows.
			if (_document.Workbook.ActiveSheet.RowsCount == 10)
			{
				_document.Workbook.ActiveSheet.SaveToCache(false);
				_document.Workbook.ActiveSheet.ClearRows();
			}			
		}

		/// <summary>
		/// Returns the corresponding date in the OLE automation format from input params. 
		/// </summary>
		/// <remarks>
		/// Returns a value that indicates the corresponding date in the OLE automation format. 
		/// Usually, the value of this property determines the number of days that have passed since 12:00 midnight December 30, 1899.
		/// </remarks>
		/// <returns>
		/// A double-precision floating-point number that contains an OLE automation date equivalent to the value of this instance.
		///	</returns>
		public static double ConvertDateTimeToOADate(object value, string columnName, int rowsAdded)
		{
			// A TimeSpan goes through ToOleTime, and a DateTimeOffset is first converted to
			// DateTime. Anything else is cast to DateTime, and an InvalidCastException from that
			// cast is not caught here.
			try
			{
				if (value is TimeSpan)
					return OleDateConverter.ToOleTime((TimeSpan)value);
				if(DateTimeUtils.IsDateTimeOffset(value.GetType()))
				return OleDateConverter.ToOleDate(DateTimeUtils.GetDateTime(value));
				return OleDateConverter.ToOleDate((DateTime)value);
			}
			catch (ConversionException ex)
			{
				// Wraps a ConversionException in a MessageException that names the column and a
				// 1-based row number (rowsAdded 0 reports row 1). It passes on the inner exception
				// of the caught one, not the caught exception itself.
				throw new MessageException(
					String.Format(DataExportImportSR.CannotConvert, columnName, rowsAdded + 1),
					ex.InnerException);
			}
		}

		#region SheetPrepare
		/// <summary>
		/// Records one cell type code per column on the active sheet, in MetaData order.
		/// </summary>
		private void UpdateFormatsList()
		{
			_document.Workbook.ActiveSheet.ColumnFormats = new List<int>(MetaData.Count);
			foreach (ColumnInfo info in MetaData)
			{
				_document.Workbook.ActiveSheet.ColumnFormats.Add(ExcelBinaryHelpers.GetCellTypeCode(info.DataType));
			}
		}

		/// <summary>
		/// Adds a sheet named from PartLabelFormat with the next 1-based number (the second sheet
		/// gets 2) and copies the page options to it. BeginExport calls it for the first sheet, and
		/// RowExport calls it again at each split.
		/// </summary>
		private void InitNewSheet()
		{
		    _document.Workbook.AddSheet(string.Format(ExcelStrings.PartLabelFormat, _document.Workbook.Sheets.Count + 1));

			PrintSettings print = _document.Workbook.ActiveSheet.GetColumnSettings();
			print.LeftMargin.ValueDouble = Options.PageOptions.ReadMarginLeft();
			print.RightMargin.ValueDouble = Options.PageOptions.ReadMarginRight();
			print.TopMargin.ValueDouble = Options.PageOptions.ReadMarginTop();
			print.BottomMargin.ValueDouble = Options.PageOptions.ReadMarginBottom();
			print.PageSetup.SetHeaderMargin(Options.PageOptions.ReadHeaderOffset());
			print.PageSetup.SetFooterMargin(Options.PageOptions.ReadFooterOffset());

			// The page is portrait unless Landscape is chosen explicitly.
			print.PageSetup.SetPortrait(Options.PageOptions.Orientation != PageOrientation.Landscape);
			print.PageSetup.SetOptionsNotInit(false);

			_document.Workbook.ActiveSheet.Header.HeaderString = Options.PageOptions.PageHeader.Text;
			_document.Workbook.ActiveSheet.Footer.FooterString = Options.PageOptions.PageFooter.Text;
			
			// The paper size codes are set explicitly per format. Any other format leaves the
			// paper size of the setup record.
			switch (Options.PageOptions.Format)
			{
				case PageFormat.A4:
				print.PageSetup.SetPaperSize(8);
				break;
				case PageFormat.A5:
				print.PageSetup.SetPaperSize(9);
				break;
				case PageFormat.A3:
				print.PageSetup.SetPaperSize(7);
				break;
				case PageFormat.Letter:
				print.PageSetup.SetPaperSize(5);
				break;
				case PageFormat.Executive:
				print.PageSetup.SetPaperSize(1);
				break;
			}
		}
		
		/// <summary>
		/// Registers four fonts, each given the index Fonts.Count + 1 at the moment it is
		/// registered, so this order fixes their indices. Colors map to the nearest palette entry,
		/// which needs InitDefaultPalette to have run first.
		/// </summary>
		private void InitFonts()
		{
			ExcelFont font = ExcelFont.FromFont(Options.TableStyle.Font, _document.Workbook.Fonts.Count + 1);
			font.ColorIndex = (ushort)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.ForeColor);
			_document.Workbook.Fonts.Add(ExcelStrings.TableFontKey, font);

			font = ExcelFont.FromFont(Options.TableStyle.Font, _document.Workbook.Fonts.Count + 1);
			font.ColorIndex = (ushort) _document.Workbook.Palette.FindNearestColor(Options.TableStyle.AlternatingForeColor);
			_document.Workbook.Fonts.Add(ExcelStrings.TableAltFontKey, font);

			font = ExcelFont.FromFont(Options.TableStyle.HeaderFont, _document.Workbook.Fonts.Count + 1);			
			font.ColorIndex = (ushort)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.HeaderForeColor);
			_document.Workbook.Fonts.Add(ExcelStrings.TableCaptionFontKey, font);

			font = ExcelFont.FromFont(Options.Paragraph.Font, _document.Workbook.Fonts.Count + 1);
			font.ColorIndex = (ushort)_document.Workbook.Palette.FindNearestColor(Options.Paragraph.Color);
			_document.Workbook.Fonts.Add(ExcelStrings.HeaderKey, font);
		}
		
		/// <summary>
		/// Writes each style color missing from the palette into consecutive slots starting at 16.
		/// A slot is used only when a color is added, and with ten checks at most slots 16 through
		/// 25 are filled. Example: if only HeaderForeColor and BackColor are missing, they land in
		/// slots 16 and 17.
		/// </summary>
		private void InitDefaultPalette()
		{
			int colorCounter = 16;

			if (!_document.Workbook.Palette.ColorExist(Options.TableStyle.ForeColor))
			{
				_document.Workbook.Palette.Colors[colorCounter++] = Options.TableStyle.ForeColor;
			}
			if (!_document.Workbook.Palette.ColorExist(Options.TableStyle.AlternatingForeColor))
			{
				_document.Workbook.Palette.Colors[colorCounter++]= Options.TableStyle.AlternatingForeColor;
			}
			if (!_document.Workbook.Palette.ColorExist(Options.TableStyle.HeaderForeColor))
			{
				_document.Workbook.Palette.Colors[colorCounter++] = Options.TableStyle.HeaderForeColor;
			}
			if (!_document.Workbook.Palette.ColorExist(Options.Paragraph.Color))
			{
				_document.Workbook.Palette.Colors[colorCounter++] = Options.Paragraph.Color;
			}
			if (!_document.Workbook.Palette.ColorExist(Options.Paragraph.Color))
			{
				_document.Workbook.Palette.Colors[colorCounter++] = Options.Paragraph.Color;
			}
			if (!_document.Workbook.Palette.ColorExist(Options.TableStyle.GridLineColor))
			{
				_document.Workbook.Palette.Colors[colorCounter++] = Options.TableStyle.GridLineColor;
			}
			if (!_document.Workbook.Palette.ColorExist(Options.TableStyle.BorderColor))
			{
				_document.Workbook.Palette.Colors[colorCounter++] = Options.TableStyle.BorderColor;
			}
			if (!_document.Workbook.Palette.ColorExist(Options.TableStyle.BackColor))
			{
				_document.Workbook.Palette.Colors[colorCounter++] = Options.TableStyle.BackColor;
			}
			if (!_document.Workbook.Palette.ColorExist(Options.TableStyle.AlternatingBackColor))
			{
				_document.Workbook.Palette.Colors[colorCounter++] = Options.TableStyle.AlternatingBackColor;
			}
			if (!_document.Workbook.Palette.ColorExist(Options.TableStyle.HeaderBackColor))
			{
				_document.Workbook.Palette.Colors[colorCounter++] = Options.TableStyle.HeaderBackColor;
			}
		}
		
		/// <summary>
		/// The three shared styles are registered first, followed by two styles per column (plain
		/// and Alt). Each CellFormat2 takes the current list count as its index, so the order of
		/// registration defines the indices.
		/// </summary>
		private void InitXfStructs()
		{
			// Keys and builders don't share names: the header text uses CreateBaseXF, the footer
			// uses CreateFooterXF, and the column captions use CreateHeaderXF.
			this._document.Workbook.XfList.Add(ExcelStrings.XfHeaderKey, CreateBaseXF());
			this._document.Workbook.XfList.Add(ExcelStrings.XfFooterKey, CreateFooterXF());
			this._document.Workbook.XfList.Add(ExcelStrings.CaptionLabel, CreateHeaderXF());

			CellFormat2 currentXf = null;

			for (int i = 0; i < MetaData.Count; i++)
			{
				// The mapping is looked up by the column's ColumnInfo so its format string can be
				// resolved.
				DataColumnMapping ColumnMapping = MetaData[MetaData[i]];
				
				string columnFormatString = Columns.ResolveFormatString(ColumnMapping);
				// The format must be registered here, before GetColumnFormat looks up its index
				// below.
				_document.Workbook.ExcelFormats.AddFormat(columnFormatString); 

				// The first column's styles put the outer border (LineWidth in BorderColor) on the
				// left and grid lines on the other sides. With a single column only this branch
				// runs, so that column's right edge keeps the grid style.
				if (i == 0)
				{
		
					//odd row cell style with leftmost border
					currentXf = new CellFormat2(_document.Workbook.XfList.Count);
				
					currentXf.UsedAttributes.SetFlag(UsedAttrib.CellProtection, true);
					currentXf.CellProt.SetFlag(CellProtection.Locked, true);
				
					currentXf.UsedAttributes.SetFlag(UsedAttrib.NumberFormat, true);
					currentXf.UsedAttributes.SetFlag(UsedAttrib.BorderLines, true);
					currentXf.UsedAttributes.SetFlag(UsedAttrib.BackStyle, true);
					currentXf.UsedAttributes.SetFlag(UsedAttrib.Font, true);

					currentXf.FormatIndex = GetColumnFormat(columnFormatString, this.MetaData[i].DataType);
					currentXf.FontIndex = _document.Workbook.GetIndex(WorkbookList.Font, ExcelStrings.TableFontKey);
		
					currentXf.LeftLineStyle = Options.TableStyle.LineWidth;
					currentXf.RightLineStyle = Options.TableStyle.VerLinesStyle;
					currentXf.TopLineStyle = Options.TableStyle.HorLinesStyle;
					currentXf.BottomLineStyle = Options.TableStyle.HorLinesStyle;

					currentXf.LeftLineColor = (byte)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.BorderColor);
					currentXf.RightLineColor = (byte)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.GridLineColor);
					currentXf.TopLineColor = currentXf.RightLineColor;
					currentXf.BottomLineColor = currentXf.RightLineColor;

					currentXf.PaternColor = (ushort)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.BackColor);

					InitHorAlign(currentXf.HorAlign, Options.TableStyle.HorizontalAlignment);
					InitVerAlign(currentXf.VerAlign, Options.TableStyle.VerticalAlignment);
					
					// Plain key: table font with a BackColor fill. InsertRow uses it when
					// _rowsAdded is odd.
					_document.Workbook.XfList.Add(string.Format(ExcelStrings.ColumnNameFormat, i), currentXf);
				
					//even row cell style with leftmost border
					currentXf = new CellFormat2(_document.Workbook.XfList.Count);
				
					currentXf.UsedAttributes.SetFlag(UsedAttrib.CellProtection, true);
					currentXf.CellProt.SetFlag(CellProtection.Locked, true);
				
					currentXf.UsedAttributes.SetFlag(UsedAttrib.NumberFormat, true);
					currentXf.UsedAttributes.SetFlag(UsedAttrib.BorderLines, true);
					currentXf.UsedAttributes.SetFlag(UsedAttrib.BackStyle, true);
					currentXf.UsedAttributes.SetFlag(UsedAttrib.Font, true);

					currentXf.FormatIndex = GetColumnFormat(columnFormatString, this.MetaData[i].DataType);
					currentXf.FontIndex = _document.Workbook.GetIndex(WorkbookList.Font, ExcelStrings.TableAltFontKey);
		
					currentXf.LeftLineStyle = Options.TableStyle.LineWidth;
					currentXf.RightLineStyle = Options.TableStyle.VerLinesStyle;
					currentXf.TopLineStyle = Options.TableStyle.HorLinesStyle;
					currentXf.BottomLineStyle = Options.TableStyle.HorLinesStyle;

					currentXf.LeftLineColor = (byte)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.BorderColor);
					currentXf.RightLineColor = (byte)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.GridLineColor);
					currentXf.TopLineColor = currentXf.RightLineColor;
					currentXf.BottomLineColor = currentXf.RightLineColor;

					currentXf.PaternColor = (ushort)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.AlternatingBackColor);

					InitHorAlign(currentXf.HorAlign, Options.TableStyle.HorizontalAlignment);
					InitVerAlign(currentXf.VerAlign, Options.TableStyle.VerticalAlignment);

					// Alt key: alternating font with an AlternatingBackColor fill. It is used when
					// _rowsAdded is even, which includes the first data row.
					_document.Workbook.XfList.Add(string.Format(ExcelStrings.ColumnAltNameFormat, i), currentXf);
				}
				else
					if (i == this.MetaData.Count - 1)
					{
						//odd row cell style with rightmost border
						currentXf = new CellFormat2(_document.Workbook.XfList.Count);
				
						currentXf.UsedAttributes.SetFlag(UsedAttrib.CellProtection, true);
						currentXf.CellProt.SetFlag(CellProtection.Locked, true);
				
						currentXf.UsedAttributes.SetFlag(UsedAttrib.NumberFormat, true);
						currentXf.UsedAttributes.SetFlag(UsedAttrib.BorderLines, true);
						currentXf.UsedAttributes.SetFlag(UsedAttrib.BackStyle, true);
						currentXf.UsedAttributes.SetFlag(UsedAttrib.Font, true);

						currentXf.FontIndex = _document.Workbook.GetIndex(WorkbookList.Font, ExcelStrings.TableFontKey);
		
						currentXf.LeftLineStyle = Options.TableStyle.VerLinesStyle;
						currentXf.RightLineStyle = Options.TableStyle.LineWidth;
						currentXf.TopLineStyle = Options.TableStyle.HorLinesStyle;
						currentXf.BottomLineStyle = Options.TableStyle.HorLinesStyle;

						currentXf.RightLineColor = (byte)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.BorderColor);
						currentXf.LeftLineColor = (byte)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.GridLineColor);
						currentXf.TopLineColor = currentXf.LeftLineColor;
						currentXf.BottomLineColor = currentXf.LeftLineColor;

						currentXf.PaternColor = (ushort)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.BackColor);
						currentXf.FormatIndex = GetColumnFormat(columnFormatString, this.MetaData[i].DataType);

						InitHorAlign(currentXf.HorAlign, Options.TableStyle.HorizontalAlignment);
						InitVerAlign(currentXf.VerAlign, Options.TableStyle.VerticalAlignment);
					
						_document.Workbook.XfList.Add(string.Format(ExcelStrings.ColumnNameFormat, i), currentXf);
				
						//even row cell style with rightmost border
						currentXf = new CellFormat2(_document.Workbook.XfList.Count);
				
						currentXf.UsedAttributes.SetFlag(UsedAttrib.CellProtection, true);
						currentXf.CellProt.SetFlag(CellProtection.Locked, true);
				
						currentXf.UsedAttributes.SetFlag(UsedAttrib.NumberFormat, true);
						currentXf.UsedAttributes.SetFlag(UsedAttrib.BorderLines, true);
						currentXf.UsedAttributes.SetFlag(UsedAttrib.BackStyle, true);
						currentXf.UsedAttributes.SetFlag(UsedAttrib.Font, true);

						currentXf.FontIndex = _document.Workbook.GetIndex(WorkbookList.Font, ExcelStrings.TableAltFontKey);
		
						currentXf.LeftLineStyle = Options.TableStyle.VerLinesStyle;
						currentXf.RightLineStyle = Options.TableStyle.LineWidth;
						currentXf.TopLineStyle = Options.TableStyle.HorLinesStyle;
						currentXf.BottomLineStyle = Options.TableStyle.HorLinesStyle;

						currentXf.RightLineColor = (byte)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.BorderColor);
						currentXf.LeftLineColor = (byte)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.GridLineColor);
						currentXf.TopLineColor = currentXf.LeftLineColor;
						currentXf.BottomLineColor = currentXf.LeftLineColor;

						currentXf.PaternColor = (ushort)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.AlternatingBackColor);
						currentXf.FormatIndex = GetColumnFormat(columnFormatString, this.MetaData[i].DataType);

						InitHorAlign(currentXf.HorAlign, Options.TableStyle.HorizontalAlignment);
						InitVerAlign(currentXf.VerAlign, Options.TableStyle.VerticalAlignment);
					
						_document.Workbook.XfList.Add(string.Format(ExcelStrings.ColumnAltNameFormat, i), currentXf);
					}
					else
					{
						//odd row cell style
						currentXf = new CellFormat2(_document.Workbook.XfList.Count);
				
						currentXf.UsedAttributes.SetFlag(UsedAttrib.CellProtection, true);
						currentXf.CellProt.SetFlag(CellProtection.Locked, true);
				
						currentXf.UsedAttributes.SetFlag(UsedAttrib.NumberFormat, true);
						currentXf.UsedAttributes.SetFlag(UsedAttrib.BackStyle, true);
						currentXf.UsedAttributes.SetFlag(UsedAttrib.BorderLines, true);
						currentXf.UsedAttributes.SetFlag(UsedAttrib.Font, true);


						currentXf.FontIndex = _document.Workbook.GetIndex(WorkbookList.Font, ExcelStrings.TableFontKey);
		
						currentXf.LeftLineStyle = Options.TableStyle.VerLinesStyle;
						currentXf.RightLineStyle = Options.TableStyle.VerLinesStyle;
						currentXf.TopLineStyle = Options.TableStyle.HorLinesStyle;
						currentXf.BottomLineStyle = Options.TableStyle.HorLinesStyle;

						currentXf.RightLineColor = (byte)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.GridLineColor);
						currentXf.LeftLineColor = currentXf.RightLineColor;
						currentXf.TopLineColor = currentXf.RightLineColor;
						currentXf.BottomLineColor = currentXf.RightLineColor;
						currentXf.PaternColor = (ushort)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.BackColor);
						currentXf.FormatIndex = GetColumnFormat(columnFormatString, this.MetaData[i].DataType);

						InitHorAlign(currentXf.HorAlign, Options.TableStyle.HorizontalAlignment);
						InitVerAlign(currentXf.VerAlign, Options.TableStyle.VerticalAlignment);
					
						_document.Workbook.XfList.Add(string.Format(ExcelStrings.ColumnNameFormat, i), currentXf);
				
						//even row cell style
						currentXf = new CellFormat2(_document.Workbook.XfList.Count);
				
						currentXf.UsedAttributes.SetFlag(UsedAttrib.CellProtection, true);
						currentXf.CellProt.SetFlag(CellProtection.Locked, true);
				
						currentXf.UsedAttributes.SetFlag(UsedAttrib.NumberFormat, true);
						currentXf.UsedAttributes.SetFlag(UsedAttrib.BackStyle, true);
						currentXf.UsedAttributes.SetFlag(UsedAttrib.BorderLines, true);
						currentXf.UsedAttributes.SetFlag(UsedAttrib.Font, true);

						currentXf.FontIndex = _document.Workbook.GetIndex(WorkbookList.Font, ExcelStrings.TableAltFontKey);
		
						currentXf.LeftLineStyle = Options.TableStyle.VerLinesStyle;
						currentXf.RightLineStyle = Options.TableStyle.VerLinesStyle;
						currentXf.TopLineStyle = Options.TableStyle.HorLinesStyle;
						currentXf.BottomLineStyle = Options.TableStyle.HorLinesStyle;

						currentXf.RightLineColor = (byte)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.GridLineColor);
						currentXf.LeftLineColor = currentXf.RightLineColor;
						currentXf.TopLineColor = currentXf.RightLineColor;
						currentXf.BottomLineColor = currentXf.RightLineColor;

						currentXf.PaternColor = (ushort)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.AlternatingBackColor);
						currentXf.FormatIndex = GetColumnFormat(columnFormatString, this.MetaData[i].DataType);

						InitHorAlign(currentXf.HorAlign, Options.TableStyle.HorizontalAlignment);
						InitVerAlign(currentXf.VerAlign, Options.TableStyle.VerticalAlignment);
					
						_document.Workbook.XfList.Add(string.Format(ExcelStrings.ColumnAltNameFormat, i), currentXf);
					}
			}
		}
		
		/// <summary>
		/// An empty format string falls back to the type-based code. Otherwise it returns the index
		/// of the format registered earlier in InitXfStructs.
		/// </summary>
		private ushort GetColumnFormat(string formatString, Type type)
		{
			if (String.IsNullOrEmpty(formatString))
			{
				return ExcelBinaryHelpers.GetCellTypeCode(type);
			}
            else
            {
                return _document.Workbook.ExcelFormats.GetFormatIndex(formatString);
            }
		}
		
		/// <summary>
		/// Caption style: all four borders at LineWidth in BorderColor, the caption font, and a
		/// HeaderBackColor fill.
		/// </summary>
		private CellFormat2 CreateHeaderXF()
		{
			CellFormat2 headerStyle = new CellFormat2(_document.Workbook.XfList.Count);

			headerStyle.UsedAttributes.SetFlag(UsedAttrib.CellProtection, true);
			headerStyle.CellProt.SetFlag(CellProtection.Locked, true);

			headerStyle.UsedAttributes.SetFlag(UsedAttrib.NumberFormat, true);
			headerStyle.UsedAttributes.SetFlag(UsedAttrib.BorderLines, true);
			headerStyle.UsedAttributes.SetFlag(UsedAttrib.BackStyle, true);
			
			headerStyle.UsedAttributes.SetFlag(UsedAttrib.Font, true);

            headerStyle.FontIndex = _document.Workbook.GetIndex(WorkbookList.Font, ExcelStrings.TableCaptionFontKey);

			headerStyle.LeftLineStyle = Options.TableStyle.LineWidth;
			headerStyle.RightLineStyle = Options.TableStyle.LineWidth;
			headerStyle.TopLineStyle = Options.TableStyle.LineWidth;
			headerStyle.BottomLineStyle = Options.TableStyle.LineWidth;

			headerStyle.TopLineColor = (byte)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.BorderColor);
			headerStyle.LeftLineColor = headerStyle.TopLineColor;
			headerStyle.BottomLineColor = headerStyle.TopLineColor;
			headerStyle.RightLineColor = headerStyle.TopLineColor;

			headerStyle.PaternColor = (ushort)_document.Workbook.Palette.FindNearestColor(Options.TableStyle.HeaderBackColor);

			InitHorAlign(headerStyle.HorAlign, Options.TableStyle.HorizontalAlignment);
			InitVerAlign(headerStyle.VerAlign, Options.TableStyle.VerticalAlignment);

			return headerStyle;
		}
		
		/// <summary>
		/// Locks the cell and sets the paragraph font. The BorderLines flag is set, but no line
		/// styles are assigned here.
		/// </summary>
		private CellFormat2 CreateFooterXF()
		{
			CellFormat2 footerStyle = new CellFormat2(_document.Workbook.XfList.Count);

			footerStyle.UsedAttributes.SetFlag(UsedAttrib.CellProtection, true);
			footerStyle.CellProt.SetFlag(CellProtection.Locked, true);

			footerStyle.UsedAttributes.SetFlag(UsedAttrib.Font, true);
			footerStyle.UsedAttributes.SetFlag(UsedAttrib.BorderLines, true);
			
			footerStyle.FontIndex = _document.Workbook.GetIndex(WorkbookList.Font, ExcelStrings.HeaderKey);

			return footerStyle;
		}

		/// <summary>
		/// A locked cell with the paragraph font and no borders or fill; it styles the header text
		/// row.
		/// </summary>
		private CellFormat2 CreateBaseXF()
		{
			CellFormat2 baseStyle = new CellFormat2(_document.Workbook.XfList.Count);

			baseStyle.UsedAttributes.SetFlag(UsedAttrib.CellProtection, true);
			baseStyle.CellProt.SetFlag(CellProtection.Locked, true);

			baseStyle.UsedAttributes.SetFlag(UsedAttrib.Font, true);

			baseStyle.FontIndex = _document.Workbook.GetIndex(WorkbookList.Font, ExcelStrings.HeaderKey);

			return baseStyle;
		}

		#endregion		
	}
}
