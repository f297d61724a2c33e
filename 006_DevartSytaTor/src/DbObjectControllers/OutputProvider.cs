using System;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;

namespace Devart.SytaTor.DbObjectControllers
{
	/// <summary>
	/// Provide a common capability to output text and already formatted data.
	/// </summary>
	public class OutputProvider
	{
		private const int VALUES_LENGTH = 2048;
		private const int COMMENT_LENGTH = 4096;

		TextWriter textWriter;//wrapper over internal stringBuilder
		int formattingLevel;
		StringBuilder valueBuilder;
		TextWriter valueWriter; //wrapper over valueBuilder
		bool valuesNewLine;
		bool initializedByTextWriter;
		long length;
		/// <summary>
		/// -1 means no values section is active; 0 means one is active and maxValuesLength holds
		/// the characters left.
		/// </summary>
		long remainValueLength = -1;
		int maxValuesLength = -1;

		/// <summary>
		/// TextWriter-interface for output capabilities.
		/// </summary>
		public TextWriter TextWriter
		{
			get
			{
				if (formattingLevel > 0)
					return valueWriter;
				else
					return textWriter;
			}
		}

		public long RemainValuesLength
		{
			get
			{
				if (remainValueLength >= 0)
					return maxValuesLength;
				else
					return -1;
			}
		}


		/// <summary>
		/// Indicated that Value()-functions output newline if interval.
		/// </summary>
		public bool AutoValuesNewLine
		{
			get { return valuesNewLine; }
			set { valuesNewLine = value; }
		}

		/// <summary>
		/// Return length of the current line.
		/// </summary>
		public long Length
		{
			get { return length; }
			private set { length = value; }
		}

		#region Constructors
		public OutputProvider()
		{
		}

		/// <summary>
		/// Initializing wrapper on a StringBuilder.
		/// </summary>
		/// <param name="stringBuilder"></param>
		public OutputProvider(StringBuilder stringBuilder)
		{
			Initialize(stringBuilder);
		}
		#endregion


		#region Writes to text writer
		public void Write(char c)
		{
			Write(c.ToString());
		}

		public void Write(string format, object arg0)
		{
			string s = string.Format(CultureInfo.InvariantCulture, format, arg0);
			Write(s);
		}

		public void Write(string format, params object[] args)
		{
			string s = string.Format(CultureInfo.InvariantCulture, format, args);
			Write(s);
		}

		public void Write(string str)
		{
			Write(str, 0);
		}

		public void Write(string str, int startPosition)
		{
			if (formattingLevel > 0)
			{
				// While a value is being buffered the line length is not advanced; EndFormatValue
				// counts it once when it writes the finished value.
				valueBuilder.Append(str, startPosition, str.Length - startPosition);
			}
			else
			{
				// Only the characters from startPosition onward are counted, matching what is
				// actually written.
				Length += str.Length - startPosition;
				if (startPosition == 0)
				{
					textWriter.Write(str);
				}
				else
				{
					for (int i = startPosition; i < str.Length; i++)
						textWriter.Write(str[i]);
				}
			}
		}

		public void WriteLine()
		{
			// Starting a new line resets the running line length that BeginFormatValues budgets
			// against.
			Length = 0;
			textWriter.WriteLine();
		}
		#endregion
		

		/// <summary>
		/// Initializing internal stringBuilder and OutputProvider.
		/// </summary>
		public void Initialize()
		{
			//bad dynamic of allocation memory while adding to the end of the stringBuilder.
			//constant excellent
			textWriter = new StringWriter(new StringBuilder(VALUES_LENGTH));
		}

		/// <summary>
		/// Initializing of preallocated stringBuilder and OutputProvider.
		/// </summary>
		/// <param name="builder"></param>
		public void Initialize(StringBuilder builder)
		{
			if (builder != null)
			{
				//not constant, depends of the StringBuilder implementation. this is a feature of StringBuilder to reallocated memory
				textWriter = new StringWriter(builder);
			}
		}

		/// <summary>
		/// Initializing twith a custom TextWriter.
		/// </summary>
		/// <param name="writer"></param>
		public void Initialize(TextWriter writer)
		{
			textWriter = writer;
			initializedByTextWriter = true;
		}

		#region Format Values
		/// <summary>
		/// Start of Value()-function formatting.
		/// </summary>
		public void BeginFormatValues()
		{
			if (!AutoValuesNewLine)
				return;
			remainValueLength = 0;
			// The budget is the comment width minus what the current line already holds; a line
			// already past 4096 characters starts with zero room, so the first value forces a new
			// line.
			maxValuesLength = COMMENT_LENGTH - (int)Length;
			if (maxValuesLength < 0)
				maxValuesLength = 0;
		}

		/// <summary>
		/// End of Value()-function formatting.
		/// </summary>
		public void EndFormatValues()
		{
			if (!AutoValuesNewLine)
				return;
			remainValueLength = -1;
			maxValuesLength = -1;
		}

		/// <summary>
		/// Начало записи значения для дальнейшего форматирования.
		/// </summary>
		public void BeginFormatValue()
		{
			if (!AutoValuesNewLine)
				return;

			// Raising the level redirects Write and TextWriter into valueBuilder, so the value can
			// be measured before it reaches the real output.
			formattingLevel++;
			if (valueBuilder == null)
			{
				valueBuilder = new StringBuilder(COMMENT_LENGTH);
				valueWriter = new StringWriter(valueBuilder);
			}

			if (formattingLevel == 1)
				valueBuilder.Length = 0;
		}

		/// <summary>
		/// End value record and inserting a interval if need.
		/// </summary>
		public void EndFormatValue()
		{
			if (!AutoValuesNewLine)
				return;

			// The level must drop before Write(value) below, otherwise the value would be appended
			// back into valueBuilder instead of the output.
			formattingLevel--;
			if (formattingLevel > 0)
				return;
			string value = valueBuilder.ToString();
			if (valuesNewLine && remainValueLength >= 0)
			{
				CheckMaxValuesSize(value);
			}
			Write(value);
			valueBuilder.Length = 0;
		}

		/// <summary>
		/// Checking, what dus the value length is more that the rest of the current comment.
		/// </summary>
		private void CheckMaxValuesSize(string value)
		{
			// RemainValuesLength reports the budget left, or -1 outside
			// BeginFormatValues/EndFormatValues.
			if (RemainValuesLength < value.Length)
			{
				WriteLine();
				remainValueLength = 0;
				maxValuesLength = COMMENT_LENGTH;
			}
			// Each value also costs two characters for its separator; for example, a 10-character
			// value takes 12 off the budget.
			maxValuesLength -= value.Length;
			maxValuesLength -= 2;
			if (maxValuesLength < 0)
				maxValuesLength = 0;
		}
		#endregion

		/// <summary>
		/// Completion of work on the stringBuilder.
		/// </summary>
		public void DeInitialize()
		{
			// A writer supplied by the caller is left unflushed and is only released here.
			if (!initializedByTextWriter)
				textWriter.Flush();
			textWriter = null;
		}

		#region Overrides
		/// <summary>
		/// Return internal StringBuilder output if applicate.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// A text result is only available when the writer is a StringWriter; any other writer
			// gives an empty string.
			StringWriter stringWriter = textWriter as StringWriter;
			if (stringWriter != null)
				return stringWriter.GetStringBuilder().ToString();
			return String.Empty;
		}
		#endregion
	}
}
