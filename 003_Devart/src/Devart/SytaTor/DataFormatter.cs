/*
 * Renders a data reader's rows as fixed-width text. FormatHeader reads the schema, works out each
 * column's width and stores each column's start offset in positions. FormatRecord then pads each
 * value to those offsets, so the header must be formatted before any record. One StringBuilder is
 * cleared and reused on every call, and lineNo counts records across calls.
 */
using System;
using System.Data.Common;
using System.Text;
using System.Data;
using Devart.Shell.Common;

namespace Devart.SytaTor
{
	public class DataFormatter
	{
		private DbDataReader dataReader;
		StringBuilder line = new StringBuilder();
		private int lineNo;
		
		
		public DataFormatter(IDataReader dataReader)
		{
			// The cast throws InvalidCastException for a reader that is not a DbDataReader.
			// VisibleFieldCount, which is used for every record, exists only on DbDataReader.
			this.dataReader = (DbDataReader)dataReader;
		}

		bool showRowNumbers;
		/// <summary>
		/// Start offset of each output column. With row numbers shown, index 0 is the number column
		/// and data columns shift up by one.
		/// </summary>
		private int[] positions;

		public bool ShowRowNumbers
		{
			get { return showRowNumbers; }
			set { showRowNumbers = value; }
		}

		int rowNumberColumnSpace
		{
			get
			{
				return ShowRowNumbers ? 1 : 0;
			}
		}
		
		public string FormatHeader()
		{
			DataTable schema = dataReader.GetSchemaTable();
			line.Length = 0;
			StringBuilder sb = new StringBuilder();
			positions = new int[schema.Rows.Count + rowNumberColumnSpace];
			if (ShowRowNumbers)
			{
				line.Append(DataEditorSR.RowNumberHeader.PadRight(9)).Append(' ');
				sb.Append("".PadRight(9, '-')).Append(' ');
				// The row-number column is 9 characters wide plus a separating space, so the first
				// data column starts at offset 10.
				positions[1] = 10;
			}
			for (int i = 0; i < schema.Rows.Count; i++)
			{
				string colName = schema.Rows[i]["ColumnName"].ToString();
				int colWidth = GetMaxColWidth(schema.Rows[i]);
				if (i < schema.Rows.Count - 1)
				{
					// Each column starts one space after the previous column's width. For example,
					// an int column (width 11) at offset 0 puts the next column at 12. The last
					// column needs no entry after it.
					positions[i + 1 + rowNumberColumnSpace] = positions[i + rowNumberColumnSpace] + colWidth + 1;
				}
				line.Append(colName.PadRight(colWidth)).Append(' ');
				sb.Append("".PadRight(colWidth, '-')).Append(' ');
			}
			line.AppendLine();
			line.Append(sb.ToString());
			return line.ToString();
		}

		public string FormatRecord()
		{
			line.Length = 0;
			lineNo++;
			if(ShowRowNumbers)
			{
				// positions[0] stays 0 and the line was just cleared, so this adds no padding and
				// the number is left-aligned.
				line.Append("".PadRight(positions[0] - line.Length));
				line.Append(lineNo.ToString());
			}
			for (int colIndex = 0; colIndex < dataReader.VisibleFieldCount; colIndex++)
			{
				string val = GetColValue(dataReader, colIndex);
				// Padding is added only when the line is shorter than the column's offset. A value
				// wider than its column therefore pushes later values right instead of being cut.
				if (positions[colIndex + rowNumberColumnSpace] > line.Length)
				{
					line.Append("".PadRight(positions[colIndex + rowNumberColumnSpace] - line.Length));
				}
				line.Append(val);
			}
			return line.ToString();
		}

		static int GetMaxColWidth(DataRow column)
		{
			Type type = (Type)column["DataType"];
			int width;
			bool isLong = (bool)column["IsLong"];

			// Long columns larger than 4000 are shown as a placeholder, so only the placeholder's
			// length counts.
			if(isLong && (int)column["ColumnSize"] > 4000)
			{
				width = DbStringsRes.LongObject.Length;
			}
			else
			{
				if (type == typeof(int))
					width = 11;
				else if (type == typeof(long))
					width = 21;
				else if (type == typeof(string))
					width = (int)column["ColumnSize"];
				else if (type == typeof(double))
					width = 23;
				else if (type == typeof(decimal))
					width = 23;
				else if (type == typeof(float))
					width = 23;
				else if (type == typeof(DateTime))
				{
					DateTime dateTimeValue = DateTime.MaxValue;
					// The width is the length of the largest value formatted with the current
					// culture.
					width = dateTimeValue.ToString().Length;
				}
				else if (type == typeof(TimeSpan))
				{
					TimeSpan dateTimeValue = TimeSpan.MaxValue;
					width = dateTimeValue.ToString().Length;
				}
				else if (type == typeof(bool))
					width = 5; // "false".Length
				else if (type == typeof(byte[]))
					width = DbStringsRes.Bytes.Length;
				else
					width = DbStringsRes.Object.Length;
			}

			// A column is never narrower than its name, so the header text fits. For example, a
			// bool column named "Active" gets width 6 rather than 5.
			if (width < column["ColumnName"].ToString().Length)
				width = column["ColumnName"].ToString().Length;
			
			return width;
		}

		protected virtual string GetColValue(IDataReader reader, int field)
		{
			// The schema table is read again for each field of each record. Long and byte-array
			// columns get the same placeholders as in GetMaxColWidth.
			DataTable dt = reader.GetSchemaTable();

			bool isLong = (bool)dt.Rows[field]["IsLong"];

			if (isLong && (int)dt.Rows[field]["ColumnSize"] > 4000)
			{
				return DbStringsRes.LongObject;
			}

			Type type = (Type)dt.Rows[field]["DataType"];
			if (type == typeof(byte[]))
			{
				return DbStringsRes.Bytes;
			}

			string value;

			if (type == typeof(Int16) || type == typeof(Int32) || type == typeof(Int64) || type == typeof(double)
				|| type == typeof(float) || type == typeof(byte) || type == typeof(char) || type == typeof(decimal)
				|| type == typeof(string) ||  type == typeof (DateTime) || type == typeof(TimeSpan) || type == typeof(bool))
			{
				// If GetValue throws ArgumentOutOfRangeException, the exception is traced and the
				// field is read with GetString instead.
				try
				{
					value = reader.GetValue(field).ToString();
				}
				catch (ArgumentOutOfRangeException ex)
				{
					Tracer.WriteException(ex);
					value = reader.GetString(field);
				}
			}
			else
			{
				// Types outside the list above are shown as a placeholder rather than as their
				// text.
				return DbStringsRes.Object;
			}
			return value;
		}
	}
}
