/*
 * Reads one worksheet of an Excel workbook, in xlsx or xls form, into an in-memory DataTable of
 * object cells, picks a data rectangle in it, derives a column schema from a few sample rows and
 * then hands out records one at a time. The constructor opens a workbook reader and picks the
 * sheet. FillSchemaTable then calls InitDataTypes, which pulls every cell through CreateDataRow
 * and ReadCellValue, and then CreateColumnNames and GetValues to get the names and sample values.
 * ReadInternal relies on sheetTable, dataBounds and headerOffset that FillSchemaTable leaves
 * behind. SheetDescriptor works out sheet bounds from BIFF records, and ExcelWorkbookReader lazily
 * loads sheets, shared strings and formats and maps cell formats to .NET types.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.IO;
using Devart.SytaTor.Excel;
using Devart.Shell;

using DataImportWizards;

namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// Represents a data source that is intended to be read from a Excel file.
	/// </summary>
	public class ExcelFileReader : FileReader, IProgressReport
	{
		/// <summary>
		/// Name of the extra schema column added in BuildSchemaTableColumns; FillSchemaTable stores
		/// in it either a CellFormatType value or a format code string for each field.
		/// </summary>
		public static readonly string ExcelCellFormat = "ExcelCellFormat";

		private ExcelImportOptions importOptions;
		private ExcelWorkbookReader workbookReader;
		private DataTable sheetTable;
		/// <summary>
		/// Sheet row number that CreateDataRow is filling; it advances by one on every call that
		/// returns a row.
		/// </summary>
		private int currentRowIndex;
		/// <summary>
		/// Cell already read from the stream that belongs to a later row; it is held until
		/// CreateDataRow reaches that row.
		/// </summary>
		private CellRecord pendingCell;
		/// <summary>
		/// Finished schema tables keyed by sheet, so repeated FillSchemaTable calls for the same
		/// sheet copy rows instead of sampling again.
		/// </summary>
		private Dictionary<SheetDescriptor, DataTable> schemaCache;
		/// <summary>
		/// Rectangle in sheet coordinates (X is column, Y is row) that records and fields are taken
		/// from.
		/// </summary>
		private Rectangle dataBounds;
		private SheetDescriptor currentSheet;
		/// <summary>
		/// Records consumed so far, the skipped header included, compared with GetRecordCount to
		/// detect the end.
		/// </summary>
		private int readCount;
		/// <summary>
		/// Position of the header record relative to dataBounds, or -1 when there is no header or
		/// it lies outside the data.
		/// </summary>
		private int headerOffset;
		private int readPosition;

		/// <summary>
		/// Initializes a new instance of the <see cref="ExcelFileReader"/> class.
		/// </summary>
		/// <param name="options">The options.</param>
		/// <exception cref="System.ArgumentException">
		/// Sheet not found.
		/// or
		/// The specified range <B>Options.RangeBounds</B>
		/// </exception>
		public ExcelFileReader(ExcelImportOptions options) : base(options)
		{
			this.importOptions = options;
			this.workbookReader = CreateWorkbookReader();
			// Capacity is the number of sheets in the workbook.
			this.schemaCache = new Dictionary<SheetDescriptor, DataTable>(this.workbookReader.GetSheets().Count);
			// An empty SheetName selects the first sheet; a name that FindSheet cannot match gives
			// null and the constructor fails.
			if ((this.currentSheet = string.IsNullOrEmpty(options.SheetName) ? this.workbookReader.GetSheets()[0] : FindSheet(options.SheetName)) == null)
			{
				// The reader is closed before throwing because the caller never receives an
				// instance it could close.
				Close();
				throw new ArgumentException(DataExportImportSR.SheetNotFound);
			}
			// Rectangle from the origin to the far edge of the sheet bounds; e.g. bounds (2,3,4,5)
			// give (0,0,6,8). An explicit range must fit inside it unless auto-detect is on or the
			// range is empty.
			Rectangle rectangle = new Rectangle(0, 0, this.currentSheet.GetBounds().X + this.currentSheet.GetBounds().Width, this.currentSheet.GetBounds().Y + this.currentSheet.GetBounds().Height);
			if (!options.AutoDetectRange && !options.RangeBounds.IsEmpty && !rectangle.Contains(options.RangeBounds))
			{
				Close();
				throw new ArgumentException(DataExportImportSR.InvalidRange);
			}
		}

		public int Progress
		{
			get
			{
				// Returning 100 on equality also covers an empty range, where both counts are 0
				// and the division below would fail. Otherwise integer division truncates, e.g. 25
				// of 200 gives 12.
				if (readCount == GetRecordCount())
				{
					return 100;
				}
				return readCount * 100 / GetRecordCount();
			}
		}

		/// <summary>
		/// Gets or sets sheet.
		/// </summary>
		public DataTable CachedSheet
		{
			get
			{
				return this.sheetTable;
			}
			set
			{
				this.sheetTable = value;
			}
		}

		/// <summary>
		/// With data in rows each sheet row is a record, so the count is the height; otherwise each
		/// column is a record.
		/// </summary>
		private int GetRecordCount()
		{
			if (importOptions.DataDirection != DataDirection.DataInRows)
			{
				return dataBounds.Width;
			}
			return dataBounds.Height;
		}

		/// <summary>
		/// Mirror of GetRecordCount: fields run across a row when data is in rows and down a column
		/// otherwise.
		/// </summary>
		private int GetFieldCount()
		{
			if (importOptions.DataDirection != DataDirection.DataInRows)
			{
				return dataBounds.Height;
			}
			return dataBounds.Width;
		}

		/// <summary>
		/// Fills data table schema.
		/// </summary>
		/// <param name="table">Table to fill in.</param>
		/// <exception cref="ArgumentNullException">The table, the internal reader or the <B>Options</B> is null.</exception>
		protected override void FillSchemaTable(DataTable table)
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}

			if (workbookReader == null)
			{
				throw new ArgumentNullException("internalReader");
			}

			if (Options == null)
			{
				throw new ArgumentNullException("options");
			}

			try
			{
				// InitDataTypes can throw MessageException when a date cell fails to convert;
				// clearing sheetTable makes a later call read the sheet again from the start.
				InitDataTypes();
			}
			catch (MessageException)
			{
				sheetTable = null;
				throw;
			}

			// No cell was read, so the schema table stays empty.
			if (sheetTable == null)
			{
				return;
			}

			if (schemaCache.ContainsKey(currentSheet))
			{
				DataTable cached = schemaCache[currentSheet];
				// When the cached table is the same instance that was passed, it already holds the
				// rows.
				if (cached != table)
				{
					foreach (DataRow cachedRow in cached.Rows)
					{
						table.ImportRow(cachedRow);
					}
					table.AcceptChanges();
				}
				return;
			}

			// CreateColumnNames also sets headerOffset, so it has to run before sampleIndex is
			// computed.
			string[] columnNames = CreateColumnNames();
			int sampleIndex = 0;
			if (importOptions.HeaderLocation != 0)
			{
				// Sampling starts at the record after the header; with headerOffset -1 that is
				// record 0.
				sampleIndex = headerOffset + 1;
			}
			if (columnNames != null && columnNames.Length != 0)
			{
				MakeColumnNamesUnique(columnNames);
			}
			int firstSampleIndex = sampleIndex;
			// One schema row per field; rows are created lazily inside the sampling loop.
			DataRow[] schemaRows = new DataRow[columnNames.Length];
			Type stringType = typeof(string);
			// Samples at most four rows after the header (firstSampleIndex .. firstSampleIndex+3); the loop also stops
			// early once every column has a type, or when GetValues returns null past the end of
			// the data.
			for (; sampleIndex < firstSampleIndex + 4; sampleIndex++)
			{
				object[] rowValues = GetValues(sampleIndex, dataBounds);
				CellRecord[] cellRecords = GetCellRecords(sampleIndex, dataBounds);
				// When even the first sample record lies past the end of the table, the header
				// names serve as sample values.
				if (sampleIndex == firstSampleIndex && rowValues == null)
				{
					rowValues = columnNames;
				}
				if (rowValues == null)
				{
					break;
				}
				bool allTyped = true;
				for (int i = 0; i < columnNames.Length; i++)
				{
					if (schemaRows[i] == null)
					{
						schemaRows[i] = table.NewRow();
						string text = columnNames[i];
						schemaRows[i][SchemaTableColumn.ColumnName] = text;
						schemaRows[i][SchemaTableColumn.ColumnOrdinal] = i;
						schemaRows[i][SchemaTableColumn.NumericScale] = 0;
						schemaRows[i][SchemaTableColumn.NumericPrecision] = 0;
						int columnSize = 0;
						schemaRows[i][SchemaTableColumn.ColumnSize] = columnSize;
						schemaRows[i][SchemaTableColumn.AllowDBNull] = true;
						schemaRows[i][SchemaTableColumn.BaseTableName] = sheetTable.TableName;
						schemaRows[i][SchemaTableColumn.BaseColumnName] = text;
					}
					object dataType = schemaRows[i][SchemaTableColumn.DataType];
					if (dataType == DBNull.Value)
					{
						// Null and DBNull cells leave the column untyped, and so does a string
						// that equals NullValue ignoring case; e.g. with NullValue "NULL" a cell
						// "null" lets the next sample row decide the type.
						if (rowValues[i] != null && rowValues[i] != DBNull.Value)
						{
							Type valueType = rowValues[i].GetType();
							if (valueType != stringType || string.Compare(rowValues[i].ToString(), importOptions.NullValue, StringComparison.OrdinalIgnoreCase) != 0)
							{
								schemaRows[i][SchemaTableColumn.DataType] = valueType;
							}
						}
					}
					dataType = schemaRows[i][SchemaTableColumn.DataType];
					// allTyped ends up true only if every column has a type after this row; the first
					// untyped column clears it, and the cell format is not recorded for that
					// column.
					if (allTyped && dataType == DBNull.Value)
					{
						allTyped = false;
					}
					else
					{
						// Empty string is stored when no cell record was found at this position.
						object cellFormat = string.Empty;
						if (cellRecords[i] != null)
						{
							CellFormatType rec = workbookReader.GetCellFormat(cellRecords[i].FormatIndex());
							// Formats beyond Text are stored as their format code string, looked
							// up by the numeric format id; Text and earlier values are stored as
							// the enum value itself.
							if (rec > CellFormatType.Text)
							{
								cellFormat = workbookReader.GetFormatCode((uint)rec);
							}
							else
							{
								cellFormat = rec;
							}
						}
						schemaRows[i][ExcelCellFormat] = cellFormat;
					}
				}
				if (allTyped)
				{
					break;
				}
			}
			// Columns still untyped after sampling, such as all-empty ones, default to string.
			for (int i = 0; i < columnNames.Length; i++)
			{
				if (schemaRows[i][SchemaTableColumn.DataType] == DBNull.Value)
				{
					schemaRows[i][SchemaTableColumn.DataType] = typeof(string);
				}
				table.Rows.Add(schemaRows[i]);
			}
			// Marks the added rows unchanged so the schema table carries no pending edits.
			table.AcceptChanges();
			// Stores the schema per sheet; a second call for the same sheet copies the cached
			// rows into the passed table at the cache check.
			schemaCache.Add(currentSheet, table);
		}

		protected override void BuildSchemaTableColumns(DataTable table)
		{
			base.BuildSchemaTableColumns(table);
			// Typed as object because the column holds either a CellFormatType or a string.
			table.Columns.Add(ExcelCellFormat, typeof(object));
		}

		protected override bool ReadInternal()
		{
			// Skips the header record and counts it, so readCount reaches GetRecordCount together
			// with the last data record. E.g. header 0 and 5 records: the first call skips 0 and
			// returns 1, later calls return 2, 3, 4, and the fifth call returns false. With
			// headerOffset -1 nothing is skipped.
			if (readPosition == headerOffset)
			{
				readCount++;
				readPosition++;
			}

			if (readCount == GetRecordCount())
			{
				return false;
			}

			// readPosition is relative to dataBounds; GetValues turns it into table coordinates.
			object[] values = GetValues(readPosition, dataBounds);
			Buffer = ToRecordItems(values);
			readPosition++;
			readCount++;
			return true;
		}

		/// <summary>
		/// Performs application-defined tasks closing associated resources.
		/// </summary>
		protected override void CloseInternal()
		{
			base.CloseInternal();
			if (this.workbookReader != null)
			{
				this.workbookReader.Dispose();
				// Clearing the field keeps a second close from disposing the reader again.
				this.workbookReader = null;
			}
		}
		/// <summary>
		/// Initializes the data types.
		/// </summary>
		/// <exception cref="Devart.Shell.MessageException"></exception>
		private void InitDataTypes()
		{
			// Starts from the stored sheet bounds; CreateDataRow and CreateSheetTable size rows
			// and columns from this value.
			dataBounds = currentSheet.GetBounds();
			Rectangle rectangle = Rectangle.Empty;

			// The sheet is read only once; later calls reuse sheetTable and the rectangle saved in
			// its ExtendedProperties.
			if (sheetTable == null)
			{
				workbookReader.BeginSheet(currentSheet);
				// Rows are stored from sheet row 0, so a table row index equals its sheet row
				// index.
				for (int i = 0; i < dataBounds.Top + dataBounds.Height; i++)
				{
					if (!workbookReader.IsSheetOpen())
					{
						break;
					}
					object[] array = CreateDataRow();
					if (sheetTable == null)
					{
						// The table is created at the first row, after the sheet has been
						// confirmed open.
						CreateSheetTable(currentSheet);
					}
					// The row count before Add is this row's sheet index, which ExpandBounds uses
					// as the row coordinate.
					rectangle = ExpandBounds(rectangle, array, sheetTable.Rows.Count);
					sheetTable.Rows.Add(array);
				}

				if (sheetTable != null)
				{
					sheetTable.ExtendedProperties["DetectedDataBounds"] = rectangle;
				}
			}
			else
			{
				rectangle = (Rectangle)sheetTable.ExtendedProperties["DetectedDataBounds"];
			}

			// Bounds priority: the detected rectangle when auto-detect is on, else an explicit
			// range, else the whole table from the origin.
			if (importOptions.AutoDetectRange)
			{
				dataBounds = rectangle;
			}
			else if (!importOptions.RangeBounds.IsEmpty)
			{
				dataBounds = importOptions.RangeBounds;
			}
			else if (sheetTable != null)
			{
				dataBounds = new Rectangle(0, 0, sheetTable.Columns.Count, sheetTable.Rows.Count);
			}
		}

		private static RecordItem[] ToRecordItems(object[] row)
		{
			RecordItem[] array = new RecordItem[row.Length];
			for (int i = 0; i < row.Length; i++)
			{
				array[i] = RecordItem.FromObject(row[i]);
			}

			return array;
		}

		/// <summary>
		/// Finds the span of non-empty cells in one row, stopping after five consecutive empty
		/// cells, and merges it into bounds. E.g. cells at columns 0 and 7 only: columns 1 to 5 are
		/// empty, the scan stops at 6 and the span is column 0 alone.
		/// </summary>
		private static Rectangle ExpandBounds(Rectangle bounds, object[] row, int rowIndex)
		{
			int firstColumn = -1;
			int endColumn = -1;
			int emptyRun = 0;
			int gapLimit = 5;
			for (int i = 0; i < row.Length; i++)
			{
				if (emptyRun == gapLimit)
				{
					break;
				}

				if (row[i] != null && row[i] != DBNull.Value)
				{
					emptyRun = 0;
					if (firstColumn < 0)
					{
						firstColumn = i;
						endColumn = i + 1;
					}
					else
					{
						endColumn = i + 1;
					}
				}
				else
				{
					emptyRun++;
				}
			}

			// A row with no values leaves the bounds unchanged.
			if (firstColumn < 0)
			{
				return bounds;
			}

			if (bounds.IsEmpty)
			{
				// The first non-empty row starts the bounds with a height of 1.
				return new Rectangle(firstColumn, rowIndex, endColumn - firstColumn, 1);
			}

			Rectangle rectangle = Rectangle.FromLTRB(firstColumn, rowIndex, endColumn, rowIndex + 1);
			// Single-column bounds are dropped when a wider row appears, e.g. a lone title cell
			// above a four-column table leaves only the table rows.
			if (bounds.Width == 1 && rectangle.Width > 1)
			{
				return rectangle;
			}

			// Rows starting five or more columns right of the bounds, or five or more rows below
			// them, are ignored. E.g. with Bottom 10, row 15 is ignored and row 14 is merged.
			if (rectangle.Left - bounds.Right >= gapLimit || rectangle.Top - bounds.Bottom >= gapLimit)
			{
				return bounds;
			}

			return Rectangle.Union(bounds, rectangle);
		}

		/// <summary>
		/// Builds one sheet row of Left + Width cells, all DBNull at first, from cells that
		/// ReadCell returns in stream order.
		/// </summary>
		private object[] CreateDataRow()
		{
			if (!workbookReader.IsSheetOpen())
			{
				return null;
			}

			object[] array = new object[dataBounds.Left + dataBounds.Width];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = DBNull.Value;
			}

			uint index = 0u;
			if (pendingCell != null)
			{
				// The held cell is for a later row, so this row had no cells and comes back all
				// DBNull.
				if (pendingCell.RowIndex() != currentRowIndex)
				{
					currentRowIndex++;
					return array;
				}

				// The held cell opens this row; reading resumes after its column.
				index = pendingCell.ColumnIndex() + 1;
				array[pendingCell.ColumnIndex()] = ReadCellValue(pendingCell);
				pendingCell = null;
			}

			uint j;
			for (j = index; j < array.Length; j++)
			{
				CellRecord cell = workbookReader.ReadCell();
				if (cell == null)
				{
					// Null from ReadCell ends the stream; the cells collected so far are returned.
					break;
				}

				if (currentRowIndex != cell.RowIndex())
				{
					// A cell from another row ends this row and is kept for the next call.
					pendingCell = cell;
					break;
				}

				// Jumping j to the cell's own column skips the empty positions between cells.
				j = cell.ColumnIndex();
				array[j] = ReadCellValue(cell);
			}

			currentRowIndex++;
			return array;
		}
		/// <summary>
		/// Restarts the sheet with BeginSheet and reads cells in sequence, counting Width reads per
		/// row. In rows mode it keeps the reads from group number index; in columns mode it keeps
		/// read number index from each group. Positions come from read order, not from the cells'
		/// own indices.
		/// </summary>
		private CellRecord[] GetCellRecords(int index, Rectangle bounds)
		{
			int num = 0;
			workbookReader.BeginSheet(currentSheet);
			CellRecord[] array = null;
			if (importOptions.DataDirection == DataDirection.DataInRows)
			{
				num = Math.Min(bounds.Width, sheetTable.Columns.Count);
				array = new CellRecord[num];
				for (int i = 0; i <= index && i < bounds.Height; i++)
				{
					for (int j = 0; j < bounds.Width; j++)
					{
						CellRecord cell = workbookReader.ReadCell();
						if (index == i && j < num)
						{
							array[j] = cell;
						}
					}
				}
			}
			else
			{
				num = Math.Min(bounds.Height, sheetTable.Rows.Count);
				array = new CellRecord[num];
				for (int k = 0; k < bounds.Height; k++)
				{
					for (int l = 0; l < bounds.Width; l++)
					{
						CellRecord cell = workbookReader.ReadCell();
						if (index == l && k < num)
						{
							array[k] = cell;
						}
					}
				}
			}

			return array;
		}
		/// <summary>
		/// Reads one record out of sheetTable, with index relative to bounds. E.g. rows mode,
		/// bounds (2,3,4,10), index 1 gives table row 4, columns 2 to 5. Returns null past the end
		/// of the table, which the schema sampling uses to stop.
		/// </summary>
		private object[] GetValues(int index, Rectangle bounds)
		{
			int valueIndex = 0;
			object[] array = null;
			int sourceIndex = index;
			int firstIndex = 0;
			int length = 0;
			if (importOptions.DataDirection == DataDirection.DataInRows)
			{
				length = Math.Min(bounds.Width, sheetTable.Columns.Count);
				sourceIndex = index + bounds.Top;
				if (sourceIndex >= sheetTable.Rows.Count)
				{
					return array;
				}

				firstIndex = bounds.Left;
				array = new object[length];
				for (int i = firstIndex; i < firstIndex + length && i < sheetTable.Columns.Count; i++)
				{
					array[valueIndex] = sheetTable.Rows[sourceIndex][i];
					valueIndex++;
				}
			}
			else
			{
				length = Math.Min(bounds.Height, sheetTable.Rows.Count);
				// In columns mode the record is a sheet column and its fields run down rows Top to
				// Top + length.
				sourceIndex = index + bounds.Left;
				if (sourceIndex >= sheetTable.Columns.Count)
				{
					return array;
				}

				firstIndex = bounds.Top;
				array = new object[length];
				for (int j = firstIndex; j < firstIndex + length; j++)
				{
					array[valueIndex] = sheetTable.Rows[j][sourceIndex];
					valueIndex++;
				}
			}

			return array;
		}

		private void CreateSheetTable(SheetDescriptor sheet)
		{
			string text = sheet.GetName();
			sheetTable = new DataTable(text);
			// Left + Width columns make table column indexes equal sheet column indexes; object
			// type lets one column hold mixed values.
			for (int i = 0; i < dataBounds.Width + dataBounds.Left; i++)
			{
				sheetTable.Columns.Add().DataType = typeof(object);
			}
		}

		private object ReadCellValue(BiffRecord2 record)
		{
			// Xlsx records are already the typed classes and are cast; xls records are wrapped by
			// building the typed record from the raw one.
			bool flag = importOptions.ExcelVersion == ExcelVersion.Xlsx;
			RecordTypes recordTypes = record.RecordKind();
			// Any BoolErrorCellRecord is handled as BOOLERR whatever kind it reports.
			if (record is BoolErrorCellRecord)
			{
				recordTypes = RecordTypes.BOOLERR;
			}

			switch (recordTypes)
			{
				case RecordTypes.LABELSST:
					{
						LabelSstRecord2 labelSst = !flag ? new LabelSstRecord2(record) : (LabelSstRecord2)record;
						string text = workbookReader.GetSharedString(labelSst.SstIndex());
						// An empty shared string becomes DBNull only when ConsiderEmptyAsNull is
						// set.
						if (!importOptions.ConsiderEmptyAsNull || !string.IsNullOrEmpty(text))
						{
							return text;
						}
						return DBNull.Value;
					}
				case RecordTypes.RSTRING:
					{
						RichStringRecord richString = flag ? (RichStringRecord)record : new RichStringRecord(record);
						return richString.Text();
					}
				case RecordTypes.LABEL:
					{
						LabelRecord label = flag ? (LabelRecord)record : new LabelRecord(record);
						return label.Text();
					}
				case RecordTypes.BLANK:
					return DBNull.Value;
				case RecordTypes.BOOLERR:
					{
						BoolErrorCellRecord boolError = flag ? (BoolErrorCellRecord)record : new BoolErrorCellRecord(record);
						if (boolError.IsBoolean())
						{
							// Converts the value only for a boolean cell; error cells return null.
							return Convert.ToBoolean(boolError.Value());
						}

						return null;
					}
				case RecordTypes.NUMBER:
					{
						NumberRecord2 val = flag ? (NumberRecord2)record : new NumberRecord2(record);
						// The format index decides the target type; GetCellFormat loads the
						// formats that GetCellType then reads.
						Type type = workbookReader.GetCellType(workbookReader.GetCellFormat(val.FormatIndex()));
						return ConvertValue(val.Value(), type, val.RowIndex(), val.ColumnIndex());
					}
				case RecordTypes.RK:
					{
						RkRecord rkRecord = record as RkRecord;
						rkRecord = rkRecord ?? new RkRecord(record);
						Type type = workbookReader.GetCellType(workbookReader.GetCellFormat(rkRecord.FormatIndex()));
						// A float RK value is passed on as is; otherwise it is converted to Int32
						// first.
						if (rkRecord.IsFloat())
						{
							return ConvertValue(rkRecord.Value(), type, rkRecord.RowIndex(), rkRecord.ColumnIndex());
						}
						return ConvertValue(Convert.ToInt32(rkRecord.Value()), type, rkRecord.RowIndex(), rkRecord.ColumnIndex());
					}
				case RecordTypes.FORMULA:
					{
						return ReadFormulaValue(record);
					}
				default:
					// Record kinds not listed above stop the read with an exception.
					throw new ArgumentException("Unexpected type.");
			}
		}

		private object ReadFormulaValue(BiffRecord2 row)
		{
			// The record is wrapped as a FormulaRecord for both file kinds.
			FormulaRecord formula = new FormulaRecord(row);
			if (formula.IsDouble())
			{
				return formula.Value().Value;
			}

			if (formula.IsString())
			{
				// A string result sits in the record after the formula, so one more cell is read;
				// if that record is not STRING the method goes on to the boolean check.
				BiffRecord2 record = workbookReader.ReadCell();
				RecordTypes recordTypes = record.RecordKind();
				if (recordTypes == RecordTypes.STRING)
				{
					return new StringRecord(record).Value();
				}
			}

			if (formula.IsBoolean())
			{
				return Convert.ToBoolean(formula.Value().Value);
			}

			// Error results and anything not matched become DBNull.
			return DBNull.Value;
		}

		private object ConvertValue(object value, Type dataType, uint row, uint column)
		{
			// A null type, as GetCellType returns for General formats, keeps the raw cell value.
			if (dataType == null)
			{
				return value;
			}

			if (dataType == typeof(double) || dataType == typeof(int))
			{
				// Both int and double formats yield a double; this conversion sits outside the
				// try, so its failures are not wrapped.
				return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
			}

			try
			{
				if (dataType == typeof(DateTime))
				{
					// Serial date values are converted against the workbook's base date.
					return OleDateConverter.FromOleDate(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture), workbookReader.GetBaseDate());
				}

				if (dataType == typeof(TimeSpan))
				{
					return OleDateConverter.FromOleTime(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
				}

				return value.ToString();
			}
			catch (ConversionException ex)
			{
				// Wraps the failure in a MessageException naming the cell, built from its column
				// and row.
				throw new MessageException(string.Format(DataExportImportSR.DateConvertError, ExcelHelper.PointToExcelCoordinate(new Point((int)column, (int)row), importOptions.ExcelVersion == ExcelVersion.Xlsx)), ex.InnerException);
			}
		}

		/// <summary>
		/// Returns one name per field; positions without a header value stay null. Also sets
		/// headerOffset for FillSchemaTable and ReadInternal.
		/// </summary>
		private string[] CreateColumnNames()
		{
			object[] headerValues = null;
			string[] columnNames = new string[GetFieldCount()];
			if (importOptions.HeaderLocation == HeaderLocation.FirstRowInRange)
			{
				headerValues = GetValues(0, dataBounds);
				headerOffset = 0;
			}
			else if (importOptions.HeaderLocation == HeaderLocation.ByPosition)
			{
				Rectangle headerBounds = Rectangle.Empty;
				if (importOptions.DataDirection == DataDirection.DataInRows)
				{
					// The header row starts at HeaderPosition and spans the data width. Its offset
					// counts whenever it touches the data at all. E.g. HeaderPosition (2,5) and
					// dataBounds (2,3,4,10) give headerOffset 2.
					headerBounds = new Rectangle(importOptions.HeaderPosition.X, importOptions.HeaderPosition.Y, dataBounds.Width, 1);
					Rectangle overlap = headerBounds;
					if (dataBounds.Contains(headerBounds))
					{
						headerOffset = headerBounds.Top - dataBounds.Top;
					}
					else
					{
						overlap.Intersect(dataBounds);
						if (!overlap.IsEmpty)
						{
							headerOffset = headerBounds.Top - dataBounds.Top;
						}
						else
						{
							headerOffset = -1;
						}
					}
				}
				else
				{
					headerBounds = new Rectangle(importOptions.HeaderPosition.X, importOptions.HeaderPosition.Y, 1, dataBounds.Height);
					// A header column reaching below the data is clipped to it; the offset counts
					// only when the clipped column lies inside the data.
					if (headerBounds.Bottom > dataBounds.Bottom)
					{
						headerBounds.Intersect(dataBounds);
					}
					if (dataBounds.Contains(headerBounds))
					{
						headerOffset = headerBounds.Left - dataBounds.Left;
					}
					else
					{
						headerOffset = -1;
					}
				}

				// Index 0 relative to headerBounds reads the header row or column itself.
				headerValues = GetValues(0, headerBounds);
			}
			else
			{
				headerOffset = -1;
			}

			if (headerValues != null)
			{
				for (int i = 0; i < headerValues.Length; i++)
				{
					if (headerValues[i] != null)
					{
						// Names are trimmed text; a DBNull cell gives an empty name because
						// DBNull.ToString returns an empty string.
						columnNames[i] = headerValues[i].ToString().Trim();
					}
				}
			}

			return columnNames;
		}

		/// <summary>
		/// Exact, case-sensitive match; the first sheet with that name wins, and null means none
		/// matched.
		/// </summary>
		private SheetDescriptor FindSheet(string sheetName)
		{
			List<SheetDescriptor> list = workbookReader.GetSheets();
			foreach (SheetDescriptor item in list)
			{
				if (item.GetName() == sheetName)
				{
					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Chooses the reader by ExcelVersion and returns null for any other version.
		/// </summary>
		private ExcelWorkbookReader CreateWorkbookReader()
		{
			ExcelWorkbookReader result = null;

			if (importOptions.ExcelVersion == ExcelVersion.Xlsx)
			{
				return OpenXmlExcelReader.Create(importOptions.FileName);
			}

			if (importOptions.ExcelVersion == ExcelVersion.Xls)
			{
				return BiffExcelReader.Create(importOptions.FileName);
			}

			return result;
		}
	}
}

namespace DataImportWizards
{
	/// <summary>
	/// Holds a sheet's name plus either a stream position, used by ReadBounds, or a relationship id
	/// returned by GetRangeText, and the bounds set by ReadBounds or SetRange.
	/// </summary>
	internal class SheetDescriptor
	{
		private string name;
		private uint firstRow;
		private uint lastRow;
		private uint firstColumn;
		private uint lastColumn;
		private uint streamPosition;
		private string relationshipId;
		private Rectangle bounds;

		public SheetDescriptor()
		{
		}

		public SheetDescriptor(SheetRecord listObject)
		{
			name = listObject.Name();
			streamPosition = listObject.StreamPosition();
		}

		public SheetDescriptor(string name, string relationshipId)
		{
			this.name = name;
			this.relationshipId = relationshipId;
		}

		public string GetName()
		{
			return name;
		}

		public uint GetDataOffset()
		{
			return streamPosition;
		}

		public string GetRangeText()
		{
			return relationshipId;
		}

		public Rectangle GetBounds()
		{
			return bounds;
		}

		/// <summary>
		/// Scans BIFF records from the sheet's stream position to find the used range. Only
		/// DIMENSIONS and cell records have their bodies read; other records are skipped by
		/// RecordLength.
		/// </summary>
		public void ReadBounds(Stream stream)
		{
			stream.Position = streamPosition;
			bool flag = false;
			while (stream.Position < stream.Length)
			{
				BiffRecord2 record = BiffRecord2.ReadRecordFrom(stream, false);
				if (record.RecordKind() == RecordTypes.DIMENSIONS)
				{
					record.ReadData(stream);
					DimensionsRecord2 dimensions = new DimensionsRecord2(record);
					firstRow = dimensions.FirstRowIndex();
					lastRow = dimensions.LastRowIndex();
					firstColumn = dimensions.FirstColumnIndex();
					lastColumn = dimensions.LastColumnIndex();
					// A DIMENSIONS record with any nonzero index settles the range; an all-zero
					// one lets the scan go on through the cell records.
					if (firstRow > 0 || lastRow > 0 || firstColumn > 0 || lastColumn > 0)
					{
						break;
					}
					continue;
				}
				if (BiffExcelReader.IsCellRecord(record.RecordKind()))
				{
					flag = true;
					record.ReadData(stream);
					CellRecord cell = new CellRecord(record);
					if (firstColumn > cell.ColumnIndex())
					{
						firstColumn = cell.ColumnIndex();
					}
					if (firstRow > cell.RowIndex())
					{
						firstRow = cell.RowIndex();
					}
					if (cell.RowIndex() > lastRow)
					{
						lastRow = cell.RowIndex();
					}
					if (cell.ColumnIndex() > lastColumn)
					{
						lastColumn = cell.ColumnIndex();
					}
				}
				else if (record.RecordKind() == RecordTypes.EOF)
				{
					break;
				}
				else
				{
					stream.Position += record.RecordLength();
				}
			}

			// The added 1 applies only when a cell record was seen, e.g. columns 1 to 3 and rows 0
			// to 4 give (1,0,3,5); after a nonzero DIMENSIONS stop it is last minus first.
			bounds = new Rectangle((int)firstColumn, (int)firstRow, (int)(lastColumn - firstColumn) + (flag ? 1 : 0), (int)(lastRow - firstRow) + (flag ? 1 : 0));
		}

		public void SetRange(string address)
		{
			// Parses an address string into the bounds.
			bounds = ExcelHelper.ParseExcelRange(address, true);
		}
	}

	/// <summary>
	/// Base for the format-specific workbook readers; loads sheets, shared strings and formats
	/// lazily on first use and maps cell formats to .NET types.
	/// </summary>
	internal abstract class ExcelWorkbookReader : IDisposable
	{
		private List<SheetDescriptor> sheets;

		private bool isSheetOpen;

		private DateTime baseDate;

		private IStringLookup sharedStrings;

		private List<ICountProvider> extendedFormats;

		private Dictionary<uint, string> formatCodes;


		/// <summary>
		/// The path argument is not used here.
		/// </summary>
		public ExcelWorkbookReader(string path)
		{
		}
		public abstract void Close();

		public void Dispose()
		{
			Dispose(disposing: true);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Close();
			}
		}
		public DateTime GetBaseDate()
		{
			return baseDate;
		}
		protected void SetBaseDate(DateTime value)
		{
			baseDate = value;
		}
		public List<SheetDescriptor> GetSheets()
		{
			// Sheets load on first request; the base LoadSheets only sets an empty list.
			if (sheets == null)
			{
				LoadSheets();
			}
			return sheets;
		}
		protected void SetSheets(List<SheetDescriptor> value)
		{
			sheets = value;
		}
		public bool IsSheetOpen()
		{
			return isSheetOpen;
		}
		protected Dictionary<uint, string> GetFormatCodes()
		{
			return formatCodes;
		}
		protected IStringLookup GetSharedStrings()
		{
			return sharedStrings;
		}
		protected void SetSharedStrings(IStringLookup value)
		{
			sharedStrings = value;
		}
		protected List<ICountProvider> GetExtendedFormats()
		{
			return extendedFormats;
		}
		public string GetSharedString(uint sstIndex)
		{
			// EnsureSharedStrings fills the table on first use; an index not in it throws
			// ArgumentException.
			if (sharedStrings == null)
			{
				EnsureSharedStrings();
			}
			int key = (int)sstIndex;
			if (sharedStrings.GetNameTable().ContainsKey(key))
			{
				return sharedStrings.GetNameTable()[key];
			}
			throw new ArgumentException("Sst does not contains string.");
		}
		public string GetFormatCode(uint id)
		{
			if (formatCodes == null)
			{
				LoadFormats();
			}
			// An id with no code gives an empty string.
			if (GetFormatCodes().ContainsKey(id))
			{
				return GetFormatCodes()[id];
			}
			return string.Empty;
		}
		public CellFormatType GetCellFormat(int index)
		{
			if (extendedFormats == null)
			{
				LoadFormats();
			}
			// The value from GetCount on the format entry at index is taken as the CellFormatType.
			return (CellFormatType)extendedFormats[index].GetCount();
		}
		internal abstract CellRecord ReadCell();
		internal virtual void BeginSheet(SheetDescriptor sheet)
		{
			isSheetOpen = true;
		}
		public Type GetCellType(CellFormatType dataType)
		{
			Dictionary<uint, string> codes = formatCodes;
			// General returns null so ConvertValue keeps the raw value.
			if (dataType == CellFormatType.General)
			{
				return null;
			}
			if (dataType == CellFormatType.Text)
			{
				return typeof(string);
			}
			if (dataType == CellFormatType.Integer || dataType == CellFormatType.Percent)
			{
				return typeof(int);
			}
			if (dataType == CellFormatType.Decimal || dataType == CellFormatType.IntegerWithSeparator || dataType == CellFormatType.DecimalWithSeparator || dataType == CellFormatType.Currency || dataType == CellFormatType.CurrencyRed || dataType == CellFormatType.CurrencyDecimal || dataType == CellFormatType.CurrencyDecimalRed || dataType == CellFormatType.Accounting || dataType == CellFormatType.AccountingCurrency || dataType == CellFormatType.AccountingDecimal || dataType == CellFormatType.AccountingCurrencyDecimal || dataType == CellFormatType.NegativeInParentheses || dataType == CellFormatType.NegativeInParenthesesRed || dataType == CellFormatType.NegativeDecimalInParentheses || dataType == CellFormatType.NegativeDecimalInParenthesesRed || dataType == CellFormatType.PercentDecimal || dataType == CellFormatType.Scientific || dataType == CellFormatType.Engineering || dataType == CellFormatType.Fraction || dataType == CellFormatType.FractionTwoDigits)
			{
				return typeof(double);
			}
			if (dataType == CellFormatType.TimeAmPm || dataType == CellFormatType.TimeSecondsAmPm || dataType == CellFormatType.Time || dataType == CellFormatType.TimeSeconds || dataType == CellFormatType.MinutesSeconds || dataType == CellFormatType.ElapsedTime || dataType == CellFormatType.MinutesSecondsTenths)
			{
				return typeof(TimeSpan);
			}
			if (dataType == CellFormatType.DateTime || dataType == CellFormatType.ShortDate || dataType == CellFormatType.DayMonthYear || dataType == CellFormatType.DayMonth || dataType == CellFormatType.MonthYear)
			{
				return typeof(DateTime);
			}
			// Custom codes: empty or GENERAL gives null, a code made only of number characters
			// gives double, other codes with # or 0 give null, and codes with Y, M or D in any
			// case give DateTime. E.g. "#,##0.00" is double, "0.00%" is null and "dd/mm/yyyy" is
			// DateTime. formatCodes is assumed loaded, as GetCellFormat does first.
			if (codes.ContainsKey((uint)dataType))
			{
				string text = codes[(uint)dataType];
				if (string.IsNullOrEmpty(text) || text.Equals("GENERAL", StringComparison.InvariantCultureIgnoreCase))
				{
					return null;
				}
				if (IsNumberFormat(text))
				{
					return typeof(double);
				}
				if (text.IndexOf('#') >= 0 || text.IndexOf('0') >= 0)
				{
					return null;
				}
				if (IsDateFormat(text))
				{
					return typeof(DateTime);
				}
				return null;
			}
			return null;
		}
		protected virtual void LoadSheets()
		{
			List<SheetDescriptor> value = new List<SheetDescriptor>();
			SetSheets(value);
		}
		protected abstract void EnsureSharedStrings();
		protected virtual void LoadFormats()
		{
			extendedFormats = new List<ICountProvider>();
			formatCodes = new Dictionary<uint, string>();
		}
		protected virtual void Reset()
		{
			// Clears the open flag that BeginSheet sets and CreateDataRow checks.
			isSheetOpen = false;
		}

		/// <summary>
		/// True only when every character is $, a double quote, comma, #, space, period or 0.
		/// </summary>
		private bool IsNumberFormat(string format)
		{
			if (string.IsNullOrEmpty(format))
			{
				return false;
			}
			for (int i = 0; i < format.Length; i++)
			{
				if (format[i] != '$' && format[i] != '"' && format[i] != ',' && format[i] != '#' && format[i] != ' ' && format[i] != '.' && format[i] != '0')
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// True when any character is Y, M or D in either case, so time-only codes such as "mm:ss"
		/// also count.
		/// </summary>
		private bool IsDateFormat(string format)
		{
			if (string.IsNullOrEmpty(format))
			{
				return false;
			}
			for (int i = 0; i < format.Length; i++)
			{
				char c = char.ToUpper(format[i]);
				if (c == 'Y' || c == 'M' || c == 'D')
				{
					return true;
				}
			}
			return false;
		}
	}

}
