/*
 * Converts text from import sources and user-entered defaults into values for target columns,
 * choosing the conversion by the target column's type. ConvertDefaultValue parses a mapping's
 * default once and stores it as the mapping's user data. GetSourceValue later returns that stored
 * value when a source cell matches a null marker or is blank. GetUnmappedDefaultValue produces
 * defaults for required target columns that no source column feeds. Possible truncation and
 * unsupported types are reported through the warning out parameter.
 */
using System;
using Devart.SytaTor;
using System.Globalization;
using Devart.SytaTor.DataImport;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.SytaTor.DbObjects;
using System.Xml;

namespace DataImportWizards
{
    class DefaultValueConverter
    {
        /// <summary>
        /// Must run before GetSourceValue for the same mapping, because that method falls back to
        /// the user data stored here. When the default is empty, no user data is set, so whatever
        /// the mapping already held stays.
        /// </summary>
        public void ConvertDefaultValue(ColumnMapping column, DataImportOptions options, IProviderTypesMap providerTypesMap, out string warning)
        {
            IDbColumn targetColumn = column.TargetColumn;
            IDbColumnType dataType = targetColumn.DataType;
            warning = null;
            if (dataType.IsDateTime)
            {
                // The warning is informational only. A non-empty default is still parsed below,
                // through ParseDateTime instead of ParseDateTimeOffset.
                if (dataType.IsDateTimeOffset && !DateTimeUtils.IsDateTimeOffsetSupported)
                    warning = string.Format(DataExportImportSR.WarningDateTimeOffsetNotSupported, GlossaryRes.Warning, targetColumn.Name);

                if (!string.IsNullOrEmpty(column.DefaultValue))
                {
                    string format;
                    // A format set on the source column wins over the import-wide format. An empty
                    // format makes the parse helpers auto-detect.
                    if (string.IsNullOrEmpty(column.SourceColumn.DateTimeFormat))
                        format = options.DateTimeFormatValidated;
                    else
                        format = column.SourceColumn.GetValidatedDateTimeFormat();

                    if (dataType.IsDateTimeOffset && DateTimeUtils.IsDateTimeOffsetSupported)
                    {
                        column.SetUserData(ParseDateTimeOffset(column.DefaultValue, format));
                        return;
                    }
                    column.SetUserData(ParseDateTime(column.DefaultValue, dataType, format, providerTypesMap));
                    return;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(column.DefaultValue))
                {
                    if (dataType.IsNumeric)
                    {
                        string s = column.DefaultValue;

                        // Only the first character of each separator setting is used, and an empty
                        // setting passes null. The stored string is whatever TryNormalizeNumber
                        // leaves in s, whether or not it reports success.
                        char? thousandsSeparator = null;
                        if (options.ThousandSeparator.Length > 0)
                        {
                            thousandsSeparator = options.ThousandSeparator[0];
                        }
                        char? decimalSeparator = null;
                        if (options.DecimalSeparator.Length > 0)
                        {
                            decimalSeparator = options.DecimalSeparator[0];
                        }
                        NumericParser.TryNormalizeNumber(ref s, thousandsSeparator, decimalSeparator);
                        column.SetUserData(s);
                    }
                    else
                    {
                        // Types other than date/time and numeric keep the default as raw text.
                        column.SetUserData(column.DefaultValue);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value to insert into a required target column with no source mapping. The
        /// checks run in a fixed order: boolean words, strings (untrimmed), a blank check that
        /// throws, numeric, time span, date/time, XML binary, and finally the trimmed text.
        /// </summary>
        public object GetUnmappedDefaultValue(UnmappedNotNullTargetColumn columnInfo, FileFormats fileFormat, DataImportOptions options, IProviderTypesMap providerTypesMap, out string warning)
        {
            string value = columnInfo.DefaultValue;
            IDbColumn column = columnInfo.Column;
            IDbColumnType dataType = column.DataType;
            warning = null;

            if (dataType.IsInteger || dataType.IsLogical)
            {
                // options.Boolean must split on ';' into exactly two non-empty parts. "Yes;No"
                // gives true "Yes" and false "No". "Yes", ";No" or "Yes;No;Maybe" turn the boolean
                // mapping off.
                string[] booleanValues = options.Boolean.Split(';');
                string trueValue;
                string falseValue;
                if (booleanValues.Length == 2)
                {
                    trueValue = booleanValues[0];
                    falseValue = booleanValues[1];
                }
                else
                {
                    trueValue = String.Empty;
                    falseValue = String.Empty;
                }

                if (!string.IsNullOrEmpty(trueValue) && !string.IsNullOrEmpty(falseValue))
                {
                    // A match returns "1" or "0". With no match, the value falls through, so an
                    // integer column can still take a numeric default.
                    object res = GetBooleanValue(value, trueValue, falseValue);
                    if (res != null)
                        return res;
                }
            }

            if (dataType.IsString)
            {
                // The cast assumes the string type is a DbColumnType. A longer value is still
                // returned whole; the length check only raises a warning.
                if (((DbColumnType)dataType).Length < value.Length)
                    warning = string.Format(DataExportImportSR.WarningTruncationPossible, GlossaryRes.Warning, column.Name);

                return value;
            }

            // Strings were returned above with their spaces intact. Every other type is trimmed,
            // and a blank value leaves nothing to insert into a not-null column.
            value = value.Trim();
            if (string.IsNullOrEmpty(value))
                throw new InvalidOperationException("No default value for the not-null column");

            if (dataType.IsNumeric)
            {
                char? thousandsSeparator = null;
                if (options.ThousandSeparator.Length > 0)
                {
                    thousandsSeparator = options.ThousandSeparator[0];
                }
                char? decimalSeparator = null;
                if (options.DecimalSeparator.Length > 0)
                {
                    decimalSeparator = options.DecimalSeparator[0];
                }
                // On failure the value is still returned, together with a warning naming the
                // column.
                bool result = NumericParser.TryNormalizeNumber(ref value, thousandsSeparator, decimalSeparator);
                if (!result)
                    warning = string.Format(DataExportImportSR.WarningTruncationFact, GlossaryRes.Warning, column.Name);

                return value;
            }

            // XML sources use XmlConvert's duration syntax, and other formats use TimeSpan.Parse
            // syntax.
            if (dataType.IsTimeSpan)
                return ParseTimeSpan(value, fileFormat == FileFormats.Xml);

            if (dataType.IsDateTime)
            {
                // Only the import-wide format from options is passed here.
                if (dataType.IsDateTimeOffset && DateTimeUtils.IsDateTimeOffsetSupported)
                    return ParseDateTimeOffset(value, options.DateTimeFormatValidated);
                return ParseDateTime(value, dataType, options.DateTimeFormatValidated, providerTypesMap);
            }

            // Binary values are hex-decoded only for XML sources. For other formats the trimmed
            // text is returned at the end.
            if (dataType.IsBinary && fileFormat == FileFormats.Xml)
            {
                try
                {
                    return MiscUtils.FromHex(value);
                }
                catch (ArgumentException ex)
                {
                    // Appends the column's full name so the message shows which column's value
                    // failed to decode.
                    throw new MessageException(ex.Message + Environment.NewLine + "Column name: " + column.FullName);
                }
            }

            return value;
        }

        /// <summary>
        /// Converts one source cell for a mapped column. The null-marker and boolean checks compare
        /// the raw cell before unquoting and trimming, so a marker must match the cell text exactly
        /// apart from letter case.
        /// </summary>
        public object GetSourceValue(ColumnMapping column, string value, FileFormats fileFormat, DataImportOptions options, IProviderTypesMap providerTypesMap, out string warning)
        {
            IDbColumn targetColumn = column.TargetColumn;
            IDbColumnType dataType = targetColumn.DataType;
            warning = null;

            // A non-null result means the cell is a null marker. It is then either the converted
            // default stored by ConvertDefaultValue or DBNull when none was stored.
            object obj = GetNullValue(value, options.NullValue, column.SourceColumn.NullValue, column.GetUserData());
            if (obj != null)
                return obj;

            if (dataType.IsInteger || dataType.IsLogical)
            {
                string trueValue = column.SourceColumn.BooleanTrue;
                string falseValue = column.SourceColumn.BooleanFalse;
                if (!string.IsNullOrEmpty(trueValue) && !string.IsNullOrEmpty(falseValue))
                {
                    obj = GetBooleanValue(value, trueValue, falseValue);
                    if (obj != null)
                        return obj;
                }
            }

            // Quotes are removed before the string check, so string columns receive unquoted but
            // untrimmed text.
            value = Unquote(value, column.SourceColumn.LeftQuoteString, column.SourceColumn.RightQuoteString);
            if (dataType.IsString)
            {
                if (((DbColumnType)dataType).Length < value.Length)
                    warning = string.Format(DataExportImportSR.WarningTruncationPossible, GlossaryRes.Warning, targetColumn.Name);

                return value;
            }

            value = value.Trim();
            // A cell that is blank after trimming is treated like a null marker: the stored
            // default if there is one, DBNull otherwise.
            if (string.IsNullOrEmpty(value))
            {
                if (column.GetUserData() != null)
                    return column.GetUserData();
                return DBNull.Value;
            }

            if (dataType.IsNumeric)
            {
                char? thousandsSeparator = null;
                if (options.ThousandSeparator.Length > 0)
                {
                    thousandsSeparator = options.ThousandSeparator[0];
                }
                char? decimalSeparator = null;
                if (options.DecimalSeparator.Length > 0)
                {
                    decimalSeparator = options.DecimalSeparator[0];
                }                
                bool result = NumericParser.TryNormalizeNumber(ref value, thousandsSeparator, decimalSeparator);

                if (!result)
                    warning = string.Format(DataExportImportSR.WarningTruncationFact, GlossaryRes.Warning, targetColumn.Name);

                return value;
            }

            if (dataType.IsTimeSpan)
                return ParseTimeSpan(value, fileFormat == FileFormats.Xml);

            if (dataType.IsDateTime)
            {
                // The column's format is used first and the import-wide format otherwise, as in
                // ConvertDefaultValue.
                String format = (!string.IsNullOrEmpty(column.SourceColumn.DateTimeFormat)) ? column.SourceColumn.GetValidatedDateTimeFormat() : options.DateTimeFormatValidated;

                if (dataType.IsDateTimeOffset && DateTimeUtils.IsDateTimeOffsetSupported)
                    return ParseDateTimeOffset(value, format);
                return ParseDateTime(value, dataType, format, providerTypesMap);
            }

            if (dataType.IsBinary && fileFormat == FileFormats.Xml)
            {
                try
                {
                    return MiscUtils.FromHex(value);
                }
                catch (ArgumentException ex)
                {
                    throw new MessageException(ex.Message + Environment.NewLine + "Column name: " + targetColumn.FullName);
                }
            }

            return value;
        }

        /// <summary>
        /// An empty format uses DateTimeOffset.Parse with the current culture. Otherwise the value
        /// must match the format exactly in ServiceManager.CultureInfo. Parse failures become
        /// message exceptions that name the value and the format, or the auto-detect label when the
        /// format is empty.
        /// </summary>
        private static DateTimeOffset ParseDateTimeOffset(string value, string format)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (format == null)
                throw new ArgumentNullException("format");

            try
            {
                if (format.Length == 0)
                {
                    // auto format detection
                    return DateTimeOffset.Parse(value);
                }
                return DateTimeOffset.ParseExact(value, format, ServiceManager.CultureInfo);
            }
            catch (FormatException ex)
            {
                throw new MessageException(string.Format(CultureInfo.CurrentCulture, DataExportImportSR.ErrorParseDataTime, ex.Message, value, (string.IsNullOrEmpty(format)) ? DataExportImportSR.AutoDetectDateTime : format));
            }
        }

        /// <summary>
        /// Tries StringToDateTime first. On a format error it asks the provider types map, first
        /// with the invariant culture and then with ServiceManager.CultureInfo; a null result means
        /// that attempt failed. Only when all three fail is the original FormatException's message
        /// reported.
        /// </summary>
        private object ParseDateTime(string value, IDbColumnType type, string format, IProviderTypesMap providerTypesMap)
        {
            try
            {
                return StringToDateTime(value, format);
            }
            catch (System.FormatException ex)
            {
                object obj = providerTypesMap.StringToSpecificType(type, value, CultureInfo.InvariantCulture);
                if (obj != null)
                    return obj;

                obj = providerTypesMap.StringToSpecificType(type, value, ServiceManager.CultureInfo);
                if (obj != null)
                    return obj;

                throw new MessageException(string.Format(CultureInfo.CurrentCulture, DataExportImportSR.ErrorParseDataTime, ex.Message, value, (string.IsNullOrEmpty(format)) ? DataExportImportSR.AutoDetectDateTime : format));
            }
        }

        /// <summary>
        /// For example, "PT1H" on the XML path and "01:00:00" on the other path both give one hour.
        /// </summary>
        private static TimeSpan ParseTimeSpan(string value, bool useXmlTimeToConvert)
        {
            if (useXmlTimeToConvert)
                return XmlConvert.ToTimeSpan(value);
            return TimeSpan.Parse(value);
        }

        /// <summary>
        /// Each branch tries two cultures. Auto-detection tries the current culture and then the
        /// invariant culture; an explicit format tries ServiceManager.CultureInfo and then the
        /// invariant culture. The second attempt throws FormatException on failure, and
        /// ParseDateTime catches it.
        /// </summary>
        private static DateTime StringToDateTime(string value, string format)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (format == null)
                throw new ArgumentNullException("format");

            DateTime result;
            if (format.Length == 0)
            {
                // auto format detection
                if (DateTime.TryParse(value, out result))
                    return result;
                return DateTime.Parse(value, CultureInfo.InvariantCulture);
            }

            if (DateTime.TryParseExact(value, format, ServiceManager.CultureInfo, DateTimeStyles.None, out result))
                return result;
            return DateTime.ParseExact(value, format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns null when the value is not a null marker. A column-specific marker replaces the
        /// common one entirely: with mapping marker "N/A" and common marker "NULL", the value
        /// "null" is not treated as null, while "n/a" is.
        /// </summary>
        private static object GetNullValue(string value, string nullValueCommon, string nullValueMapping, object nullObject)
        {
            if (!string.IsNullOrEmpty(nullValueMapping))
            {
                if (string.Compare(value, nullValueMapping, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return nullObject ?? DBNull.Value;
                }
            }
            else if (!string.IsNullOrEmpty(nullValueCommon) && string.Compare(value, nullValueCommon, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return nullObject ?? DBNull.Value;

            }

            return null;
        }

        /// <summary>
        /// Returns the strings "1" and "0", not booleans. The true word is checked first, so it
        /// wins if both words are equal. Null means neither word matched.
        /// </summary>
        private static string GetBooleanValue(string value, string trueValue, string falseValue)
        {
            if (string.Compare(value, trueValue, StringComparison.OrdinalIgnoreCase) == 0)
                return "1";

            if (string.Compare(value, falseValue, StringComparison.OrdinalIgnoreCase) == 0)
                return "0";

            return null;
        }

        /// <summary>
        /// Only the first character of each quote string is used. Quotes are stripped only when the
        /// trimmed value both starts with the left quote and ends with the right one. With both set
        /// to a double quote, a value of space, quote, abc, quote, space gives abc, while a value
        /// with only an opening quote is returned untouched, spaces included.
        /// </summary>
        private static string Unquote(string value, string quote1, string quote2)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            char c1 = (string.IsNullOrEmpty(quote1)) ? '\0' : quote1[0];
            // An unset quote becomes '\0', so with only one quote configured the other end does
            // not match ordinary text and nothing is stripped.
            char c2 = (string.IsNullOrEmpty(quote2)) ? '\0' : quote2[0];
            if (c1 == '\0' && c2 == '\0')
                return value;

            string s = value.Trim();
            if (string.IsNullOrEmpty(s))
                return value;

            int start = 0, end = 0;
            if (s[0] == c1)
                start = 1;

            // The s.Length > start test stops a single quote character from counting as both the
            // opening and the closing quote.
            if (s.Length > start && s[s.Length - 1] == c2)
                end = 1;

            // Both ends must match; a one-sided match returns the original untrimmed value. Two
            // adjacent quotes yield an empty string.
            if (start + end > 1)
                return s.Substring(start, s.Length - (start + end));

            return value;
        }
    }
}
