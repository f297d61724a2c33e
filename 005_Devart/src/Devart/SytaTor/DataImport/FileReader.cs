using System.Data.Common;
using System;
using System.Collections;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.CompilerServices;
namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// Represents the base reader of import data source files.
	/// </summary>
	public abstract class FileReader : IDataReader, IDataRecord
	{
		private bool isClosed;
		private DataImportOptions options;
		private bool hasData;
		private RecordItem[] buffer;
		private DataTable schemaTable;
		private int readsCount;
		private int maximumAllowedReadsCount;

		/// <summary>
		/// Initializes a new instance of the <see cref="FileReader"/> class with specific <see cref="DataImportOptions"/>.
		/// </summary>
		/// <param name="options">The import options.</param>
		protected FileReader(DataImportOptions options)
		{
			this.options = options;
			this.readsCount = 0;
			// A negative limit means reads are not capped; Read only enforces the limit when it is
			// zero or more.
			this.MaxAllowedReadsCount = -1;
		}

		/// <summary>
		/// Gets the depth of nesting for the current row (always zero).
		/// </summary>
		public int Depth
		{
			get
			{
				this.CheckState();
				return 0;
			}
		}

		/// <summary>
		/// Gets a closed status of reader.
		/// </summary>
		public bool IsClosed
		{
			get
			{
				return this.isClosed;
			}
		}

		/// <summary>
		/// Gets the number of rows changed, inserted, or deleted by execution of the SQL statement (not supported).
		/// </summary>
		public int RecordsAffected
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Gets an indexer of reader read columns for specific name.
		/// </summary>
		/// <param name="name">The name of the column.</param>
		public object this[string name]
		{
			get
			{
				return this.GetValue(this.GetOrdinal(name));
			}
		}

		/// <summary>
		/// Gets an indexer of reader read columns for specific index.
		/// </summary>
		/// <param name="i">The index of the column.</param>
		public object this[int i]
		{
			get
			{
				return this.GetValue(i);
			}
		}

		/// <summary>
		/// Gets the maximum reads count.
		/// </summary>
		public int MaxAllowedReadsCount
		{
			get
			{
				return this.maximumAllowedReadsCount;
			}
			set
			{
				this.maximumAllowedReadsCount = value;
			}
		}

		/// <summary>
		/// Closes the reader.
		/// </summary>
		public void Close()
		{
			this.isClosed = true;
			this.CloseInternal();
		}



		/// <summary>
		/// Comptute schema table for reader.
		/// </summary>
		/// <returns>The schema table.</returns>
		public DataTable GetSchemaTable()
		{
			if (this.schemaTable == null)
			{
				this.schemaTable = this.BuildSchemaTable();
			}

			return this.schemaTable;
		}

		/// <summary>
		/// Moves the reader to next result (not supported).
		/// </summary>
		/// <returns>Always throws NotSupportedException.</returns>
		public bool NextResult()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Reads the next row.
		/// </summary>
		/// <returns>true, if read is success; otherwise, false.</returns>
		public bool Read()
		{
			this.CheckState();
			// The schema is built lazily on the first Read if GetSchemaTable was not called, so
			// FillSchemaTable runs once per reader either way.
			if (this.schemaTable == null)
			{
				this.schemaTable = this.BuildSchemaTable();
			}

			// A source with no columns yields no rows, and ReadInternal is never called for it.
			if (this.schemaTable.Rows.Count == 0)
			{
				return false;
			}

			// DataReady keeps the value returned by ReadInternal, so getters stay usable on the
			// last row even when the limit below makes Read return false.
			this.hasData = this.ReadInternal();
			if (this.hasData)
			{
				this.readsCount++;
			}

			// The limit check runs after the row is counted: with a limit of 2, the third
			// successful ReadInternal makes readsCount 3 and Read returns false. Rows past the
			// limit are still pulled from the source on every later call.
			return this.MaxAllowedReadsCount >= 0 && this.readsCount > this.MaxAllowedReadsCount ? false : this.hasData;
		}

		/// <summary>
		/// Frees resources before the reader is reclaimed by garbage collection.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Gets the number of fields for current row ready to reading.
		/// If there is no buffer returns -1; if data is not ready returns zero.
		/// </summary>
		public int FieldCount
		{
			get
			{
				// Null buffer means the subclass has not allocated row storage yet; this is
				// distinct from zero, which means storage exists but no row is current.
				if (this.Buffer == null)
				{
					return -1;
				}

				return this.DataReady ? this.Buffer.Length : 0;
			}
		}

		/// <summary>
		/// Gets the value of type Boolean for the column with specified index.
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <returns>The boolean value.</returns>
		public bool GetBoolean(int i)
		{
			this.CheckGetValue(i);
			return this.Buffer[i].Boolean;
		}

		/// <summary>
		/// Gets the value of type Byte for the column with specified index.
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <returns>The byte value.</returns>
		public byte GetByte(int i)
		{
			this.CheckGetValue(i);
			return this.Buffer[i].Byte;
		}
		/// <summary>
		/// Reads a stream of bytes from the specified column offset into the buffer as an array, starting at the given buffer offset  (always throws exception - not supported).
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <param name="fieldOffset">fieldOffset The index within the field from which to start the read operation.</param>
		/// <param name="buffer">buffer The buffer into which to read the stream of bytes.</param>
		/// <param name="bufferoffset">bufferoffset The index for buffer to start the read operation.</param>
		/// <param name="length">length The number of bytes to read.</param>
		/// <returns>Always throws NotSupportedException.</returns>
		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets the value of the specified column as a single character (always throws NotSupportedException).
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <returns>Always throws NotSupportedException.</returns>
		public char GetChar(int i)
		{
			throw new NotSupportedException();
		}
		/// <summary>
		/// Reads a stream of characters from the specified column offset into the buffer as an array, starting at the given buffer offset (always throws exception - not supported).
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <param name="fieldoffset">The index within the row from which to start the read operation.</param>
		/// <param name="buffer">The buffer into which to read the stream of bytes.</param>
		/// <param name="bufferoffset">The index for buffer to start the read operation.</param>
		/// <param name="length">The number of bytes to read.</param>
		/// <returns>The actual number of characters read (always throws NotSupportedException).</returns>
		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets an System.Data.IDataReader for the column with specified index  (always throws exception - not supported).
		/// </summary>
		/// <param name="i">the index of the field to find.</param>
		/// <returns>A System.Data.IDataReader instance always throws NotSupportedException.</returns>
		public IDataReader GetData(int i)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets the data type information for the specified field  (always throws exception - not supported).
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <returns>Always throws NotSupportedException.</returns>
		public string GetDataTypeName(int i)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets the value of type DateTime for the column with specified index.
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <returns>The date time value.</returns>
		public DateTime GetDateTime(int i)
		{
			this.CheckGetValue(i);
			return this.Buffer[i].DateTime;
		}

		/// <summary>
		/// Gets the value of type Decimal for the column with specified index.
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <returns>The decimal value.</returns>
		public decimal GetDecimal(int i)
		{
			this.CheckGetValue(i);
			return this.Buffer[i].Decimal;
		}

		/// <summary>
		/// Gets the value of type Double for the column with specified index.
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <returns>The double value.</returns>
		public double GetDouble(int i)
		{
			this.CheckGetValue(i);
			return this.Buffer[i].Double;
		}

		/// <summary>
		/// Gets the field type for the column with specified index.
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <returns>The System.Type value.</returns>
		public Type GetFieldType(int i)
		{
			// Reads straight from the schema, so it works before the first Read and does not check
			// that the reader is open; an index outside the schema throws from the row collection.
			return this.GetSchemaTable().Rows[i][SchemaTableColumn.DataType] as Type;
		}

		/// <summary>
		/// Gets the value of type Single for the column with specified index.
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <returns>The float value.</returns>
		public float GetFloat(int i)
		{
			this.CheckGetValue(i);
			return this.Buffer[i].Single;
		}

		/// <summary>
		/// Gets the guid value for the column with specified index (always throws exception - not supported).
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <returns>Always throws NotSupportedException.</returns>
		public Guid GetGuid(int i)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets the value of type Int16 for the column with specified index.
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <returns>The int16 value.</returns>
		public short GetInt16(int i)
		{
			this.CheckGetValue(i);
			return this.Buffer[i].Int16;
		}

		/// <summary>
		/// Gets the value of type Int32 for the column with specified index.
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <returns>The int32 value.</returns>
		public int GetInt32(int i)
		{
			this.CheckGetValue(i);
			return this.Buffer[i].Int32;
		}

		/// <summary>
		/// Gets the value of type Int64 for the column with specified index.
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <returns>The int64 value.</returns>
		public long GetInt64(int i)
		{
			this.CheckGetValue(i);
			return this.Buffer[i].Int64;
		}

		/// <summary>
		/// Gets the name of the field with specified index.
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <returns>The field name.</returns>
		public string GetName(int i)
		{
			return this.GetSchemaTable().Rows[i][SchemaTableColumn.ColumnName] as string;
		}

		/// <summary>
		/// Gets the index of the named field.
		/// </summary>
		/// <param name="name">The name of the field to find.</param>
		/// <returns>The index of the named field.</returns>
		public int GetOrdinal(string name)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}

			DataTable schema = this.GetSchemaTable();

			// case-sensitive search first
			for (int index = 0; index < schema.Rows.Count; ++index)
			{
				if (string.Compare(name, (string)schema.Rows[index][SchemaTableColumn.ColumnName], StringComparison.Ordinal) == 0)
				{
					return index;
				}
			}

			// then case-insensitive
			for (int index = 0; index < schema.Rows.Count; ++index)
			{
				if (string.Compare(name, (string)schema.Rows[index][SchemaTableColumn.ColumnName], StringComparison.OrdinalIgnoreCase) == 0)
				{
					return index;
				}
			}

			// The parameter name is passed as the message, which follows the data reader
			// convention of throwing IndexOutOfRangeException for an unknown column.
			throw new IndexOutOfRangeException("name");
		}

		/// <summary>
		/// Gets the value of type String for the column with specified index.
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <returns>The string value.</returns>
		public string GetString(int i)
		{
			this.CheckGetValue(i);
			return this.Buffer[i].String;
		}

		/// <summary>
		/// Gets the value of the specified column in its native format given the column index (by index, not column name).
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <returns>The value of the specified column.</returns>
		public object GetValue(int i)
		{
			this.CheckGetValue(i);
			return this.Buffer[i].Value;
		}
		/// <summary>
		/// Gets all the attribute fields in the collection for the current record.
		/// </summary>
		/// <param name="values">The values array to copy DataReader's internal buffer to.</param>
		/// <returns>The number of instances of System.Object in the array.</returns>
		public int GetValues(object[] values)
		{
			this.CheckGetValue();
			// Copies at most as many values as the schema has columns; a shorter array gets a
			// prefix and the return value tells how many were filled.
			int min = values.Length < this.schemaTable.Rows.Count ? values.Length : this.schemaTable.Rows.Count;
			for (int i = 0; i < min; ++i)
			{
				values[i] = this.Buffer[i].Value;
			}

			return min;
		}

		/// <summary>
		/// Gets a value indicating whether the column with specified index contains a null value.
		/// </summary>
		/// <param name="i">The index of the field to find.</param>
		/// <returns>true if the field contains an null value; otherwise, false.</returns>
		public bool IsDBNull(int i)
		{
			// Only checks that a row is current, not the index range, so a bad index fails from
			// the buffer array instead.
			this.CheckGetValue();
			return this.Buffer[i].IsNull;
		}

		/// <summary>
		/// Gets the import options.
		/// </summary>
		public DataImportOptions Options
		{
			get
			{
				return this.options;
			}
		}
		/// <summary>
		/// Gets and sets a value indecating if reader has read data or not.
		/// </summary>
		protected bool DataReady
		{
			get
			{
				return this.hasData;
			}

			set
			{
				this.hasData = value;
			}
		}

		/// <summary>
		/// Gets and sets an internal data buffer for reader.
		/// </summary>
		protected RecordItem[] Buffer
		{
			get
			{
				return this.buffer;
			}

			set
			{
				this.buffer = value;
			}
		}
		/// <summary>
		/// Gets the schema table.
		/// </summary>
		protected DataTable SchemaTable
		{
			get
			{
				return this.schemaTable;
			}
		}

		/// <summary>
		/// Computes the schema table of reader.
		/// </summary>
		/// <param name="table">The schema table.</param>
		protected abstract void FillSchemaTable(DataTable table);

		/// <summary>
		/// Reads next row data for file.
		/// </summary>
		/// <returns>true if read ok; otherwise, false.</returns>
		protected abstract bool ReadInternal();

		/// <summary>
		/// Overriden in child classes to close it.
		/// </summary>
		protected virtual void CloseInternal()
		{
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing"><b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
			{
				return;
			}

			// Close runs first so subclasses release their sources through CloseInternal before
			// options and buffer are dropped.
			this.Close();
			this.options = null;
			this.buffer = null;
		}

		/// <summary>
		/// Chesks the status and validaty of state for getting value.
		/// </summary>
		protected void CheckGetValue()
		{
			if (!this.DataReady)
			{
				throw new InvalidOperationException("Data is not ready.");
			}
		}

		/// <summary>
		/// Chesks the status and validaty of state for specific index for getting value.
		/// </summary>
		/// <param name="i">Index of specified field.</param>
		protected void CheckGetValue(int i)
		{
			this.CheckGetValue();
			// Rows come only after the schema exists, yet this guards subclasses that set
			// DataReady themselves before any Read.
			if (this.schemaTable == null)
			{
				throw new InvalidOperationException("Metadata is not ready.");
			}

			if (i < 0 || i >= this.schemaTable.Rows.Count)
			{
				throw new IndexOutOfRangeException();
			}
		}

		/// <summary>
		/// Checks readers state.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CheckState()
		{
			if (this.isClosed)
			{
				throw new InvalidOperationException("Data reader is closed.");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private DataTable BuildSchemaTable()
		{
			DataTable schemaTable = this.CreateSchemaTable();
			this.FillSchemaTable(schemaTable);

			return schemaTable;
		}


		/// <summary>
		/// Finds the first free name made of the base name and a numeric suffix and registers it.
		/// </summary>
		/// <param name="usedNames">The lower-case names already in use.</param>
		/// <param name="name">The base name; receives the generated name.</param>
		/// <param name="columnIndex">The index of the column.</param>
		/// <param name="suffix">The first suffix to try.</param>
		/// <returns>The suffix used for the generated name.</returns>
		private static int InternalGenerateColumnName(Hashtable usedNames, ref string name, int columnIndex, int suffix)
		{
			// Tries suffixes upward until one is free; names are compared in lower case, so
			// "Column1" and "column1" clash.
			for (;;)
			{
				string candidate = name + suffix.ToString(CultureInfo.InvariantCulture);
				string lcName = candidate.ToLower(CultureInfo.InvariantCulture);
				if (!usedNames.Contains(lcName))
				{
					// candidate name is OK
					name = candidate;
					// The new name is registered at once so later columns in the same pass cannot
					// take it.
					usedNames.Add(lcName, columnIndex);
					return suffix;
				}

				++suffix;
			}
		}

		/// <summary>
		/// Generates column names to cover for no names or duplicated names.
		/// </summary>
		/// <param name="columns">The column names to make unique.</param>
		internal static void MakeColumnNamesUnique(string[] columns)
		{
			int count = columns.Length;
			Hashtable usedNames = new Hashtable(count);

			// find the first duplicated or null column name
			int firstdup = count;
			for (int index = count - 1; index >= 0; --index)
			{
				string name = columns[index];
				if ((null != name) && (0 < name.Length))
				{
					name = name.ToLower(CultureInfo.InvariantCulture);
					if (usedNames.Contains(name))
					{
						firstdup = Math.Min(firstdup, (int)usedNames[name]);
					}

					usedNames[name] = index;
				}
				else
				{
					// Null and empty names are normalized to empty so the second pass can tell
					// them apart with a length check.
					columns[index] = string.Empty;
					firstdup = index;
				}
			}

			// The suffix for generated "Column" names carries over between blank columns, so three
			// blanks become Column1, Column2, Column3 unless a name is already taken.
			int suffix = 1;
			// Columns before firstdup are already unique and keep their names.
			for (int index = firstdup; count > index; ++index)
			{
				string name = columns[index];

				if (0 == name.Length)
				{
					columns[index] = "Column";
					suffix = InternalGenerateColumnName(usedNames, ref columns[index], index, suffix);
				}
				else
				{
					name = name.ToLower(CultureInfo.InvariantCulture);
					// Only the first occurrence keeps its name; for "A", "a", "A" the result is
					// "A", "a1", "A2", because "a1" is already registered when the third column
					// looks for a name.
					if (index != (int)usedNames[name])
					{
						// Duplicates restart at suffix 1 for each column; names already taken are
						// skipped by the loop above.
						InternalGenerateColumnName(usedNames, ref columns[index], index, 1);
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void BuildSchemaTableColumns(DataTable table)
		{
			table.Columns.Add(SchemaTableColumn.ColumnName, typeof(string));
			// The defaults let FillSchemaTable add rows with only the fields it knows; unset flags
			// read as false and sizes as -1.
			table.Columns.Add(SchemaTableColumn.ColumnOrdinal, typeof(int)).DefaultValue = 0;
			table.Columns.Add(SchemaTableColumn.ColumnSize, typeof(int)).DefaultValue = -1;
			table.Columns.Add(SchemaTableColumn.NumericPrecision, typeof(short));
			table.Columns.Add(SchemaTableColumn.NumericScale, typeof(short));
			table.Columns.Add(SchemaTableColumn.DataType, typeof(Type));
			table.Columns.Add(SchemaTableColumn.ProviderType, typeof(int)).DefaultValue = -1;
			table.Columns.Add(SchemaTableColumn.IsLong, typeof(bool)).DefaultValue = false;
			table.Columns.Add(SchemaTableColumn.AllowDBNull, typeof(bool)).DefaultValue = false;
			table.Columns.Add(SchemaTableColumn.IsUnique, typeof(bool)).DefaultValue = false;
			table.Columns.Add(SchemaTableColumn.IsKey, typeof(bool)).DefaultValue = false;
			table.Columns.Add(SchemaTableColumn.BaseSchemaName, typeof(string));
			table.Columns.Add(SchemaTableColumn.BaseTableName, typeof(string));
			table.Columns.Add(SchemaTableColumn.BaseColumnName, typeof(string));
		}

		/// <summary>
		/// Creates the schema table instance for this reader.
		/// </summary>
		/// <returns>Table description.</returns>
		private DataTable CreateSchemaTable()
		{
			var schemaTable = new DataTable("SchemaTable");
			schemaTable.Locale = CultureInfo.InvariantCulture;
			schemaTable.MinimumCapacity = 10;
			this.BuildSchemaTableColumns(schemaTable);
			for (int i = 0; i < schemaTable.Columns.Count; i++)
			{
				// Columns become read-only once defined, so subclasses must set all values when
				// adding rows, since later edits throw.
				schemaTable.Columns[i].ReadOnly = true;
			}

			return schemaTable;
		}


	}
}
