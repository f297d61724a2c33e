/*
 * Cuts a numeric value out of an imported text cell and rewrites it with '.' as the decimal point
 * and no thousand separators. Extract finds where the number starts and ends, and takes a minus
 * sign found before it past whitespace. It copies the span, dropping thousand separators and
 * replacing the decimal separator, and throws FormatException for any other character in the span.
 * It returns whether the line had characters outside the number, its sign and the whitespace
 * skipped while looking for that sign.
 */
using System;
using System.Globalization;
using Devart.Shell.Common.Utils;
using R = Devart.SytaTor.DataExportImportSR;

namespace Devart.SytaTor.DataImport
{
	internal static class NumberExtractor
	{
		/// <summary>
		/// Passed as the length argument of MiscUtils.GetShortString whenever the line is quoted in
		/// an error message.
		/// </summary>
		private static int FormatExceptionShortStringLength = 100;
		
		public static bool Extract(ref string line, char? thousandSeparator, char? decimalSeparator)
		{
			if (line == null)
				throw new ArgumentNullException("line");
			if (line.Length == 0)
				return false;

			bool hasDecimalSeparator = decimalSeparator != null;

			int start = -1;
			int i;
			bool numbersOnly = true;
			bool isNumber;

			// Scan the line for a sequence of digits.
			for (i = 0; i < line.Length; i++)
			{                
				isNumber = char.IsDigit(line[i]);
				numbersOnly &= isNumber;
				if (!isNumber && !(hasDecimalSeparator && line[i] == (char)decimalSeparator))
					continue;
				if (start == -1)
					start = i;
				// Start stays at the first digit or decimal separator; the scan stops early once
				// that is set and a non-digit has been seen, which already rules out a digits-only
				// line.
				if (!numbersOnly && start != -1)
					break;
			}

			// A line of digits only, such as "123", is left unchanged and returns false.
			if (numbersOnly)
				return false;

			// The line holds neither a digit nor the decimal separator.
			if (start == -1)
				throw new FormatException(string.Format(CultureInfo.CurrentCulture,
					R.ErrorIncorrectNumericValue, MiscUtils.GetShortString(line, FormatExceptionShortStringLength)));

			// Determine the end of the digit sequence.
			int end = line.Length-1;
			for (; end >= start; end--)
				if (char.IsDigit(line[end])) break;

			// Discover whether the number is negative.
			bool neg = false;
			int countOfSpaces = 0;
			// Walks left from the start over whitespace; "- 5" gives neg with one space counted,
			// and any other character ends the search.
			for (int pos = start - 1; pos >= 0; pos--)
			{
				char c = line[pos];
				if (c == '-')
				{
					neg = true;  // yes
					break;
				}
				if (!char.IsWhiteSpace(c))
					break;
				countOfSpaces++;
			}

			// Extract the number.
			int length = end - start + (neg ? 2 : 1);
			char[] chars = new char[length];
			int j = 0;
			if (neg) chars[j++] = '-';
			
			bool isDotFounded = false;
			for (i = start; i <= end; i++)
			{
				char c = line[i];
				if (thousandSeparator != null && c == (char)thousandSeparator) continue;
				if (hasDecimalSeparator && c == (char)decimalSeparator)
				{
					if (isDotFounded)
						throw new FormatException(string.Format(CultureInfo.CurrentCulture,
							R.ErrorIncorrectNumericValue, MiscUtils.GetShortString(line, FormatExceptionShortStringLength)));
					isDotFounded = true;
					c = '.';
				}
				else if (!IsNumeric(c, hasDecimalSeparator))
					throw new FormatException(string.Format(CultureInfo.CurrentCulture,
						R.ErrorIncorrectNumericValue, MiscUtils.GetShortString(line, FormatExceptionShortStringLength)));
				chars[j++] = c;
			}

			// For "12,5" with ',' as decimal separator: start 0, end 3 and length 4, so this is
			// false; because the separator was found, the line becomes "12.5". For "5 kg" the line
			// has 4 characters against length 1, so the result is true and the line becomes "5".
			bool hasLeftSpaces = (line.Length != length + countOfSpaces);

			if (j != line.Length || isDotFounded)
				line = new string(chars, 0, j);

			return hasLeftSpaces;
		}

		private static bool IsNumeric(char ch, bool hasDecimalSeparator)
		{
			// Sign and exponent letters are accepted only when a decimal separator is given.
			return char.IsDigit(ch) || (hasDecimalSeparator &&
				(ch == '-' || ch == '+' || ch == 'e' || ch == 'E'));
		}
	}
}
