/*
 * Builds help and report text for the command line, either as plain text fitted to 78 columns or
 * as HTML. The base class accumulates text in a shared StringBuilder through chainable Append
 * methods. It lays out option descriptions in two columns, cutting keys at a fixed width and
 * wrapping values at spaces or line breaks. The HTML subclass adds <br/> at line ends, renders
 * options as a table, and wraps the whole output in a page with a style block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Devart.Shell {
  public class HtmlCommandLineOutputFormatter : CommandLineOutputFormatter {
    private string outputTemplate = "<html><head>{0}</head><body>{1}</body></html>";
    private string cssTemplates = @"<style> .topAlign { vertical-align: top } </style>";

    /// <summary>
    /// Marks the break for HTML while still ending the line in the underlying text.
    /// </summary>
    public override ICommandLineOutputFormatter AppendLine() {
      builder.Append("<br/>");
      return base.AppendLine();
    }

    /// <summary>
    /// Appends the value, &lt;br/&gt; and a newline, after which base.AppendLine adds one more
    /// newline.
    /// </summary>
    public override ICommandLineOutputFormatter AppendLine(string value) {
      builder.Append(value).Append("<br/>").AppendLine();
      return base.AppendLine();
    }

    public override string ToString() {
      return String.Format(outputTemplate, cssTemplates, base.ToString());
    }

    public override string FormatOptionsDescription(IDictionary<string, string> options, string samples) {
      var str = new StringBuilder();
      str.AppendLine("<table>");
      foreach (var item in options) {
        // Line breaks inside a description become <br/> so they show in the table; keys and values
        // are inserted without HTML encoding.
        str.AppendFormat("<tr><td class='topAlign'>{0}</td><td>{1}</td></tr>", item.Key, System.Text.RegularExpressions.Regex.Replace(item.Value, Environment.NewLine, "<br/>" + Environment.NewLine));
      }
      str.Append("</table>");
      if (!String.IsNullOrEmpty(samples)) {
        str.AppendLine("</br>").AppendLine("</br>").Append(samples);
      }
      return str.ToString();
    }
  }
  
  public class CommandLineOutputFormatter : ICommandLineOutputFormatter {
    public const int ConsoleResolutionColumns = 78;
    protected StringBuilder builder { get; private set; }

    public CommandLineOutputFormatter() {
      builder = new StringBuilder();
    }

    public ICommandLineOutputFormatter AppendFormat(IFormatProvider formatProvider, string format, params object[] args) {
      builder.AppendFormat(formatProvider, format, args);
      return this;
    }

    public ICommandLineOutputFormatter AppendFormat(string format, params object[] args) {
      builder.AppendFormat(format, args);
      return this;
    }

    public ICommandLineOutputFormatter Append(string value) {
      builder.Append(value);
      return this;
    }

    public virtual ICommandLineOutputFormatter AppendLine() {
      builder.AppendLine();
      return this;
    }

    public virtual ICommandLineOutputFormatter AppendLine(string message) {
      builder.AppendLine(message);
      return this;
    }

    public override string ToString() {
      return builder.ToString();
    }

    /// <summary>
    /// The first column is as wide as the longest key, at least 1 and at most 30. The second column
    /// gets the rest of 78 after a two-space gap, so a longest key of 10 leaves 66. Pairs are
    /// separated by a blank line, and key and value pieces are printed side by side until both run
    /// out. A finished key is replaced by padding, and once the value is done the key piece is
    /// printed without padding.
    /// </summary>
    public virtual string FormatOptionsDescription(IDictionary<string, string> options, string samples) {
      StringBuilder result = new StringBuilder();

      int firstColumnWidth = 1;
      foreach (string optionKey in options.Keys) {
        int length = optionKey.Length;
        if (firstColumnWidth < length) {
          const int maxColWidth = 30; //some kind arbitrary restriction
          if (length >= maxColWidth) {
            firstColumnWidth = maxColWidth;
            break;
          }

          firstColumnWidth = length;
        }
      }

      const int columnSeperator = 2;
      int secondColumnWidth = ConsoleResolutionColumns - columnSeperator - firstColumnWidth;
      string padString = string.Empty.PadRight(firstColumnWidth);

      foreach (var pair in options) {
        string[] optionParts = { pair.Key, pair.Value };

        bool firstWord = true;
        bool secondWord = true;
        int[] partStartIndexes = new int[2]; //both elements have zero initial value

        if (result.Length > 0) {
          result.AppendLine();
        }

        while (true) {
          // Once a part returns null its flag stays false, so that part is never read again.
          string option = firstWord ? GetOptionLine(optionParts[0], firstColumnWidth, ref partStartIndexes[0]) : null;
          firstWord = option != null;
          string optionValue = secondWord ? GetLine(optionParts[1], secondColumnWidth, ref partStartIndexes[1]) : null;
          secondWord = optionValue != null;

          if (!firstWord && !secondWord) {
            break;
          }

          if (result.Length > 0) {
            result.AppendLine();
          }

          result.Append(firstWord ? (secondWord ? option.PadRight(firstColumnWidth) : option) : padString);
          if (secondWord) {
            result.Append("  ").Append(optionValue);
          }
        }
      }
      if (!String.IsNullOrEmpty(samples)) {
        result.AppendLine().AppendLine().Append(samples);
      }
      return result.ToString();
    }

    /// <summary>
    /// Cuts the key into fixed-width pieces without regard to words: a 35-character key at width 30
    /// gives 30 characters, then 5, then null.
    /// </summary>
    private static string GetOptionLine(string text, int limit, ref int startIndex) {
      int textLength = text.Length;
      if (textLength - startIndex <= 0) {
        startIndex = textLength;
        return null;
      }

      int charPackLength = textLength > (startIndex + limit) ? limit : textLength - startIndex;
      string result = text.Substring(startIndex, charPackLength);
      startIndex = startIndex + charPackLength;
      return result;
    }

    /// <summary>
    /// With limit 8, "alpha beta gamma" yields "alpha", "beta", "gamma" and then null, skipping
    /// each space it breaks at.
    /// </summary>
    private static string GetLine(string text,
                                  int limit,
                                  ref int startIndex) {
      // If no line feed (ANSI for "newline") symbols in text, seek for natural word break and use it.
      // "natural word break" is the last space symbol before index (startIndex + limit).
      // If there is no natural word break, wrap the word by ourself.

      int textLength = text.Length;
      int charPackLength = textLength > (startIndex + limit) ? limit : textLength - startIndex;
      if (charPackLength == 0) {
        startIndex = textLength;
        return null;
      }

      int index = text.IndexOfAny(_separator, startIndex, charPackLength);
      string result = null;

      if (index != -1) {
        result = text.Substring(startIndex, index - startIndex);
        // A \n is skipped alone; any other break is taken as the start of a \r\n pair and skipped
        // with the following character.
        startIndex = index + (text[index] == '\n' ? 1 : 2);
        return result;
      }

      if (startIndex + charPackLength >= textLength) {
        result = text.Substring(startIndex, charPackLength);
        startIndex = textLength;
        return result;
      }

      bool isOverFlow = startIndex + charPackLength > textLength;
      int correctedEnd = startIndex + (isOverFlow ? charPackLength - 1 : charPackLength);
      // The search covers the window plus the character just after it, so a space exactly at the
      // limit still gives a clean break.
      index = text.LastIndexOf(' ', correctedEnd, isOverFlow ? charPackLength : charPackLength + 1);

      if (index != -1) {
        charPackLength = index - startIndex;
        result = text.Substring(startIndex, charPackLength);
        // Together with the charPackLength added below, this moves past the space that was broken
        // at.
        startIndex = startIndex + 1;
      } else {
        result = text.Substring(startIndex, charPackLength);
      }
      startIndex = startIndex + charPackLength;
      return result;
    }
    /// <summary>
    /// Line-break characters that end a GetLine piece early.
    /// </summary>
    private static char[] _separator = new[] { '\r', '\n' };

    private static readonly char[] finalPiece = new[] { ' ', '\r', '\n' };
  }
}
