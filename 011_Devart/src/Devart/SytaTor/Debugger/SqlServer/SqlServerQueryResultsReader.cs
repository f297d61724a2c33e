/*
 * Buffers one result set of a live reader in memory so the debugger can read it later as an
 * ordinary DbDataReaderBase. Fill copies the schema, column names and types and every row, both
 * plain and provider-specific values, then moves the source to its next result. Read then steps
 * through the buffered rows by index. Fill must run before Read or any getter, and each call
 * replaces the previous buffer. Close does nothing, so the source reader stays open under its
 * owner.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Devart.Common;

namespace Devart.SytaTor.Debugger.SqlServer
{
	public class SqlServerQueryResultsReader : DbDataReaderBase, IDebugQueryResultsReader
	{
		private readonly DbDataReaderBase reader;
		/// <summary>
		/// items and pitems are parallel lists: entry k of each holds the same row, read through
		/// GetValues and through GetProviderSpecificValues respectively.
		/// </summary>
		private readonly List<object[]> items;
		private readonly List<object[]> pitems;
		private int depth;
		private int fieldsCount;
		private DataTable schemaTable;
		private string[] typeNames;
		private string[] names;
		private Type[] fieldTypes;
		/// <summary>
		/// Maps each column name to its ordinal. Duplicate names keep the last ordinal, so columns
		/// "id" and "id" map "id" to 1.
		/// </summary>
		private readonly Dictionary<string, int> fieldIds;
		/// <summary>
		/// Starts at -1 so that the first Read moves to row 0; it is reset by Fill.
		/// </summary>
		private int current = -1;

		public SqlServerQueryResultsReader(DbDataReaderBase reader)
			: base(CommandBehavior.Default)
		{
			this.reader = reader;
			items = new List<object[]>();
			pitems = new List<object[]>();
			fieldIds = new Dictionary<string, int>();
		}

		public override object this[int i]
		{
			get
			{
				// Indexes the current buffered row directly. Before the first Read (current -1) or
				// after the last row, the list throws ArgumentOutOfRangeException.
				return items[current][i];
			}
		}

		public override object this[string name]
		{
			get
			{
				// An unknown name gives ordinal -1, so indexing the row then throws
				// IndexOutOfRangeException.
				return items[current][GetOrdinal(name)];
			}
		}

		public override int Depth
		{
			get
			{
				return depth;
			}
		}

		public override bool IsClosed
		{
			get
			{
				return false;
			}
		}

		public override int FieldCount
		{
			get
			{
				return fieldsCount;
			}
		}

		public override int RecordsAffected
		{
			// Reports the number of buffered rows, not a count that came from the server.
			get { return items.Count; }
		}

		public override bool EndOfData
		{
			get
			{
				// With zero buffered rows, the first Read sets current to 0, which already equals
				// items.Count, so Read returns false.
				return current >= items.Count;
			}
		}

		protected override bool IsValidRow
		{
			get { return true; }
		}

		#region IDebugQueryResultsReader Members

		public bool Fill()
		{
			current = -1;
			items.Clear();
			pitems.Clear();
			// Depth and the schema are captured before the rows are read, while the source is
			// still positioned on this result.
			depth = reader.Depth;
			schemaTable = reader.GetSchemaTable();

			fieldsCount = reader.FieldCount;
			typeNames = new string[fieldsCount];
			names = new string[fieldsCount];
			fieldTypes = new Type[fieldsCount];
			fieldIds.Clear();
			for (int i = 0; i < fieldsCount; i++)
			{
				typeNames[i] = reader.GetDataTypeName(i);
				names[i] = reader.GetName(i);
				fieldTypes[i] = reader.GetFieldType(i);
				fieldIds[names[i]] = i;
			}

			while (reader.Read())
			{
				// Each row gets fresh arrays sized from the source's FieldCount, so stored rows
				// never share storage.
				object[] item = new object[reader.FieldCount];
				object[] pitem = new object[reader.FieldCount];
				reader.GetValues(item);
				items.Add(item);
				reader.GetProviderSpecificValues(pitem);
				pitems.Add(pitem);
			}

			// Returns the source's NextResult: true means another result set waits and Fill can be
			// called again. This reader's own NextResult always returns false.
			return reader.NextResult();
		}

		#endregion

		#region DbDataReader members

		public override void Close()
		{
			//Do not close debugger reader
		}

		public override bool GetBoolean(int i)
		{
			return (bool)this[i];
		}

		public override byte GetByte(int i)
		{
			return (byte)this[i];
		}

		public override char GetChar(int i)
		{
			return (char)this[i];
		}

		public override string GetDataTypeName(int i)
		{
			return typeNames[i];
		}

		public override DateTime GetDateTime(int i)
		{
			return (DateTime)this[i];
		}

		public override decimal GetDecimal(int i)
		{
			return (decimal)this[i];
		}

		public override double GetDouble(int i)
		{
			return (double)this[i];
		}

		public override Type GetFieldType(int i)
		{
			return fieldTypes[i];
		}

		public override float GetFloat(int i)
		{
			return (float)this[i];
		}

		public override Guid GetGuid(int i)
		{
			return (Guid)this[i];
		}

		public override short GetInt16(int i)
		{
			return (short)this[i];
		}

		public override int GetInt32(int i)
		{
			return (int)this[i];
		}

		public override long GetInt64(int i)
		{
			return (long)this[i];
		}

		public override string GetName(int i)
		{
			return names[i];
		}

		public override int GetOrdinal(string name)
		{
			int i;
			if (!fieldIds.TryGetValue(name, out i))
			{
				return -1;
			}

			return i;
		}

		public override DataTable GetSchemaTable()
		{
			return schemaTable;
		}

		public override string GetString(int i)
		{
			return (string)this[i];
		}

		public override object GetValue(int i)
		{
			return this[i];
		}

		public override long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			byte[] bytes;

			// A value implementing IBinarySerialize is serialized again through Write on every
			// call; any other value must be a byte[] or the cast throws.
			if (items[current][i] is Microsoft.SqlServer.Server.IBinarySerialize)
			{
				Microsoft.SqlServer.Server.IBinarySerialize binSerItem = (Microsoft.SqlServer.Server.IBinarySerialize)items[current][i];
				using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
				{
					binSerItem.Write(new System.IO.BinaryWriter(stream));
					bytes = stream.ToArray();
				}
			}
			else
			{
				bytes = (byte[])items[current][i];
			}

			// A null buffer asks for the total length only, and nothing is copied.
			if (buffer == null)
			{
				return bytes.Length;
			}

			// Copies whatever remains after fieldOffset, capped at length. With 10 bytes, offset 4
			// and length 100, 6 bytes are copied. Offset 10 copies nothing and returns 0, while
			// offset 12 gives -2 and throws.
			int count = (int)Math.Min(bytes.Length - fieldOffset, length);
			if (count > 0)
			{
				Array.Copy(bytes, fieldOffset, buffer, bufferoffset, count);
			}
			else if (count < 0)
			{
				throw new ArgumentException("The offset exceeds the data size.", "fieldOffset");
			}

			return count;
		}

		public override long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
		{
			char[] chars;

			// A string value is turned into a new char array on each call; any other value must be
			// a char[].
			if (items[current][i] is string)
			{
				var s = (string)items[current][i];
				chars = s.ToCharArray();
			}
			else
			{
				chars = (char[])items[current][i];
			}

			if (buffer == null)
			{
				return chars.Length;
			}

			// Same arithmetic as GetBytes: remaining characters after fieldoffset, capped at
			// length, with a negative result throwing.
			int count = (int)Math.Min(chars.Length - fieldoffset, length);
			if (count > 0)
			{
				Array.Copy(chars, fieldoffset, buffer, bufferoffset, count);
			}
			else if (count < 0)
			{
				throw new ArgumentException("The offset exceeds the data size.", "fieldOffset");
			}

			return count;
		}

		public override int GetProviderSpecificValues(object[] values)
		{
			object[] item = pitems[current];
			// Copies only as many values as both arrays can hold, so a shorter values array gets
			// the leading columns only.
			int count = Math.Min(item.Length, values.Length);
			Array.Copy(item, values, count);
			return count;
		}

		public override int GetValues(object[] values)
		{
			object[] item = items[current];
			int count = Math.Min(item.Length, values.Length);
			Array.Copy(item, values, count);
			return count;
		}

		public override bool IsDBNull(int i)
		{
			return items[current][i] is DBNull;
		}

		public override bool NextResult()
		{
			return false;
		}

		public override bool Read()
		{
			current += 1;
			return !EndOfData;
		}

		#endregion
	}
}
