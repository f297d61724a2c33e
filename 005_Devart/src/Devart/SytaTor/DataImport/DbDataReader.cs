using System;
using System.Data;
using System.Data.Common;
using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// Data reader wrapper that can limit the number of records read.
	/// </summary>
	internal class DbDataReader : IDataReader
	{
		/// <summary>
		/// The limit starts at -1, meaning no cap on rows read.
		/// </summary>
		public DbDataReader(IDataReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			this.underlyingReader = reader;
			this.count = 0;
			this.MaxAllowedReadsCount = -1;
		}

		/// <summary>
		/// Column names from the underlying schema are rewritten by
		/// FileReader.BuildSchemaTableInfoTableNames; the ColumnName column is made writable only
		/// for that and locked again afterwards.
		/// </summary>
		private DataTable InternalGetSchemaTable()
		{
			DataTable dataTable = null;
			try
			{
				dataTable = underlyingReader.GetSchemaTable();
			}
			catch (Exception ex)
			{
				throw new MessageException(ex.Message);
			}
			string[] names = new string[dataTable.Rows.Count];
			for (int i = 0; i < names.Length; i++)
			{
				names[i] = dataTable.Rows[i][SchemaTableColumn.ColumnName] as string;
			}
			FileReader.MakeColumnNamesUnique(names);
			dataTable.Columns[SchemaTableColumn.ColumnName].ReadOnly = false;
			for (int j = 0; j < names.Length; j++)
			{
				dataTable.Rows[j][SchemaTableColumn.ColumnName] = names[j];
			}
			dataTable.Columns[SchemaTableColumn.ColumnName].ReadOnly = true;
			return dataTable;
		}

		#region IDataReader Members

		/// <summary>
		/// Closes the data reading object
		/// </summary>
		public void Close()
		{
			underlyingReader.Close();
		}

		/// <summary>
		/// Gets the nesting depth.
		/// </summary>
		public int Depth
		{
			get { return underlyingReader.Depth; }
		}

		/// <summary>
		/// Returns DataTable schema.
		/// </summary>
		/// <returns></returns>
		public DataTable GetSchemaTable()
		{
			return InternalGetSchemaTable();
		}

		/// <summary>
		/// Checks if the data reading object is closed.
		/// </summary>
		public bool IsClosed
		{
			get { return underlyingReader.IsClosed; }
		}

		/// <summary>
		/// Advances to the next result.
		/// </summary>
		/// <returns></returns>
		public bool NextResult()
		{
			return underlyingReader.NextResult();
		}

		/// <summary>
		/// Gets the new record.
		/// </summary>
		/// <returns></returns>
		public bool Read()
		{
			bool result = underlyingReader.Read();
			if (result)
			{
				this.count++;
			}
			// A negative cap disables the limit.
			if (this.MaxAllowedReadsCount >= 0 && this.count > this.MaxAllowedReadsCount)
			{
				return false;
			}
			return result;
		}

		/// <summary>
		/// Gets the number of rows changed, inserted or deleted by the execution of the SQL statement.
		/// </summary>
		public int RecordsAffected
		{
			get { return underlyingReader.RecordsAffected; }
		}

		#endregion

		#region IDataRecord method members

		/// <summary>
		/// Releases the underlying data reading object.
		/// </summary>
		public void Dispose()
		{
			underlyingReader.Dispose();
		}

		/// <summary>
		/// Gets the number of columns set in the data reading object.
		/// </summary>
		public int FieldCount
		{
			get { return underlyingReader.FieldCount; }
		}

		///<summary>
		///Gets the boolean.
		///</summary>
		public bool GetBoolean(int i)
		{
			return underlyingReader.GetBoolean(i);
		}

		///<summary>
		///Gets the byte value.
		///</summary>
		public byte GetByte(int i)
		{
			return underlyingReader.GetByte(i);
		}

		///<summary>
		///Reads the stream.
		///</summary>
		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			return underlyingReader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
		}

		///<summary>
		///Gets the character value of the specified column.
		///</summary>
		public char GetChar(int i)
		{
			return underlyingReader.GetChar(i);
		}

		///<summary>
		///Reads a stream of characters from the current row.
		///</summary>
		///<returns>The actual number of characters read.</returns>
		///<filterpriority>2</filterpriority>
		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
		{
			return underlyingReader.GetChars(i, fieldoffset, buffer, bufferoffset, length);
		}

		///<summary>
		///Returns the data provider specific value of an object in the specified column.
		///</summary>
		public IDataReader GetData(int i)
		{
			return underlyingReader.GetData(i);
		}

		///<summary>
		///Returns the data provider specific type name of an object in the specified column.
		///</summary>
		public string GetDataTypeName(int i)
		{
			return underlyingReader.GetDataTypeName(i);
		}

		///<summary>
		///Gets the date and time data value of the specified field.
		///</summary>
		///<returns>The date and time data value of the specified field.</returns>
		///<filterpriority>1</filterpriority>
		public DateTime GetDateTime(int i)
		{
			return underlyingReader.GetDateTime(i);
		}

		///<summary>
		///Gets the fixed-position numeric value of the specified field.
		///</summary>
		///<returns>The fixed-position numeric value of the specified field.</returns>
		///<filterpriority>1</filterpriority>
		public decimal GetDecimal(int i)
		{
			return underlyingReader.GetDecimal(i);
		}

		///<summary>
		///Gets the double-precision floating point number of the specified field.
		///</summary>
		///<returns>The double-precision floating point number of the specified field.</returns>
		///<filterpriority>1</filterpriority>
		public double GetDouble(int i)
		{
			return underlyingReader.GetDouble(i);
		}

		///<summary>
		///Returns the System.Type that is the data type of the object.
		///</summary>
		///<filterpriority>1</filterpriority>
		public Type GetFieldType(int i)
		{
			return underlyingReader.GetFieldType(i);
		}

		///<summary>
		///Gets the single-precision floating point number of the specified field.
		///</summary>
		///<returns>The single-precision floating point number of the specified field.</returns>
		///<filterpriority>1</filterpriority>
		public float GetFloat(int i)
		{
			return underlyingReader.GetFloat(i);
		}

		///<summary>
		///Returns the GUID value of the specified field.
		///</summary>
		///<returns>The GUID value of the specified field.</returns>
		///<filterpriority>1</filterpriority>
		public Guid GetGuid(int i)
		{
			return underlyingReader.GetGuid(i);
		}

		///<summary>
		///Gets the 16-bit signed integer value of the specified field.
		///</summary>
		///<returns>The 16-bit signed integer value of the specified field.</returns>
		///<filterpriority>1</filterpriority>
		public short GetInt16(int i)
		{
			return underlyingReader.GetInt16(i);
		}

		///<summary>
		///Gets the 32-bit signed integer value of the specified field.
		///</summary>
		///<returns>The 32-bit signed integer value of the specified field.</returns>
		///<filterpriority>1</filterpriority>
		public int GetInt32(int i)
		{
			return underlyingReader.GetInt32(i);
		}

		///<summary>
		///Gets the 64-bit signed integer value of the specified field.
		///</summary>
		///<returns>The 64-bit signed integer value of the specified field.</returns>
		///<filterpriority>1</filterpriority>
		public long GetInt64(int i)
		{
			return underlyingReader.GetInt64(i);
		}

		///<summary>
		///Gets the name for the field to find.
		///</summary>
		///<returns>The name of the field or the empty string (""), if there is no value to return.</returns>
		///<filterpriority>1</filterpriority>
		public string GetName(int i)
		{
			return underlyingReader.GetName(i);
		}

		///<summary>
		///Gets the column ordinal given the name of the column.
		///</summary>
		public int GetOrdinal(string name)
		{
			return underlyingReader.GetOrdinal(name);
		}

		///<summary>
		///Gets the string value of the specified field.
		///</summary>
		///<returns>The string value of the specified field.</returns>
		///<filterpriority>1</filterpriority>
		public string GetString(int i)
		{
			return underlyingReader.GetString(i);
		}

		///<summary>
		///Gets the value of the specified column in its native format given the column ordinal.
		///</summary>
		///<returns>The value of the specified column in its native format.</returns>
		///<filterpriority>1</filterpriority>
		public object GetValue(int i)
		{
			return underlyingReader.GetValue(i);
		}

		///<summary>
		///Gets all the attribute columns in the current row.
		///</summary>
		///<returns>The number of instances of System.Object in the array.</returns>
		///<filterpriority>1</filterpriority>
		public int GetValues(object[] values)
		{
			return underlyingReader.GetValues(values);
		}

		///<summary>
		///Returns whether the specified field is set to null.
		///</summary>
		///<returns>True if the specified field is set to null; otherwise, false.</returns>
		///<filterpriority>1</filterpriority>
		public bool IsDBNull(int i)
		{
			return underlyingReader.IsDBNull(i);
		}

		///<summary>
		///Gets the <see cref="T:System.Object" /> with the specified name.
		///</summary>
		///<value></value>
		///<filterpriority>1</filterpriority>
		public object this[string name] => underlyingReader[name];

		///<summary>
		///Gets the <see cref="T:System.Object" /> with the specified name.
		///</summary>
		///<value></value>
		///<filterpriority>1</filterpriority>
		public object this[int i] => underlyingReader[i];

		#endregion

		/// <summary>
		/// Negative means unlimited; 0 or more caps the rows Read reports.
		/// </summary>
		public int MaxAllowedReadsCount { get; set; }

		private readonly IDataReader underlyingReader;
		private int count;
	}
}
