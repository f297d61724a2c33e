/*
 * Static helpers for the export code. They cover argument checks, byte sizes of numeric values,
 * row type comparison for list sources, and opening or printing files through the shell. They also
 * handle invariant string conversion of settings and the formatting of cell values, including
 * booleans and byte arrays. The largest part wraps text into lines limited either by character
 * count or by measured pixel width. Both wrappers share a tokenizer that yields words, single
 * spaces and line breaks. They split an overly long word by moving the scan index back, so the
 * rest of the word is read again as a new token.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;


using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.DataExport
{
	internal class MiscUtils
	{
		public static void CheckArgumentNull(object value, string parameterName)
		{
			if (value == null)
				throw new ArgumentNullException(parameterName);
		}

		/// <summary>
		/// Returns the byte size for the listed numeric types and 0 for any other type; val must
		/// not be null.
		/// </summary>
		public static int SizeOf(object val)
		{
			Type t = val.GetType();
			if (t == typeof(short) || t == typeof(ushort))
				return sizeof(short);
			if (t == typeof(int) || t == typeof(uint))
				return sizeof(int);
			if (t == typeof(long) || t == typeof(ulong))
				return sizeof(long);
			if (t == typeof(byte))
				return sizeof(byte);
			if (t == typeof(double))
				return sizeof(double);
			if (t == typeof(float))
				return sizeof(float);
			if (t == typeof(decimal))
				return 12;
			return 0;
		}

		/// <summary>
		/// True when the current item is null, or has the same type as the first item or a subclass
		/// of it; firstItem must not be null when currentItem is not.
		/// </summary>
		public static bool CompareRowTypes(object currentItem, object firstItem)
		{
			if (currentItem == null)
				return true;

			Type t1 = currentItem.GetType();
			Type t2 = firstItem.GetType();
			return (t1.IsSubclassOf(t2) || (t1 == t2));
		}

		public static void ShellOpenFile(string path)
		{
			// Starts the file with its associated application; any start failure is rethrown as an
			// ArgumentException wrapping the original exception.
			System.Diagnostics.Process p = new System.Diagnostics.Process();
			p.StartInfo.FileName = path;
			try
			{
				p.Start();
			}
			catch (Exception ex)
			{
				throw new ArgumentException("OpenAfterExport", ex);
			}
		}

		public static void ShellPrintFile(string path)
		{
			System.Diagnostics.Process p = new System.Diagnostics.Process();
			p.StartInfo.FileName = path;
			// The "print" verb asks the associated application to print the file rather than open
			// it.
			p.StartInfo.Verb = "print";
			try
			{
				p.Start();
			}
			catch (Exception ex)
			{
				throw new ArgumentException("PrintAfterExport", ex);
			}
		}

		public static string ConvertToString(object item)
		{
			// invariant string format
			System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(item);
			// Encodings are written as their web name so that ConvertFromString can restore them
			// with Encoding.GetEncoding.
			System.Text.Encoding encItem = item as System.Text.Encoding;
			if (encItem != null)
				return encItem.WebName;
			return converter.ConvertToInvariantString(item);
		}

		public static object ConvertFromString(string text, Type type)
		{
			// invariant string format
			System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(type);
			// Encoding settings are resolved by name instead of through the type converter.
			if (type == typeof(System.Text.Encoding))
				return System.Text.Encoding.GetEncoding(text);
			return converter.ConvertFromInvariantString(text);
		}

		private static char[] hexDigit = new char[] {
								'0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
								'A', 'B', 'C', 'D', 'E', 'F'
							 };
		public static string ToHex(byte[] bytes, bool delimBySpaces)
		{
			// Each byte takes two hex digits, plus a space when delimiting. For example, {0x1F,
			// 0xA0} gives "1F A0" with the trailing space cut off, or HexPrefix followed by "1FA0"
			// without delimiters.
			int byteWidth = delimBySpaces ? 3 : 2;

			int len = bytes.Length * byteWidth;

			// Empty input returns an empty string without the prefix.
			if (len == 0)
				return string.Empty;

			char[] c = new char[len];

			int i = 0;
			for (int j = 0; j < bytes.Length; j++)
			{
				byte b = bytes[j];
				c[i++] = hexDigit[(b >> 4) & 0xF];
				c[i++] = hexDigit[b & 0xF];
				if (delimBySpaces)
					c[i++] = ' ';
			}
			string ret = new string(c, 0, len - (delimBySpaces ? 1 : 0));
			if (!delimBySpaces)
				ret = Devart.Shell.Common.Utils.MiscUtils.HexPrefix + ret;
			return ret;
		}

		public static string Format(object arg, string format, IFormatProvider formatProvider, string nullText, string trueValueText, string falseValueText, System.Text.Encoding encoding)
		{
			// This overload always space-delimits byte arrays.
			return Format(arg, format, formatProvider, nullText, trueValueText, falseValueText, true, encoding);
		}

		public static string Format(object arg, string format, IFormatProvider formatProvider, string nullText, string trueValueText, string falseValueText, bool delimBySpaces, Encoding encoding)
		{
			// Both null and DBNull map to nullText.
			if (arg == null || arg is DBNull)
				return nullText;

			string stringArg = null;

			// "FormatBool" is matched ignoring case. Strings are first parsed as bool, then
			// IConvertible values are converted; values that cannot convert fall through to the
			// general formatting below.
			if (format != null && string.Compare(format, "FormatBool", StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				bool boolValue = false;
				stringArg = arg as string;
				if (stringArg != null && bool.TryParse(stringArg, out boolValue))
				{
					if (boolValue)
						return trueValueText;
					return falseValueText;
				}
				System.IConvertible convArg = arg as System.IConvertible;
				if (convArg != null && format != "null")
				{
					try
					{
						if (convArg.ToBoolean(null))
							return trueValueText;
						return falseValueText;
					}
					catch (FormatException) { }
					catch (InvalidCastException) { }
				}
			}

			byte[] bytesArg = arg as byte[];
			if (bytesArg != null)
			{
				// Without an encoding, or when "FormatHexString" is requested, bytes are shown as
				// hex; otherwise they are decoded as text with the encoding.
				if (encoding == null || format != null && string.Compare(format, "FormatHexString", StringComparison.InvariantCultureIgnoreCase) == 0)
					return ToHex(bytesArg, delimBySpaces);
				return encoding.GetString(bytesArg);
			}

			// Formattable values such as numbers and dates use the format string and provider.
			if (arg is IFormattable)
				return ((IFormattable)arg).ToString(format, formatProvider);

			// stringArg may already have been set in the FormatBool branch.
			if (stringArg == null)
				stringArg = arg as string;
			if (stringArg != null)
				return stringArg;

			// Booleans are not IFormattable, so they reach this point and map to the configured
			// true and false texts.
			if (arg is bool)
			{
				if (((bool)arg))
					return trueValueText;
				return falseValueText;
			}

			return arg.ToString();
		}

		// char length
		public static List<string> SplitLines(string text, int columnLength)
		{
			// Each output line is kept strictly shorter than columnLength characters.
			List<string> lines = new List<string>();
			StringBuilder sb = new StringBuilder();

			int i = 0;
			while (i < text.Length)
			{
				string word = GetNextWord(text, ref i);

				if (string.IsNullOrEmpty(word))
					return lines;

				// A line break ends the current line even when it is empty, so blank lines are
				// kept.
				if (word == Environment.NewLine)
				{
					lines.Add(sb.ToString());
					sb.Length = 0;
				}
				else if (word == " ")
				{
					// A space that would fill the line ends it instead and is dropped.
					if ((sb.Length + 1) < columnLength)
						sb.Append(word);
					else
					{
						lines.Add(sb.ToString());
						sb.Length = 0;
					}
				}
				else
				{
					int wordLen = word.Length;
					if ((sb.Length + wordLen) < columnLength)
						sb.Append(word);
					else if (wordLen < columnLength)
					{
						lines.Add(sb.ToString());
						sb.Length = 0;
						sb.Append(word);
					}
					else
					{
						// The word is longer than a full line, so it is cut at columnLength and i
						// moves back so the remainder is read again. For example, with
						// columnLength 5, "abcdefgh" yields "abcde", and then "fgh" is read as the
						// next word.
						if (sb.Length > 0)
							lines.Add(sb.ToString());

						string sub = word.Substring(0, columnLength);
						lines.Add(sub);
						i = i - word.Length + sub.Length;
						sb.Length = 0;
					}
				}
			}

			if (sb.Length > 0)
				lines.Add(sb.ToString());
			return lines;
		}

		// pixel length
		public static List<string> SplitLines(string text, System.Drawing.Graphics g, System.Drawing.Font font, int columnWidth)
		{
			List<string> lines = new List<string>();
			// Same algorithm as the character version, but widths are measured with the given
			// graphics and font, and len tracks the current line's width.
			float spaceWidth = g.MeasureString(" ", font).Width;
			StringBuilder sb = new StringBuilder();
			float len = 0;

			int i = 0;
			while (i < text.Length)
			{
				string word = GetNextWord(text, ref i);

				if (string.IsNullOrEmpty(word))
					return lines;

				if (word == Environment.NewLine)
				{
					lines.Add(sb.ToString());
					sb.Length = 0;
					len = 0.0f;
				}
				else if (word == " ")
				{
					if ((len + spaceWidth) < columnWidth)
					{
						sb.Append(word);
						len += spaceWidth;
					}
					else
					{
						lines.Add(sb.ToString());
						sb.Length = 0;
						len = 0.0f;
					}
				}
				else
				{
					float wordWidth = g.MeasureString(word, font).Width;
					if ((len + wordWidth) < columnWidth)
					{
						sb.Append(word);
						len += wordWidth;
					}
					else if (wordWidth < columnWidth)
					{
						lines.Add(sb.ToString());
						sb.Length = 0;
						sb.Append(word);
						len = wordWidth;
					}
					else
					{
						if (sb.Length > 0)
							lines.Add(sb.ToString());

						// The number of characters that fit is estimated as the word length
						// divided by how many column widths the word spans, rounded up. The result
						// is then trimmed one character at a time until it fits or one character
						// remains. For example, a 20-character word measuring 300 px in a 100 px
						// column gives overhead 3 and ncount ceil(6.67) = 7.
						float overhead = wordWidth / columnWidth;
						int ncount = (int)Math.Ceiling((word.Length / (double)overhead));
						string sub = word.Substring(0, ncount);
						while (sub.Length > 1 && g.MeasureString(sub, font).Width > columnWidth)
							sub = sub.Remove(sub.Length - 1, 1);
						lines.Add(sub);
						i = i - word.Length + sub.Length;
						sb.Length = 0;
						len = 0.0f;
					}
				}
			}

			if (sb.Length > 0)
				lines.Add(sb.ToString());
			return lines;
		}

		static char[] delims = new char[] { ' ', '\r', '\n' };

		/// <summary>
		/// Returns the token at position and advances position past it: a run of non-delimiters, a
		/// single space, or a line break. "\r\n" and a lone "\n" both come back as
		/// Environment.NewLine, while a lone '\r' is returned as itself.
		/// </summary>
		private static string GetNextWord(string str, ref int position)
		{
			int len = str.Length;
			int next = str.IndexOfAny(delims, position);
			string ret;

			if (next == -1)
			{
				int start = position;
				position = len;
				return str.Substring(start, len - start);
			}

			if (next == position)
			{
				char c = str[next];
				switch (c)
				{
					case ' ':
						position++;
						return " ";
					case '\r':
						if ((next + 1) < len && str[next + 1] == '\n')
						{
							position += Environment.NewLine.Length;
							return Environment.NewLine;
						}
						else
						{
							position++;
							return c.ToString();
						}
					case '\n':
						position++;
						return Environment.NewLine;
				}
			}

			ret = str.Substring(position, next - position);
			position += ret.Length;
			return ret;
		}
	}
}
