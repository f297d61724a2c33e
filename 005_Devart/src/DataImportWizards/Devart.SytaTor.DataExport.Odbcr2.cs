/*
 * Adapts table creation and row values to the database behind an ODBC connection. The constructor
 * detects the database kind once and derives every per-kind setting from it: the identifier quote,
 * whether binary or decimal values are stored as text, the range that dates are clamped to and,
 * for SQL Server, the major server version. Callers vet columns with IsSupportedType. They build
 * DDL and SELECT text with Quote and GetNativeTypeName. They pass each row value through
 * ConvertValue before binding it, so the column types and the converted values agree with each
 * other.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using Devart.SytaTor.DataExport;
using Devart.Shell.Common.Utils;

namespace DataImportWizards
{
	internal class DatabaseDialect
	{
		/// <summary>
		/// OdbcExport.BeginExport builds this only after opening the connection, so ServerVersion
		/// can be read here. The kind is read first because every later field depends on it.
		/// </summary>
		public DatabaseDialect(OdbcConnection connection)
		{
			this.kind = DatabaseDetector.GetDatabaseType(connection);
			if (this.kind == DatabaseKind.SqlServer)
			{
				// SQL Server falls back to major version 8 when ServerVersion is empty or its
				// first part is not an integer. For example, "10.50.1600" splits on dots and
				// parses to 10.
				this.serverVersion = 8;
				if (!string.IsNullOrEmpty(connection.ServerVersion))
				{
					string[] array = connection.ServerVersion.Split(new char[]
					{
						'.'
					});
					int num;
					if (array.Length != 0 && int.TryParse(array[0], out num))
					{
						this.serverVersion = num;
					}
				}
			}
			// Only the first element of the kind's quote set is kept, and that single string
			// serves as both the opening and the closing quote.
			this.quoteString = DatabaseDetector.GetIdentifierQuotes(this.kind)[0].ToString();
			// Excel and text targets receive binary data as hex text, which matches the LONGTEXT
			// type that GetNativeTypeName picks for them.
			this.storeBinaryAsText = (this.kind == DatabaseKind.Excel || this.kind == DatabaseKind.Text);
			// For MySQL, SQL Server and DB2, decimals are sent as strings into VARCHAR(32)
			// columns.
			this.storeDecimalAsText = (this.kind == DatabaseKind.MySql || this.kind == DatabaseKind.SqlServer || this.kind == DatabaseKind.Db2);
			// MySQL and Oracle accept the full DateTime range, so ConvertValue never clamps dates
			// for them.
			if (this.kind == DatabaseKind.MySql || this.kind == DatabaseKind.Oracle)
			{
				this.minDate = DateTime.MinValue;
				this.maxDate = DateTime.MaxValue;
				return;
			}
			// Every other kind clamps dates into the narrower range built from these two
			// constants.
			this.minDate = new DateTime(1753, 1, 1, 12, 0, 0);
			this.maxDate = new DateTime(9999, 12, 31, 11, 59, 59);
		}

		public DatabaseKind GetKind()
		{
			return this.kind;
		}

		public string GetQuoteString()
		{
			return this.quoteString;
		}

		/// <summary>
		/// This is the whitelist of CLR column types the export can map. Any other type makes
		/// OdbcExport.BeginExport throw before a table is created. DateTimeOffset-like types are
		/// recognised through DateTimeUtils.
		/// </summary>
		public bool IsSupportedType(ColumnInfo column)
		{
			Type valueType = column.DataType;
			return valueType == typeof(string) || valueType == typeof(byte) || valueType == typeof(short) || valueType == typeof(int) || valueType == typeof(long) || valueType == typeof(double) || valueType == typeof(float) || valueType == typeof(bool) || valueType == typeof(byte[]) || valueType == typeof(DateTime) || DateTimeUtils.IsDateTimeOffset(valueType) || valueType == typeof(Guid) || valueType == typeof(decimal) || valueType == typeof(TimeSpan) || valueType == typeof(char);
		}

		/// <summary>
		/// Doubles each embedded quote and then wraps the name. For example, with a backtick quote,
		/// a`b becomes `a``b`. When the quote string is blank after trimming, nothing is doubled. A
		/// null name yields just the two quotes.
		/// </summary>
		public string Quote(string name)
		{
			if (name != null && this.quoteString.Trim().Length > 0)
			{
				name = name.Replace(this.quoteString, this.quoteString + this.quoteString);
			}
			return this.quoteString + name + this.quoteString;
		}

		/// <summary>
		/// Returns null and DBNull unchanged. Otherwise at most one conversion applies, checked in
		/// this order: binary to hex text, TimeSpan or text-stored decimal to ToString, or date
		/// clamping. Any other value passes through as is.
		/// </summary>
		public object ConvertValue(ColumnInfo column, object value)
		{
			object obj = value;
			if (obj != null && !(obj is DBNull))
			{
				if (this.storeBinaryAsText && column.DataType == typeof(byte[]))
				{
					obj = ExportHelpers.ToHexString((byte[])value, true);
				}
				else if (column.DataType == typeof(TimeSpan) || (column.DataType == typeof(decimal) && this.storeDecimalAsText))
				{
					// For decimals, ToString uses the current culture's decimal separator.
					obj = value.ToString();
				}
				else if (column.DataType == typeof(DateTime) || DateTimeUtils.IsDateTimeOffset(column.DataType))
				{
					// DateTime and DateTimeOffset values are both normalised through DateTimeUtils
					// before the comparison. A clamped value comes back as a plain DateTime, while
					// an in-range value is returned in its original form.
					DateTime dateTime = DateTimeUtils.GetDateTime(value);
					if (dateTime < this.minDate)
					{
						obj = this.minDate;
					}
					else if (dateTime > this.maxDate)
					{
						obj = this.maxDate;
					}
				}
			}
			return obj;
		}

		/// <summary>
		/// Picks the column type used in CREATE TABLE. The text-storage overrides win first, then
		/// the per-kind mapping applies. A type that a kind does not handle breaks out of the
		/// switch to the generic names at the end.
		/// </summary>
		public string GetNativeTypeName(ColumnInfo column)
		{
			Type dataType = column.DataType;
			if (this.storeBinaryAsText && dataType == typeof(byte[]))
			{
				return "LONGTEXT";
			}
			if (this.storeDecimalAsText && dataType == typeof(decimal))
			{
				return "VARCHAR(32)";
			}
			switch (this.kind)
			{
			case DatabaseKind.MySql:
				if (dataType == typeof(byte))
				{
					return "TINYINT UNSIGNED";
				}
				if (dataType == typeof(long))
				{
					return "BIGINT";
				}
				if (dataType == typeof(float))
				{
					return "FLOAT";
				}
				if (dataType == typeof(byte[]))
				{
					return "LONG VARBINARY";
				}
				break;
			case DatabaseKind.SqlServer:
				if (dataType == typeof(byte))
				{
					return "TINYINT";
				}
				if (dataType == typeof(string))
				{
					// Sizes from 1 to 4000 keep an explicit NVARCHAR length. A zero, negative or
					// larger size becomes NVARCHAR(MAX) from version 10 on, and NTEXT below that.
					if (column.ColumnSize > 0 && column.ColumnSize <= 4000)
					{
						return string.Format(CultureInfo.InvariantCulture, "NVARCHAR({0})", column.ColumnSize);
					}
					if (this.serverVersion > 9)
					{
						return "NVARCHAR(MAX)";
					}
					return "NTEXT";
				}
				else
				{
					if (dataType == typeof(Guid))
					{
						return "UNIQUEIDENTIFIER";
					}
					if (dataType == typeof(long))
					{
						return "BIGINT";
					}
					if (dataType == typeof(double))
					{
						return "FLOAT";
					}
					if (dataType == typeof(byte[]))
					{
						if (this.serverVersion > 9)
						{
							return "VARBINARY(MAX)";
						}
						return "IMAGE";
					}
				}
				break;
			case DatabaseKind.Oracle:
				if (dataType == typeof(byte) || dataType == typeof(short) || dataType == typeof(int) || dataType == typeof(long) || dataType == typeof(float) || dataType == typeof(double) || dataType == typeof(bool))
				{
					return "NUMBER";
				}
				if (dataType == typeof(string))
				{
					if (column.ColumnSize > 0 && column.ColumnSize <= 4000)
					{
						return string.Format(CultureInfo.InvariantCulture, "NVARCHAR2({0})", column.ColumnSize);
					}
					return "NCLOB";
				}
				else
				{
					if (dataType == typeof(byte[]))
					{
						return "BLOB";
					}
					if (dataType == typeof(DateTime))
					{
						return "DATE";
					}
					if (dataType == typeof(TimeSpan))
					{
						return "VARCHAR2(50)";
					}
					if (dataType == typeof(char))
					{
						return "NCHAR";
					}
				}
				break;
			case DatabaseKind.InterBase:
				if (dataType == typeof(byte))
				{
					return "SMALLINT";
				}
				if (dataType == typeof(string))
				{
					return "BLOB SUB_TYPE TEXT SEGMENT SIZE 32762";
				}
				if (dataType == typeof(long))
				{
					return "BIGINT";
				}
				if (dataType == typeof(double))
				{
					return "DOUBLE PRECISION";
				}
				if (dataType == typeof(float))
				{
					return "FLOAT";
				}
				if (dataType == typeof(bool))
				{
					return "SMALLINT";
				}
				if (dataType == typeof(byte[]))
				{
					return "BLOB SUB_TYPE BINARY SEGMENT SIZE 32762";
				}
				if (dataType == typeof(DateTime))
				{
					return "DATE";
				}
				if (dataType == typeof(decimal))
				{
					return "DECIMAL";
				}
				break;
			case DatabaseKind.PostgreSql:
				if (dataType == typeof(string))
				{
					return "TEXT";
				}
				if (dataType == typeof(byte) || dataType == typeof(short))
				{
					return "INT2";
				}
				if (dataType == typeof(int))
				{
					return "INT4";
				}
				if (dataType == typeof(long))
				{
					return "INT8";
				}
				if (dataType == typeof(float) || dataType == typeof(double))
				{
					return "FLOAT8";
				}
				if (dataType == typeof(bool))
				{
					return "BOOL";
				}
				if (dataType == typeof(byte[]))
				{
					return "BYTEA";
				}
				if (dataType == typeof(DateTime))
				{
					return "DATE";
				}
				if (dataType == typeof(decimal))
				{
					return "NUMERIC";
				}
				break;
			case DatabaseKind.Db2:
				if (dataType == typeof(byte))
				{
					return "SMALLINT";
				}
				if (dataType == typeof(string))
				{
					return "LONG VARCHAR";
				}
				if (dataType == typeof(long))
				{
					return "BIGINT";
				}
				if (dataType == typeof(bool))
				{
					return "SMALLINT";
				}
				if (dataType == typeof(byte[]))
				{
					return "LONG VARCHAR FOR BIT DATA";
				}
				if (dataType == typeof(DateTime))
				{
					return "DATE";
				}
				break;
			}
			// These are the generic names, used for kinds without a case above and for types a
			// case left unmapped. For example, a string of size 50 gives VARCHAR(50), while size 0
			// or 255 and up gives LONGTEXT.
			if (dataType == typeof(string))
			{
				if (column.ColumnSize > 0 && column.ColumnSize < 255)
				{
					return string.Format(CultureInfo.InvariantCulture, "VARCHAR({0})", column.ColumnSize);
				}
				return "LONGTEXT";
			}
			else if (dataType == typeof(byte))
			{
				return "BYTE";
			}
			else if (dataType == typeof(short))
			{
				return "SMALLINT";
			}
			else if (dataType == typeof(int))
			{
				return "INTEGER";
			}
			else if (dataType == typeof(long))
			{
				return "NUMERIC";
			}
			else if (dataType == typeof(double))
			{
				return "DOUBLE";
			}
			else if (dataType == typeof(float))
			{
				return "REAL";
			}
			else if (dataType == typeof(bool))
			{
				return "BIT";
			}
			else if (dataType == typeof(byte[]))
			{
				return "LONGBINARY";
			}
			else if (dataType == typeof(DateTime))
			{
				return "DATETIME";
			}
			else if (dataType == typeof(decimal))
			{
				return "NUMBER";
			}
			else if (dataType == typeof(TimeSpan))
			{
				return "VARCHAR(50)";
			}
			else
			{
				// Any type not matched earlier, such as Guid outside SQL Server, becomes
				// VARCHAR(100), while char becomes VARCHAR(1).
				if (!(dataType == typeof(char)))
				{
					return "VARCHAR(100)";
				}
				return "VARCHAR(1)";
			}
		}

		private DatabaseKind kind;

		private string quoteString;

		private bool storeBinaryAsText;

		private bool storeDecimalAsText;

		private DateTime minDate;

		private DateTime maxDate;

		/// <summary>
		/// Set only for SQL Server; for every other kind it stays 0 and is never read.
		/// </summary>
		private int serverVersion;
	}
}
