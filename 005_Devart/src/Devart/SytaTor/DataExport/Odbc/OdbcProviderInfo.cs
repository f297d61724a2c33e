/*
 * Holds per-provider rules for exporting columns through an ODBC connection: the identifier quote,
 * which .NET column types are accepted, how values are adjusted before writing, and which SQL type
 * name each column gets. The constructor reads the provider type once and derives flags and date
 * limits that GetValue and GetSqlDataType both rely on, so the two stay consistent (for example,
 * decimals written as text get a VARCHAR column).
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.Runtime.CompilerServices;
using Devart.SytaTor.ExportImport.Odbc;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.DataExport.Odbc
{
	internal class OdbcProviderInfo
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public OdbcProviderInfo(OdbcConnection odbcConnection)
		{
			_odbcProvider = odbcConnection.GetOdbcProvider();
#pragma warning disable CS0618 // Type or member is obsolete
			if (_odbcProvider == OdbcProviderType.MsSql)
			{
				// Falls back to 8 when ServerVersion is empty or its first part is not an integer;
				// "15.00.2000" gives 15.
				_sqlServerVersion = 8;
				if (!string.IsNullOrEmpty(odbcConnection.ServerVersion))
				{
					string[] versions = odbcConnection.ServerVersion.Split('.');
					if (versions.Length > 0 && int.TryParse(versions[0], out int version))
						_sqlServerVersion = version;
				}
			}

			// Only the first character is kept, and AppendQuotes puts it on both sides of an
			// identifier.
			_quote = OdbcUtils.GetQuotes(_odbcProvider)[0].ToString();
			// Text providers receive binary data as hex text, typed as LONGTEXT.
			_textProvider = _odbcProvider == OdbcProviderType.Excel || _odbcProvider == OdbcProviderType.TextCsv;
			// Typed providers receive decimals as strings, typed as VARCHAR(32).
			_typedProvider = _odbcProvider == OdbcProviderType.MySql || _odbcProvider == OdbcProviderType.MsSql || _odbcProvider == OdbcProviderType.Db2;
#pragma warning restore CS0618 // Type or member is obsolete
			// MySQL and Oracle keep the full DateTime range; every other provider clamps dates
			// into 1753-01-01 12:00:00 through 9999-12-31 11:59:59.
			if (_odbcProvider == OdbcProviderType.MySql || _odbcProvider == OdbcProviderType.Oracle)
			{
				_minValue = DateTime.MinValue;
				_maxValue = DateTime.MaxValue;
			}
			else
			{
				_minValue = new DateTime(1753, 1, 1, 12, 0, 0);
				_maxValue = new DateTime(9999, 12, 31, 11, 59, 59);
			}
		}

		public OdbcProviderType ProviderType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _odbcProvider; }
		}

		public string Quote
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _quote; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsTypeSupported(ColumnInfo column)
		{
			Type type = column.DataType;
			return type == typeof(string) ||
			       type == typeof(byte) ||
			       type == typeof(short) ||
			       type == typeof(int) ||
			       type == typeof(long) ||
			       type == typeof(double) ||
			       type == typeof(float) ||
			       type == typeof(bool) ||
			       type == typeof(byte[]) ||
			       type == typeof(DateTime) ||
			       type.IsDateTimeOffset() ||
			       type == typeof(Guid) ||
			       type == typeof(decimal) ||
			       type == typeof(TimeSpan) ||
			       type == typeof(char);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string AppendQuotes(string identifier)
		{
			return _quote + identifier + _quote;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public object GetValue(ColumnInfo column, object initialValue)
		{
			// Null and DBNull are returned unchanged, as is any value whose type matches no branch
			// below.
			object result = initialValue;
			if (result != null && !(result is DBNull))
			{
				// Checked before the other branches, so binary on Excel or CSV always becomes hex
				// text.
				if (_textProvider && column.DataType == typeof(byte[]))
				{
					result = Devart.Shell.Common.Utils.MiscUtils.ToHex((byte[])initialValue, true);
				}
				else if (column.DataType == typeof(TimeSpan) ||
				         (column.DataType == typeof(decimal) && _typedProvider))
				{
					// TimeSpan becomes a string for every provider, decimal only for typed
					// providers; decimal.ToString() here uses the current culture.
					result = initialValue.ToString();
				}
				else if (column.DataType == typeof(DateTime) || column.DataType.IsDateTimeOffset())
				{
					// In-range values keep the original object (a DateTimeOffset stays a
					// DateTimeOffset); only out-of-range ones are replaced. On SQL Server a
					// year-1600 date becomes 1753-01-01 12:00:00.
					DateTime value = initialValue.GetDateTime();
					if (value < _minValue)
						result = _minValue;
					else if (value > _maxValue)
						result = _maxValue;
				}
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetSqlDataType(ColumnInfo column)
		{
			Type type = column.DataType;
			// These two checks run before the provider switch, so on MySQL, SQL Server and DB2 a
			// decimal is always VARCHAR(32), while Interbase and PostgreSQL still reach their
			// DECIMAL and NUMERIC branches.
			if (_textProvider && type == typeof(byte[]))
				return "LONGTEXT";

			if (_typedProvider && type == typeof(decimal))
				return "VARCHAR(32)";

			// Each case returns only for the types it lists and breaks otherwise, leaving the rest
			// to the generic mapping after the switch.
			switch (_odbcProvider)
			{
				case OdbcProviderType.MySql:
					if (type == typeof(byte))
						return "TINYINT UNSIGNED";

					if (type == typeof(long))
						return "BIGINT";

					if (type == typeof(float))
						return "FLOAT";

					if (type == typeof(byte[]))
						return "LONG VARBINARY";

					break;

				case OdbcProviderType.MsSql:
					if (type == typeof(byte))
						return "TINYINT";

					if (type == typeof(string))
					{
						// Sizes 1 to 4000 get a bounded NVARCHAR; size 0, negative or 5000 goes
						// unbounded, giving NVARCHAR(MAX) above version 9 and NTEXT on version 8.
						if (column.ColumnSize > 0 && column.ColumnSize <= 4000)
							return string.Format(CultureInfo.InvariantCulture, "NVARCHAR({0})", column.ColumnSize);

						if (_sqlServerVersion > 9)
							return "NVARCHAR(MAX)";

						return "NTEXT";
					}

					if (type == typeof(Guid))
						return "UNIQUEIDENTIFIER";

					if (type == typeof(long))
						return "BIGINT";

					if (type == typeof(double))
						return "FLOAT";

					if (type == typeof(byte[]))
					{
						if (_sqlServerVersion > 9)
							return "VARBINARY(MAX)";

						return "IMAGE";
					}

					break;

				case OdbcProviderType.Oracle:
					// Decimal is not listed here and reaches the generic NUMBER below.
					if (type == typeof(byte) ||
						type == typeof(short) ||
						type == typeof(int) ||
						type == typeof(long) ||
						type == typeof(float) ||
						type == typeof(double) ||
						type == typeof(bool))
					{
						return "NUMBER";
					}
					if (type == typeof(string))
					{
						if (column.ColumnSize > 0 && column.ColumnSize <= 4000)
							return string.Format(CultureInfo.InvariantCulture, "NVARCHAR2({0})", column.ColumnSize);
						return "NCLOB";
					}

					if (type == typeof(byte[]))
						return "BLOB";

					if (type == typeof(DateTime))
						return "DATE";

					if (type == typeof(TimeSpan))
						return "VARCHAR2(50)";

					if (type == typeof(char))
						return "NCHAR";

					break;

				case OdbcProviderType.Interbase:
					if (type == typeof(byte))
						return "SMALLINT";

					if (type == typeof(string))
						return "BLOB SUB_TYPE TEXT SEGMENT SIZE 32762";

					if (type == typeof(long))
						return "BIGINT";

					if (type == typeof(double))
						return "DOUBLE PRECISION";

					if (type == typeof(float))
						return "FLOAT";

					if (type == typeof(bool))
						return "SMALLINT";

					if (type == typeof(byte[]))
						return "BLOB SUB_TYPE BINARY SEGMENT SIZE 32762";

					if (type == typeof(DateTime))
						return "DATE";

					if (type == typeof(decimal))
						return "DECIMAL";

					break;

				case OdbcProviderType.PostgreSQL:
					if (type == typeof(string))
						return "TEXT";

					if (type == typeof(byte) || type == typeof(short))
						return "INT2";

					if (type == typeof(int))
						return "INT4";

					if (type == typeof(long))
						return "INT8";

					if (type == typeof(float) || type == typeof(double))
						return "FLOAT8";

					if (type == typeof(bool))
						return "BOOL";

					if (type == typeof(byte[]))
						return "BYTEA";

					if (type == typeof(DateTime))
						return "DATE";

					if (type == typeof(decimal))
						return "NUMERIC";

					break;

				case OdbcProviderType.Db2:
					if (type == typeof(byte))
						return "SMALLINT";

					if (type == typeof(string))
						return "LONG VARCHAR";

					if (type == typeof(long))
						return "BIGINT";

					if (type == typeof(bool))
						return "SMALLINT";

					if (type == typeof(byte[]))
						return "LONG VARCHAR FOR BIT DATA";

					if (type == typeof(DateTime))
						return "DATE";

					break;
			}
			// Generic mapping for types the provider case did not return: a string of size 1 to
			// 254 gets VARCHAR(n), while 0 or 255 and above gets LONGTEXT.
			if (type == typeof(string))
			{
				if (column.ColumnSize > 0 && column.ColumnSize < 255)
					return string.Format(CultureInfo.InvariantCulture, "VARCHAR({0})", column.ColumnSize);
				return "LONGTEXT";
			}

			if (type == typeof(byte))
				return "BYTE";

			if (type == typeof(short))
				return "SMALLINT";

			if (type == typeof(int))
				return "INTEGER";

			if (type == typeof(long))
				return "NUMERIC";

			if (type == typeof(double))
				return "DOUBLE";

			if (type == typeof(float))
				return "REAL";

			if (type == typeof(bool))
				return "BIT";

			if (type == typeof(byte[]))
				return "LONGBINARY";

			if (type == typeof(DateTime))
				return "DATETIME";

			if (type == typeof(decimal))
				return "NUMBER";

			if (type == typeof(TimeSpan))
				return "VARCHAR(50)";

			if (type == typeof(char))
				return "VARCHAR(1)";

			// Reached by Guid outside SQL Server, by DateTimeOffset on every provider since no
			// branch checks IsDateTimeOffset, and by any unsupported type.
			return "VARCHAR(100)";
		}

		private OdbcProviderType _odbcProvider;
		private string _quote;
		private bool _textProvider;
		private bool _typedProvider;

		private DateTime _minValue;
		private DateTime _maxValue;

		/// <summary>
		/// Set only for SQL Server and read only in its branch; other providers leave it 0.
		/// </summary>
		private int _sqlServerVersion;
	}
}
