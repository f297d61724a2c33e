/*
 * Writes exported rows as JSON: each row becomes an object keyed by column name, and the rows of
 * one table form an array. The base export calls BeginExport, RowExport per row and EndExport,
 * which share the writer in _current and the comma state in _rowExported. In single-file mode
 * several tables share one writer, and when DestinationSequence is set, each table is wrapped as
 * {"name":[...]} inside an outer array that is opened once and closed only by the part flagged
 * Last. Otherwise each export writes a bare array to its own writer. Values that read as JSON
 * null, booleans or numbers stay bare, and all others are quoted and escaped.
 */
using System;
using System.IO;
using System.Text;

using DataImportWizards;
using Devart.SytaTor.DataExport.Common;

using Newtonsoft.Json;

namespace Devart.SytaTor.DataExport.Text
{
    /// <summary>
    /// Methods and properties to control and perform data export.
    /// </summary>
    public class JsonExport : ExportBase<Json.JsonOptions>
    {
        #region Fields

        /// <summary>
        /// Set after the first row, so every later row is preceded by a comma and newline; reset at
        /// each BeginExport.
        /// </summary>
        private bool _rowExported;
        private TextWriter _current;
        /// <summary>
        /// Kept across exports, so the outer bracket is written only once, when the first table of
        /// a single-file export begins.
        /// </summary>
        private bool _arrayOpened;

        #endregion Fields

        #region Base class overrides

        /// <override/>
        protected override bool NeedsTextRepresentation
        {
            get { return true; }
        }

        /// <override/>
        protected override void BeginExport()
        {
            _rowExported = false;

            if (Options.ExportDataIntoSingleFile)
            {
                _current = destinationWriter;

                if (!_arrayOpened)
                {
                    _current.Write("[");
                    _arrayOpened = true;
                }

                if (DestinationSequence != DestinationSequence.None)
                {
                    // The first table's brace follows the outer bracket on the same line; later
                    // tables start on a new line.
                    if ((DestinationSequence & DestinationSequence.First) == DestinationSequence.First)
                    {
                        // {
                        _current.Write("{");
                    }
                    else
                    {
                        _current.WriteLine("{");
                    }

                    // "sampletable":
                    _current.WriteLine(string.Format("\"{0}\":", Options.TargetTableName ?? "table"));

                    // [
                    _current.Write("[");
                }
            }
            else
            {
                // Uses the writer the base supplies if there is one; otherwise it opens a new
                // writer on the destination path.
                _current = destinationWriter ?? CreateOutputStreamWriter((string)Destination);

                // [
                _current.WriteLine("[");
            }
        }

        /// <override/>
        protected override void RowExport(object[] values)
        {
            var vals = new string[values.Length];

            for (int i = 0; i < values.Length; i++)
            {
                var columnMapping = MetaData[MetaData[i]];
                // Column names are escaped and quoted like text values, so a column id becomes the
                // key "id".
                var colName = EscapeSpecialCharacters(MetaData[i].ColumnName);
                var formattedValue = ExportHelpers.Format(values[i], Columns.ResolveFormatString(columnMapping), CultureInfo,
                    Columns.Options.NullText, Columns.Options.GetTrueText(), Columns.Options.GetFalseText(), Columns.Options.BinaryEncoding);

                // Only values that look like JSON literals escape quoting: an int 42 formatted as
                // "42" stays bare, but the string "42" is quoted because its runtime type is not
                // numeric.
                if (RequiresEscaping(values[i], formattedValue))
                    formattedValue = EscapeSpecialCharacters(formattedValue);
                
                // For example, columns id and name with values 1 and "a" produce
                // {"id":1,"name":"a"}.
                vals[i] = $"{colName}:{formattedValue}";
            }

            if (_rowExported)
            {
                _current.Write(",");
                _current.Write(_current.NewLine);
            }

            string valuesPack = string.Join(",", vals);
            string lineToWrite = $"{{{valuesPack}}}";

            _current.Write(lineToWrite);

            if (!_rowExported)
                _rowExported = true;
        }

        /// <override/>
        protected override void EndExport()
        {
            if (Options.ExportDataIntoSingleFile)
            {
                // Closes this table's inner array and object, adding "}," and a newline when more
                // tables follow.
                if (DestinationSequence != DestinationSequence.None && _current != null)
                {
                    //]
                    _current.WriteLine("]");

                    if ((DestinationSequence & DestinationSequence.Last) == DestinationSequence.Last)
                    {
                        //}
                        _current.Write("}");
                    }
                    else
                    {
                        //},
                        _current.Write("},");
                        _current.Write(_current.NewLine);
                    }

                }

                // Only the part flagged Last closes the outer array and the writer; earlier parts
                // leave them open for the next table.
                if (_current != null && (DestinationSequence & DestinationSequence.Last) == DestinationSequence.Last)
                {
                    // ]
                    _current.Write("]");
                    _current.Close();
                    _current = null;
                }
            }
            else
            {
                if (_current != null)
                {
                    // ]
                    _current.Write("]");
                    _current.Close();
                }
            }

            base.EndExport();
        }

        /// <summary>
        /// Escapes special JSON characters in a string.
        /// </summary>
        public static string EscapeSpecialCharacters(string value)
        {
            // Null or empty input gives a pair of quotes, so empty names and values still form
            // valid JSON strings.
            if (string.IsNullOrEmpty(value))
                return "\"\"";

            var shouldEscape = false;
            // Stops at the first character that needs escaping; strings without any are simply
            // wrapped in quotes.
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                switch (c)
                {
                    case '\n':
                    case '\r':
                    case '\t':
                    case '"':
                    case '\\':
                    case '\b':
                    case '\f':
                    case '/':
                        shouldEscape = true;
                        break;
                }

                if (shouldEscape)
                    break;
            }

            if (!shouldEscape)
                return "\"" + value + "\"";

            using (var stringWriter = new StringWriter())
            {
                // Otherwise Json.NET serializes the string, which writes it quoted with its
                // special characters escaped.
                using (var jsonWriter = new JsonTextWriter(stringWriter) { QuoteName = false })
                {
                    var serializer = new JsonSerializer();
                    serializer.Serialize(jsonWriter, value);
                }

                return stringWriter.ToString();
            }
        }        

        private static bool RequiresEscaping(object object2BFormatted, string formattedValue)
        {
            // A null stays bare only when NullText renders as null; any other null text is quoted.
            var isNullValue = (object2BFormatted == null || object2BFormatted is DBNull) && 
                formattedValue == "null";

            // A bool stays bare only when the true and false texts render as true and false.
            var isBooleanValue = (object2BFormatted is bool) && 
                (formattedValue == "true" || formattedValue == "false");

            // Needs both a numeric runtime type and text that parses back in the invariant
            // culture; 1.5 formatted as "1,5" fails every parse and is quoted, and NaN or infinity
            // fail the float and double checks.
            var isNumericValue = (object2BFormatted is byte || 
                                 object2BFormatted is short ||
                                 object2BFormatted is int ||
                                 object2BFormatted is long ||
                                 object2BFormatted is float ||
                                 object2BFormatted is double ||
                                 object2BFormatted is decimal) && (
                                     (float.TryParse(formattedValue, System.Globalization.NumberStyles.Float,
                                         System.Globalization.CultureInfo.InvariantCulture, out float floatResult) &&
                                         !float.IsNaN(floatResult) && !float.IsInfinity(floatResult)) ||

                                     (double.TryParse(formattedValue, System.Globalization.NumberStyles.Float,
                                         System.Globalization.CultureInfo.InvariantCulture, out double doubleResult) &&
                                         !double.IsNaN(doubleResult) && !double.IsInfinity(doubleResult)) ||

                                     decimal.TryParse(formattedValue, System.Globalization.NumberStyles.Float,
                                         System.Globalization.CultureInfo.InvariantCulture, out decimal decimalResult)
                                  );

            if (isNullValue || isBooleanValue || isNumericValue)
                return false;

            return true;
        }

        private StreamWriter CreateOutputStreamWriter(string dir)
        {
            // The file writer always uses Encoding.Default, and the compression, archive comment
            // and encryption options are passed through.
            return OutputStreamWriterHelper.CreateOutputStream(dir, Encoding.Default,
                Options.UseCompression, Options.CompressionLevel, Options.ArchiveComment,
                false, Options.EncryptionAlgorithm, Options.Password);
        }

        #endregion Base class overrides
    }
}
