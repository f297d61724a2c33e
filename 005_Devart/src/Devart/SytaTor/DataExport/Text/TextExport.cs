/*
 * Renders exported rows as fixed-width plain text, optionally framed by a character grid. Each
 * value is formatted, has its tabs replaced by TabString, is wrapped to ColumnLength and padded by
 * Alignment, and a row spans as many lines as its tallest cell. The base export calls BeginExport
 * for the table label, header text and column-name row, RowExport per row, and EndExport for the
 * footer and closing, which share _currentTextWriter and a separator line built on first use. In
 * single-file mode consecutive tables go to one writer, separated by a newline, and the writer is
 * closed only at the part flagged Last.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.IO;
using System.Text;
using System.Windows.Forms;

using DataImportWizards;
using Devart.SytaTor.DataExport.Common;

namespace Devart.SytaTor.DataExport.Text
{
    /// <summary>
    /// Methods and properties to control and perform data export.
    /// </summary>
    public class TextExport : ExportBase<TextOptions>
    {
        #region Private fields

        /// <summary>
        /// Set by Export(Stream) or opened in BeginExport; in single-file mode it stays open across
        /// parts until the Last one.
        /// </summary>
        private TextWriter _currentTextWriter;
        /// <summary>
        /// Records that a data row was written, so the top separator for a table without a header
        /// row is drawn only before the first row.
        /// </summary>
        private bool _rowWritten;
        /// <summary>
        /// Separator for data rows, built on the first row and cleared at each BeginExport so
        /// option changes take effect.
        /// </summary>
        private string _dataGridRowLine;

        #endregion Private fields

        #region Public methods

        /// <summary>
        /// Transfers data from IDataReader to the specified stream.
        /// </summary>
        /// <remarks>
        /// The result of the method depends on the values set for the following publicly
        /// available properties: Columns, MetaData, Options.
        /// </remarks>
        public void Export(Stream stream)
        {
            ExportHelpers.ValidateNotNull(stream, "stream");
            Export(new StreamWriter(stream, Options.Encoding ?? Encoding.Default));
        }

        /// <summary>
        /// Transfers data from data source to the specified stream.
        /// </summary>
        /// <remarks>
        /// The result of the method depends on the values set for the following publicly
        /// available properties: Columns, MetaData, Options.
        /// </remarks>
        private void Export(StreamWriter writer)
        {
            _currentTextWriter = writer;
            ExportInternal();
        }

        #endregion Public methods

        #region Base class overrides

        /// <override/>
        protected override bool NeedsTextRepresentation
        {
            get { return true; }
        }

        /// <override/>
        protected override void BeginExport()
        {
            _rowWritten = false;
            _dataGridRowLine = null;

            // A writer that is already set is reused; otherwise a stream destination is used
            // directly, or a file is opened through CreateOutputStreamWriter.
            if (_currentTextWriter == null)
                _currentTextWriter = DestinationType == ExportDestinationType.Stream ? (TextWriter)Destination : CreateOutputStreamWriter((string)Destination);
            try
            {
                if (Options.ExportDataIntoSingleFile)
                {
                    // Every part except the first starts with an extra newline, so tables in one
                    // file are separated.
                    if ((DestinationSequence & DestinationSequence.First) == 0)
                        _currentTextWriter.Write(_currentTextWriter.NewLine);

                    // Writes a label such as "Orders:" before the table when a target name is set.
                    if ((DestinationSequence != DestinationSequence.None) && !String.IsNullOrEmpty(Options.TargetTableName))
                        _currentTextWriter.WriteLine(string.Format("{0}:", Options.TargetTableName));
                }

                if (!String.IsNullOrEmpty(Options.HeaderText))
                    _currentTextWriter.WriteLine(Options.HeaderText);
                if (Options.ShowTableHeader)
                {
                    // The header separator uses HorizontalGridHeaderSymbol; when that symbol is
                    // '\0' the line is empty and is not written.
                    string dataGridRowStart = Options.ShowGrid ? GetDataGridRowLine(true) : null;
                    if (!String.IsNullOrEmpty(dataGridRowStart))
                        _currentTextWriter.WriteLine(dataGridRowStart);
                    string[] headerValues = new string[MetaData.Count];
                    for (int i = 0; i < MetaData.Count; i++)
                    {
                        headerValues[i] = MetaData[i].ColumnName;
                    }
                    if (Options.ShowGrid)
                    {
                        // The header row is framed with the header vertical symbol, and the header
                        // separator is drawn both above and below it.
                        WriteDataGridRow(headerValues, Options.VerticalGridHeaderSymbol, Options.VerticalGridSymbol);
                        if (!String.IsNullOrEmpty(dataGridRowStart))
                            _currentTextWriter.WriteLine(dataGridRowStart);
                    }
                    else
                        WriteDataGridRow(headerValues, '\0', Options.VerticalGridSymbol);
                }
            }
            catch
            {
            }
        }

        /// <override/>
        protected override void RowExport(object[] values)
        {
            string[] tValues = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                var columnMapping = MetaData[MetaData[i]];
                tValues[i] = ExportHelpers.Format(values[i], Columns.ResolveFormatString(columnMapping), CultureInfo, Columns.Options.NullText, Columns.Options.GetTrueText(), Columns.Options.GetFalseText(), Columns.Options.BinaryEncoding);
            }
            if (Options.ShowGrid)
            {
                if (_dataGridRowLine == null)
                    _dataGridRowLine = GetDataGridRowLine(false);

                // Without a header row, nothing has drawn a top line yet, so the first data row
                // gets one above it.
                if (!_rowWritten && !Options.ShowTableHeader && !String.IsNullOrEmpty(_dataGridRowLine))
                    _currentTextWriter.WriteLine(_dataGridRowLine);
                WriteDataGridRow(tValues, Options.VerticalGridSymbol, Options.VerticalGridHeaderSymbol);
                // Each data row is followed by a separator, so the last one also closes the grid.
                if (!String.IsNullOrEmpty(_dataGridRowLine))
                    _currentTextWriter.WriteLine(_dataGridRowLine);
                _rowWritten = true;
            }
            else
                WriteDataGridRow(tValues, '\0', Options.VerticalGridHeaderSymbol);
        }

        /// <override/>
        protected override void EndExport()
        {
            // The footer is written at the end of every part, including intermediate parts in
            // single-file mode.
            if (!String.IsNullOrEmpty(Options.FooterText))
                _currentTextWriter.WriteLine(Options.FooterText);

            if (Options.ExportDataIntoSingleFile)
            {
                if (_currentTextWriter != null && (DestinationSequence & DestinationSequence.Last) == DestinationSequence.Last)
                {
                    _currentTextWriter.Close();
                    _currentTextWriter = null;
                }
            }
            else
            {
                if (_currentTextWriter != null)
                {
                    _currentTextWriter.Close();
                    _currentTextWriter = null;
                }
            }

            base.EndExport();
        }

        #endregion Base class overrides

        #region Private and internal methods

        private string GetDataGridRowLine(bool header)
        {
            // With ColumnLength 50 and 3 columns, a grid with vertical symbols needs 3 * 51 + 1 =
            // 154 characters (one symbol before each cell plus the closing one), which matches
            // WriteDataGridRow; with both vertical symbols '\0' it is 150.
            int lineLength = Options.VerticalGridHeaderSymbol == '\0' && Options.VerticalGridSymbol == '\0' ?
                            Options.ColumnLength * MetaData.Count :
                            (Options.ColumnLength + 1) * MetaData.Count + 1;
            if (header)
            {
                if (Options.HorizontalGridHeaderSymbol == '\0')
                    return string.Empty;
                else
                    return string.Empty.PadRight(lineLength, Options.HorizontalGridHeaderSymbol);
            }

            if (Options.HorizontalGridSymbol == '\0')
                return string.Empty;
            else
                return string.Empty.PadRight(lineLength, Options.HorizontalGridSymbol);
        }

        private void WriteDataGridRow(string[] s, char gridLineSymbol, char invisibleSymbol)
        {
            List<string[]> data = new List<string[]>();
            for (int i = 0; i < s.Length; i++)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(s[i]);
                if (Options.TabString != "\t")
                {
                    sb.Replace("\t", Options.TabString);
                }
                // Each cell becomes an array of lines no longer than ColumnLength, as returned by
                // ExportHelpers.WrapText.
                data.Add(ExportHelpers.WrapText(sb.ToString(), Options.ColumnLength).ToArray());
            }
            // Starts at one, so a row still takes one line even when every cell wraps to nothing.
            int maxLinesCount = 1;
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].Length > maxLinesCount)
                    maxLinesCount = data[i].Length;
            }
            bool visibleVertical = gridLineSymbol != '\0';
            for (int k = 0; k < maxLinesCount; k++)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    // The prefix before each cell is the visible symbol, or a single space when
                    // only invisibleSymbol is non-zero, or nothing; without a grid, callers pass a
                    // vertical symbol as invisibleSymbol, so cells are separated by spaces.
                    if (visibleVertical)
                        _currentTextWriter.Write(gridLineSymbol);
                    else
                        if (invisibleSymbol != '\0')
                        _currentTextWriter.Write(' ');

                    // A cell with fewer wrapped lines than the tallest one is filled with blanks,
                    // so the columns stay aligned.
                    if (data[i].Length > k && data[i][k] != null)
                        _currentTextWriter.Write(FormatString(data[i][k]));
                    else
                        _currentTextWriter.Write(string.Empty.PadRight(Options.ColumnLength, ' '));
                    // The closing symbol follows only the last cell of each line.
                    if (visibleVertical && i == data.Count - 1)
                        _currentTextWriter.Write(gridLineSymbol);
                }
                _currentTextWriter.WriteLine();
            }
        }

        private string FormatString(string value)
        {
            StringBuilder sb = new StringBuilder();
            switch (Options.Alignment)
            {
                // With ColumnLength 10, "abc" is padded on the left to (10 - 3) / 2 + 3 = 6
                // characters, giving "   abc", then on the right to 10; text longer than
                // ColumnLength is left as is.
                case HorizontalAlignment.Center: sb.Append(value.PadLeft((Options.ColumnLength - value.Length) / 2 + value.Length, ' ').PadRight(Options.ColumnLength, ' ')).ToString(); break;
                case HorizontalAlignment.Right: sb.Append(value.PadLeft(Options.ColumnLength, ' ')).ToString(); break;
                case HorizontalAlignment.Left: sb.Append(value.PadRight(Options.ColumnLength, ' ')); break;
            }
            return sb.ToString();
        }

        private StreamWriter CreateOutputStreamWriter(string dir)
        {
            // Unlike the JSON writer, this file writer uses Options.Encoding.
            return OutputStreamWriterHelper.CreateOutputStream(dir, Options.Encoding,
                Options.UseCompression, Options.CompressionLevel, Options.ArchiveComment,
                false, Options.EncryptionAlgorithm, Options.Password);
        }
        #endregion Private and internal methods
    }
}
