/*
 * Converts raw text values read during an import into values for the target column's type, and
 * prepares the default values used in place of null or missing data. PrepareValue runs a fixed
 * order: null markers and defaults, boolean words, quote removal, then conversion by target type.
 * The default-value methods use the same helpers, so a default goes through the same numeric,
 * date-time, time-span and hex rules as data. Parse failures are rethrown as MessageException with
 * the value and the format; truncation risks are reported through the warning out parameter
 * instead.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects;
using Devart.Shell;
using Devart.Shell.Common.Utils;

using System.Xml;
namespace Devart.SytaTor.DataImport
{
	internal class ValuePreparator {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PrepareDefaultValue(
			ColumnMapping mapping,
			DataImportOptions dataImportOptions,
			IProviderTypesMap providerTypesMap,
			out string warning)
		{
			IDbColumn targetColumn = mapping.TargetColumn;
			IDbColumnType targetType = targetColumn.DataType;
			warning = null;

			// The unsupported-offset warning is set even when no default value is given.
			if (targetType.IsDateTime) {
				if (targetType.IsDateTimeOffset && !DateTimeUtils.IsDateTimeOffsetSupported) {
					warning = string.Format(DataExportImportSR.WarningDateTimeOffsetNotSupported, GlossaryRes.Warning, targetColumn.Name);
				}

				if (!string.IsNullOrEmpty(mapping.DefaultValue)) {
					string actualFormat;
					// A format set on the source column overrides the global import format.
					if (string.IsNullOrEmpty(mapping.SourceColumn.DateTimeFormat)) {
						actualFormat = dataImportOptions.DateTimeFormatValidated;
					} else {
						actualFormat = mapping.SourceColumn.DateTimeFormatValidated;
					}

					if (targetType.IsDateTimeOffset && DateTimeUtils.IsDateTimeOffsetSupported) {
						mapping.DefaultValueConverted = ToDateTimeOffset(mapping.DefaultValue, actualFormat);
					} else {
						mapping.DefaultValueConverted = ToDateTime(mapping.DefaultValue, targetType, actualFormat, providerTypesMap);
					}
				}
			} else if (!string.IsNullOrEmpty(mapping.DefaultValue)) {
				if (targetType.IsNumeric) {
					var value = mapping.DefaultValue;
					char? thousandSeparator = null;
					if (dataImportOptions.ThousandSeparator.Length > 0) {
						thousandSeparator = dataImportOptions.ThousandSeparator[0];
					}
					char? decimalSeparator = null;
					if (dataImportOptions.DecimalSeparator.Length > 0) {
						decimalSeparator = dataImportOptions.DecimalSeparator[0];
					}

					// The extraction result is ignored here; the normalized text is stored even if
					// the number was altered.
					NumberExtractor.Extract(ref value, thousandSeparator, decimalSeparator);

					mapping.DefaultValueConverted = value;
				} else {
					mapping.DefaultValueConverted = mapping.DefaultValue;
				}
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object PrepareDefaultValue(
			UnmappedNotNullTargetColumn targetColumn,
			FileFormats fileFormat,
			DataImportOptions options,
			IProviderTypesMap providerTypesMap,
			out string warning)
		{
			string value = targetColumn.DefaultValue;
			IDbColumn column = targetColumn.Column;
			IDbColumnType type = column.DataType;

			warning = null;

			if (type.IsInteger || type.IsLogical) {
				const char delimiter = ';';
				// The option holds true and false words separated by ';', for example "Yes;No";
				// any other part count disables boolean matching.
				string[] booleanFormats = options.Boolean.Split(delimiter);
				string boolTrueValue;
				string boolFalseValue;
				if (booleanFormats.Length == 2) {
					boolTrueValue = booleanFormats[0];
					boolFalseValue = booleanFormats[1];
				} else {
					boolTrueValue = string.Empty;
					boolFalseValue = string.Empty;
				}
				if (!string.IsNullOrEmpty(boolTrueValue) && !string.IsNullOrEmpty(boolFalseValue)) {
					// A value matching neither word returns null and falls through to the normal
					// conversion below.
					object preparedBool = PrepareBoolValue(value, boolTrueValue, boolFalseValue);
					if (preparedBool != null) {
						return preparedBool;
					}
				}
			}

			if (type.IsString) {
				// Only a warning is produced when the default is longer than the column; the value
				// is returned unchanged and untrimmed.
				if (((DbColumnType)type).Length < value.Length) {
					warning = string.Format(DataExportImportSR.WarningTruncationPossible, GlossaryRes.Warning, column.Name);
				}
				return value;
			}

			value = value.Trim();
			if (string.IsNullOrEmpty(value)) {
				// After trimming, a not-null column cannot take an empty default, so the import
				// stops here.
				throw new InvalidOperationException("No default value for the not-null column");
			}

			if (type.IsNumeric) {
				char? thousandSeparator = null;
				if (options.ThousandSeparator.Length > 0) {
					thousandSeparator = options.ThousandSeparator[0];
				}
				char? decimalSeparator = null;
				if (options.DecimalSeparator.Length > 0) {
					decimalSeparator = options.DecimalSeparator[0];
				}
				// A false result means NumberExtractor had to drop part of the text; the value is
				// still returned along with a truncation warning.
				if (!NumberExtractor.Extract(ref value, thousandSeparator, decimalSeparator)) {
					warning = string.Format(DataExportImportSR.WarningTruncationFact, GlossaryRes.Warning, column.Name);
				}
				return value;
			}

			if (type.IsTimeSpan) {
				return ToTimeSpan(value, fileFormat == FileFormats.Text);
			}

			if (type.IsDateTime) {
				if (type.IsDateTimeOffset && DateTimeUtils.IsDateTimeOffsetSupported) {
					return ToDateTimeOffset(value, options.DateTimeFormatValidated);
				}
				return ToDateTime(value, type, options.DateTimeFormatValidated, providerTypesMap);
			}

			// Hex decoding applies only to text files; binary values from other formats pass
			// through as text.
			if (type.IsBinary && fileFormat == FileFormats.Text) {
				try {
					return MiscUtils.FromHex(value);
				}
				catch (ArgumentException e) {
					throw new MessageException(e.Message + Environment.NewLine + "Column name: " + column.FullName);
				}
			}

			return value;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object PrepareValue(
			ColumnMapping mapping,
			string data,
			FileFormats fileFormat,
			DataImportOptions options,
			IProviderTypesMap providerTypesMap,
			out string warning)
		{
			IDbColumn targetColumn = mapping.TargetColumn;
			IDbColumnType targetType = targetColumn.DataType;

			warning = null;

			// Runs on the raw data before quotes are removed or whitespace is trimmed, so a null
			// marker must match the field exactly apart from case.
			object defaultOrNullApplied = ApplyDefaultOrNull(data, options.NullValue, mapping.SourceColumn.NullValue, mapping.DefaultValueConverted);
			if (defaultOrNullApplied != null) {
				return defaultOrNullApplied;
			}
			if (targetType.IsInteger || targetType.IsLogical) {
				string trueValue = mapping.SourceColumn.BooleanTrue;
				string falseValue = mapping.SourceColumn.BooleanFalse;
				// Boolean words come from the source column only, and both must be set; for
				// example with "Y"/"N" the data "y" becomes "1".
				if (!string.IsNullOrEmpty(trueValue) && !string.IsNullOrEmpty(falseValue)) {
					object preparedValue = PrepareBoolValue(data, trueValue, falseValue);
					if (preparedValue != null) {
						return preparedValue;
					}
				}
			}

			// Quotes are removed before the string check, so string columns receive the unquoted
			// text.
			data = RemoveQuotes(data, mapping.SourceColumn.LeftQuoteString, mapping.SourceColumn.RightQuoteString);

			if (targetType.IsString) {
				if (((DbColumnType)targetType).Length < data.Length) {
					warning = string.Format(DataExportImportSR.WarningTruncationPossible, GlossaryRes.Warning, targetColumn.Name);
				}
				return data;
			}

			data = data.Trim();
			if (string.IsNullOrEmpty(data)) {
				// Blank non-string data becomes the column default if one was prepared, otherwise
				// a database null.
				if (mapping.DefaultValueConverted != null) {
					return mapping.DefaultValueConverted;
				}
				return DBNull.Value;
			}

			if (targetType.IsNumeric) {
				char? thousandSeparator = null;
				if (options.ThousandSeparator.Length > 0) {
					thousandSeparator = options.ThousandSeparator[0];
				}
				char? decimalSeparator = null;
				if (options.DecimalSeparator.Length > 0) {
					decimalSeparator = options.DecimalSeparator[0];
				}
				if (!NumberExtractor.Extract(ref data, thousandSeparator, decimalSeparator)) {
					warning = string.Format(DataExportImportSR.WarningTruncationFact, GlossaryRes.Warning, targetColumn.Name);
				}
				return data;
			}

			// Text files use the fixed XML duration form, other formats the general TimeSpan
			// syntax.
			if (targetType.IsTimeSpan) {
				return ToTimeSpan(data, fileFormat == FileFormats.Text);
			}

			if (targetType.IsDateTime) {
				string actualFormat;
				if (string.IsNullOrEmpty(mapping.SourceColumn.DateTimeFormat)) {
					actualFormat = options.DateTimeFormatValidated;
				}
				else {
					actualFormat = mapping.SourceColumn.DateTimeFormatValidated;
				}
				if (targetType.IsDateTimeOffset && DateTimeUtils.IsDateTimeOffsetSupported) {
					return ToDateTimeOffset(data, actualFormat);
				}
				return ToDateTime(data, targetType, actualFormat, providerTypesMap);
			}

			if (targetType.IsBinary && fileFormat == FileFormats.Text) {
				try {
					return MiscUtils.FromHex(data);
				}
				catch (ArgumentException e) {
					throw new MessageException(e.Message + Environment.NewLine + "Column name: " + targetColumn.FullName);
				}
			}

			return data;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private DateTimeOffset ToDateTimeOffset(string value, string format)
		{
			if (value == null) {
				throw new ArgumentNullException("value");
			}
			if (format == null) {
				throw new ArgumentNullException("format");
			}

			try {
				// An empty format means automatic detection with the current culture; otherwise
				// the exact format is parsed with the application culture.
				if (format.Length == 0) {
					return DateTimeOffset.Parse(value);
				} else {
					return DateTimeOffset.ParseExact(value, format, ServiceManager.CultureInfo);
				}
			} catch (FormatException e) {
				throw new MessageException(string.Format(
					CultureInfo.CurrentCulture,
					DataExportImportSR.ErrorParseDataTime,
					e.Message,
					value,
					string.IsNullOrEmpty(format) ? DataExportImportSR.AutoDetectDateTime : format));
			}	
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private object ToDateTime(string value, IDbColumnType type, string format, IProviderTypesMap providerTypesMap)
		{
			try {
				return GetDateTime(value, format);
			} catch (FormatException e) {
				var typedValue = providerTypesMap.StringToSpecificType(type, value, CultureInfo.InvariantCulture);
				if (typedValue != null) {
					return typedValue;
				}

				typedValue = providerTypesMap.StringToSpecificType(type, value, ServiceManager.CultureInfo);
				if (typedValue != null) {
					return typedValue;
				}

				throw new MessageException(string.Format(
					CultureInfo.CurrentCulture,
					DataExportImportSR.ErrorParseDataTime,
					e.Message,
					value,
					string.IsNullOrEmpty(format) ? DataExportImportSR.AutoDetectDateTime : format));
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static TimeSpan ToTimeSpan(string value, bool isFixed)
		{
			if (isFixed) {
				// XmlConvert.ToTimeSpan expects an xs:duration such as "PT1H30M", while
				// TimeSpan.Parse takes forms such as "01:30:00".
				return XmlConvert.ToTimeSpan(value);
			}
			return TimeSpan.Parse(value);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static DateTime GetDateTime(string value, string format)
		{
			if (value == null) {
				throw new ArgumentNullException("value");
			}
			if (format == null) {
				throw new ArgumentNullException("format");
			}
			DateTime result;
			// Each branch first tries a culture-specific parse and then retries with the invariant
			// culture; the retry throws FormatException, which ToDateTime catches.
			if (format.Length == 0) {
				if (DateTime.TryParse(value, out result)) {
					return result;
				}
				return DateTime.Parse(value, CultureInfo.InvariantCulture);
			} else {
				if (DateTime.TryParseExact(value, format, ServiceManager.CultureInfo, DateTimeStyles.None, out result)) {
					return result;
				}
				return DateTime.ParseExact(value, format, CultureInfo.InvariantCulture);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static object ApplyDefaultOrNull(string data, string nullValue, string nullValueSettedInMapping, object defaultValue)
		{
			// A null marker set on the mapping takes precedence, and the global marker is ignored
			// even when the data matches it.
			if (!string.IsNullOrEmpty(nullValueSettedInMapping)) {
				if (string.Compare(data, nullValueSettedInMapping, StringComparison.OrdinalIgnoreCase) == 0) {
					if (defaultValue != null) {
						return defaultValue;
					} else {
						return DBNull.Value;
					}
				}
			} else if (!string.IsNullOrEmpty(nullValue)) {
				if (string.Compare(data, nullValue, StringComparison.OrdinalIgnoreCase) == 0) {
					if (defaultValue != null) {
						return defaultValue;
					} else {
						return DBNull.Value;
					}
				}
			}

			// Null means no marker matched, as opposed to DBNull.Value, which means the data is a
			// database null.
			return null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string PrepareBoolValue(string value, string boolTrueValue, string boolFalseValue)
		{
			// The result is the text "1" or "0", not a number or boolean; null means the value
			// matched neither word.
			if (string.Compare(value, boolTrueValue, StringComparison.OrdinalIgnoreCase) == 0) {
				return "1";
			}
			if (string.Compare(value, boolFalseValue, StringComparison.OrdinalIgnoreCase) == 0) {
				return "0";
			}
			return null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string RemoveQuotes(string value, string leftQuote, string rightQuote)
		{
			if (value == null) {
				throw new ArgumentNullException("value");
			}

			// Only the first character of each quote string is used.
			char leftChar = string.IsNullOrEmpty(leftQuote) ? '\0' : leftQuote[0];
			char rightChar = string.IsNullOrEmpty(rightQuote) ? '\0' : rightQuote[0];

			if (leftChar == '\0' && rightChar == '\0') {
				return value;
			}

			string trimmedValue = value.Trim();
			// A blank value is returned untouched, whitespace included.
			if (string.IsNullOrEmpty(trimmedValue)) {
				return value;
			}

			int removeStart = 0;
			int removeEnd = 0;

			if (trimmedValue[0] == leftChar) {
				removeStart = 1;
			}

			// The length check keeps a single quote character from counting as both the opening
			// and the closing quote.
			if ((trimmedValue.Length > removeStart) && (trimmedValue[trimmedValue.Length - 1] == rightChar)) {
				removeEnd = 1;
			}

			// Quotes are removed only when both ends match: ` "abc" ` becomes `abc`, while `"abc`
			// is returned as given, untrimmed.
			if (removeStart + removeEnd > 1) {
				return trimmedValue.Substring(removeStart, trimmedValue.Length - (removeStart + removeEnd));
			}

			return value;
		}
	}
}
