namespace DataImportWizards
{
    using Devart;
    using Devart.SytaTor;
    using Devart.SytaTor.DataImport;
    using Google.Apis.Sheets.v4;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Drawing;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Reads data from a Google Sheets online table.
    /// </summary>
    /// <seealso cref="System.Data.IDataReader" />
    internal class SheetDataReader : IDataReader
    {
        private string _actualSheetName;

        private readonly GoogleSheetsImportOptions settings;

        private int currentRowNumber = -1;

        private IList<object> currentRow;

        /// <summary>
        /// Shared state holding the service, sheet list, fetched values, schema and the settings
        /// they were built from; it is passed in, so it can outlive this reader.
        /// </summary>
        private SheetsSource CookieField;

        private bool disposed;

        private int skipForRows;

        /// <summary>
        /// Initializes a new instance of the <see cref="SheetDataReader"/> class by using
        /// the specified settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="sheetsSource">
        /// The <see cref="SheetsSource"/> that holds the loaded sheet data.
        /// </param>
        public SheetDataReader(GoogleSheetsImportOptions settings, SheetsSource sheetsSource)
        {
            this.settings = settings;
            SetSheetState(sheetsSource);
        }

        public SheetsSource GetSheetState()
        {
            return CookieField;
        }

        private void SetSheetState(SheetsSource value)
        {
            CookieField = value;
        }

        /// <summary>
        /// Gets the maximum number of rows to read; a negative value means no limit.
        /// </summary>
        /// <returns></returns>
        public int GetRowLimit()
        {
            // The row limit is kept in the same field as the current row number, starting at -1,
            // which means no limit.
            return this.currentRowNumber;
        }

        /// <summary>
        /// Sets the maximum number of rows to read.
        /// </summary>
        /// <param name="value"></param>
        public void SetRowLimit(int value)
        {
            this.currentRowNumber = value;
        }

        private string UnqualifiedTableName()
        {
            string tableName = this.settings.SheetName;
            if(tableName == null)
            {
                var availableSheets = GetSheetState().GetHeaderNames();
                if(availableSheets == null)
                    return null;
                // Without a configured sheet name, the first entry of the loaded sheet list is
                // used; if no sheets were loaded, the name stays null and FieldCount reports 0.
                tableName = availableSheets.FirstOrDefault().Value;
            }
            return tableName;
        }

        private Rectangle SettingsRange()
        {
            // With auto-detect, an empty rectangle is passed in place of the configured bounds,
            // and it also serves as the cache key for the data range.
            return settings.AutoDetectRange ?  Rectangle.Empty : settings.RangeBounds;
        }

        public async Task<string> GetSpreadsheetTitleAsync(CancellationToken cancellationToken)
        {
            // The title is only known after the sheet list is loaded, so the first call triggers
            // that load.
            if(string.IsNullOrEmpty(_actualSheetName))
                await LoadSheetsAsync(cancellationToken).ConfigureAwait(false);
            return _actualSheetName;
        }

        public async Task<IEnumerable<string>> LoadSheetsAsync(CancellationToken cancellationToken)
        {
            var sheetsService = await GetSheetsServiceAsync(cancellationToken).ConfigureAwait(false);

            var response = await Devart.SytaTor.DataExportImport.GoogleSheetsUtils.GetSheetsInfoAsync(sheetsService, settings.SpreadsheetId, cancellationToken).ConfigureAwait(false);
            
            var spreadsheet = response;
            _actualSheetName = spreadsheet.Title;

            var sheetNames = new Dictionary<int, string>();
            foreach (var id in spreadsheet.SheetProperties.Keys)
            {
                sheetNames[id] = spreadsheet.SheetProperties[id].Title;
            }

            GetSheetState().SetHeaderNames(sheetNames);

            // A sheet id found in the loaded sheet list replaces the configured sheet name, so the
            // id takes priority over the name.
            if (settings.SheetId >= 0 && GetSheetState().GetHeaderNames().ContainsKey(settings.SheetId))
                settings.SheetName = GetSheetState().GetHeaderNames()[settings.SheetId];

            return GetSheetState().GetHeaderNames().Values;
        }

        private async Task<SheetsService> GetSheetsServiceAsync(CancellationToken cancellationToken)
        {
            // The authorized service is created once and kept in the shared state, so later calls
            // reuse it.
            if (GetSheetState().GetSheetsService() == null
               )
            {
                var dataReadersmeter = GetSheetState();
                dataReadersmeter.SetSheetsService(
                    await Devart.SytaTor.DataExportImport.GoogleSheetsUtils.GetGoogleSheetsServiceAsync(true, cancellationToken).ConfigureAwait(false)
                );

            }

            return GetSheetState().GetSheetsService();
        }

        private void CreateSchemaTable()
        {
            GetSheetState().SchemaTable = new DataTable("SchemaTable");

            // the mandatory columns
            GetSheetState().SchemaTable.Columns.Add(SchemaTableColumn.ColumnName, typeof(string));
            GetSheetState().SchemaTable.Columns.Add(SchemaTableColumn.DataType, typeof(Type));
            GetSheetState().SchemaTable.Columns.Add(SchemaTableColumn.ColumnOrdinal, typeof(int)).DefaultValue =  0;
            GetSheetState().SchemaTable.Columns.Add(SchemaTableColumn.ColumnSize, typeof(int)).DefaultValue = -1;
            GetSheetState().SchemaTable.Columns.Add(SchemaTableColumn.NumericPrecision, typeof(short));
            GetSheetState().SchemaTable.Columns.Add(SchemaTableColumn.NumericScale, typeof(short));

        }

        private async Task FillSchemaAsync(CancellationToken cancellationToken)
        {
            string[] headers = await ReadHeadersAsync(cancellationToken).ConfigureAwait(false);

            // add the columns
            for (int i = 0; i < headers.Length; i++)
            {
                DataRow row = GetSheetState().SchemaTable.NewRow();
                row[SchemaTableColumn.ColumnName] = headers[i];
                // Every column is reported as string, because the schema is built from header text
                // alone.
                row[SchemaTableColumn.DataType] = typeof(string);
                row[SchemaTableColumn.ColumnOrdinal] = i;
                GetSheetState().SchemaTable.Rows.Add(row);
            }
            GetSheetState().SchemaTable.AcceptChanges();
        }

        private int GetHeaderIndex()
        {
            switch(settings.HeaderPlacement)
            {
                case global::Devart.SytaTor.DataImport.HeaderLocation.FirstRowInRange:
                    return 0;
                case global::Devart.SytaTor.DataImport.HeaderLocation.ByPosition:
                    // A header position outside an explicit range yields -1, which makes
                    // ReadHeadersAsync fetch the header cells separately from the sheet.
                    if (!SettingsRange().IsEmpty && !SettingsRange().Contains(settings.HeaderPosition))
                        return -1;
                    var byRows = settings.Direction == DataDirection.DataInRows;
                    var actualPositionOnRow = byRows ? settings.HeaderPosition.Y : settings.HeaderPosition.X;
                    var firstCaptionOnRowNumber = byRows ? SettingsRange().Top : SettingsRange().Left;
                    // The header offset is measured from the start of the range: with rows as
                    // records, a header at Y = 7 in a range whose Top is 5 gives index 2. When the
                    // range is empty (auto-detect), Top and Left are 0, so the sheet coordinate is
                    // used as is.
                    return actualPositionOnRow - firstCaptionOnRowNumber;
            }
            return -1;
        }

        private IList<object> GetRow(int rowNumber)
        {
            if(settings.Direction == DataDirection.DataInRows)
                return GetSheetState().Values[rowNumber];

            // With columns as records, a record is built across all sheet rows at one index; rows
            // too short to reach that index contribute an empty string, so every record has one
            // entry per sheet row.
            var row = new List<object>(GetSheetState().Values.Count);
            GetSheetState().Values.ForEach(cellRow => row.Add(cellRow.ElementAtOrDefault(rowNumber) ?? string.Empty));
            return row;
        }

        private int GetRowCount()
        {
            Guard.ArgumentNotNull(GetSheetState().Values, nameof(SheetsSource.Values));

            // is values empty
            if (GetSheetState().Values.Count == 0)
                return 0;

            // The record count follows the direction: with columns as records it is the length of
            // the longest sheet row, since shorter rows are padded in GetRow.
            return settings.Direction == DataDirection.DataInRows
                ? GetSheetState().Values.Count
                : GetSheetState().Values.Max(row => row.Count);
        }

        private int GetColumnCount()
        {
            Guard.ArgumentNotNull(GetSheetState().Values, nameof(SheetsSource.Values));

            // is values empty
            if (GetSheetState().Values.Count == 0)
                return 0;

            return settings.Direction == DataDirection.DataInRows
                ? GetSheetState().Values.Max(row => row.Count)
                : GetSheetState().Values.Count;
        }
        #region IDataReader Members

        /// <summary>
        /// Gets the value of the specified column.
        /// </summary>
        /// <param name="ordinal">The zero-based
        /// column ordinal</param>
        /// <value></value>
        /// <returns>The value of the specified column.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public object this[int ordinal] => throw new NotImplementedException();

        /// <summary>
        /// Gets the value of the specified column.
        /// </summary>
        /// <param name="ordinal">The zero-based
        /// column ordinal</param>
        /// <value></value>
        /// <returns>The value of the specified column.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public object this[string ordinal] => throw new NotImplementedException();

        /// <summary>
        /// Gets the depth.
        /// </summary>
        /// <value>The depth.</value>
        /// <exception cref="NotImplementedException"></exception>
        public int Depth => throw new NotImplementedException();

        /// <summary>
        /// Gets a value indicating whether this instance is closed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is closed; otherwise, <c>false</c>.
        /// </value>
        /// <exception cref="NotImplementedException"></exception>
        public bool IsClosed => throw new NotImplementedException();

        /// <summary>
        /// Gets the records affected.
        /// </summary>
        /// <value>The records affected.</value>
        /// <exception cref="NotImplementedException"></exception>
        public int RecordsAffected => throw new NotImplementedException();

        /// <summary>
        /// Gets the number of columns in the current row.
        /// </summary>
        /// <value>The field count.</value>
        public int FieldCount
        {
            get
            {
                if (string.IsNullOrEmpty(UnqualifiedTableName()))
                    return 0;

                return GetColumnCount();
            }
        }

        /// <summary>
        /// Closes the <see cref="T:System.Data.IDataReader" />
        /// object.
        /// </summary>
        public void Close()
        {
            // Close only rewinds the cursor; the loaded values and schema stay cached in the
            // shared state.
            skipForRows = 0;
        }

        /// <summary>
        /// Gets the value of the specified column as a Boolean.
        /// </summary>
        /// <param name="ordinal">The zero-based column ordinal.</param>
        /// <returns>The value of the specified column.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public bool GetBoolean(int ordinal)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the 8-bit unsigned integer value of the specified column.
        /// </summary>
        /// <param name="ordinal">The zero-based column ordinal.</param>
        /// <returns>The 8-bit unsigned integer value of the specified column.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public byte GetByte(int ordinal)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reads a stream of bytes from the specified column offset into the buffer as an array,
        /// starting at the given buffer offset.
        /// </summary>
        /// <param name="ordinal">The zero-based column ordinal.</param>
        /// <param name="fieldOffset">The index within the field from which to start the read operation.</param>
        /// <param name="buffer">The buffer into which to read the stream of bytes.</param>
        /// <param name="bufferoffset">The index for <paramref name="buffer" />
        /// to start the read operation.</param>
        /// <param name="length">The number of bytes to read.</param>
        /// <returns>
        /// The actual number of bytes read.
        /// </returns>
        /// <exception cref="NotImplementedException"></exception>
        public long GetBytes(int ordinal, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the character value of the specified column.
        /// </summary>
        /// <param name="ordinal">The zero-based column ordinal.</param>
        /// <returns>The character value of the specified column.</returns>
        public char GetChar(int ordinal)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reads a stream of characters from the specified column offset into the buffer as
        /// an array, starting at the given buffer offset.
        /// </summary>
        /// <param name="ordinal">The zero-based column ordinal.</param>
        /// <param name="fieldOffset">The index within the field from which to start the read operation.</param>
        /// <param name="buffer">The buffer into which to read the stream of bytes.</param>
        /// <param name="bufferoffset">The index for <paramref name="buffer" />
        /// to start the read operation.</param>
        /// <param name="length">The number of bytes to read.</param>
        /// <returns>
        /// The actual number of characters read.
        /// </returns>
        /// <exception cref="NotImplementedException"></exception>
        public long GetChars(int ordinal, long fieldOffset, char[] buffer, int bufferoffset, int length)
        {
            
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns an <see cref="IDataReader"/> for the specified column ordinal.
        /// </summary>
        /// <param name="ordinal">The index of the field to find.</param>
        /// <returns>The IDataReader for the specified column.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public IDataReader GetData(int ordinal)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the data type information for the specified field.
        /// </summary>
        /// <param name="ordinal">The index of the field to find.</param>
        /// <returns>The name of the back-end data type.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public string GetDataTypeName(int ordinal)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the date and time data value of the specified field.
        /// </summary>
        /// <param name="ordinal">The index of the field to find.</param>
        /// <returns>The date and time data value of the specified field.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public DateTime GetDateTime(int ordinal)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the fixed-position numeric value of the specified field.
        /// </summary>
        /// <param name="ordinal">The index of the field to find.</param>
        /// <returns>The fixed-position numeric value of the specified field.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public decimal GetDecimal(int ordinal)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the double-precision floating point number of the specified field.
        /// </summary>
        /// <param name="ordinal">The index of the field to find.</param>
        /// <returns>The double-precision floating point number of the specified field.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public double GetDouble(int ordinal)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the System.Type information corresponding to the type of System.Object that
        /// would be returned from <see cref="IDataRecord.GetValue(int)"/>.
        /// </summary>
        /// <param name="ordinal">The index of the field to find.</param>
        /// <returns>
        /// The System.Type information corresponding to the type of System.Object that would be
        /// returned from <see cref="IDataRecord.GetValue(int)"/>.
        /// </returns>
        public Type GetFieldType(int ordinal)
        {
            return (Type)GetSchemaTable().Rows[ordinal][SchemaTableColumn.DataType];
        }

        /// <summary>
        /// Gets the single-precision floating point number of the specified field.
        /// </summary>
        /// <param name="ordinal">The index of the field to find.</param>
        /// <returns>The single-precision floating point number of the specified field.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public float GetFloat(int ordinal)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the GUID value of the specified field.
        /// </summary>
        /// <param name="ordinal">The index of the field to find.</param>
        /// <returns>The GUID value of the specified field.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public Guid GetGuid(int ordinal)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the 16-bit signed integer value of the specified field.
        /// </summary>
        /// <param name="ordinal">The index of the field to find.</param>
        /// <returns>The 16-bit signed integer value of the specified field.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public short GetInt16(int ordinal)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the 32-bit signed integer value of the specified field.
        /// </summary>
        /// <param name="ordinal">The index of the field to find.</param>
        /// <returns>The 32-bit signed integer value of the specified field.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public int GetInt32(int ordinal)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the 64-bit signed integer value of the specified field.
        /// </summary>
        /// <param name="ordinal">The index of the field to find.</param>
        /// <returns>The 64-bit signed integer value of the specified field.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public long GetInt64(int ordinal)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the name for the field to find.
        /// </summary>
        /// <param name="ordinal">The index of the field to find.</param>
        /// <returns>The name of the field or the empty string ("").</returns>
        /// <exception cref="NotImplementedException"></exception>
        public string GetName(int ordinal)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Return the column ordinal.
        /// </summary>
        /// <param name="name">The name of the column to look up.</param>
        /// <returns>
        /// The column ordinal.
        /// </returns>
        /// <exception cref="NotImplementedException"></exception>
        public int GetOrdinal(string name)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns a System.Data.DataTable that describes the column metadata of the <see cref="IDataReader" />.
        /// </summary>
        /// <returns></returns>
        public DataTable GetSchemaTable()
        {
            // The schema is rebuilt whenever any setting it was built from differs from what the
            // state recorded, so changing the sheet, range, header placement, header position or
            // direction invalidates it.
            if (GetSheetState().SchemaTable == null
                || UnqualifiedTableName() != GetSheetState().GetSpreadsheetId()
                || SettingsRange() != GetSheetState().GetHeaderRange()
                || settings.HeaderPlacement != GetSheetState().GetHeaderLocation()
                || (settings.HeaderPlacement == HeaderLocation.ByPosition
                    && settings.HeaderPosition != GetSheetState().HeaderPosition
                    || settings.Direction != GetSheetState().GetDataDirection()))
            {
                // prepare the SchemaTable info
                GetSheetState().SetSpreadsheetId(UnqualifiedTableName());
                GetSheetState().SetHeaderRange(SettingsRange());
                GetSheetState().SetHeaderLocation(settings.HeaderPlacement);
                GetSheetState().HeaderPosition = settings.HeaderPosition;
                GetSheetState().SetDataDirection(settings.Direction);

                CreateSchemaTable();

                // Blocks on the asynchronous fill, because IDataReader.GetSchemaTable is
                // synchronous.
                try
                {
                    FillSchemaAsync(CancellationToken.None).Wait();
                }
                catch
                {
                    GetSheetState().SchemaTable = null;
                    throw;
                }
            }

            return GetSheetState().SchemaTable;
        }


        /// <summary>
        /// Gets the string value of the specified field.
        /// </summary>
        /// <param name="ordinal">The index of the field to find.</param>
        /// <returns>The string value of the specified field.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public string GetString(int ordinal)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns an System.Object with the value of the specified field.
        /// </summary>
        /// <param name="ordinal">The index of the field to find.</param>
        /// <returns>The <see cref="IDataRecord"/> with the value of the specified field.</returns>
        public object GetValue(int ordinal)
        {
            // An ordinal past the end of a short row returns an empty string rather than throwing.
            return ordinal < currentRow.Count ? currentRow?[ordinal] : string.Empty;
        }

        /// <summary>
        /// Gets all attribute columns in the collection for the current row.
        /// </summary>
        /// <param name="values">The array to values fill into.</param>
        /// <returns>
        /// The number of instances of an <see cref="IDataRecord"/> in the collection.
        /// </returns>
        public int GetValues(object[] values)
        {
            // Copies no more entries than the schema has columns, and positions past the end of
            // the current row get null.
            var numRowsToCopy = Math.Min(values.Length, GetSheetState().SchemaTable.Rows.Count);

            for (var i = 0; i < numRowsToCopy; i++)
                values[i] = i < currentRow.Count ? currentRow?[i] : null;
            return numRowsToCopy;
        }

        /// <summary>
        /// Gets a value indicating whether the column contains nonexistent or missing values.
        /// </summary>
        /// <param name="ordinal">The index of the field to find.</param>
        /// <returns>true if the specified field is set to null; otherwise, false.</returns>
        public bool IsDBNull(int ordinal)
        {
            return false;
        }

        /// <summary>
        /// Advances gets the next result, if any, when reading the results of a batch of statements.
        /// </summary>
        /// <returns>true if there are more result sets; otherwise, false.</returns>
        /// <exception cref="NotImplementedException"></exception>
        public bool NextResult()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Advances the <see cref="T:System.Data.IDataReader" />
        /// to the next record.
        /// </summary>
        /// <returns>true if there are more rows; otherwise, false.</returns>
        public bool Read()
        {
            // Blocks on the fetch, because IDataReader.Read is synchronous; the fetch only hits
            // the service when the cached values are stale.
            ReadFromStream(CancellationToken.None).Wait();

            // The header row is skipped only when the cursor lands exactly on it, so a header in
            // the middle of the range is passed over once and rows on both sides are returned as
            // data.
            int headerIndex = GetHeaderIndex();
            if (headerIndex >= 0 && skipForRows == headerIndex)
                skipForRows++;

            if (GetRowLimit() >= 0)
            {
                // With a header index, the header row occupies one of the counted positions, so
                // the bound is raised by one; a limit of 10 with the header at row 0 stops once
                // skipForRows reaches 11, after ten data rows.
                if (skipForRows >=
                    (headerIndex >= 0 ? GetRowLimit() + 1 : GetRowLimit()))
                {
                    return false;
                }
            }

            // validate current row
            if (skipForRows >= GetRowCount())
            {
                // Reaching the end resets the cursor to 0, so a further Read call starts again
                // from the first row instead of staying at the end.
                skipForRows = 0;
                return false;
            }

            currentRow = GetRow(skipForRows);
            skipForRows++;

            return true;
        }
        #endregion

        /// <summary>
        /// Releases the unmanaged resources and, optionally, releases the managed resources.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            disposed = true;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        private async Task<string[]> ReadHeadersAsync(CancellationToken cancellationToken)
        {
            await ReadFromStream(cancellationToken).ConfigureAwait(false);

            var fieldCount = GetColumnCount();
            var headers = new string[fieldCount];

            var headerRowIndex = GetHeaderIndex();

            IEnumerable<string> headerValues;

            // This branch covers a header placed by position outside the loaded range; the header
            // cells are requested from the sheet along the same major dimension as the data, and
            // the first returned row or column supplies the names.
            if (settings.HeaderPlacement == global::Devart.SytaTor.DataImport.HeaderLocation.ByPosition && headerRowIndex < 0)
            {
                var byRows = settings.Direction == DataDirection.DataInRows;
                var rangeRead = byRows
                    ? SpreadsheetsResource.ValuesResource.GetRequest.MajorDimensionEnum.ROWS
                    : SpreadsheetsResource.ValuesResource.GetRequest.MajorDimensionEnum.COLUMNS;
                var sheetCells = await Devart.SytaTor.DataExportImport.GoogleSheetsUtils.DownloadValuesAsync(
                        await GetSheetsServiceAsync(cancellationToken).ConfigureAwait(false),
                        settings.SpreadsheetId,
                        UnqualifiedTableName(),
                        settings.HeaderPosition,
                        rangeRead,
                        CancellationToken.None
                    ).ConfigureAwait(false);
                // An empty response gives no header values, so every column name falls back to the
                // empty string before the names are made unique.
                headerValues = sheetCells.IsNullOrEmpty() ? new string[0] : Enumerable.Cast<string>(sheetCells[0]);
            }
            else
            {
                if (headerRowIndex >= 0 && headerRowIndex < GetRowCount())
                {
                    var rowValues = GetRow(headerRowIndex);
                    headerValues =  Enumerable.Cast<string>(rowValues);
                }
                else
                {
                    headerValues = new string[0];
                }
            }

            headers.ForEach((value, columnIndex) =>
            {
                // Headers shorter than the column count are padded with empty strings; extra
                // header values beyond the column count are ignored.
                headers[columnIndex] = columnIndex < headerValues.Count() ? headerValues.ElementAt(columnIndex) : string.Empty;
            });

            // make the column names unique
            FileReader.MakeColumnNamesUnique(headers);

            return headers;
        }

        private async Task ReadFromStream(CancellationToken cancellationToken)
        {
            // Values are refetched only when the sheet name or range changed or nothing is loaded
            // yet; otherwise the cached values are reused across Read calls.
            if ((GetSheetState().GetSheetName() != UnqualifiedTableName())
                || (GetSheetState().GetDataRange() != SettingsRange())
                || (GetSheetState().Values == null))
            {
                // The sheet list is loaded first so that UnqualifiedTableName can fall back to the
                // first sheet when no sheet name is set.
                if(GetSheetState().GetHeaderNames() == null)
                    await LoadSheetsAsync(cancellationToken).ConfigureAwait(false);
                // The sheet name and range are stored before the fetch, and the fetch uses the
                // stored values, so the request and the cache key always agree.
                GetSheetState().Values = null;
                GetSheetState().SetSheetName(UnqualifiedTableName());
                GetSheetState().SetDataRange(SettingsRange());
                var sheetsService = await GetSheetsServiceAsync(cancellationToken).ConfigureAwait(false);
                var currentCookie = GetSheetState();

                var values = await Devart.SytaTor.DataExportImport.GoogleSheetsUtils.DownloadValuesAsync(
                        sheetsService,
                        settings.SpreadsheetId,
                        currentCookie.GetSheetName(),
                        currentCookie.GetDataRange(),
                        CancellationToken.None
                    )
                    .ConfigureAwait(false);
                // A null response is stored as an empty list, so the next call does not refetch
                // and the row and column counts report 0.
                currentCookie.Values =  values ?? new List<IList<object>>(0);
            }
        }

    }
}
