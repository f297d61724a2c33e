namespace Devart.SqlBackupReader
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Globalization;

    /// <summary>
    /// Represents read-only reader from backup file.
    /// </summary>
    public sealed partial class SqlBackupDataReader : DbDataReader
    {
        private SqlBackupConnection connection;

        private SqlBackupCommand command;

        private TableAccess.BackupTable currentTable;

        private RowReading.RowReader curRow;

        private IEnumerator<RowReading.RowReader> rowEnumerator;

        private bool hasRows = true; // if reader has rows at all

        private bool isOpen = true;

        private bool istraversalEnd = false;

        private bool shouldBeDisposed = false;

        private DataTable schemaTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlBackupDataReader"/> class.
        /// </summary>
        /// <param name="command">The <see cref="SqlBackupCommand"/> object.</param>
        public SqlBackupDataReader(SqlBackupCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // The command must be fully set up before construction, because Init reads its
            // connection and text at once.
            this.command = command;
            this.Init();
        }

        /// <summary>
        /// Gets the value indicating the depth of nesting for the current row.
        /// </summary>
        /// <value>The depth of nesting for the current row.</value>
        public override int Depth
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
			{
				this.CheckReaderOpened("Depth");
				this.CheckCurrentRowValid();
				// Rows never nest, so depth is always 0 while the reader is valid.
				return 0;
			}
		}

        /// <summary>
        /// When overridden in a derived class, gets the number of columns in the current row.
        /// </summary>
        /// <value>The number of columns in the current row.</value>
        public override int FieldCount
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
			{
                this.CheckReaderOpened("FieldCount");
                this.CheckCurrentRowValid();
                return this.currentTable.GetColumns().Count;
			}
		}

        /// <summary>
        /// Gets the rows amount.
        /// </summary>
        /// <value>The rows amount.</value>
        public int RowCount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                this.CheckReaderOpened("RowCount");
                this.CheckCurrentRowValid();
                return this.currentTable.RowCount;
            }
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the <see cref="SqlBackupDataReader"/>
        /// instance contains one or more rows.
        /// </summary>
        /// <value>
        /// <b>true</b> if <see cref="SqlBackupDataReader"/> instance contains one or more rows; otherwise,
        /// <b>false</b>.
        /// </value>
        public override bool HasRows
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
			{
				this.CheckReaderOpened("HasRows");
				this.CheckCurrentRowValid();
                return this.hasRows;
			}
		}

        /// <summary>
        /// Gets a value indicating whether the reader is closed.
        /// </summary>
        /// <value><b>true</b> if reader is closed; otherwise, <b>false</b>.</value>
        public override bool IsClosed
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return !this.isOpen; }
		}

        /// <summary>
        /// Gets the value of the specified column.
        /// </summary>
        /// <param name="ordinal">The column to be retrieved.</param>
        /// <returns>The value of the specified column.</returns>
        public override object this[int ordinal]
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.CheckType("Item", ordinal); }
		}

        /// <summary>
        /// Gets the number of rows changed, inserted, or deleted by execution of the SQL statement.
        /// </summary>
        /// <value>The number of rows or 0 if no rows were affected.</value>
        public override int RecordsAffected
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
			{
                this.CheckCurrentRowValid();
                // Rows are only read, never changed, so this is always 0.
                return 0;
			}
		}

        /// <summary>
        /// Gets a value indicating whether the column contains non-existent or missing values.
        /// </summary>
        /// <param name="ordinal">The zero-based column ordinal.</param>
        /// <returns><b>true</b> if the specified column is equivalent to <see cref="DBNull"/>; otherwise, <b>false</b>.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool IsDBNull(int ordinal)
        {
            this.CheckCurrentRow("IsDBNull");
            try
            {
                return this.curRow.IsMissing(ordinal);
            }
            catch (IndexOutOfRangeException)
            {
                // The row's IndexOutOfRangeException is rethrown as ArgumentOutOfRangeException so
                // callers see the argument at fault.
                throw new ArgumentOutOfRangeException("ordinal");
            }
        }

        /// <summary>
        /// Advances the reader to the next result. Only one result is available.
        /// </summary>
        /// <returns>Always <b>false</b>.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool NextResult()
        {
            this.CheckReaderOpened("NextResult");
            // A reader exposes a single result set, so there is never a next one.
            return false;
        }

        /// <summary>
        /// Advances the reader to the next record.
        /// </summary>
        /// <returns><b>true</b> if there are more rows; otherwise, <b>false</b>.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool Read()
        {
            this.CheckReaderOpened("Read");
            this.CheckCurrentRowValid();
            
			if (this.istraversalEnd)
                return false;
			// MoveNext is called only while traversal has not ended, so the enumerator is never
			// advanced past its end. Once this flag is true, later calls return false at the check
			// above.
			this.istraversalEnd = !this.rowEnumerator.MoveNext();
            this.curRow = this.rowEnumerator.Current;
            return !this.istraversalEnd;
        }

        /// <summary>
        /// Returns a row enumerator.
        /// </summary>
        /// <returns><see cref="IEnumerator"/>.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override IEnumerator GetEnumerator()
        {
            this.CheckReaderOpened("GetEnumerator");
            // DbEnumerator drives this reader's own Read, so enumerating advances the same cursor.
            return new DbEnumerator(this);
        }

        /// <summary>
        /// Closes the <see cref="SqlBackupDataReader"/> object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Close()
        {
            if (this.isOpen)
            {
                // The schema table will not be available after closing.
                this.schemaTable = null;
                this.isOpen = false;
                this.rowEnumerator = null;
                // The table is released here, and the reader cannot be reopened. The flag set
                // below makes later row and metadata calls throw.
                this.currentTable.Dispose();
                this.currentTable = null;
                this.ShouldBeDisposed = true;
            }
        }

        #region Data Read Methods

        /// <summary>
        /// Gets the value of the specified column as a <b>Boolean</b>.
        /// </summary>
        /// <param name="ordinal">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool GetBoolean(int ordinal)
        {
            // Each typed getter unboxes the stored object. If the stored type differs from the one
            // asked for, for example an Int32 read with GetInt64, the cast throws
            // InvalidCastException.
            return (bool)this.CheckType("GetBoolean", ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column as <b>byte</b>.
        /// </summary>
        /// <param name="ordinal">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override byte GetByte(int ordinal)
        {
            return (byte)this.CheckType("GetByte", ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column as a character.
        /// </summary>
        /// <param name="ordinal">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override char GetChar(int ordinal)
        {
            return (char)this.CheckType("GetChar", ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column as a <b>DateTime</b> object.
        /// </summary>
        /// <param name="ordinal">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override DateTime GetDateTime(int ordinal)
        {
            return (DateTime)this.CheckType("GetDateTime", ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column as <b>decimal</b>.
        /// </summary>
        /// <param name="ordinal">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override decimal GetDecimal(int ordinal)
        {
            return (decimal)this.CheckType("GetDecimal", ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column as a <b>double</b>.
        /// </summary>
        /// <param name="ordinal">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override double GetDouble(int ordinal)
        {
            return (double)this.CheckType("GetDouble", ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column as a <b>float</b>.
        /// </summary>
        /// <param name="ordinal">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override float GetFloat(int ordinal)
        {
            return (float)this.CheckType("GetFloat", ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column as a <see cref="Guid"/>.
        /// </summary>
        /// <param name="ordinal">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override Guid GetGuid(int ordinal)
        {
            return (Guid)this.CheckType("GetGuid", ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column as a 16-bit signed integer.
        /// </summary>
        /// <param name="ordinal">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override short GetInt16(int ordinal)
        {
            return (short)this.CheckType("GetInt16", ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column as a 32-bit signed integer.
        /// </summary>
        /// <param name="ordinal">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override int GetInt32(int ordinal)
        {
            return (int)this.CheckType("GetInt32", ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column as a 64-bit signed integer.
        /// </summary>
        /// <param name="ordinal">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override long GetInt64(int ordinal)
        {
            return (long)this.CheckType("GetInt64", ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column as a <see cref="String"/>.
        /// </summary>
        /// <param name="ordinal">The zero-based column index.</param>
        /// <returns>The value of the specified column.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string GetString(int ordinal)
        {
            return (string)this.CheckType("GetString", ordinal);
        }

        /// <summary>
        /// Gets the value of the specified column.
        /// </summary>
        /// <param name="ordinal">The column to be retrieved.</param>
        /// <returns>The value of the specified column.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override object GetValue(int ordinal)
        {
            return this.CheckType("GetValue", ordinal);
        }

        /// <summary>
        /// Populates an array of objects with the column values of the current row.
        /// </summary>
        /// <param name="values">The array into which column values are to be copied.</param>
        /// <returns>The <see cref="System.Int32"/> value.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override int GetValues(object[] values)
        {
            this.CheckCurrentRow("GetValues");
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // Copies no more than both sides can hold. With 3 columns and a 5-slot array, slots
            // 0..2 are filled, 3..4 are left untouched, and the result is 3.
            int realValuesCount = Math.Min(this.curRow.ColumnCount, values.Length);
            for (int i = 0; i < realValuesCount; i++)
            {
                values[i] = this.GetValue(i);
            }

            return realValuesCount;
        }

        #endregion Data Read Methods

        /// <summary>
        /// Gets an object that can be used to obtain localized column values.
        /// </summary>
        /// <param name="ordinal">The ordinal of the column.</param>
        /// <returns>An object that can be used to obtain localized column values for the current row.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object GetProviderSpecificValue(int ordinal)
        {
            this.CheckReaderOpened("GetProviderSpecificValue");
            this.CheckCurrentRowValid();
            // Returns the stored value without the type path used by GetValue.
            return this.curRow.GetRawValue(ordinal);
        }

        /// <summary>
        /// Gets an array of objects that are localized column values.
        /// </summary>
        /// <param name="values">An array of <see cref="T:System.Object">Object</see> to copy the localized column values into.</param>
        /// <returns>The number of instances of <see cref="T:System.Object">Object</see> in the array.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int GetProviderSpecificValues(object[] values)
        {
            this.CheckReaderOpened("GetProviderSpecificValues");
            this.CheckCurrentRowValid();
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // This uses the same bound as GetValues, but stores raw values without going through
            // the checks in GetValue.
            int realValuesCount = Math.Min(this.curRow.ColumnCount, values.Length);
            for (int i = 0; i < realValuesCount; i++)
            {
                values[i] = this.curRow.GetRawValue(i);
            }

            return realValuesCount;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static long GetLength(object value, SqlType type)
        {
            int size = -1;

            if (value is byte[])
            {
                size = ((byte[])value).Length;
            }
            else if (value is char[])
            {
                size = ((char[])value).Length;
            }
            else if (value is string)
            {
                size = ((string)value).Length;
            }

            if (size >= 0)
            {
                switch (type)
                {
                    case SqlType.Ntext:
                    case SqlType.Nvarchar:
                    case SqlType.Nchar:
                        // Ntext, Nvarchar and Nchar report two bytes per character. A 5-character
                        // nvarchar value reports 10, while a 5-element byte[] reports 5.
                        return size * 2;
                    default:
                        return size;
                }
            }

            // Only byte[], char[] and string values have a length here. Any other value, including
            // null or DBNull, reaches this throw.
            throw new InvalidOperationException("Length can be determined only for lob/varlen columns");
        }

        /// <summary>
        /// Gets the name for the field to find.
        /// </summary>
        /// <param name="ordinal">The zero-based column ordinal.</param>
        /// <returns>The name of the field or the empty string (""), if there is no value to return.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string GetName(int ordinal)
        {
            this.CheckReaderOpened("GetName");
            this.CheckCurrentRowValid();
            try
            {
                // Ordinals are zero-based positions in GetColumns, the same order FieldCount
                // counts.
                return this.currentTable.GetColumns()[ordinal].GetColumnName();
            }
            catch (IndexOutOfRangeException)
            {
                throw new ArgumentOutOfRangeException("ordinal");
            }
        }

        /// <summary>
        /// Return an ordinal based on a column name.
        /// </summary>
        /// <param name="name">The column to be retrieved.</param>
        /// <returns>The ordinal of the column.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int GetOrdinal(string name)
        {
            this.CheckReaderOpened("GetOrdinal");
            this.CheckCurrentRowValid();

            // The match is exact and case-sensitive, and the first matching column wins when names
            // repeat.
            int idx = this.currentTable.GetColumns().FindIndex(new Predicate<ColumnMetadata.ColumnInfo>(column => column.GetColumnName() == name));

            if (idx < 0)
            {
                // An unknown name raises ArgumentException, not IndexOutOfRangeException, as the
                // data-reader contract expects for a missing column.
                throw new ArgumentException(string.Format("Column {0} not in table {1}.", name, this.currentTable.GetTableName()));
            }
            
            return idx;
        }

        /// <summary>
        /// Gets the data type of the specified column.
        /// </summary>
        /// <param name="ordinal">The column to be retrieved.</param>
        /// <returns>The data type of the specified item.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override Type GetFieldType(int ordinal)
        {
            this.CheckReaderOpened("GetFieldType");
            this.CheckCurrentRowValid();
            try
            {
                return this.currentTable.GetColumns()[ordinal].GetClrType();
            }
            catch (IndexOutOfRangeException)
            {
                throw new ArgumentOutOfRangeException("ordinal");
            }
        }

        /// <summary>
        /// Gets the name of the source data type.
        /// </summary>
        /// <param name="ordinal">  The zero-based column ordinal.</param>
        /// <returns>A string representing the name of the data type.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string GetDataTypeName(int ordinal)
        {
            this.CheckReaderOpened("GetDataTypeName");
            this.CheckCurrentRowValid();
            // This returns the CLR type's short name, such as "Int32", not a server type name.
            return this.GetFieldType(ordinal).Name;
        }
        
        /// <summary>
        /// Returns a <see cref="T:System.Data.DataTable">DataTable</see> that describes the column metadata of the SqlBackupDataReader.
        /// </summary>
        /// <returns>A <see cref="T:System.Data.DataTable">DataTable</see> that describes the column metadata.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override DataTable GetSchemaTable()
        {
            this.CheckReaderOpened("GetSchemaTable");
            this.CheckCurrentRowValid();
            // The schema table is built once and then reused for every call until Close.
            return this.schemaTable ?? (this.schemaTable = this.CreateSchemaTable()); 
        }
        
        /// <summary>
        /// Gets the type of the provider specific field.
        /// </summary>
        /// <param name="ordinal">The ordinal of the column.</param>
        /// <returns><see cref="Type"/>.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override Type GetProviderSpecificFieldType(int ordinal)
        {
            this.CheckReaderOpened("GetProviderSpecificFieldType");
            this.CheckCurrentRowValid();
            try
            {
                // This returns the column's SqlType as the provider-specific type, while
                // GetFieldType returns the CLR type.
                return this.currentTable.GetColumns()[ordinal].GetSqlType();
            }
            catch (IndexOutOfRangeException)
            {
                throw new ArgumentOutOfRangeException("ordinal");
            }
        }

        /// <summary>
        /// Creates schema table.
        /// </summary>
        /// <returns>{DataTable}.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private DataTable CreateSchemaTable()
        {
            if (this.currentTable == null)
            {
                this.ShouldBeDisposed = true;
            }

            this.CheckCurrentRowValid();

			var schemaTable = new DataTable("SchemaTable")
			{
				Locale = CultureInfo.InvariantCulture
			};

			var colName =
				new DataColumn(SchemaTableColumn.ColumnName, typeof(string));
			var colOrd =
				new DataColumn(SchemaTableColumn.ColumnOrdinal, typeof(int));
			var colSize =
				new DataColumn(SchemaTableColumn.ColumnSize, typeof(int));
			var colPrecision =
				new DataColumn(SchemaTableColumn.NumericPrecision, typeof(short));
			var colScale =
				new DataColumn(SchemaTableColumn.NumericScale, typeof(short));
			var colType =
				new DataColumn(SchemaTableColumn.DataType, typeof(Type));
			var colTypeName =
				new DataColumn(SchemaTableColumn.ProviderType, typeof(int));
			var colLong =
				new DataColumn(SchemaTableColumn.IsLong, typeof(bool));
			var colAllowDBNull =
				new DataColumn(SchemaTableColumn.AllowDBNull, typeof(bool));
			var colReadOnly =
				new DataColumn(SchemaTableOptionalColumn.IsReadOnly, typeof(bool));
			var colRowVersion =
				new DataColumn(SchemaTableOptionalColumn.IsRowVersion, typeof(bool));
			var colUnique =
				new DataColumn(SchemaTableColumn.IsUnique, typeof(bool));
			var colKey =
				new DataColumn(SchemaTableColumn.IsKey, typeof(bool));
			var colAutoIncrement =
				new DataColumn(SchemaTableOptionalColumn.IsAutoIncrement, typeof(bool));
			var colBaseSchema =
				new DataColumn(SchemaTableColumn.BaseSchemaName, typeof(string));
			var colBaseCatalog =
				new DataColumn(SchemaTableOptionalColumn.BaseCatalogName, typeof(string));
			var colBaseTable =
				new DataColumn(SchemaTableColumn.BaseTableName, typeof(string));
			var colBaseColumn =
				new DataColumn(SchemaTableColumn.BaseColumnName, typeof(string));
			var colAutoIncrementBase =
				new DataColumn(SchemaTableOptionalColumn.AutoIncrementSeed, typeof(long));
			var colAutoIncrementBaseInc =
				new DataColumn(SchemaTableOptionalColumn.AutoIncrementStep, typeof(long));
			var colDefaultValue =
				new DataColumn(SchemaTableOptionalColumn.DefaultValue, typeof(object));
			var colExpr =
				new DataColumn(SchemaTableOptionalColumn.Expression, typeof(string));
			var colColumnMapping =
				new DataColumn(SchemaTableOptionalColumn.ColumnMapping, typeof(MappingType));
			var colBaseNamespace =
				new DataColumn(SchemaTableOptionalColumn.BaseTableNamespace, typeof(string));
			var colBaseNamespaceColumn =
				new DataColumn(SchemaTableOptionalColumn.BaseColumnNamespace, typeof(string));

			schemaTable.Columns.AddRange(new[]
			{
				colName, colOrd, colSize, colPrecision, colScale, colType, colTypeName, colLong,
				colAllowDBNull, colReadOnly, colRowVersion, colUnique, colKey, colAutoIncrement,
				colBaseSchema, colBaseCatalog, colBaseTable, colBaseColumn, colAutoIncrementBase,
				colAutoIncrementBaseInc, colDefaultValue, colExpr, colColumnMapping, colBaseNamespace,
				colBaseNamespaceColumn
			});

			var columns = this.currentTable.GetColumns();
			for (int i = 0; i < columns.Count; i++)
			{
				var row = schemaTable.NewRow();
				row[colName] = columns[i].GetColumnName();
				row[colOrd] = i;
				row[colType] = columns[i].GetClrType();
				row[colBaseColumn] = columns[i].GetColumnName();
				schemaTable.Rows.Add(row);
			}

			schemaTable.AcceptChanges();
			return schemaTable;
		}

        /// <summary>
        /// Gets or sets a value indicating whether reader is invalid.
        /// </summary>
        private bool ShouldBeDisposed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.shouldBeDisposed; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this.shouldBeDisposed = value; }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Init()
        {
            // The connection is taken from the command at construction time. Changing the
            // command's connection later does not affect this reader.
            this.connection = this.command.Connection;
            // create and initialize the current (and the first) result set
            this.currentTable = new TableAccess.BackupTable(this.command.CommandText, this.connection);
            // HasRows is fixed here from the table, not from whether Read has succeeded. It stays
            // the same for the reader's whole life.
            this.hasRows = !this.currentTable.IsEmpty();
            // An empty table starts with traversal already ended, so the first Read returns false
            // without touching the enumerator.
            this.istraversalEnd = !this.hasRows;
            this.rowEnumerator = this.currentTable.EnumerateRows().GetEnumerator();
            this.ShouldBeDisposed = false;
        }

        /// <summary>
        /// Throws an exception if this instance is closed.
        /// </summary>
        /// <param name="method">The name of the method.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CheckReaderOpened(string method)
        {
            if (!this.isOpen)
            {
                throw new InvalidOperationException(string.Format("{0}: Reader is closed", method));
            }
        }

        /// <summary>
        /// Throws an exception if current row is invalid.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CheckCurrentRowValid()
        {
            // ShouldBeDisposed is sticky: only Init clears it. Once Close or CheckCurrentRow sets
            // it, every member that calls this check throws until a new reader is built.
            if (this.ShouldBeDisposed)
            {
                throw new InvalidOperationException(string.Format("DataReader for {0} is invalid.", this.currentTable?.GetTableName()));
            }
        }

        /// <summary>
        /// Checks current row.
        /// </summary>
        /// <param name="method">The name of the method.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CheckCurrentRow(string method)
        {
            this.CheckReaderOpened(method);

            // Reading values before the first successful Read, or after Close, leaves one of these
            // null. That permanently marks the reader invalid rather than failing only this call.
            if ((this.curRow == null)
                || (this.rowEnumerator == null)
                || (this.currentTable == null))
            {
                this.ShouldBeDisposed = true;
            }

            this.CheckCurrentRowValid();
        }
    }
}
namespace Devart.SqlBackupReader
{
    using System.Data.Common;
    using System.Data;
    using System;

    /// <summary>
    /// Represents a class that is used to create a specific factory for this provider.
    /// </summary>
    public sealed class SqlBackupFactory : DbProviderFactory
    {
        /// <summary>
        /// A single shared instance serves as the provider factory for this provider.
        /// </summary>
        public static readonly SqlBackupFactory Instance = new SqlBackupFactory();

        /// <summary>
        /// Returns a strongly typed System.Data.Common.DbCommand instance.
        /// </summary>
        /// <returns>A strongly typed System.Data.Common.DbCommand instance.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override DbCommand CreateCommand() => new SqlBackupCommand();

        /// <summary>
        /// Returns a strongly typed System.Data.Common.DbConnection instance.
        /// </summary>
        /// <returns>A strongly typed System.Data.Common.DbConnection instance.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override DbConnection CreateConnection() => new SqlBackupConnection();

        /// <summary>
        /// Returns a strongly typed System.Data.Common.DbParameter instance.
        /// </summary>
        /// <returns>A strongly typed System.Data.Common.DbParameter instance.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override DbParameter CreateParameter() => new Devart.Data.SQLite.SQLiteParameter();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override DbDataAdapter CreateDataAdapter()
        {
            return BackupMetadataFactory.Instance.CreateDataAdapter();
        }
    }
}
