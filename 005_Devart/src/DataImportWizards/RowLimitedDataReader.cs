/*
 * Wraps another data reader and passes every call through unchanged except two. Read stops
 * reporting rows once a set count is exceeded, and GetSchemaTable returns the schema with
 * duplicate column names made unique. The limit starts at -1, which means no limit, and can be
 * changed through SetMaxReadsCount. Closing or disposing the wrapper closes or disposes the
 * wrapped reader.
 */
using System;
using System.Data;
using System.Data.Common;
using Devart.SytaTor.DataImport;
using Devart.Shell;

namespace DataImportWizards
{
    class RowLimitedDataReader : IDataReader
    {
        private IDataReader reader;

        /// <summary>
        /// Counts the rows the wrapped reader actually returned, including the one that goes past
        /// the limit.
        /// </summary>
        private int readsCount;

        private int maxReadsCount;

        public RowLimitedDataReader(IDataReader srcReader)
        {
            if (srcReader == null)
                throw new ArgumentNullException("reader");

            this.reader = srcReader;
            this.readsCount = 0;
            // -1 turns the limit off, because Read checks only non-negative values.
            SetMaxReadsCount(-1);
        }

        /// <summary>
        /// The schema is rebuilt from the wrapped reader's schema on every GetSchemaTable call. Any
        /// error while fetching it is reported as a message exception that carries only the
        /// original message.
        /// </summary>
        private DataTable GetSchemaTableWithUniqueNames()
        {
            DataTable schemaTable = null;

            try
            {
                schemaTable = this.reader.GetSchemaTable();
            }
            catch (Exception e)
            {
                throw new MessageException(e.Message);
            }

            // The names are copied into an array for FileReader.MakeColumnNamesUnique and written
            // back afterwards, so the schema rows end up with whatever names that call leaves in
            // the array.
            string[] columnNames = new string[schemaTable.Rows.Count];
            for (int i = 0; i < columnNames.Length; i++)
                columnNames[i] = schemaTable.Rows[i][SchemaTableColumn.ColumnName] as string;

            FileReader.MakeColumnNamesUnique(columnNames);

            // ColumnName is made writable only for the write-back and is read-only again when the
            // table is returned.
            schemaTable.Columns[SchemaTableColumn.ColumnName].ReadOnly = false;
            for (int i = 0; i < columnNames.Length; i++)
                schemaTable.Rows[i][SchemaTableColumn.ColumnName] = columnNames[i];
            schemaTable.Columns[SchemaTableColumn.ColumnName].ReadOnly = true;

            return schemaTable;
        }

        #region IDataReader Members
        public void Close()
        {
            this.reader.Close();
        }

        public int Depth
        {
            get { return this.reader.Depth; }
        }

        public DataTable GetSchemaTable()
        {
            return this.GetSchemaTableWithUniqueNames();
        }

        public bool IsClosed
        {
            get { return this.reader.IsClosed; }
        }

        public bool NextResult()
        {
            return this.reader.NextResult();
        }

        /// <summary>
        /// Each call still advances the wrapped reader, even past the limit. With a limit of 3,
        /// calls one to three return rows, and the fourth moves readsCount to 4 and returns false.
        /// With a limit of 0, the first call returns false.
        /// </summary>
        public bool Read()
        {
            bool result = this.reader.Read();
            if (result)
                readsCount++;
            // The counter is compared after the increment, so the row that crosses the limit is
            // read from the source but hidden from the caller.
            if (GetMaxReadsCount() >= 0 && readsCount > GetMaxReadsCount())
                return false;

            return result;
        }

        public int RecordsAffected
        {
            get { return this.reader.RecordsAffected; }
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            this.reader.Dispose();
        }
        #endregion

        #region IDataRecord Members
        public int FieldCount
        {
            get { return this.reader.FieldCount; }
        }

        public bool GetBoolean(int i)
        {
            return this.reader.GetBoolean(i);
        }

        public byte GetByte(int i)
        {
            return this.reader.GetByte(i);
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            return this.reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
        }

        public char GetChar(int i)
        {
            return this.reader.GetChar(i);
        }

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            return this.reader.GetChars(i, fieldoffset, buffer, bufferoffset, length);
        }

        public IDataReader GetData(int i)
        {
            return this.reader.GetData(i);
        }

        public string GetDataTypeName(int i)
        {
            return this.reader.GetDataTypeName(i);
        }

        public DateTime GetDateTime(int i)
        {
            return this.reader.GetDateTime(i);
        }

        public decimal GetDecimal(int i)
        {
            return this.reader.GetDecimal(i);
        }

        public double GetDouble(int i)
        {
            return this.reader.GetDouble(i);
        }

        public Type GetFieldType(int i)
        {
            return this.reader.GetFieldType(i);
        }

        public float GetFloat(int i)
        {
            return this.reader.GetFloat(i);
        }

        public Guid GetGuid(int i)
        {
            return this.reader.GetGuid(i);
        }

        public short GetInt16(int i)
        {
            return this.reader.GetInt16(i);
        }

        public int GetInt32(int i)
        {
            return this.reader.GetInt32(i);
        }

        public long GetInt64(int i)
        {
            return this.reader.GetInt64(i);
        }

        public string GetName(int i)
        {
            return this.reader.GetName(i);
        }

        public int GetOrdinal(string name)
        {
            return this.reader.GetOrdinal(name);
        }

        public string GetString(int i)
        {
            return this.reader.GetString(i);
        }

        public object GetValue(int i)
        {
            return this.reader.GetValue(i);
        }

        public int GetValues(object[] values)
        {
            return this.reader.GetValues(values);
        }

        public bool IsDBNull(int i)
        {
            return this.reader.IsDBNull(i);
        }

        public object this[string name]
        {
            get { return this.reader[name]; }
        }

        public object this[int i]
        {
            get { return this.reader[i]; }
        }
        #endregion

        public int GetMaxReadsCount()
        {
            return maxReadsCount;
        }

        /// <summary>
        /// The new limit takes effect on the next Read; the rows already counted are not reset.
        /// </summary>
        public void SetMaxReadsCount(int value)
        {
            maxReadsCount = value;
        }
    }
}
