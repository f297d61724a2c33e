/*
 * Static helpers for the export code. They format a single cell value as text: a null placeholder,
 * boolean words, hex or decoded bytes, or IFormattable formatting. They also turn byte arrays into
 * hex strings, round-trip option values through invariant-culture TypeConverters, and start a
 * finished file for opening or printing. The two wrapping methods split text into rows, one by
 * character count and one by measured pixel width. Both pull tokens from ReadToken, which yields
 * words, single spaces and line breaks, and each keeps a row buffer that is flushed into the
 * result list on a line break, on overflow and at the end.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;
using System.Text;

namespace DataImportWizards
{
    internal class ExportHelpers
    {
        /// <summary>
        /// Upper-case hex digit table indexed by a nibble value from 0 to 15; ToHexString reads it
        /// twice per byte.
        /// </summary>
        private static char[] base16chars = new char[16]
            {
                '0', 
                '1', 
                '2', 
                '3', 
                '4', 
                '5', 
                '6', 
                '7', 
                '8', 
                '9',
                'A', 
                'B',
                'C', 
                'D', 
                'E', 
                'F'
            };

        /// <summary>
        /// Token boundaries for ReadToken; tabs and any other whitespace stay inside words.
        /// </summary>
        private static char[] spaceCharacters = new char[] { ' ', '\r', '\n' };

        public static void ValidateNotNull(object param, string paramName)
        {
            if (param == null)
                throw new ArgumentNullException(paramName);
        }

        /// <summary>
        /// Matches the exact runtime type of a boxed number, so an int gives 4 and a decimal gives
        /// 12, while bool, char, sbyte and every other type give 0; a null value throws from
        /// GetType.
        /// </summary>
        public static int GetTypeSize(object value)
        {
            Type type = value.GetType();
            if (type == typeof (short) || type == typeof (ushort))
                return 2;
            if (type == typeof (int) || type == typeof (uint))
                return 4;
            if (type == typeof (long) || type == typeof (ulong))
                return 8;
            if (type == typeof(byte))
                return 1;
            if (type == typeof(double))
                return 8;
            if (type == typeof(float))
                return 4;
            if (type == typeof(decimal))
                return 12;
            return 0;
        }

        /// <summary>
        /// Null always counts as assignable; otherwise the runtime type of value must equal or
        /// derive from the runtime type of dest, and an implemented interface does not count
        /// because IsSubclassOf only follows base classes.
        /// </summary>
        public static bool IsAssignableFromType(object value, object dest)
        {
            if (value == null)
                return true;
            Type type1 = value.GetType();
            Type type2 = dest.GetType();
            if (!(type1.IsSubclassOf(type2)))
                return (type1 == type2);
            return true;
        }

        /// <summary>
        /// Any failure to start the process is rethrown as ArgumentException with message text
        /// "OpenAfterExport" and the original as inner exception.
        /// </summary>
        public static void OpenFile(string url)
        {
            Process proc = new Process();
            proc.StartInfo.FileName = url;
            try
            {
                proc.Start();
            }
            catch (Exception ex)
            {
                throw new ArgumentException("OpenAfterExport", ex);
            }
        }

        public static void PrintFile(string url)
        {
            Process proc = new Process();
            proc.StartInfo.FileName = url;
            // The "print" verb asks the associated application to print the file instead of
            // opening it.
            proc.StartInfo.Verb = "print";
            try
            {
                proc.Start();
            }
            catch (Exception ex)
            {
                throw new ArgumentException("PrintAfterExport", ex);
            }
        }

        /// <summary>
        /// Encoding values are saved as their WebName so ConvertFromString can restore them with
        /// Encoding.GetEncoding; every other value goes through its TypeConverter in invariant
        /// culture, so the saved text does not depend on the current locale.
        /// </summary>
        public static string ConvertToString(object value)
        {   
            TypeConverter converter = TypeDescriptor.GetConverter(value);
            if(value is System.Text.Encoding)
                return ((System.Text.Encoding)value).WebName;
            return converter.ConvertToInvariantString(value);
        }

        /// <summary>
        /// Mirror of ConvertToString: an Encoding type is looked up by name, and anything else is
        /// parsed by the type's converter in invariant culture.
        /// </summary>
        public static object ConvertFromString(string value, Type type)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            if(type == typeof(System.Text.Encoding))
                return System.Text.Encoding.GetEncoding(value);
            return converter.ConvertFromInvariantString(value);
        }

        /// <summary>
        /// Writes two upper-case hex digits per byte, high nibble first, optionally followed by a
        /// space. Example: bytes 10 and 255 with spaces fill "0A FF " and the last space is cut to
        /// give "0A FF"; without spaces the result is "0AFF" with MiscUtils.HexPrefix in front. An
        /// empty array returns an empty string with no prefix.
        /// </summary>
        public static string ToHexString(byte[] bin, bool delimBySpaces)
        {
            int itemSize = delimBySpaces ? 3 : 2;
            int capacity = bin.Length * itemSize;
            if (capacity == 0)
                return String.Empty;

            char[] arrChar = new char[capacity];
            int index = 0;
            for (int i = 0; i < bin.Length; i++)
            {
                byte hexNum = bin[i];
                arrChar[index++] = base16chars[(hexNum >> 4) & 15];
                arrChar[index++] = base16chars[hexNum & 15];
                if (delimBySpaces)
                    arrChar[index++] = ' ';
            }

            // Drops the trailing space written after the last byte when delimiting.
            string str = new string(arrChar, 0, capacity - (delimBySpaces ? 1 : 0));

            if(!delimBySpaces)
                str = Devart.Shell.Common.Utils.MiscUtils.HexPrefix + str;
            return str;
        }

		/// <summary>
		/// Overload that always separates hex bytes by spaces.
		/// </summary>
		public static string Format(object arg, string format, IFormatProvider formatProvider,
			string nullText, string trueValueText, string falseValueText, Encoding encoding)
		{
			return Format(arg, format, formatProvider, nullText, trueValueText, falseValueText, true, encoding);
		}
		/// <summary>
		/// Order matters: null and DBNull give nullText first, then a "FormatBool" format (any
		/// letter case) may map the value to trueValueText or falseValueText, then byte arrays,
		/// IFormattable values and bools are handled, and anything else uses ToString.
		/// </summary>
		public static string Format(object arg, string format, IFormatProvider formatProvider,
			string nullText, string trueValueText, string falseValueText, bool delimBySpaces, Encoding encoding)
		{
			if (arg == null || arg is DBNull)
				return nullText;
			
			// Strings are tried as "true"/"false" first, then as invariant-culture numbers where
			// any nonzero value means true, so "0.0" gives falseValueText and "-3" gives
			// trueValueText.
			if (format != null && string.Compare(format, "FormatBool", StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				bool val=false;
				string strVal = arg as string;
				if(strVal != null && bool.TryParse(strVal, out val))
				{
					return val ? trueValueText : falseValueText;
				}
				decimal num;
				if(strVal != null && decimal.TryParse(strVal, NumberStyles.Number, CultureInfo.InvariantCulture, out num))
					return num != 0 ? trueValueText : falseValueText;
				IConvertible iconverbaleValue = arg as IConvertible;
				// Strings that are neither "true"/"false" nor numeric skip this call, and values with no
				// boolean meaning (a date) fall through it; both are written as text below.
				if(iconverbaleValue != null && strVal == null && format != "null")
				{
					try
					{
						return iconverbaleValue.ToBoolean(null) ? trueValueText : falseValueText;
					}
					catch (InvalidCastException) { }
				}
			}
			
			// Byte arrays become hex when no encoding is given or the format is "FormatHexString"
			// (any case); otherwise they are decoded as text with the encoding.
			byte[] arr = arg as byte[];
			if (arr != null)
				if (encoding == null ||
					(format != null && string.Compare(format, "FormatHexString", StringComparison.InvariantCultureIgnoreCase) == 0))
					return ToHexString(arr, delimBySpaces);
				else
					return encoding.GetString(arr);

			// Numbers and dates end here with format and formatProvider applied; bool is not
			// IFormattable, so it falls through to the boolean texts below.
			IFormattable formattable = arg as IFormattable;
			if (formattable != null)
				return formattable.ToString(format, formatProvider);

			string str = arg as String;
			if (str == null)
			{
				if (arg is bool)
					return (bool)arg ? trueValueText : falseValueText;
				return arg.ToString();
			}
			return str;
		}
        
        /// <summary>
        /// Splits a string by rows according to their length.
        /// Breaks hyphenation: a very long words are carried into two or more lines.
        /// </summary>
        /// <param name="str">The string to split.</param>
        /// <param name="width">A row length.</param>
        /// <returns>A list of rows.</returns>
        public static List<string> WrapText(string str, int width)
        {
            // A row must stay strictly shorter than width. With width 10, a 9-character word fits
            // an empty row, but a 10-character word takes the long-word branch and becomes a row
            // of its own.
            List<string> result = new List<string>();
            StringBuilder strRow = new StringBuilder();

            int charIdx = 0;
            while (charIdx < str.Length)
            {
                string token = ReadToken(str, ref charIdx);
                if (String.IsNullOrEmpty(token)) 
                    return result;
                // A line break always ends the current row, even an empty one, so two breaks in a
                // row produce an empty row.
                if (token == Environment.NewLine)
                {
                    result.Add(strRow.ToString());
                    strRow.Length = 0;
                    continue;
                }
                // A space that would bring the row up to the width ends the row and is itself
                // dropped, so the next row does not start with it.
                if (token == " ")
                {
                    if (strRow.Length + 1 < width)
                    {
                        strRow.Append(token);
                    }
                    else
                    {
                        result.Add(strRow.ToString());
                        strRow.Length = 0;
                    }
                    continue;
                }

                int tokenLength = token.Length;
                if (strRow.Length + tokenLength < width)
                    strRow.Append(token);
                else if (tokenLength < width)
                {
                    result.Add(strRow.ToString());
                    strRow.Length = 0;
                    strRow.Append(token);
                }
                else
                {
                    // Long word: flush any pending row, emit the first width characters, then move
                    // charIdx back so the rest of the word is read again as the next token.
                    if(strRow.Length > 0)
                        result.Add(strRow.ToString());
                    string tokenPart = token.Substring(0, width);
                    result.Add(tokenPart);
                    // Example: a 25-character word with width 10 emits 10 characters and rewinds
                    // 15. The next pass emits 10 more, and the last 5 fit in a new row.
                    charIdx = charIdx - token.Length + tokenPart.Length;
                    strRow.Length = 0;
                }
            }
            if (strRow.Length > 0)
                result.Add(strRow.ToString()); 
            return result;
        }

        /// <summary>
        /// Splits a string by rows according to their width in pixels.
        /// Breaks hyphenation: a very long words are carried into two or more lines.
        /// </summary>
        /// <param name="str">The string to split.</param>
        /// <param name="graphics">The <see cref="Graphics"/> object to measure string width.</param>
        /// <param name="font">The <see cref="Font"/> object to measure string width.</param>
        /// <param name="maxpixelwidth">The maximum row width in pixels.</param>
        /// <returns>A list of rows.</returns>
        public static List<string> WrapTextMeasured(string str, Graphics graphics, Font font, int maxpixelwidth)
        {
            // Same flow as WrapText, but widths come from graphics.MeasureString instead of
            // character counts; rowwidth sums the measured widths of the tokens and spaces
            // appended to the current row.
            List<string> result = new List<string>();

            // The space width is measured once and reused for every space token.
            float spacewidth = graphics.MeasureString(" ", font).Width;

            StringBuilder strRow = new StringBuilder();
            float rowwidth = 0;

            int charIdx = 0;
            while (charIdx < str.Length)
            {
                string token = ReadToken(str, ref charIdx);
                if (String.IsNullOrEmpty(token)) 
                    return result;
                if (token == Environment.NewLine)
                {
                    result.Add(strRow.ToString());
                    strRow.Length = 0;
                    rowwidth = 0;
                    continue;
                }
                if (token == " ")
                {
                    if (rowwidth + spacewidth < maxpixelwidth)
                    {
                        strRow.Append(token);
                        rowwidth += spacewidth;
                    }
                    else
                    {
                        result.Add(strRow.ToString());
                        strRow.Length = 0;
                        rowwidth = 0;
                    }
                    continue;
                }

                SizeF tokenSize = graphics.MeasureString(token, font);

                if (rowwidth + tokenSize.Width < maxpixelwidth)
                {
                    strRow.Append(token);
                    rowwidth += tokenSize.Width;
                }
                else if (tokenSize.Width < maxpixelwidth)
                {
                    result.Add(strRow.ToString());
                    strRow.Length = 0;
                    strRow.Append(token);
                    rowwidth = tokenSize.Width;
                }
                else
                {
                    if(strRow.Length > 0)
                        result.Add(strRow.ToString());

                    // The ratio of token width to the limit gives a first guess at how many
                    // characters fit. A 30-character token measuring 300 px against a 100 px limit
                    // gives ratio 3 and a guess of 10 characters. The guess is then trimmed one
                    // character at a time until it measures within the limit or one character is
                    // left.
                    float charWidth = tokenSize.Width / maxpixelwidth;
                    int lenOfPart = (int)Math.Ceiling(token.Length / charWidth);
                    string tokenPart = token.Substring(0, lenOfPart);
                    while (tokenPart.Length > 1)
                    {
                        if (graphics.MeasureString(tokenPart, font).Width > maxpixelwidth)
                            tokenPart = tokenPart.Remove(tokenPart.Length - 1, 1);
                        else
                            break;
                    }

                    result.Add(tokenPart);
                    // Rewinds so the unmeasured remainder of the word is read again as the next
                    // token.
                    charIdx = charIdx - token.Length + tokenPart.Length;
                    strRow.Length = 0;
                    rowwidth = 0;
                }
            }
            if (strRow.Length > 0)
                result.Add(strRow.ToString());
            return result;
        }

        /// <summary>
        /// Reads the string from <paramref name="str"/> starting from <paramref name="charIdx"/>
        /// until the first space character of the <see cref="spaceCharacters"/> array.
        /// </summary>
        /// <param name="str">The string to read</param>
        /// <param name="charIdx">Start symbol index</param>
        /// <returns>A token from <paramref name="str"/></returns>
        private static string ReadToken(string str, ref int charIdx)
        {
            int strLength = str.Length;
            int spaceIdx = str.IndexOfAny(spaceCharacters, charIdx);
            if (spaceIdx == -1)
            {
                int idx = charIdx;
                charIdx = strLength;
                return str.Substring(idx, strLength - idx);
            }
            // A boundary at the current position is returned on its own. A space returns " ", a CR
            // LF pair or a lone LF returns Environment.NewLine, and a lone CR returns "\r", which
            // the wrappers then treat as an ordinary word.
            if (spaceIdx == charIdx)
            {
                char space = str[spaceIdx];
                if (space == ' ')
                {
                    charIdx++;
                    return " ";
                }
                if (space == '\r')
                {
                    if (spaceIdx + 1 < strLength && str[spaceIdx + 1] == '\n')
                    {
                        charIdx += Environment.NewLine.Length;
                        return Environment.NewLine;
                    }
                    charIdx++;
                    return space.ToString();
                }
                if (space == '\n')
                {
                    charIdx++;
                    return Environment.NewLine;
                }
            }

            // Otherwise the run of characters up to the next boundary is returned, and charIdx is
            // left on that boundary.
            string token = str.Substring(charIdx, spaceIdx - charIdx);
            charIdx += token.Length;
            return token;
        }
    }
}
