/*
 * Turns row values and column lists into SQL Server INSERT, UPDATE, MERGE and DELETE text on top
 * of the shared DmlGenerator, choosing a SQL literal form for every column type.
 * PrepareForDmlGeneration must run first: it fills _canSplit and _estimatedCanSplit and writes a
 * per-column "CanSplit" flag that CheckValueBlob later reads. When a statement may be split, it is
 * first built in a StringBuilder, then ConvertSql turns it into an EXEC of N'...' pieces of at
 * most about 4000 characters. Values judged too large keep only their first 10 characters or bytes
 * inline. WriteRowid then appends EXEC statements that add the rest in chunks, using UPDATETEXT or
 * .WRITE. Scratch state (_tempColumnType, _hasBlobs, _unicodePrefix, _dynamicSqlBuilder) is shared
 * across calls, so one instance must not generate two statements at once.
 */
using Devart.SytaTor;
using Devart.SytaTor.Compare;
using Devart.SytaTor.DbObjectControllers;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Microsoft.SqlServer.Types;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace Devart.SytaTor.DbObjectControllers.SqlServer
{
	internal class SqlDmlGenerator : DmlGenerator
	{
		/// <summary>
		/// Chunk and size limit for binary data, 1048576 = 1024 * 1024 bytes. Binary values longer
		/// than this are split by CheckValueBlob and WriteUpdate. For varchar(max) and
		/// nvarchar(max), the same number is compared against the string length.
		/// </summary>
		private static int VARBINARY_MAX_LENGTH = 1048576;

		/// <summary>
		/// Starts true and is switched off for good by IsDateTimeOffset the first time checking for
		/// DateTimeOffset raises TypeLoadException.
		/// </summary>
		private bool _varbinaryConvertEnabled;

		/// <summary>
		/// While true, WriteString and GetString wrap literals in doubled quotes ('' ... ''), so
		/// they can sit inside a dynamic SQL string literal. Only WriteRowid sets it, and it resets
		/// it in a finally block.
		/// </summary>
		private bool _unicodePrefix;

		/// <summary>
		/// Reset at the start of each insert or update. It is set whenever a value is cut down to
		/// its first 10 characters or bytes, which tells the caller to append the WriteRowid
		/// statements.
		/// </summary>
		private bool _hasBlobs;

		/// <summary>
		/// Set by GenerateInsert and GenerateUpdate: true when the server information is null or
		/// reports IsSqlAzure as false. CheckValueBlob only marks image, varbinary(max) and text
		/// values as too large while this is true.
		/// </summary>
		private bool _isSqlAzure;

		/// <summary>
		/// Built lazily by MapInit on the first sql_variant value written through WriteVariant.
		/// </summary>
		private Dictionary<SqlVariantType, string> _variantTypesConvertMap;

		/// <summary>
		/// Result of CanSplit computed in PrepareForDmlGeneration; null until then, in which case
		/// GenerateInsert computes it on the fly.
		/// </summary>
		private bool? _canSplit;

		/// <summary>
		/// Result of EstimatedCanSplit: false as soon as any column converts to a LOB or
		/// sql_variant type.
		/// </summary>
		private bool? _estimatedCanSplit;

		/// <summary>
		/// Scratch type object shared by several methods; each one sets Name (and sometimes
		/// precision, scale, length) before reading it, so values left over from an earlier call
		/// are never relied on.
		/// </summary>
		private SqlColumnType _tempColumnType = new SqlColumnType();

		/// <summary>
		/// Reused buffer for the insert text before ConvertSql reshapes it; it is cleared before
		/// and after each use.
		/// </summary>
		private StringBuilder _dynamicSqlBuilder = new StringBuilder();

		protected override string InsertFormat => "INSERT ";

		protected override string DeleteFormat => "DELETE ";

		protected override string ValuesFormat => " VALUES ";

		/// <summary>
		/// Adds the WITH (NOLOCK) table hint to the base FROM text unless the
		/// "SelectWithNoFromClauseComment" option is supported and set.
		/// </summary>
		protected override string FromFormat
		{
			get
			{
				if (Options != null && Options.IsOptionSupported("SelectWithNoFromClauseComment") && (bool)Options.GetValue("SelectWithNoFromClauseComment"))
				{
					return base.FromFormat;
				}
				return base.FromFormat + " WITH (NOLOCK)";
			}
		}

		public SqlDmlGenerator(IIocContainer c)
			: base(c)
		{
			_varbinaryConvertEnabled = true;
		}

		/// <summary>
		/// Emits a MERGE that matches the target against a one-row dummy source using the condition
		/// columns. The WHEN MATCHED UPDATE branch is written only when at least one
		/// non-conditional column exists, because otherwise the SET list would be empty. The WHEN
		/// NOT MATCHED INSERT branch is always written, and the statement ends with a semicolon,
		/// which MERGE requires.
		/// </summary>
		protected override void GenerateReplace(OutputProvider output, DmlParameters parameters, IList<DmlColumnInfo> columns)
		{
			base.ClauseType = ClauseType.Replace;
			output.Write("MERGE INTO {0} t1 USING (SELECT 1 id) t2 ON (t1.", parameters.ObjectFullName);
			base.GenerateCondition(output, false, parameters, columns);
			output.Write(")");
			output.WriteLine();
			bool flag = false;
			foreach (DmlColumnInfo column in columns)
			{
				if (!column.IsConditional)
				{
					flag = true;
					break;
				}
			}
			if (flag)
			{
				output.Write("WHEN MATCHED THEN UPDATE ");
				base.GenerateSetForUpdate(output, parameters, columns);
				output.WriteLine();
			}
			output.Write("WHEN NOT MATCHED THEN INSERT ");
			base.GenerateInsert(output, true, parameters, columns);
			output.Write(";");
		}

		/// <summary>
		/// Must run before any Generate call: it fills both split flags, and through CanSplit it
		/// tags every column with an ExtendedProperties["CanSplit"] entry.
		/// </summary>
		public override void PrepareForDmlGeneration(DmlParameters parameters, IList<DmlColumnInfo> columns)
		{
			base.PrepareForDmlGeneration(parameters, columns);
			_canSplit = CanSplit(columns);
			_estimatedCanSplit = EstimatedCanSplit(columns);
		}

		/// <summary>
		/// Cheap check based only on type names: returns false on the first column whose convert
		/// type is a LOB type or sql_variant, and true for an empty list.
		/// </summary>
		private bool EstimatedCanSplit(IList<DmlColumnInfo> columns)
		{
			foreach (DmlColumnInfo column in columns)
			{
				switch (column.ConvertType)
				{
				case "ntext":
				case "image":
				case "text":
				case "varchar(max)":
				case "nvarchar(max)":
				case "varbinary(max)":
				case "sql_variant":
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// When the type-name estimate allows splitting but the full CanSplit check does not, the
		/// base insert is written straight away. In that case _hasBlobs and _isSqlAzure are left
		/// untouched and no rowid tail is added.
		/// </summary>
		protected override void GenerateInsert(OutputProvider output, DmlParameters parameters, IList<DmlColumnInfo> columns)
		{
			base.ClauseType = ClauseType.Insert;
			if (_estimatedCanSplit.HasValue && _estimatedCanSplit.Value && (!_canSplit.HasValue || !_canSplit.Value))
			{
				base.GenerateInsert(output, parameters, columns);
				return;
			}
			IServerInformation serverInformation = parameters.ServerInformation;
			_isSqlAzure = serverInformation == null || !(bool)serverInformation.GetProperty("IsSqlAzure", new object[0]);
			_hasBlobs = false;
			// In the split path the whole insert is rendered into _dynamicSqlBuilder first,
			// because ConvertSql needs the complete text to measure it and to cut it into pieces.
			if (_canSplit.HasValue ? _canSplit.Value : CanSplit(columns))
			{
				_dynamicSqlBuilder.Length = 0;
				OutputProvider dynamicSqlOutput = new OutputProvider(_dynamicSqlBuilder);
				base.GenerateInsert(dynamicSqlOutput, parameters, columns);
				ConvertSql(_dynamicSqlBuilder);
				output.Write(_dynamicSqlBuilder.ToString());
				_dynamicSqlBuilder.Length = 0;
			}
			else
			{
				base.GenerateInsert(output, parameters, columns);
			}
			// _hasBlobs is set while values are formatted (by WriteString or GetBlob) only if some
			// value was cut to its first 10 characters or bytes. The appended statements then add
			// the remainder.
			if (_hasBlobs)
			{
				WriteRowid(output, parameters, columns);
			}
		}

		/// <summary>
		/// Same flow as the split path of GenerateInsert, except that CanSplit is always recomputed
		/// here, which also refreshes every column's "CanSplit" flag. A fresh StringBuilder is used
		/// instead of the shared buffer.
		/// </summary>
		protected override void GenerateUpdate(OutputProvider output, DmlParameters parameters, IList<DmlColumnInfo> columns)
		{
			IServerInformation serverInformation = parameters.ServerInformation;
			_isSqlAzure = serverInformation == null || !(bool)serverInformation.GetProperty("IsSqlAzure", new object[0]);
			base.ClauseType = ClauseType.Update;
			_hasBlobs = false;
			if (CanSplit(columns))
			{
				StringBuilder sb = new StringBuilder();
				OutputProvider dynamicSqlOutput = new OutputProvider(sb);
				base.GenerateUpdate(dynamicSqlOutput, parameters, columns);
				ConvertSql(sb);
				output.Write(sb.ToString());
			}
			else
			{
				base.GenerateUpdate(output, parameters, columns);
			}
			if (_hasBlobs)
			{
				WriteRowid(output, parameters, columns);
			}
		}

		/// <summary>
		/// Writes one value as a SQL literal or expression, chosen by column.ConvertType. Null-like
		/// values become NULL, and pre-formatted strings are written as they are. Any type not
		/// listed in the switch falls through to val.ToString().
		/// </summary>
		protected override void FormatValue(OutputProvider output, DmlParameters parameters, DmlColumnInfo column, object val)
		{
			if (MiscUtils.IsNull(val))
			{
				output.Write("NULL");
				return;
			}
			if (column.IsAlreadyFormatted && val is string)
			{
				output.Write((string)val);
				return;
			}
			string convertType = column.ConvertType;
			string realText;
			string floatText;
			byte[] array;
			switch (convertType)
			{
			case "ntext":
			case "text":
			case "nvarchar(max)":
			case "varchar(max)":
				WriteBlob(output, val, column);
				return;
			case "nchar":
			case "char":
				// Trailing spaces are trimmed before quoting, so a char(5) value "ab   " is
				// written as 'ab'.
				WriteString(output, val.ToString().TrimEnd(' '), column);
				return;
			case "binary":
			case "varbinary":
			case "varbinary(max)":
			case "image":
			case "timestamp":
			{
				// A LobInfo value is not written inline: the bytes are read on the server from its
				// file path via OPENROWSET SINGLE_BLOB, and the file path is quote-doubled.
				LobInfo lobInfo = val as LobInfo;
				if (lobInfo != null)
				{
					output.Write("(SELECT * FROM OPENROWSET(BULK N'{0}', SINGLE_BLOB) AS {1})", NameConverter.DoubleStringQuote(lobInfo.FilePath), column.ColumnName);
					return;
				}
				if (val is Devart.Data.SqlServer.SqlTypes.SqlBinary)
				{
					Devart.Data.SqlServer.SqlTypes.SqlBinary sqlBinary = (Devart.Data.SqlServer.SqlTypes.SqlBinary)val;
					val = sqlBinary.Value;
				}
				else if (val is System.Data.SqlTypes.SqlBinary)
				{
					System.Data.SqlTypes.SqlBinary sqlBinary2 = (System.Data.SqlTypes.SqlBinary)val;
					val = sqlBinary2.Value;
				}
				// CheckValueBlob decides whether only the first 10 bytes are written now; the
				// "udt" test is false in this branch, so an unsupported value type throws inside
				// GetBlob instead of returning null.
				Stream stream = GetBlob(val, CheckValueBlob(column, val), column.ConvertType == "udt");
				if (stream == null)
				{
					throw new ArgumentException("Invalid binary data. The data flow is expected.");
				}
				WriteStream(output, stream);
				return;
			}
			case "sql_variant":
			case "variant":
				// An already typed Variant keeps its base type; anything else is mapped to a
				// column type from its CLR type by WriteSQLVariant.
				if (val is Variant)
				{
					WriteVariant(output, (Variant)val);
				}
				else
				{
					WriteSQLVariant(output, parameters, column, val);
				}
				return;
			case "xml":
			{
				LobInfo lobInfo = val as LobInfo;
				if (lobInfo != null)
				{
					output.Write("(SELECT * FROM OPENROWSET(BULK N'{0}', SINGLE_BLOB) AS {1})", NameConverter.DoubleStringQuote(lobInfo.FilePath), column.ColumnName);
				}
				else
				{
					// Produces CONVERT(xml, '...', 1); style 1 asks SQL Server to keep
					// insignificant whitespace when it parses XML.
					output.Write("CONVERT(");
					_tempColumnType.Name = column.ConvertType;
					output.Write(_tempColumnType.GetTypeString());
					output.Write(", ");
					WriteString(output, val, column);
					output.Write(", 1");
					output.Write(DmlGenerator.RightBracket);
				}
				return;
			}
			case "real":
			{
				// String input is assumed to be already numeric text, and only a decimal comma is
				// turned into a point. Other values use the round-trip "R" format with invariant
				// culture, so a float such as 0.1f comes out as 0.1 rather than a culture-specific
				// form.
				realText = val as string;
				if (realText != null)
				{
					realText = realText.Replace(",", ".");
					output.Write(realText);
					return;
				}
				if (val is IFormattable)
				{
					realText = ((IFormattable)val).ToString("R", CultureInfo.InvariantCulture.NumberFormat);
				}
				else if (val is Devart.Data.SqlServer.SqlTypes.SqlSingle)
				{
					Devart.Data.SqlServer.SqlTypes.SqlSingle sqlSingle = (Devart.Data.SqlServer.SqlTypes.SqlSingle)val;
					float value = sqlSingle.Value;
					realText = value.ToString("R", CultureInfo.InvariantCulture.NumberFormat);
				}
				else if (val is System.Data.SqlTypes.SqlSingle)
				{
					System.Data.SqlTypes.SqlSingle sqlSingle2 = (System.Data.SqlTypes.SqlSingle)val;
					float value = sqlSingle2.Value;
					realText = value.ToString("R", CultureInfo.InvariantCulture.NumberFormat);
				}
				// With ForceRealCast the literal becomes, for example, CAST (0.1 AS REAL), so it
				// is not read as a float literal.
				if (parameters.ForceRealCast)
				{
					realText = string.Format(CultureInfo.InvariantCulture, "CAST ({0} AS REAL)", realText);
				}
				output.Write(realText);
				return;
			}
			case "decimal":
			case "numeric":
			case "money":
			case "smallmoney":
				// Relies on ToString and only swaps a decimal comma, so 12,50 becomes 12.50.
				output.Write(val.ToString().Replace(",", "."));
				return;
			case "float":
			{
				floatText = val as string;
				if (floatText != null)
				{
					floatText = floatText.Replace(",", ".");
					output.Write(floatText);
					return;
				}
				double num = 0.0;
				if (val is Devart.Data.SqlServer.SqlTypes.SqlDouble)
				{
					Devart.Data.SqlServer.SqlTypes.SqlDouble sqlDouble = (Devart.Data.SqlServer.SqlTypes.SqlDouble)val;
					num = sqlDouble.Value;
				}
				else if (val is System.Data.SqlTypes.SqlDouble)
				{
					System.Data.SqlTypes.SqlDouble sqlDouble2 = (System.Data.SqlTypes.SqlDouble)val;
					num = sqlDouble2.Value;
				}
				else
				{
					num = Convert.ToDouble(val);
				}
				output.Write(num.ToString("R", CultureInfo.InvariantCulture.NumberFormat));
				return;
			}
			case "uniqueidentifier":
				// The GUID text is quote-doubled and written as a plain (non-N) literal.
				WriteString(output, NameConverter.DoubleStringQuote(val.ToString()), false);
				return;
			case "smalldatetime":
				// The numbers are SQL Server CONVERT styles: 120 is the ODBC canonical form
				// without fractions, 121 the same with fractions, and 114 a time-only form.
				// GetDate only uses them when the column asks for a cast.
				output.Write(GetDate(120, "yyyy-MM-dd' 'HH:mm:ss", val, column));
				return;
			case "datetime2":
				output.Write(GetDate(121, "yyyy-MM-dd' 'HH:mm:ss.fffffff", val, column));
				return;
			case "datetime":
				output.Write(GetDate(121, "yyyy-MM-dd' 'HH:mm:ss.fff", val, column));
				return;
			case "datetimeoffset":
				output.Write(GetDate(120, "yyyy-MM-dd' 'HH:mm:ss.fffffff zzz", val, column));
				return;
			case "date":
				output.Write(GetDate(120, "yyyy-MM-dd", val, column));
				return;
			case "time":
				output.Write(GetDate(114, "HH:mm:ss.fffffff", val, column));
				return;
			case "varchar":
				WriteVarchar(output, parameters, column, val);
				return;
			case "bit":
				// bool becomes 0 or 1. Other values are parsed as invariant integers allowing a
				// decimal point, so "1" is written as 1. Text that does not parse, such as "True",
				// becomes CONVERT(bit, 'True') for the server to interpret.
				if (val is bool)
				{
					output.Write(((IConvertible)val).ToByte(CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
				}
				else
				{
					string bitText = val.ToString();
					if (!long.TryParse(bitText, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out long result))
					{
						output.Write("CONVERT({0}, '{1}')", column.ConvertType, NameConverter.DoubleStringQuote(bitText));
					}
					else
					{
						output.Write(result.ToString(CultureInfo.InvariantCulture));
					}
				}
				return;
			case "geography":
			case "geometry":
			case "hierarchyid":
				// Spatial and hierarchyid values given as strings are quoted; other objects are
				// written through ToString as they stand.
				if (val is string)
				{
					WriteString(output, val.ToString(), false);
				}
				else
				{
					output.Write(val.ToString());
				}
				return;
			case "sysname":
			case "nvarchar":
				WriteString(output, val, column);
				return;
			case "udt":
				// UDT values given as bytes (raw or SqlBinary) are written as a hex literal;
				// anything else is quoted text.
				array = val as byte[];
				if (array == null && val is System.Data.SqlTypes.SqlBinary)
				{
					System.Data.SqlTypes.SqlBinary sqlBinary3 = (System.Data.SqlTypes.SqlBinary)val;
					array = sqlBinary3.Value;
				}
				if (array != null)
				{
					WriteStream(output, new MemoryStream(array));
				}
				else
				{
					WriteString(output, val.ToString(), false);
				}
				return;
			}
			output.Write(val.ToString());
		}

		/// <summary>
		/// Builds the select-list expression for a column. For any clause type other than the one
		/// with value 0, only the validated name is returned. Otherwise wrappers are stacked in a
		/// fixed order: default value, trimming or rounding, conversion, then collation. If any
		/// wrapper was applied, the result is given the original name as an alias through AsFormat.
		/// For example, an nchar column with no trim options and no default becomes RTRIM(name)
		/// followed by the alias.
		/// </summary>
		protected override string FormatColumn(DmlColumnInfo column, IServerInformation serverInformation)
		{
			string converter = base.NameConverter.Validate(base.FormatColumn(column, serverInformation), ValidateOptions.ValidKeywords | ValidateOptions.ValidCharacters);
			if (base.ClauseType != 0)
			{
				return converter;
			}
			string result = converter;
			bool flag = false;
			if (!string.IsNullOrEmpty(column.DefaultValue))
			{
				// Either the default expression replaces the column entirely, or ISNULL falls back
				// to it when the column is NULL. The replacement case adds no alias.
				if (UseDefaultInsteadName(column))
				{
					result = column.DefaultValue;
					flag = false;
				}
				else
				{
					result = string.Format(CultureInfo.InvariantCulture, "ISNULL({0}, {1})", converter, column.DefaultValue);
					flag = true;
				}
			}
			if (IsTrimmableType(column.ColumnType))
			{
				string text = GetTrimmableTemplate(column.ColumnType, serverInformation);
				if (!string.IsNullOrEmpty(text))
				{
					// The template is filled with the current expression as {0} and, as {1}, a
					// concatenation of NCHAR codes for tab, line feed, line tabulation, form feed,
					// carriage return and space. This character set is what PATINDEX searches
					// against.
					result = string.Format(CultureInfo.InvariantCulture, text, result, "/*tab*/NCHAR(0x0009) +  /*line feed*/NCHAR(0x000A) +  /*line tabulation*/NCHAR(0x000B) +  /*form feed*/NCHAR(0x000C) +  /*carriage return*/NCHAR(0x000D) +  /*space*/NCHAR(0x0020)");
					flag = true;
				}
			}
			else if (Options != null && Options.IsOptionSupported("RoundFloatTypes") && (bool)Options.GetValue("RoundFloatTypes") && (SqlColumnType.IsFloatType(column.ColumnType) || SqlColumnType.IsMoneyType(column.ColumnType)))
			{
				result = RoundNumericExpression(column, result);
				flag = true;
			}
			// Any difference between the stored and target type wraps the expression in CONVERT.
			// Null is passed as the format, so ConvertNumericExpression adds no alias of its own.
			if (column.ColumnType != column.ConvertType)
			{
				result = ConvertNumericExpression(column, null, result);
				flag = true;
			}
			if (!string.IsNullOrEmpty(column.ColumnCollation))
			{
				result += string.Format(CultureInfo.InvariantCulture, " COLLATE {0}", column.ColumnCollation);
				flag = true;
			}
			if (!flag)
			{
				return result;
			}
			return result + string.Format(CultureInfo.InvariantCulture, DmlGenerator.AsFormat, converter);
		}

		/// <summary>
		/// Only the four character types take part in whitespace trimming; the comparison is exact
		/// and case-sensitive.
		/// </summary>
		private bool IsTrimmableType(string type)
		{
			return type == "char" || type == "nchar" || type == "varchar" || type == "nvarchar";
		}

		/// <summary>
		/// Picks a trim template from the IgnoreLeadingSpaces and IgnoreTrailingSpaces options.
		/// char and nchar values also lose their padding when trailing spaces are not otherwise
		/// ignored. Without the SupportsSubstringFunction property, LTRIM and RTRIM are used; these
		/// remove only spaces. Otherwise SUBSTRING and PATINDEX find the first character outside
		/// the {1} set, which also drops tabs and line breaks. LEN(x + '..') - 2 is the full length
		/// including trailing spaces, since LEN ignores trailing spaces. The result is null when
		/// nothing should be trimmed.
		/// </summary>
		private string GetTrimmableTemplate(string type, IServerInformation serverInformation)
		{
			bool ignoreLeadingSpaces = Devart.SytaTor.SytaTorUtils.GetOptionValue(Options, "IgnoreLeadingSpaces", false);
			bool ignoreTrailingSpaces = Devart.SytaTor.SytaTorUtils.GetOptionValue(Options, "IgnoreTrailingSpaces", false);
			bool trimPadding = !ignoreTrailingSpaces && (type == "char" || type == "nchar");
			bool trimBoth = ignoreLeadingSpaces && (ignoreTrailingSpaces || trimPadding);
			bool supportsSubstring = serverInformation != null && ((IPropertyProvider)serverInformation).IsPropertySupported("SupportsSubstringFunction");
			string result = null;
			if (trimBoth)
			{
				result = ((!supportsSubstring) ? "LTRIM(RTRIM({0}))" : "SUBSTRING({0}, \r\n  (CASE \r\n  \tWHEN PATINDEX('%[^'+{1}+']%', {0})=0 THEN LEN({0} + '..') - 1\r\n  \tELSE PATINDEX('%[^'+{1}+']%', {0})\r\n  END),\r\nLEN({0} + '..') - (PATINDEX('%[^'+{1}+']%', REVERSE({0})) + PATINDEX('%[^'+{1}+']%', {0})))");
			}
			else if (ignoreLeadingSpaces)
			{
				result = ((!supportsSubstring) ? "LTRIM({0})" : "SUBSTRING({0}, PATINDEX('%[^'+{1}+']%', {0}), LEN({0} + '..') - \r\n(CASE \r\n  \tWHEN PATINDEX('%[^'+{1}+']%', {0})=0 THEN LEN({0} + '..') - 1\r\n  \tELSE PATINDEX('%[^'+{1}+']%', {0})\r\n  END) - 1)");
			}
			else if (ignoreTrailingSpaces)
			{
				result = ((!supportsSubstring) ? "RTRIM({0})" : "SUBSTRING({0}, 1,  LEN({0} + '..') - \r\n(CASE \r\n  \tWHEN PATINDEX('%[^'+{1}+']%', REVERSE({0}))=0 THEN LEN({0} + '..') - 1\r\n  \tELSE PATINDEX('%[^'+{1}+']%', REVERSE({0}))\r\n  END\r\n  ) - 1)");
			}
			else if (trimPadding)
			{
				result = "RTRIM({0})";
			}
			return result;
		}

		/// <summary>
		/// A column that emits its default value instead of its name never compares equal to
		/// another column, whatever the base comparison says.
		/// </summary>
		protected override bool ColumnInfoEquals(DmlColumnInfo first, DmlColumnInfo second)
		{
			if (!UseDefaultInsteadName(first))
			{
				return !UseDefaultInsteadName(second) && base.ColumnInfoEquals(first, second);
			}
			return false;
		}

		private string FormatOpenrowset(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				throw new ArgumentException("Invalid value for OPENROWSET");
			}
			return string.Format("(SELECT * FROM OPENROWSET(BULK '{0}', SINGLE_BLOB) AS DOCUMENT)", fileName);
		}

		/// <summary>
		/// Writes a typed sql_variant value as CONVERT(baseType..., literal), so the variant keeps
		/// its base type on the server. A base type missing from the map fails at the dictionary
		/// lookup, before the switch is reached. Types outside the switch throw ArgumentException.
		/// </summary>
		private void WriteVariant(OutputProvider output, Variant variant)
		{
			SqlVariantType baseType = (SqlVariantType)variant.BaseType;
			if (_variantTypesConvertMap == null)
			{
				_variantTypesConvertMap = MapInit();
			}
			string value = _variantTypesConvertMap[baseType];
			string arg = "CONVERT({0}, ";
			string format = DmlGenerator.RightBracket;
			switch (baseType)
			{
			case SqlVariantType.Bit:
				output.Write(arg, value);
				output.Write(Convert.ToByte((bool)variant.Value).ToString());
				output.Write(format);
				break;
			case SqlVariantType.BigInt:
			case SqlVariantType.Int:
			case SqlVariantType.SmallInt:
			case SqlVariantType.TinyInt:
				output.Write(arg, value);
				output.Write(variant.Value.ToString());
				output.Write(format);
				break;
			case SqlVariantType.SmallDateTime:
				output.Write(arg, value);
				Write(output, "yyyy-MM-dd' 'HH:mm:ss", variant.Value);
				output.Write(format);
				break;
			case SqlVariantType.Date:
				output.Write(arg, value);
				Write(output, "yyyy-MM-dd", variant.Value);
				output.Write(format);
				break;
			case SqlVariantType.DateTime2:
				output.Write(arg, value);
				Write(output, "yyyy-MM-dd' 'HH:mm:ss.fffffff", variant.Value);
				output.Write(format);
				break;
			case SqlVariantType.DateTime:
				output.Write(arg, value);
				Write(output, "yyyy-MM-dd' 'HH:mm:ss.fff", variant.Value);
				output.Write(format);
				break;
			case SqlVariantType.DateTimeOffset:
				output.Write(arg, value);
				Write(output, "yyyy-MM-dd' 'HH:mm:ss.fffffff zzz", variant.Value);
				output.Write(format);
				break;
			case SqlVariantType.Time:
				output.Write(arg, value);
				Write(output, "HH:mm:ss.fffffff", variant.Value);
				output.Write(format);
				break;
			case SqlVariantType.Money:
			case SqlVariantType.SmallMoney:
				output.Write(arg, value);
				output.Write(variant.ToString().Replace(",", "."));
				output.Write(format);
				break;
			case SqlVariantType.UniqueIdentifier:
				output.Write("CONVERT({0}, '{1}')", value, variant.Value);
				break;
			case SqlVariantType.Real:
				// Real and float include the variant's precision and use the "r" round-trip
				// format; decimal and numeric include both precision and scale, e.g.
				// CONVERT(decimal(10,2), 12.34).
				output.Write("CONVERT({0}({1}), {2})", value, variant.Precision, ((float)variant.Value).ToString("r", CultureInfo.InvariantCulture));
				break;
			case SqlVariantType.Float:
				output.Write("CONVERT({0}({1}), {2})", value, variant.Precision, ((double)variant.Value).ToString("r", CultureInfo.InvariantCulture));
				break;
			case SqlVariantType.Decimal:
			case SqlVariantType.Numeric:
				output.Write("CONVERT({0}({1},{2}), {3})", value, variant.Precision, variant.Scale, variant.ToString());
				break;
			case SqlVariantType.Binary:
			case SqlVariantType.VarBinary:
				// Binary variants are cast to their MaxLength and written as a hex literal built
				// from the whole value; GetBlob is asked not to shorten it.
				output.Write("CONVERT({0}({1}), ", value, variant.MaxLength);
				WriteStream(output, GetBlob(variant.Value, false, false));
				output.Write(format);
				break;
			case SqlVariantType.Char:
			case SqlVariantType.VarChar:
				output.Write("CONVERT({0}({1}), ", value, variant.MaxLength);
				WriteString(output, NameConverter.DoubleStringQuote((string)variant.Value), false);
				if (!string.IsNullOrEmpty(variant.Collation))
				{
					output.Write(" COLLATE {0}", variant.Collation);
				}
				output.Write(format);
				break;
			case SqlVariantType.NChar:
			case SqlVariantType.NVarChar:
				output.Write("CONVERT({0}({1}), ", value, variant.MaxLength);
				WriteString(output, NameConverter.DoubleStringQuote((string)variant.Value), unicode: true);
				if (!string.IsNullOrEmpty(variant.Collation))
				{
					output.Write(" COLLATE {0}", variant.Collation);
				}
				output.Write(format);
				break;
			default:
				throw new ArgumentException("Unknown type.");
			}
		}

		/// <summary>
		/// Asks the SQL provider's type map for the column type that matches the value's CLR type,
		/// falling back to TypeToColumnType if SetType leaves no name. It then formats the value
		/// through FormatValue on a cloned column, so the caller's column keeps its convert type.
		/// </summary>
		private void WriteSQLVariant(OutputProvider output, DmlParameters parameters, DmlColumnInfo column, object val)
		{
			IProviderTypesMap providerTypesMap = Devart.Shell.IocContainerExtentions.Resolve<IProviderTypesMap>(ServiceManager.GetContainer(Devart.Shell.Constants.SqlProviderId), parameters.ServerInformation);
			SqlColumnType sqlColumnType = new SqlColumnType();
			Type type = val.GetType();
			providerTypesMap.SetType(sqlColumnType, type, 0, 0, 0);
			if (string.IsNullOrEmpty(sqlColumnType.Name))
			{
				sqlColumnType.Name = providerTypesMap.TypeToColumnType(type).Name;
			}
			DmlColumnInfo dmlColumnInfo = (DmlColumnInfo)column.Clone();
			dmlColumnInfo.ConvertType = (string)sqlColumnType;
			FormatValue(output, parameters, dmlColumnInfo, val);
		}

		/// <summary>
		/// The digit count comes from the "RoundFloatTypesUpTo" option and is clamped to a minimum
		/// of 0. If the column is converted to another type anyway, the base RoundFormat is used.
		/// Otherwise the rounded value is converted back to the column's own type, e.g.
		/// CONVERT(decimal(10,2), ROUND(x, 2)).
		/// </summary>
		private string RoundNumericExpression(DmlColumnInfo column, string valueExpression)
		{
			int num = (int)Options.GetValue("RoundFloatTypesUpTo");
			if (num < 0)
			{
				num = 0;
			}
			if (column.ColumnType != column.ConvertType)
			{
				return string.Format(CultureInfo.InvariantCulture, RoundFormat, valueExpression, num);
			}
			return string.Format(CultureInfo.InvariantCulture, "CONVERT({2}, ROUND({0}, {1}))", valueExpression, num, GetColumnTypeName(column));
		}

		/// <summary>
		/// Adds precision and scale only for decimal or numeric columns where at least one of them
		/// is non-zero: decimal with 10 and 2 gives "decimal(10,2)", and with both zero it stays
		/// "decimal".
		/// </summary>
		private string GetColumnTypeName(DmlColumnInfo column)
		{
			if ((string.Equals(column.ColumnType, "decimal", StringComparison.OrdinalIgnoreCase) || string.Equals(column.ColumnType, "numeric", StringComparison.OrdinalIgnoreCase)) && (column.ColumnPrecision != 0 || column.ColumnScale != 0))
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(column.ColumnType);
				stringBuilder.Append('(').Append(column.ColumnPrecision);
				stringBuilder.Append(',').Append(column.ColumnScale).Append(')');
				return stringBuilder.ToString();
			}
			return column.ColumnType;
		}

		/// <summary>
		/// A date/time source type (other than datetimeoffset) adds style 21 so the conversion
		/// reads the canonical yyyy-mm-dd hh:mi:ss.mmm text. The target type string is built from
		/// the convert type plus the column's precision, scale and length. An alias is added only
		/// when a format is passed in.
		/// </summary>
		private string ConvertNumericExpression(DmlColumnInfo column, string format, string valueExpression)
		{
			_tempColumnType.Name = column.ColumnType;
			string styleSuffix = (_tempColumnType.IsDateTime && !_tempColumnType.IsDateTimeOffset) ? ", 21" : string.Empty;
			_tempColumnType.Name = column.ConvertType;
			_tempColumnType.Precision = column.ColumnPrecision;
			_tempColumnType.Scale = column.ColumnScale;
			_tempColumnType.Length = column.ColumnLength.Value;
			string formatSuffix = ((!string.IsNullOrEmpty(format)) ? string.Format(CultureInfo.InvariantCulture, DmlGenerator.AsFormat, format) : string.Empty);
			return string.Format(CultureInfo.InvariantCulture, "CONVERT({0}, {1}{2}){3}", _tempColumnType.GetTypeString(null, Options), valueExpression, styleSuffix, formatSuffix);
		}

		/// <summary>
		/// Long text comes from one of three places: a blob stream read into a string, a file
		/// pulled on the server with OPENROWSET SINGLE_NCLOB, or an ordinary quoted string, which
		/// may be shortened to 10 characters.
		/// </summary>
		private void WriteBlob(OutputProvider output, object val, DmlColumnInfo column)
		{
			if (val is IBlobStream)
			{
				WriteStreamContent(output, (IBlobStream)val, column);
				return;
			}
			if (val is LobInfo)
			{
				LobInfo lobInfo = (LobInfo)val;
				output.Write("(SELECT * FROM OPENROWSET(BULK N'{0}', SINGLE_NCLOB) AS {1})", NameConverter.DoubleStringQuote(lobInfo.FilePath), column.ColumnName);
			}
			else
			{
				WriteString(output, val, column);
			}
		}

		private void WriteStreamContent(OutputProvider output, IBlobStream stream, DmlColumnInfo column)
		{
			// The whole stream is decoded as UTF-16; when "WrapStringsWithQuates" is on, the text
			// is written unquoted, otherwise it becomes a quote-doubled N'...' literal.
			string text = ReadString(stream, 0, (int)stream.Length);
			if (Options != null && Options.IsOptionSupported("WrapStringsWithQuates") && Options.GetValue<bool>("WrapStringsWithQuates"))
			{
				output.Write(text);
			}
			else
			{
				WriteString(output, NameConverter.DoubleStringQuote(text), true);
			}
		}

		/// <summary>
		/// Treats the bytes as UTF-16 code units: count is halved to get characters, so 8 bytes
		/// give 4 characters. An odd trailing byte is ignored.
		/// </summary>
		private unsafe static string ReadString(IBlobStream stream, int offset, int count)
		{
			byte[] array = new byte[count];
			stream.Read(array, offset, count);
			fixed (byte* pointer = array)
			{
				return new string((char*)pointer, 0, count >> 1);
			}
		}

		private void WriteString(OutputProvider output, object val, DmlColumnInfo column)
		{
			WriteString(output, val, CheckValueBlob(column, val), column, null);
		}

		/// <summary>
		/// With checkBlob only the first 10 characters are written, and _hasBlobs is set;
		/// WriteUpdate later appends the rest, from index 10 on. The N prefix is used for string
		/// columns in conditions, Unicode string columns and xml columns.
		/// </summary>
		private void WriteString(OutputProvider output, object val, bool checkBlob, DmlColumnInfo column, DmlParameters parameters)
		{
			string text = val.ToString();
			if (checkBlob)
			{
				text = text.Substring(0, 10);
				_hasBlobs = true;
			}
			if (Options != null && Options.IsOptionSupported("WrapStringsWithQuates") && Options.GetValue<bool>("WrapStringsWithQuates"))
			{
				output.Write(text);
				return;
			}
			SqlColumnType sqlColumnType = (SqlColumnType)column.ColumnType;
			bool unicode = (sqlColumnType.IsString && column.IsConditional) || sqlColumnType.IsUnicodeString || sqlColumnType.IsXml;
			WriteString(output, NameConverter.DoubleStringQuote(text), unicode);
		}

		/// <summary>
		/// Used for sql_variant date and time parts: DateTime and SqlDateTime values, and any
		/// IFormattable other than TimeSpan, get the given format under invariant culture. TimeSpan
		/// and other values fall back to ToString. The result is always an unprefixed quoted
		/// literal.
		/// </summary>
		private void Write(OutputProvider output, string format, object val)
		{
			if (!(val is IFormattable) || val is TimeSpan)
			{
				if (val is Devart.Data.SqlServer.SqlTypes.SqlDateTime)
				{
					WriteString(output, ((Devart.Data.SqlServer.SqlTypes.SqlDateTime)val).Value.ToString(format, CultureInfo.InvariantCulture.DateTimeFormat), false);
				}
				else if (val is DateTime)
				{
					WriteString(output, ((DateTime)val).ToString(format, CultureInfo.InvariantCulture.DateTimeFormat), false);
				}
				else
				{
					WriteString(output, val.ToString(), false);
				}
			}
			else
			{
				WriteString(output, ((IFormattable)val).ToString(format, CultureInfo.InvariantCulture.DateTimeFormat), false);
			}
		}

		/// <summary>
		/// System SqlDateTime values are first rebuilt as the Devart type from their day and time
		/// ticks, so they go through the same formatting path. The text is wrapped in CONVERT(type,
		/// literal, style) only when the column's "castdate" property is true. If the key is
		/// missing, TryGetValue sets the value to null and the plain quoted literal is returned.
		/// </summary>
		private string GetDate(int style, string format, object val, DmlColumnInfo column)
		{
			if (val is System.Data.SqlTypes.SqlDateTime)
			{
				val = new Devart.Data.SqlServer.SqlTypes.SqlDateTime(((System.Data.SqlTypes.SqlDateTime)val).DayTicks, ((System.Data.SqlTypes.SqlDateTime)val).TimeTicks);
			}
			string text;
			if (val is IFormattable && !(val is TimeSpan))
			{
				text = ((IFormattable)val).ToString(format, CultureInfo.InvariantCulture.DateTimeFormat);
			}
			else if (val is Devart.Data.SqlServer.SqlTypes.SqlDateTime)
			{
				text = ((Devart.Data.SqlServer.SqlTypes.SqlDateTime)val).Value.ToString(format, CultureInfo.InvariantCulture.DateTimeFormat);
			}
			else if (val is DateTime)
			{
				text = ((DateTime)val).ToString(format, CultureInfo.InvariantCulture.DateTimeFormat);
			}
			else
			{
				text = val.ToString();
			}
			object value = false;
			column.ExtendedProperties.TryGetValue("castdate", out value);
			if (value != null && (bool)value)
			{
				string arg;
				if (val is TimeSpan)
				{
					arg = "CONVERT(TIME, {0}, {1})";
				}
				else if (val is DateTimeOffset)
				{
					arg = "CONVERT(DATETIMEOFFSET, {0}, {1})";
				}
				else if (string.Compare(column.ConvertType, "datetime2") == 0)
				{
					arg = "CONVERT(DATETIME2, {0}, {1})";
				}
				else
				{
					arg = "CONVERT(DATETIME, {0}, {1})";
				}
				return string.Format(arg, GetString(text, false), style);
			}
			return GetString(text, false);
		}

		/// <summary>
		/// Returns false without trying again once the check has once failed with
		/// TypeLoadException; that failure is remembered in _varbinaryConvertEnabled.
		/// </summary>
		private bool IsDateTimeOffset(object val)
		{
			if (_varbinaryConvertEnabled)
			{
				try
				{
					return CheckDateTimeOffset(val);
				}
				catch (TypeLoadException)
				{
					_varbinaryConvertEnabled = false;
				}
			}
			return false;
		}

		private bool CheckDateTimeOffset(object val)
		{
			return val is DateTimeOffset;
		}

		/// <summary>
		/// For every column with values, collects the values CheckValueBlob marks as too large. It
		/// renders the WHERE clause once into a separate provider, then emits one EXEC(...) per
		/// value that appends the value's remainder. _unicodePrefix is on meanwhile so literals
		/// come out with doubled quotes inside the dynamic string.
		/// </summary>
		private void WriteRowid(OutputProvider output, DmlParameters parameters, IList<DmlColumnInfo> columns)
		{
			foreach (DmlColumnInfo column in columns)
			{
				if (column.Values == null)
				{
					continue;
				}
				List<object> newValues = GetNewValues(column);
				if (newValues.Count != 0)
				{
					_unicodePrefix = true;
					try
					{
						OutputProvider outputProvider = new OutputProvider();
						outputProvider.Initialize();
						base.GenerateWhere(outputProvider, parameters, columns);
						string conditions = outputProvider.ToString();
						foreach (object item in newValues)
						{
							output.WriteLine();
							output.Write("EXEC");
							output.Write(DmlGenerator.LeftBracket);
							WriteUpdate(output, parameters, column, item, conditions);
							output.Write(DmlGenerator.RightBracket);
						}
					}
					finally
					{
						_unicodePrefix = false;
					}
				}
			}
		}

		/// <summary>
		/// Appends the part of a value after its first 10 characters or bytes, which were already
		/// written inline. Text and long string types are quote-doubled and split into string
		/// chunks of 4000 characters (text) or 1048576 characters. Binary data is read from stream
		/// position 10. The text, image and CLR types are appended with TEXTPTR plus one UPDATETEXT
		/// per chunk. varchar(max), nvarchar(max) and varbinary(max) use one UPDATE ...
		/// .WRITE(chunk, NULL, 0) per chunk, joined with +. Any other type writes nothing.
		/// </summary>
		private void WriteUpdate(OutputProvider output, DmlParameters parameters, DmlColumnInfo column, object val, string conditions)
		{
			_tempColumnType.Name = column.ConvertType;
			string columnName = column.ColumnName;
			columnName = NameConverter.DoubleStringQuote(columnName);
			string arg = NameConverter.DoubleStringQuote(parameters.ObjectFullName);
			IList list = null;
			Stream blobStream = null;
			int chunkLength = _tempColumnType.IsText ? 4000 : VARBINARY_MAX_LENGTH;
			if (_tempColumnType.IsText || (string)_tempColumnType == "varchar(max)" || (string)_tempColumnType == "nvarchar(max)")
			{
				list = WriteSplit(NameConverter.DoubleStringQuote(val.ToString().Substring(10)), chunkLength);
			}
			else
			{
				blobStream = GetBlob(val, false, false);
				blobStream.Position = 10L;
			}
			DmlColumnInfo chunkColumn = new DmlColumnInfo(column.ColumnName, column.ColumnType, column.ConvertType, null);
			if (_tempColumnType.IsText || _tempColumnType.Name == "image" || _tempColumnType.IsClr)
			{
				output.Write("N'DECLARE @ptrval binary(16) SELECT @ptrval = TEXTPTR({0}) FROM {1}{2}'", new object[3] { columnName, arg, conditions });
				string updateTextPrefix = string.Format(CultureInfo.InvariantCulture, "{2}+ N' UPDATETEXT {0}.{1} @ptrval NULL 0 ", new object[3] { arg, columnName, output.TextWriter.NewLine });
				if (list != null)
				{
					for (int i = 0; i < list.Count; i++)
					{
						output.Write(updateTextPrefix);
						FormatValue(output, parameters, chunkColumn, list[i]);
						output.Write('\'');
					}
				}
				else if (_tempColumnType.Name == "image")
				{
					// Bytes per chunk are half the character budget, because each byte becomes two
					// hex digits: 1048576 / 2 = 524288 bytes, the last chunk being whatever
					// remains.
					long imageChunkLength = chunkLength / 2;
					try
					{
						while (blobStream.Position < blobStream.Length)
						{
							if (blobStream.Position + imageChunkLength > blobStream.Length)
							{
								imageChunkLength = blobStream.Length - blobStream.Position;
							}
							output.Write(updateTextPrefix);
							WriteStream(output, blobStream, imageChunkLength);
							output.Write('\'');
						}
					}
					finally
					{
						blobStream.Dispose();
					}
				}
				else
				{
					// Chunks are copied into a buffer and formatted through FormatValue with a
					// column that has no values. The buffer is reallocated smaller for the final
					// partial chunk, so no stale bytes are written.
					int binaryChunkLength = chunkLength / 2;
					int count = binaryChunkLength;
					byte[] buffer = new byte[count];
					while (blobStream.Position < blobStream.Length)
					{
						if (blobStream.Position + binaryChunkLength > blobStream.Length)
						{
							count = (int)(blobStream.Length - blobStream.Position);
							buffer = new byte[count];
						}
						blobStream.Read(buffer, 0, count);
						output.Write(updateTextPrefix);
						FormatValue(output, parameters, chunkColumn, buffer);
						output.Write('\'');
					}
				}
			}
			else
			{
				string writePrefix = string.Format(CultureInfo.InvariantCulture, "N'UPDATE {0} SET {1} .WRITE(", new object[2] { arg, columnName });
				string writeSuffix = string.Format(CultureInfo.InvariantCulture, ", NULL, 0){0}'", new object[1] { conditions });
				// Each .WRITE with a NULL offset appends its chunk to the end of the existing
				// value, so the pieces must be emitted in order.
				if ((_tempColumnType.Name == "varchar(max)" || _tempColumnType.Name == "nvarchar(max)") && list.Count > 0)
				{
					output.Write(writePrefix);
					FormatValue(output, parameters, chunkColumn, list[0]);
					output.Write(writeSuffix);
					for (int j = 1; j < list.Count; j++)
					{
						output.Write(' ');
						output.WriteLine();
						output.Write('+');
						output.Write(' ');
						output.Write(writePrefix);
						FormatValue(output, parameters, chunkColumn, list[j]);
						output.Write(writeSuffix);
					}
				}
				else
				{
					if (!(_tempColumnType.Name == "varbinary(max)"))
					{
						return;
					}
					long varbinaryChunkLength = VARBINARY_MAX_LENGTH / 2;
					try
					{
						while (blobStream.Position < blobStream.Length)
						{
							if (blobStream.Position + varbinaryChunkLength > blobStream.Length)
							{
								varbinaryChunkLength = blobStream.Length - blobStream.Position;
							}
							output.Write(writePrefix);
							WriteStream(output, blobStream, varbinaryChunkLength);
							output.Write(writeSuffix);
							if (blobStream.Position < blobStream.Length)
							{
								output.Write(' ');
								output.WriteLine();
								output.Write('+');
								output.Write(' ');
							}
						}
					}
					finally
					{
						blobStream.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// An empty value still gets varchar(1), because SQL Server rejects varchar(0). CONVERT is
		/// used when the column converts to sql_variant, when it has a collation, or when the
		/// server lacks the SupportsSystemView property; otherwise a plain literal is written.
		/// </summary>
		private void WriteVarchar(OutputProvider output, DmlParameters parameters, DmlColumnInfo column, object val)
		{
			string text = val.ToString();
			int length = text.Length;
			if (length == 0)
			{
				length = 1;
			}
			bool hasCollation = !string.IsNullOrEmpty(column.ColumnCollation);
			if (column.ConvertType == "sql_variant" || hasCollation || (parameters.ServerInformation != null && !((IPropertyProvider)parameters.ServerInformation).IsPropertySupported("SupportsSystemView")))
			{
				output.Write("CONVERT(varchar(");
				output.Write(length.ToString());
				output.Write("), ");
				WriteString(output, text, column);
				if (hasCollation)
				{
					output.Write(" COLLATE {0}", column.ColumnCollation);
				}
				output.Write(DmlGenerator.RightBracket);
			}
			else
			{
				WriteString(output, text, column);
			}
		}

		/// <summary>
		/// Writes NULL for a null stream and just the hex prefix for an empty one. Otherwise it
		/// writes the prefix followed by up to maxLength bytes as hex, read from the stream's
		/// current position.
		/// </summary>
		private static void WriteStream(OutputProvider output, Stream stream, long maxLength)
		{
			if (stream == null)
			{
				output.Write("NULL");
			}
			else if (stream.Length > 0)
			{
				output.Write(MiscUtils.HexPrefix);
				MiscUtils.ToHex(stream, false, maxLength, output.TextWriter);
			}
			else
			{
				output.Write(MiscUtils.HexPrefix);
			}
		}

		private static void WriteStream(OutputProvider output, Stream stream)
		{
			WriteStream(output, stream, stream.Length);
		}

		/// <summary>
		/// Decides whether a value is written only in part (10 characters or bytes inline, the rest
		/// through WriteRowid). For image (without change tracking) and varbinary(max), the byte
		/// length must exceed 1048576 while _isSqlAzure is true. For text types without change
		/// tracking, the length must exceed 4000, with the same flag. For varchar(max) and
		/// nvarchar(max), only the 1048576-character limit applies. Other types never qualify. A
		/// column whose "CanSplit" flag is false never qualifies.
		/// </summary>
		private bool CheckValueBlob(DmlColumnInfo column, object val)
		{
			bool changeTracking = false;
			object changeTrackingValue;
			if (column.ExtendedProperties.TryGetValue("ChangeTracking", out changeTrackingValue))
			{
				changeTracking = (bool)changeTrackingValue;
			}
			bool tooLarge = false;
			_tempColumnType.Name = column.ConvertType;
			if ((column.ConvertType == "image" && !changeTracking) || column.ConvertType == "varbinary(max)")
			{
				tooLarge = GetBlobLength(val) > VARBINARY_MAX_LENGTH && _isSqlAzure;
			}
			else if (_tempColumnType.IsText && !changeTracking)
			{
				tooLarge = val.ToString().Length > 4000 && _isSqlAzure;
			}
			else
			{
				if (!(column.ConvertType == "varchar(max)") && !(column.ConvertType == "nvarchar(max)"))
				{
					return false;
				}
				tooLarge = val.ToString().Length > VARBINARY_MAX_LENGTH;
			}
			if (column.ExtendedProperties.TryGetValue("CanSplit", out var canSplitValue) && !(bool)canSplitValue)
			{
				return false;
			}
			return tooLarge;
		}

		/// <summary>
		/// Starts from the "UseExec" option (default true) and stores a flag on every column. Once
		/// one column fails CheckColumn, that column and all later ones are marked false, while
		/// earlier ones keep true. The result is true only if every column passed; an empty list
		/// returns the option value.
		/// </summary>
		private bool CanSplit(IList<DmlColumnInfo> columns)
		{
			bool allCanSplit = Devart.SytaTor.SytaTorUtils.GetOptionValue(Options, "UseExec", true);
			for (int i = 0; i < columns.Count; i++)
			{
				bool columnCanSplit = allCanSplit && CheckColumn(columns[i]);
				columns[i].ExtendedProperties["CanSplit"] = columnCanSplit;
				if (!columnCanSplit)
				{
					allCanSplit = false;
				}
			}
			return allCanSplit;
		}

		/// <summary>
		/// xml, CLR, FILESTREAM columns and columns whose first value is a LobInfo (file-based)
		/// cannot take part in splitting.
		/// </summary>
		private static bool CheckColumn(DmlColumnInfo column)
		{
			if (column.ConvertType == "xml")
			{
				return false;
			}
			if (column.ExtendedProperties.Count > 0)
			{
				object value;
				if (column.ExtendedProperties.TryGetValue("IsClr", out value) && (bool)value)
				{
					return false;
				}
				if (column.ExtendedProperties.TryGetValue("IsFileStream", out value) && (bool)value)
				{
					return false;
				}
			}
			if (column.Values != null && column.Values.Count > 0 && column.Values[0] is LobInfo)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Values other than byte arrays and streams count as length 0, so they never exceed the
		/// size limit.
		/// </summary>
		private static long GetBlobLength(object val)
		{
			if (val is byte[])
			{
				return ((byte[])val).Length;
			}
			if (val is Stream)
			{
				return ((Stream)val).Length;
			}
			return 0L;
		}

		/// <summary>
		/// With spareBytes, only the first 10 bytes are returned and _hasBlobs is set. For a
		/// stream, this needs a full 10-byte read, otherwise the stream itself is returned. That
		/// read advances the stream, which WriteUpdate later repositions to 10. Other value types
		/// give null when returnNull is set, and throw otherwise.
		/// </summary>
		private Stream GetBlob(object val, bool spareBytes, bool returnNull)
		{
			if (val is byte[])
			{
				if (spareBytes)
				{
					_hasBlobs = true;
					return Get10bytesStream((byte[])val);
				}
				return new MemoryStream((byte[])val);
			}
			if (val is Stream)
			{
				Stream val2 = (Stream)val;
				if (spareBytes)
				{
					_hasBlobs = true;
					byte[] array = new byte[10];
					if (val2.Read(array, 0, 10) == 10)
					{
						return new MemoryStream(array);
					}
				}
				return val2;
			}
			if (returnNull)
			{
				return null;
			}
			throw new ArgumentException("Invalid blob value type.");
		}

		private static Stream Get10bytesStream(byte[] val)
		{
			return new MemoryStream(MiscUtils.CopyBytes(val, 0, 10));
		}

		/// <summary>
		/// Cuts a quote-doubled string into pieces of at most maxLength characters using the same
		/// boundary rule as ConvertSql. A cut right after an N-prefixed quote moves back 2. A cut
		/// after an odd-length run of quotes moves back 1, so a doubled quote pair is never split.
		/// The last piece holds the remainder and may be empty.
		/// </summary>
		private static List<string> WriteSplit(string str, int maxLength)
		{
			List<string> list = new List<string>(str.Length / maxLength);
			StringBuilder stringBuilder = new StringBuilder(str);
			while (stringBuilder.Length > maxLength)
			{
				string text = stringBuilder.ToString(0, maxLength);
				if (text[maxLength - 1] == '\'')
				{
					if (text[maxLength - 2] == 'N')
					{
						text = stringBuilder.ToString(0, maxLength - 2);
					}
					else
					{
						int num = 1;
						while (text[maxLength - num - 1] == '\'')
						{
							num++;
						}
						if (num % 2 == 1)
						{
							text = stringBuilder.ToString(0, maxLength - 1);
						}
					}
				}
				list.Add(text);
				stringBuilder.Remove(0, text.Length);
			}
			list.Add(stringBuilder.ToString());
			return list;
		}

		/// <summary>
		/// Keeps only the values that CheckValueBlob marks as too large, in their original order.
		/// </summary>
		private List<object> GetNewValues(DmlColumnInfo column)
		{
			List<object> list = new List<object>(column.Values.Count);
			for (int i = 0; i < column.Values.Count; i++)
			{
				object val = column.Values[i];
				if (CheckValueBlob(column, val))
				{
					list.Add(val);
				}
			}
			return list;
		}

		/// <summary>
		/// Text of 4000 characters or less is left alone. Longer text has every quote doubled and
		/// becomes EXEC(N'...' + N'...'), with a separator inserted roughly every 4000 characters.
		/// Example: a cut falling after "a'" of an escaped "a''" sees one quote before it (an odd
		/// count), so the cut moves back one and both quotes stay in the next piece. Two quotes
		/// before the cut form a whole pair, and the cut stays.
		/// </summary>
		private void ConvertSql(StringBuilder dynamicSql)
		{
			if (dynamicSql.Length <= 4000)
			{
				return;
			}
			EscapeDynamicSql(dynamicSql);
			int cutPosition = 4000;
			dynamicSql.Insert(0, "N'");
			while (cutPosition < dynamicSql.Length)
			{
				if (dynamicSql[cutPosition - 1] == '\'')
				{
					if (dynamicSql[cutPosition - 2] == 'N')
					{
						cutPosition -= 2;
					}
					else
					{
						int quoteCount = 1;
						while (dynamicSql[cutPosition - quoteCount - 1] == '\'')
						{
							quoteCount++;
						}
						if (quoteCount % 2 == 1)
						{
							cutPosition--;
						}
					}
				}
				dynamicSql.Insert(cutPosition, "'\r\n+ N'");
				cutPosition += 4000;
			}
			dynamicSql.Append("'");
			dynamicSql.Insert(0, "EXEC" + DmlGenerator.LeftBracket);
			dynamicSql.Append(DmlGenerator.RightBracket);
		}

		/// <summary>
		/// Doubles every single quote so the statement can be embedded as a string literal; it must
		/// run before the N' prefix and the separators are added, or their quotes would be doubled
		/// too.
		/// </summary>
		private static void EscapeDynamicSql(StringBuilder sql)
		{
			sql.Replace("'", "''");
		}

		/// <summary>
		/// Maps each supported variant base type to the SQL type name used in CONVERT; WriteVariant
		/// reads it through an indexer, so any base type missing here fails at lookup.
		/// </summary>
		private static Dictionary<SqlVariantType, string> MapInit()
		{
			return new Dictionary<SqlVariantType, string>
			{
				{
					SqlVariantType.BigInt,
					"bigint"
				},
				{
					SqlVariantType.Binary,
					"binary"
				},
				{
					SqlVariantType.Bit,
					"bit"
				},
				{
					SqlVariantType.Char,
					"char"
				},
				{
					SqlVariantType.Date,
					"date"
				},
				{
					SqlVariantType.DateTime,
					"datetime"
				},
				{
					SqlVariantType.DateTime2,
					"datetime2"
				},
				{
					SqlVariantType.DateTimeOffset,
					"datetimeoffset"
				},
				{
					SqlVariantType.Decimal,
					"decimal"
				},
				{
					SqlVariantType.Float,
					"float"
				},
				{
					SqlVariantType.Int,
					"int"
				},
				{
					SqlVariantType.Money,
					"money"
				},
				{
					SqlVariantType.NChar,
					"nchar"
				},
				{
					SqlVariantType.Numeric,
					"numeric"
				},
				{
					SqlVariantType.NVarChar,
					"nvarchar"
				},
				{
					SqlVariantType.Real,
					"real"
				},
				{
					SqlVariantType.SmallDateTime,
					"smalldatetime"
				},
				{
					SqlVariantType.SmallInt,
					"smallint"
				},
				{
					SqlVariantType.SmallMoney,
					"smallmoney"
				},
				{
					SqlVariantType.Time,
					"time"
				},
				{
					SqlVariantType.TinyInt,
					"tinyint"
				},
				{
					SqlVariantType.UniqueIdentifier,
					"uniqueidentifier"
				},
				{
					SqlVariantType.VarBinary,
					"varbinary"
				},
				{
					SqlVariantType.VarChar,
					"varchar"
				}
			};
		}

		/// <summary>
		/// Writes an optional N prefix and the value between quotes. While _unicodePrefix is set,
		/// each quote is doubled: abc becomes N''abc'' inside an EXEC string, which evaluates to
		/// N'abc'. The value must already be quote-doubled by the caller.
		/// </summary>
		private void WriteString(OutputProvider output, string val, bool unicode)
		{
			if (unicode)
			{
				output.Write("N");
			}
			if (_unicodePrefix)
			{
				output.Write("'");
			}
			output.Write("'");
			output.Write(val);
			output.Write("'");
			if (_unicodePrefix)
			{
				output.Write("'");
			}
		}

		/// <summary>
		/// Same literal layout as WriteString, returned as a string so GetDate can place it inside
		/// a CONVERT template.
		/// </summary>
		private string GetString(string val, bool unicode)
		{
			StringBuilder stringBuilder = new StringBuilder();
			if (unicode)
			{
				stringBuilder.Append("N");
			}
			if (_unicodePrefix)
			{
				stringBuilder.Append("'");
			}
			stringBuilder.Append("'");
			stringBuilder.Append(val);
			stringBuilder.Append("'");
			if (_unicodePrefix)
			{
				stringBuilder.Append("'");
			}
			return stringBuilder.ToString();
		}
	}
}
