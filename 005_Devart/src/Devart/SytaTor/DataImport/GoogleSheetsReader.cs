/*
 * Presents a range of one Google Sheets sheet as an IDataReader whose fields are all typed as
 * strings. Cell values for the resolved sheet and range are downloaded into a GoogleSheetsCache
 * and fetched again only when the sheet name or range no longer matches the cached keys. The
 * schema table is cached in the same way, keyed on sheet, range, header location and position, and
 * data direction. Read walks records over the cached values, skipping the header record and
 * transposing the values when data runs in columns. GetSchemaTable and Read block on the async
 * download code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Devart.SytaTor.DataExportImport;
using Google.Apis.Sheets.v4;
using Google.Apis.Sheets.v4.Data;

namespace Devart.SytaTor.DataImport
{
    internal class GoogleSheetsReader: IDataReader
    {
        /// <summary>
        /// Spreadsheet title set by GetSheets; while it is null or empty, GetSpreadsheetTitle
        /// fetches the sheet list to obtain it.
        /// </summary>
        private string spreadsheetName;
        private GoogleSheetsImportOptions options;
        private bool disposed;
        /// <summary>
        /// Zero-based index of the next record in Cache.Values, a row or a column depending on
        /// DataDirection. It is reset to 0 by Close and when Read runs past the last record.
        /// </summary>
        private int index;
        /// <summary>
        /// Record returned by the last successful Read; GetValue and GetValues read from it, so
        /// Read must succeed first.
        /// </summary>
        private IList<object> currentRow;
        private GoogleSheetsCache cache;
        /// <summary>
        /// Negative means no limit. Otherwise it caps the data records Read returns, and the cap is
        /// shifted by one when a header record exists. Example: a limit of 10 with the header at
        /// index 0 stops when index reaches 11, after records 1 to 10.
        /// </summary>
        private int maxAllowedReadsCount = -1;

        public GoogleSheetsReader(GoogleSheetsImportOptions options, GoogleSheetsCache cache)
        {
            this.options = options;
            this.Cache = cache;
        }

        public GoogleSheetsCache Cache
        {
            get { return cache; }
            private set { cache = value; }
        }

        public int MaxAllowedReadsCount
        {
            get { return maxAllowedReadsCount; }
            set { maxAllowedReadsCount = value; }
        }


        /// <summary>
        /// Uses the sheet named in the options, else the title of the first entry enumerated from
        /// Cache.Sheets. It is null when no name is set and the sheet list is not loaded yet.
        /// </summary>
        private string SheetName
        {
            get
            {
                string sheetName = options.SheetName;
                if (sheetName == null)
                {
                    var sheets = Cache.Sheets;
                    if (sheets == null)
                    {
                        return null;
                    }
                    sheetName = sheets.FirstOrDefault().Value;
                }
                return sheetName;
            }
        }

        /// <summary>
        /// Rectangle.Empty stands for auto-detection; this value is passed to the download and
        /// compared against the cached range keys.
        /// </summary>
        private Rectangle Range => options.AutoDetectRange ? Rectangle.Empty : options.RangeBounds;

        public async Task<string> GetSpreadsheetTitle(CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(spreadsheetName))
            {
                await GetSheets(cancellationToken).ConfigureAwait(false);
            }
            return spreadsheetName;
        }

        /// <summary>
        /// Fetches the spreadsheet metadata, records its title and replaces Cache.Sheets with a map
        /// from sheet id to title. If options.SheetId names an existing sheet, options.SheetName is
        /// overwritten so that SheetName resolves to that sheet from then on.
        /// </summary>
        public async Task<IEnumerable<string>> GetSheets(CancellationToken cancellationToken)
        {
            SheetsService service = await GetGoogleSheetsService(cancellationToken).ConfigureAwait(false);
            SpreadsheetInfo info = await service.GetSheetsInfoAsync(options.SpreadsheetId, cancellationToken).ConfigureAwait(false);
            spreadsheetName = info.Title;
            var dict = new Dictionary<int, string>();
            foreach (int id in info.SheetProperties.Keys)
            {
                dict[id] = info.SheetProperties[id].Title;
            }
            Cache.Sheets = dict;
            if (options.SheetId >= 0 && Cache.Sheets.ContainsKey(options.SheetId))
            {
                options.SheetName = Cache.Sheets[options.SheetId];
            }
            return Cache.Sheets.Values;
        }

        /// <summary>
        /// Creates the service on first use and stores it in the cache, so every reader sharing
        /// this cache reuses one service.
        /// </summary>
        private async Task<SheetsService> GetGoogleSheetsService(CancellationToken cancellationToken)
        {
            if (Cache.GoogleSheetsService == null)
            {
                Cache.GoogleSheetsService = await GoogleSheetsUtils.GetGoogleSheetsServiceAsync(true, cancellationToken).ConfigureAwait(false);
            }
            return Cache.GoogleSheetsService;
        }

        /// <summary>
        /// Downloads only when the cached sheet or range differs from the current one or no values
        /// are cached yet.
        /// </summary>
        private async Task EnsureValues(CancellationToken cancellationToken)
        {
            if (Cache.DataSheet != this.SheetName || Cache.DataRange != this.Range || Cache.Values == null)
            {
                // The sheet list must be present before SheetName is read, because SheetName falls
                // back to the first sheet title.
                if (Cache.Sheets == null)
                    await GetSheets(cancellationToken).ConfigureAwait(false);

                Cache.DataSheet = SheetName;
                Cache.DataRange = Range;
                SheetsService sheetsService = await GetGoogleSheetsService(cancellationToken).ConfigureAwait(false);

                var cache = Cache;
                IList<IList<object>> values =
                    await sheetsService.DownloadValuesAsync(options.SpreadsheetId, cache.DataSheet, cache.DataRange, CancellationToken.None).ConfigureAwait(false);
                // A null response becomes an empty list, so the record count and the width both
                // come out as 0 instead of failing on null values.
                cache.Values = values ?? new List<IList<object>>(0);
            }
        }

        /// <summary>
        /// Replaces any cached schema table with an empty one carrying the standard schema columns;
        /// ordinals default to 0 and sizes to -1.
        /// </summary>
        private void InitSchemaTable()
        {
            Cache.SchemaTable = new DataTable("SchemaTable");
            Cache.SchemaTable.Columns.Add(SchemaTableColumn.ColumnName, typeof(string));
            Cache.SchemaTable.Columns.Add(SchemaTableColumn.DataType, typeof(Type));
            Cache.SchemaTable.Columns.Add(SchemaTableColumn.ColumnOrdinal, typeof(int)).DefaultValue = 0;
            Cache.SchemaTable.Columns.Add(SchemaTableColumn.ColumnSize, typeof(int)).DefaultValue = -1;
            Cache.SchemaTable.Columns.Add(SchemaTableColumn.NumericPrecision, typeof (short));
            Cache.SchemaTable.Columns.Add(SchemaTableColumn.NumericScale, typeof (short));
        }

        /// <summary>
        /// Adds one schema row per column name, each typed as string, with its position as the
        /// ordinal, then accepts the changes.
        /// </summary>
        private async Task FillSchemaTable(CancellationToken cancellationToken)
        {
            string[] columnNames = await GetColumnNames(cancellationToken).ConfigureAwait(false);
            for (int i = 0; i < columnNames.Length; i++)
            {
                DataRow dataRow = Cache.SchemaTable.NewRow();
                dataRow[SchemaTableColumn.ColumnName] = columnNames[i];
                dataRow[SchemaTableColumn.DataType] = typeof (string);
                dataRow[SchemaTableColumn.ColumnOrdinal] = i;
                Cache.SchemaTable.Rows.Add(dataRow);
            }
            Cache.SchemaTable.AcceptChanges();
        }

        /// <summary>
        /// Returns the index of the header record within the downloaded values, or -1 when there is
        /// none. In ByPosition mode the header is offset against the range origin along the data
        /// direction. Example: with data in rows, range top 3 and header Y 5, the result is 2. An
        /// auto-detected range has origin 0, so the position is used as it stands.
        /// </summary>
        private int GetHeaderRowIndex()
        {
            switch (options.HeaderLocation)
            {
            case HeaderLocation.FirstRowInRange:
                return 0;
            case HeaderLocation.ByPosition:
                if (!Range.IsEmpty)
                {
                    if (!Range.Contains(options.HeaderPosition))
                    {
                        return -1;
                    }
                }
                int position = options.DataDirection == DataDirection.DataInRows ? options.HeaderPosition.Y : options.HeaderPosition.X;
                int min = options.DataDirection == DataDirection.DataInRows ? Range.Top : Range.Left;
                return position - min;
            default:
                return -1;
            }
        }

        /// <summary>
        /// Sizes the names to the widest record. Names come from the header record and are padded
        /// with empty strings where the header is shorter.
        /// </summary>
        private async Task<string[]> GetColumnNames(CancellationToken cancellationToken)
        {
            await EnsureValues(cancellationToken).ConfigureAwait(false);

            int length = GetMaxRowWidth();
            string[] columnNames = new string[length];
            int headerRowIndex = GetHeaderRowIndex();
            // A ByPosition header that lies outside the range is not among the cached values, so
            // its cells are downloaded separately along the data direction.
            if (options.HeaderLocation == HeaderLocation.ByPosition && headerRowIndex < 0)
            {
                var dataDirection = options.DataDirection == DataDirection.DataInRows
                    ? SpreadsheetsResource.ValuesResource.GetRequest.MajorDimensionEnum.ROWS
                    : SpreadsheetsResource.ValuesResource.GetRequest.MajorDimensionEnum.COLUMNS;
                SheetsService sheetsService = await GetGoogleSheetsService(cancellationToken).ConfigureAwait(false);
                IList<IList<object>> values = await sheetsService.DownloadValuesAsync(
                    options.SpreadsheetId, this.SheetName, options.HeaderPosition, dataDirection, CancellationToken.None).ConfigureAwait(false);
                IEnumerable<string> headersFromPossitionRow = values.IsNullOrEmpty() ? new string[0] : values[0].Cast<string>();
                columnNames.ForEach((value, columnIndex) =>
                {
                    // Header cells beyond the width are dropped and missing ones become empty
                    // strings. Example: a width of 4 and header cells a and b give a, b, "", "".
                    columnNames[columnIndex] = columnIndex < headersFromPossitionRow.Count() ? headersFromPossitionRow.ElementAt(columnIndex) : string.Empty;
                });
            }
            else
            {
                var headersRow = headerRowIndex >= 0 ? GetValues(headerRowIndex).Cast<string>() : new string[0];
                columnNames.ForEach((colname, index) => columnNames[index] = index < headersRow.Count() ? headersRow.ElementAt(index) : string.Empty);
            }
            FileReader.BuildSchemaTableInfoTableNames(columnNames);
            return columnNames;
        }

        /// <summary>
        /// In row mode this returns the stored row as it is, which may be shorter than the widest
        /// row. In column mode it builds the column from each row's cell at that index, using an
        /// empty string for short rows. Example: rows [a,b] and [c] at index 1 give b, "".
        /// </summary>
        private IList<object> GetValues(int index)
        {
            if (options.DataDirection == DataDirection.DataInRows)
            {
                return Cache.Values[index];
            }
            List<object> columnValues = new List<object>(Cache.Values.Count);
            Cache.Values.ForEach(row =>
            {
                columnValues.Add(row.ElementAtOrDefault(index) ?? string.Empty);
            });
            return columnValues;
        }

        /// <summary>
        /// Number of records: the row count in row mode, or the longest row's length in column
        /// mode; 0 when nothing was downloaded.
        /// </summary>
        private int GetMaxRecordIndex()
        {
            Guard.ArgumentNotNull(Cache.Values, "Values");
            if (Cache.Values.Count == 0)
            {
                return 0;
            }
            if (options.DataDirection != DataDirection.DataInRows)
            {
                return Cache.Values.Max(row => row.Count);
            }
            return Cache.Values.Count;
        }

        /// <summary>
        /// Number of fields, the reverse of GetMaxRecordIndex: the longest row's length in row
        /// mode, or the row count in column mode.
        /// </summary>
        private int GetMaxRowWidth()
        {
            Guard.ArgumentNotNull(Cache.Values, "Values");
            if (Cache.Values.Count == 0)
            {
                return 0;
            }

            if (options.DataDirection != DataDirection.DataInRows)
            {
                return Cache.Values.Count;
            }
            return Cache.Values.Max(row => row.Count);
        }

        /// <summary>
        /// Access by indexer is not offered; GetValue and GetValues are the supported paths to cell
        /// data.
        /// </summary>
        public object this[int i]
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public object this[string name]
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public int Depth
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public bool IsClosed
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public int RecordsAffected
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gives 0 while no sheet can be resolved. Otherwise it needs Cache.Values loaded
        /// beforehand by Read or GetSchemaTable.
        /// </summary>
        public int FieldCount
        {
            get
            {
                if (string.IsNullOrEmpty(this.SheetName))
                {
                    return 0;
                }
                return GetMaxRowWidth();
            }
        }

        /// <summary>
        /// Only rewinds the record position, so the next Read starts over from the cached values
        /// without downloading again.
        /// </summary>
        public void Close()
        {
            this.index = 0;
        }

        public bool GetBoolean(int i)
        {
            throw new NotSupportedException();
        }

        public byte GetByte(int i)
        {
            throw new NotSupportedException();
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new NotSupportedException();
        }

        public char GetChar(int i)
        {
            throw new NotSupportedException();
        }

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new NotSupportedException();
        }

        public IDataReader GetData(int i)
        {
            throw new NotSupportedException();
        }

        public string GetDataTypeName(int i)
        {
            throw new NotSupportedException();
        }

        public DateTime GetDateTime(int i)
        {
            throw new NotSupportedException();
        }

        public decimal GetDecimal(int i)
        {
            throw new NotSupportedException();
        }

        public double GetDouble(int i)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Goes through GetSchemaTable, so it may trigger a schema build. Filled rows always hold
        /// typeof(string).
        /// </summary>
        public Type GetFieldType(int i)
        {
            return (Type) GetSchemaTable().Rows[i][SchemaTableColumn.DataType];
        }

        public float GetFloat(int i)
        {
            throw new NotSupportedException();
        }

        public Guid GetGuid(int i)
        {
            throw new NotSupportedException();
        }

        public short GetInt16(int i)
        {
            throw new NotSupportedException();
        }

        public int GetInt32(int i)
        {
            throw new NotSupportedException();
        }

        public long GetInt64(int i)
        {
            throw new NotSupportedException();
        }

        public string GetName(int i)
        {
            throw new NotSupportedException();
        }

        public int GetOrdinal(string name)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the header position counts only in ByPosition
        /// mode, while a change of data direction always forces a rebuild.
        /// </summary>
        public DataTable GetSchemaTable()
        {
            if (Cache.SchemaTable == null || this.SheetName != Cache.SchemaSheet || Range != Cache.SchemaRange ||
                options.HeaderLocation != Cache.HeaderLocation ||
                (options.HeaderLocation == HeaderLocation.ByPosition && options.HeaderPosition != Cache.HeaderPosition || options.DataDirection != Cache.DataDirection))
            {
                // The keys are stored before filling, so a successful fill matches the options
                // captured here.
                Cache.SchemaSheet = this.SheetName;
                Cache.SchemaRange = Range;
                Cache.HeaderLocation = options.HeaderLocation;
                Cache.HeaderPosition = options.HeaderPosition;
                Cache.DataDirection = options.DataDirection;
                InitSchemaTable();
                try
                {
                    // Blocks on the async fill. On failure the table is cleared, so the next call
                    // retries instead of returning a half-built table.
                    FillSchemaTable(CancellationToken.None).Wait();
                }
                catch
                {
                    Cache.SchemaTable = null;
                    throw;
                }
            }
            return Cache.SchemaTable;
        }

        public string GetString(int i)
        {
            throw new NotSupportedException();
        }

        public object GetValue(int i)
        {
            // Past the end of a short row this gives an empty string, not null.
            if (i >= currentRow.Count)
            {
                return string.Empty;
            }
            return currentRow?[i];
        }

        public int GetValues(object[] values)
        {
            // Copies at most the number of schema columns and needs the schema table built first.
            // Cells missing from a short row become null here, unlike in GetValue. Example: an
            // array of 5, 3 schema columns and a 2-cell row give c0, c1, null, and the method
            // returns 3.
            int length = Math.Min(values.Length, Cache.SchemaTable.Rows.Count);
            for (int i = 0; i < length; i++)
            {
                values[i] = i < currentRow.Count ? currentRow?[i] : null;
            }
            return length;
        }

        /// <summary>
        /// Cells never map to DBNull; absent cells surface as empty strings or null instead.
        /// </summary>
        public bool IsDBNull(int i)
        {
            return false;
        }

        public bool NextResult()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Blocks until the values for the current sheet and range are cached.
        /// </summary>
        public bool Read()
        {
            EnsureValues(CancellationToken.None).Wait();
            int headerRowIndex = GetHeaderRowIndex();
            if (headerRowIndex >= 0)
            {
                // The header is skipped only when the position lands exactly on it, so a header in
                // the middle is stepped over once during the pass.
                if (headerRowIndex == index)
                {
                    index++;
                }
            }
            if (maxAllowedReadsCount >= 0)
            {
                if (index >= (headerRowIndex >= 0 ? maxAllowedReadsCount + 1 : maxAllowedReadsCount))
                {
                    return false;
                }
            }
            // Past the last record the position rewinds to 0, so a later Read starts a fresh pass.
            if (index >= GetMaxRecordIndex())
            {
                index = 0;
                return false;
            }
            currentRow = GetValues(index);
            index++;
            return true;
        }

        /// <summary>
        /// Only records that the reader is disposed; the cache and service it references are left
        /// untouched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }
    }

}
