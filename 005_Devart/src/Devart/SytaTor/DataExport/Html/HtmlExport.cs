/*
 * Writes exported rows as one HTML page: a head with a stylesheet built from the options, a header
 * paragraph, one table whose first row may hold the column names, and a footer paragraph. The base
 * export calls BeginExport, then RowExport once per row, then EndExport, and all three write
 * through _writer, which Export(Stream) sets beforehand or BeginExport opens from Destination. The
 * stylesheet defines the classes h, rh, rt and, when the alternating colors differ, ro, and rows
 * refer to these class names instead of carrying inline styles. All user text is escaped by
 * HtmlText before it is written.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;

using DataImportWizards;
using Devart.SytaTor.DataExport.Common;

namespace Devart.SytaTor.DataExport.Html
{
    /// <summary>
    /// Methods and properties to control and perform the export operation into the Html format.
    /// </summary>
    public class HtmlExport : ExportBase<HtmlOptions>
    {
        #region Private fields

        /// <summary>
        /// Used by every write step; it is either assigned by the stream overload before
        /// ExportInternal runs or opened in BeginExport, and EndExport closes and clears it.
        /// </summary>
        private TextWriter _writer;
        /// <summary>
        /// True when the alternating row colors equal the regular ones; then no ro class is written
        /// and every data row uses rt.
        /// </summary>
        private bool _hasColorDiffs = true;
        /// <summary>
        /// Flips after each data row so rows alternate between rt and ro; BeginExport resets it so
        /// each table starts with rt.
        /// </summary>
        private bool _rowWritten;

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
            // The writer gets the same encoding fallback that BeginExport writes into the meta
            // tag, so the declared charset matches the bytes produced.
            Export(new StreamWriter(stream, Options.Encoding ?? Encoding.Default));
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
            // A writer already assigned by Export(Stream) is kept; otherwise a stream destination
            // is used directly as a TextWriter, and any other destination is treated as a file
            // path that is overwritten rather than appended to.
            if (_writer == null)
                _writer = DestinationType == ExportDestinationType.Stream ? (TextWriter)Destination : new StreamWriter((string)Destination, false, Options.Encoding ?? Encoding.Default);

            try
            {
                _writer.WriteLine("<html>" + Environment.NewLine + "<head>");
                // Uses the same default encoding as the writer creation when Encoding is not set.
                _writer.WriteLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=" + (Options.Encoding ?? Encoding.Default).WebName + "\" />");
                _writer.WriteLine(String.Format(System.Globalization.CultureInfo.InvariantCulture, "<title>{0}</title>", Options.Caption));
                _writer.WriteLine("<style type=\"text/css\">" + Environment.NewLine + ".h {");
                WriteFontStyle(Options.Paragraph.Color, Options.Paragraph.Font);
                // The same border declarations go to both table and td, so LineWidth and
                // BorderColor apply to the outer frame and to every cell; for example, LineWidth 1
                // gives border-width:1px.
                string borderStyle = String.Format("border-width:{0}px;" + Environment.NewLine +
                                                   "border-style:solid;" + Environment.NewLine +
                                                   "border-color:{1};" + Environment.NewLine +
                                                   "padding:3px;",
                                                    Options.TableStyle.LineWidth, ColorTranslator.ToHtml(Options.TableStyle.BorderColor));
                _writer.WriteLine("}" + Environment.NewLine + "table {");
                _writer.WriteLine("border-collapse:collapse;" + Environment.NewLine + borderStyle);
                _writer.WriteLine("}" + Environment.NewLine + "td {" + Environment.NewLine + borderStyle);
                _writer.WriteLine("}" + Environment.NewLine + ".rh {");
                WriteRowStyle(Options.TableStyle.HeaderBackColor, Options.TableStyle.HeaderForeColor, Options.TableStyle.HeaderFont, Options.TableStyle.HorizontalAlignment, Options.TableStyle.VerticalAlignment);
                _writer.WriteLine("}" + Environment.NewLine + ".rt {");
                WriteRowStyle(Options.TableStyle.BackColor, Options.TableStyle.ForeColor, Options.TableStyle.Font, Options.TableStyle.HorizontalAlignment, Options.TableStyle.VerticalAlignment);
                // When the alternating colors equal the base colors, no separate class is needed;
                // otherwise the ro block is added and RowExport switches between rt and ro.
                if (Options.TableStyle.AlternatingBackColor == Options.TableStyle.BackColor &&
                    Options.TableStyle.AlternatingForeColor == Options.TableStyle.ForeColor)
                    _hasColorDiffs = true;
                else
                {
                    _hasColorDiffs = false;
                    _writer.WriteLine("}" + Environment.NewLine + ".ro {");
                    WriteRowStyle(Options.TableStyle.AlternatingBackColor, Options.TableStyle.AlternatingForeColor, Options.TableStyle.Font, Options.TableStyle.HorizontalAlignment, Options.TableStyle.VerticalAlignment);
                }
                _writer.WriteLine("}" + Environment.NewLine + "</style>" + Environment.NewLine + "</head>");
                string bkgColor = ColorTranslator.ToHtml(Options.BackgroundColor);
                // If ColorTranslator.ToHtml yields an empty string, the bgColor attribute is left
                // out of the body tag.
                _writer.WriteLine(String.Format(System.Globalization.CultureInfo.InvariantCulture, "<body{0}>", String.IsNullOrEmpty(bkgColor) ? "" : " bgColor=" + bkgColor));
                WriteParagraph(Options.HeaderText);
                // Write tag table
                _writer.Write("<table cellspacing=\"0\"");
                _rowWritten = false;
                _writer.WriteLine(">");
                if (Options.ShowTableHeader)
                {
                    _writer.WriteLine();
                    _writer.WriteLine("<tr class=\"rh\">");
                    // Header cells take their text from the MetaData column names in order, pass
                    // through HtmlText, and get their style from class rh on the row.
                    for (int i = 0; i < MetaData.Count; i++)
                        WriteHeader(MetaData[i].ColumnName);
                    _writer.WriteLine("</tr>");
                }
            }
            catch
            {
                // If writing the preamble fails, the writer is closed before the exception is
                // rethrown, so the stream or file is not left open.
                _writer.Close();
                throw;
            }
        }

        /// <override/>
        protected override void RowExport(object[] values)
        {
            _writer.WriteLine();
            if (_hasColorDiffs)
                _writer.WriteLine("<tr class=\"rt\">");
            else
            {
                // The first data row gets rt, the second ro, the third rt again, because the flag
                // flips after each row.
                _writer.WriteLine(_rowWritten ? "<tr class=\"ro\">" : "<tr class=\"rt\">");
                _rowWritten = !_rowWritten;
            }

            // Values are positional: index i selects the matching MetaData column inside
            // WriteCell.
            for (int i = 0; i < values.Length; i++)
                WriteCell(values[i], i);
            _writer.WriteLine("</tr>");
        }

        /// <override/>
        protected override void EndExport()
        {
            // The closing markup is written only while a writer is active; clearing the field
            // afterwards means a later export must supply or open a new one.
            if (_writer != null)
            {
                _writer.WriteLine();
                _writer.WriteLine("</table>");
                WriteParagraph(Options.FooterText);
                _writer.WriteLine("</body>" + Environment.NewLine + "</html>");
                _writer.Close();
                _writer = null;
            }
            base.EndExport();
        }
        #endregion Base class overrides

        #region Private and internal methods

        /// <summary>
        /// Stores the writer so BeginExport reuses it instead of opening Destination, then lets
        /// ExportInternal run the begin, row and end sequence.
        /// </summary>
        private void Export(StreamWriter writer)
        {
            _writer = writer;
            ExportInternal();
        }

        private void WriteParagraph(string text)
        {
            // Header and footer text both use class h, whose color and font come from
            // Options.Paragraph.
            _writer.WriteLine(String.Format(System.Globalization.CultureInfo.InvariantCulture, "<p class=\"h\">{0}</p>", HtmlText(text)));
        }

        private void WriteHeader(string text)
        {
            _writer.WriteLine(String.Format(System.Globalization.CultureInfo.InvariantCulture, "<td>{0}</td>", HtmlText(text)));
        }

        private void WriteCell(object val, int index)
        {
            // Finds the column mapping for this position so that its resolved format string
            // applies, then formats the value with the export culture and the configured null,
            // true, false and binary settings before escaping it.
            var columnMapping = MetaData[MetaData[index]];
            _writer.WriteLine(String.Format(System.Globalization.CultureInfo.InvariantCulture, "<td>{0}</td>", HtmlText(ExportHelpers.Format(val, Columns.ResolveFormatString(columnMapping), CultureInfo, Columns.Options.NullText, Columns.Options.GetTrueText(), Columns.Options.GetFalseText(), Columns.Options.BinaryEncoding))));
        }

        private void WriteFontStyle(Color color, Font font)
        {
            _writer.WriteLine(String.Format(System.Globalization.CultureInfo.InvariantCulture, "color:{0};", ColorTranslator.ToHtml(color)));
            if (font.Bold)
                _writer.WriteLine("font-weight:bold;");
            if (font.Italic)
                _writer.WriteLine("font-style:italic;");
            // Underline and strikeout share one text-decoration declaration; with both set, the
            // line reads "text-decoration: underline line-through;".
            if (font.Underline || font.Strikeout)
            {
                _writer.Write("text-decoration:");
                if (font.Underline)
                    _writer.Write(" underline");
                if (font.Strikeout)
                    _writer.Write(" line-through");
                _writer.WriteLine(";");
            }
            // The font size is rounded to whole points, so 9.75pt becomes font-size:10pt.
            _writer.WriteLine(String.Format(System.Globalization.CultureInfo.InvariantCulture, "font-family:{0};" + Environment.NewLine +
                                       "font-size:{1}pt;", font.FontFamily.Name, (int)Math.Round(font.SizeInPoints)));
        }

        private void WriteRowStyle(Color bkgColor, Color color, Font font, HorizontalAlignment align, VerticalAlignment valign)
        {
            _writer.WriteLine(String.Format(System.Globalization.CultureInfo.InvariantCulture, "background-color:{0};", ColorTranslator.ToHtml(bkgColor)));
            // Alignment values are written as their enum names converted to text.
            _writer.WriteLine(String.Format(System.Globalization.CultureInfo.InvariantCulture, "vertical-align:{0};", valign.ToString()));
            WriteFontStyle(color, font);
            _writer.WriteLine(String.Format(System.Globalization.CultureInfo.InvariantCulture, "text-align:{0};", align.ToString()));
        }

        #region Static

        /// <summary>
        /// Converts the text to Html format.
        /// </summary>
        public static string HtmlText(string text)
        {
            // Escapes in place in a StringBuilder, moving the index past each inserted replacement
            // so its own characters are not escaped a second time.
            StringBuilder sb = new StringBuilder(text);
            bool wasReturn = false;

            for (int i = 0; i < sb.Length; i++)
            {
                char ch = sb[i];
                string replacement = null;

                switch (ch)
                {
                    case '\0': replacement = " "; break;
                    case '&': replacement = "&amp;"; break;
                    case '<': replacement = "&lt;"; break;
                    case '>': replacement = "&gt;"; break;
                    case '"': replacement = "&quot;"; break;
                    case '\r': replacement = "<br />"; break;
                    // A line feed directly after a carriage return is dropped, so "a\r\nb" becomes
                    // "a<br />b", while a lone \r or \n each become one <br />.
                    case '\n': replacement = wasReturn ? string.Empty : "<br />"; break;
                }
                // Reads the original character, not the replacement, so only a real \r affects the
                // next character.
                wasReturn = ch == '\r';
                if (replacement != null)
                {
                    sb.Remove(i, 1).Insert(i, replacement);
                    // Moves i onto the last inserted character; for the empty replacement it moves
                    // back one, so the loop checks the character that shifted into position i.
                    i += replacement.Length - 1;
                }
            }
            return sb.ToString();
        }
        #endregion Static
        #endregion Private and internal methods
    }
}
