/*
 * Turns lines of a text file into string records, splitting each line by delimiter, fixed width or
 * marker positions. The schema pass (FillSchemaTable to FillTable to GetColumnNames) reads the
 * skipped and header lines, or samples up to 50 lines when no header gives the columns. Sampled
 * lines go into _storedLines, and ReadInternal replays them before it reads more from the stream.
 * The lazily opened Reader and the single _lineReader are shared by both passes, so the schema
 * must be built before records are read. DetectDelimiter opens its own stream and leaves that
 * shared state alone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using DataImportWizards;
using Devart.Shell.Common;

namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// Represents a text file reader.
	/// </summary>
	public class TextFileReader : FileReader, IProgressReport
	{
		private readonly TextImportOptions _options;
		private StreamReader _sr;
		private readonly LineReader _lineReader;
		/// <summary>
		/// Lines consumed while sampling columns or following a quoted value across lines;
		/// ReadInternal drains them in order before touching the stream again.
		/// </summary>
		private IList<string> _storedLines;
		/// <summary>
		/// Characters replayed from _storedLines. Progress uses it instead of the stream position
		/// while replayed lines remain, because the stream is already past them.
		/// </summary>
		private long _readMemory;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextFileReader"/> class.
		/// </summary>
		/// <param name="options">The options.</param>
		public TextFileReader(TextImportOptions options)
			: base(options)
		{
			if (options == null)
				throw new ArgumentNullException("options");

			_options = options;
			_lineReader = new LineReader();
		}

		/// <summary>
		/// Gets the progress.
		/// </summary>
		public int Progress
		{
			get
			{
				if (_sr == null)
					return 0;

				// The stream position runs ahead of the replayed data during replay, so the
				// replayed character count stands in for it until _storedLines is empty.
				var readSymbols = _storedLines != null && _storedLines.Count > 0 ? 
					_readMemory : _sr.BaseStream.Position;
				// Percentage of the file read. For example, 2500 of 10000 gives 25. A zero-length
				// file reports 0.
				if (_sr.BaseStream.Length == 0)
					return 0;
				return Convert.ToInt32(readSymbols * 100 / _sr.BaseStream.Length);
			}
		}

		/// <summary>
		/// Gets the reader.
		/// </summary>
		/// <value>The reader.</value>
		protected StreamReader Reader
		{
			get
			{
				if (_sr == null)
				{
					// FileShare.ReadWrite lets the file be opened while another process still has
					// it open for writing.
					var fs = new FileStream(_options.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					_sr = new StreamReader(fs, _options.Encoding);
				}

				return _sr;
			}
		}

		internal char DetectDelimiter()
		{
			using (var fs = new FileStream(_options.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				var reader = new StreamReader(fs, _options.Encoding);
				return DetectDelimiterFunction(reader);
			}
		}

		/// <summary>
		/// Tries ",", ";", tab and space in that order and returns the first one that splits the
		/// sample consistently, or '\0' if none does.
		/// </summary>
		private char DetectDelimiterFunction(StreamReader reader)
		{
			string line;
			int columnCount = default(int);
			LineReader lineReader = new LineReader();

			string[] delimiters = new[] { ",", ";", "\t", " " };
			foreach (string delimiter in delimiters)
			{
				// With no skipped lines, the first non-empty line of the first 50 that splits into
				// more than one column sets the expected count.
				if (_options.SkipLinesCount == 0)
				{
					for (int i = 0; i < 50; i++)
					{
						line = lineReader.ReadLine(reader);
						if (line == null)
							break;

						if (line.Length > 0)
						{
							columnCount = TestSplitColumns(null, false, line, reader, delimiter, _options.QuoteChar, _options.IsCsvImport());
							if (columnCount > 1)
								break;
						}
					}
				}
				else
				{
					// With skipped lines, only the header line at HeaderPosition is tested. A
					// count of 1 ends this search but fails the "> 1" check below.
					for (int i = 0; i < _options.SkipLinesCount; i++)
					{
						line = lineReader.ReadLine(reader);
						if (line == null)
							break;
						if (_options.HeaderPosition > 0 && i == _options.HeaderPosition - 1)
						{
							if (line.Length == 0)
								break;
							columnCount = TestSplitColumns(null, false, line, reader, delimiter, _options.QuoteChar, _options.IsCsvImport());
							if (columnCount > 0)
								break;
						}
					}
				}

				// Up to 50 following lines must each split into the same count. An empty line is
				// ignored, and the first mismatch sets the result to 0 and rejects the delimiter.
				if (columnCount > 1)
				{
					int _tempColumnCount = 0;
					int lineNum = 0;
					do
					{
						line = lineReader.ReadLine(reader);
						lineNum++;
						if (line != null && line.Length > 0)
						{
							_tempColumnCount = TestSplitColumns(null, false, line, reader, delimiter, _options.QuoteChar, _options.IsCsvImport());
							if (_tempColumnCount != columnCount)
							{
								_tempColumnCount = 0;
								break;
							}
						}
					} while (line != null && lineNum < 50);

					// Accepts when the last compared line matched, or when the loop stopped after
					// its first read.
					if (_tempColumnCount > 1 || lineNum == 1)
					{
						return delimiter[0];
					}
				}
				// Rewinds the stream and clears the line reader's buffered state so the next
				// candidate delimiter sees the file from the start.
				reader.BaseStream.Position = 0;
				reader.DiscardBufferedData();
				lineReader.Reset();
				columnCount = 0;
			}

			return '\0';
		}

		/// <summary>
		/// Populates a <see cref="T:System.Data.DataTable"/> with the column schema information for this <see cref="DataImport.TextFileReader">TextFileReader</see>.
		/// </summary>
		/// <param name="table">The <see cref="T:System.Data.DataTable"/> to be filled with schema information.</param>
		protected override void FillSchemaTable(DataTable table)
		{
			FillTable(table, Reader, _options);
		}

		protected override bool ReadInternal()
		{
			var sr = Reader;
			string str;
			str = null;
			// Replays stored lines first. Empty ones are dropped, but their length still counts
			// toward _readMemory.
			while (str == null && _storedLines != null && _storedLines.Count > 0)
			{
				str = _storedLines[0];
				_storedLines.RemoveAt(0);
				_readMemory += str.Length;
				if (str.Length == 0)
					str = null;
			}
			if (str == null)
			{
				do
				{
					str = _lineReader.ReadLine(sr);
					if (str == null)
						return false;
				} while (str.Length == 0);

				// Consumes and discards the line after each record read from the stream. Replayed
				// lines were already filtered when StoreLineIfNeed stored them.
				if (_options.ImportEvenLinesOnly)
				{
					_lineReader.ReadLine(sr);
				}
			}
			// The row width comes from the schema, so a line with extra fields is cut off and a
			// short line leaves trailing nulls.
			var row = new string[SchemaTable.Rows.Count];
			SplitColumns(str, sr, row, _options);
			ProcessTextColumnsIfNeeded(row, _options, false);

			Buffer = ToRecord(row);
			return true;
		}

		private void SplitColumns(string availableLine, StreamReader sr, string[] row, TextImportOptions options)
		{
			switch (options.ColumnSplittingType)
			{
				case TextImportColumnSplitting.Delimiter:
					TestSplitColumns(row, true, availableLine, sr, options.Delimiter, options.QuoteChar, options.IsCsvImport());
					break;

				case TextImportColumnSplitting.FixedWidth:
					SplitFixedWidth(row, availableLine, options.ColumnWidth);
					break;

				// Custom splitting cuts the line at the character positions given in Markers.
				case TextImportColumnSplitting.Custom:
					SplitBetweenMarkers(row, availableLine, options.Markers);
					break;
			}
		}

		private static RecordItem[] ToRecord(string[] str)
		{
			var buf = new RecordItem[str.Length];
			for (var i = 0; i < str.Length; i++)
			{
				var ri = new RecordItem();
				ri.String = str[i];
				buf[i] = ri;
			}

			return buf;
		}

		/// <summary>
		/// Closes this instance.
		/// </summary>
		protected override void CloseInternal()
		{
			if (_sr != null)
			{
				_sr.Close();
			}

			_readMemory = 0;

			base.CloseInternal();
		}

		/// <summary>
		/// Splits the fixed width.
		/// </summary>
		/// <param name="row">The array of columns.</param>
		/// <param name="availableLine">The available source string.</param>
		/// <param name="columnWidth">Width of the column.</param>
		private static void SplitFixedWidth(string[] row, string availableLine, int columnWidth)
		{
			// Cuts consecutive columnWidth chunks and stops when the text or the row runs out. For
			// example, "abcdefg" with width 3 gives "abc", "def", "g".
			var tempStringBuilder = new StringBuilder(availableLine);

			var index = 0;

			do
			{
				if (tempStringBuilder.Length >= columnWidth)
				{
					row[index] = tempStringBuilder.ToString(0, columnWidth);
					tempStringBuilder.Remove(0, columnWidth);
				}
				else if (tempStringBuilder.Length > 0)
				{
					row[index] = tempStringBuilder.ToString();
					break;
				}
				else
				{
					break;
				}
				index++;

			} while (index < row.Length);
		}

		/// <summary>
		/// Splits between markers.
		/// </summary>
		/// <param name="row">The array of columns.</param>
		/// <param name="availableLine">The available source string.</param>
		/// <param name="markers">The markers.</param>
		private static void SplitBetweenMarkers(string[] row, string availableLine, int[] markers)
		{
			var tempStringBuilder = new StringBuilder(availableLine);

			var index = 0;

			// Column i takes the text from markers[i] up to markers[i + 1]. For example, markers
			// {0,3,7} on "abcdefghij" give "abc" and "defg", and the text after the last marker is
			// dropped.
			for (var i = 0; i < markers.Length - 1; i++)
			{
				var leftPosition = markers[i];
				var rightPosition = markers[i + 1];

				if (leftPosition >= tempStringBuilder.Length)
				{
					break;
				}

				// A line that ends before the right marker yields its remaining tail as the last
				// column.
				if (rightPosition >= tempStringBuilder.Length)
				{
					row[index] = tempStringBuilder.ToString(leftPosition, tempStringBuilder.Length - leftPosition);

					break;
				}
				else
				{
					row[index] = tempStringBuilder.ToString(leftPosition, rightPosition - leftPosition);
				}


				index++;
				if (index >= row.Length)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Counts the fields of a line and, when copyMembers is set, writes them into columns.
		/// Delimiters inside quotes are ignored. For example, "a,b,c" with "," gives 3, and "a,b,"
		/// gives 2 because a delimiter at the end of the line ends the scan.
		/// </summary>
		private Int32 TestSplitColumns(string[] columns, bool copyMembers, string availableLine, StreamReader sr,
			string delimiters, char quoteChar, bool treatConsecutiveDelimitersAsOne)
		{
			char? charWithoutDelimiting;
			// In CSV mode the quote character is always active, even when it is char.MinValue.
			// Otherwise quoting is off when no quote character is set.
			if (treatConsecutiveDelimitersAsOne)
			{
				charWithoutDelimiting = quoteChar;
			}
			else
			{
				charWithoutDelimiting = new Nullable<char>();
				if (quoteChar != char.MinValue)
				{
					charWithoutDelimiting = quoteChar;
				}
			}

			var numColumns = 0;
			var prevDelimIndex = 0;
			var singleQuote = false;
			var index = 0;
			var totalLength = availableLine.Length;
			string tempLine = null;
			while (true)
			{
				if (index == availableLine.Length)
				{
					// An unclosed quote at the end of a line in CSV mode continues the field on
					// the next line, and the pieces are joined with Environment.NewLine.
					if (singleQuote && treatConsecutiveDelimitersAsOne)
					{
						string newLine = null;
						// While reading records, continuation lines come from _storedLines first
						// so the replay order is kept.
						if (copyMembers && _storedLines != null && _storedLines.Count > 0)
						{
							newLine = _storedLines[0];
							_storedLines.RemoveAt(0);
						}
						else
						{
							newLine = _lineReader.ReadLine(sr);
						}
						// While only counting, the pulled continuation line is stored so that the
						// record pass reads it again.
						if (newLine != null && !copyMembers)
						{ 
							StoreLineIfNeed(newLine, null, 0);
						}
						// End of file inside an open quote closes the field with what has been
						// collected so far.
						if (newLine == null)
						{
							if (copyMembers)
							{
								columns[numColumns] = availableLine.Substring(prevDelimIndex, index - prevDelimIndex) +
													  Environment.NewLine;
							}

							numColumns++;
							break;
						}
						else
						{
							if (copyMembers)
							{
								tempLine = tempLine + availableLine.Substring(prevDelimIndex, index - prevDelimIndex) +
										   Environment.NewLine;

							}

							availableLine = newLine;
							totalLength += availableLine.Length;
							prevDelimIndex = 0;
							index = 0;
							if (availableLine.Length == 0)
								continue;
						}
					}
					else
					{
						if (copyMembers)
						{
							if (string.IsNullOrEmpty(tempLine))
							{
								columns[numColumns] = availableLine.Substring(prevDelimIndex, index - prevDelimIndex);
							}
							else
							{
								columns[numColumns] = tempLine + availableLine.Substring(prevDelimIndex, index - prevDelimIndex);
							}
						}

						numColumns++;
						break;
					}
				}

				var c = availableLine[index];

				var b = charWithoutDelimiting;

				if (c == b.GetValueOrDefault() & b != null)
				{
					singleQuote = !singleQuote;
				}

				if (!singleQuote && delimiters.IndexOf(c) != -1)
				{
					// Outside CSV mode, a delimiter at position 0 of a line does not end a field.
					if (index > 0 | treatConsecutiveDelimitersAsOne)
					{
						if (copyMembers)
						{
							if (string.IsNullOrEmpty(tempLine))
							{
								columns[numColumns] = availableLine.Substring(prevDelimIndex, index - prevDelimIndex);

							}
							else
							{
								columns[numColumns] = tempLine + availableLine.Substring(prevDelimIndex, index - prevDelimIndex);
							}

							numColumns++;
							// Stops once the target array is full, so any extra fields are
							// discarded.
							if (numColumns >= columns.Length)
								break;
							tempLine = null;

						}
						else
						{
							numColumns++;
						}


					}

					prevDelimIndex = index + 1;
					if (prevDelimIndex == availableLine.Length)
						break;
				}
				index++;
			}

			return numColumns;
		}

		/// <summary>
		/// Strips one pair of enclosing quotes and then collapses doubled quotes. For example,
		/// "a""b" in quotes becomes a"b.
		/// </summary>
		private static void RemoveQuotes(StringBuilder str, char quoteChar)
		{
			if (str.Length == 0 || str.Length < 2)
				return;

			// The second Remove reads str.Length after the first removal, so it drops the original
			// last character.
			if (str[0] == quoteChar && str[str.Length - 1] == quoteChar)
				str.Remove(0, 1).Remove(str.Length - 1, 1);

			for (var i = 0; i < str.Length - 1; i++)
			{
				if (str[i] == quoteChar && str[i + 1] == quoteChar)
					str.Remove(i, 1);
			}
		}

		private void FillTable(DataTable table, StreamReader sr, TextImportOptions options)
		{
			// Clears buffered line state so the header and sample reads start from the reader's
			// current position.
			_lineReader.Reset();

			var columns = GetColumnNames(sr, options);
			if (columns.Length != 0)
			{
				ProcessTextColumnsIfNeeded(columns, options, true);
				MakeColumnNamesUnique(columns);
			}

			for (int i = 0; i < columns.Length; i++)
			{
				var row = table.NewRow();

				var columnName = columns[i].Trim();

				row[SchemaTableColumn.ColumnName] = columnName;
				row[SchemaTableColumn.ColumnOrdinal] = i;
				var columnSize = 0;

				switch (options.ColumnSplittingType)
				{
					case TextImportColumnSplitting.FixedWidth:
						columnSize = options.ColumnWidth;
						break;
					case TextImportColumnSplitting.Custom:
						// Custom column size is the distance between neighbouring markers. For
						// example, markers {0,3,7} give sizes 3 and 4.
						columnSize = options.Markers[i + 1] - options.Markers[i];
						break;
				}
				row[SchemaTableColumn.ColumnSize] = columnSize;
				row[SchemaTableColumn.DataType] = typeof(string);
				row[SchemaTableColumn.AllowDBNull] = true;

				try
				{
					row[SchemaTableColumn.BaseTableName] = Path.GetFileNameWithoutExtension(options.FileName);
				}
				catch (ArgumentException)
				{
					row[SchemaTableColumn.BaseTableName] = string.Empty;
				}

				row[SchemaTableColumn.BaseColumnName] = columnName;

				table.Rows.Add(row);
			}

			table.AcceptChanges();
		}

		/// <summary>
		/// Consumes SkipLinesCount lines and takes names from the line at HeaderPosition (1-based).
		/// If no header yields columns, it samples the following lines and names the columns
		/// column1, column2 and so on.
		/// </summary>
		private string[] GetColumnNames(StreamReader sr, TextImportOptions options)
		{
			var allLine = string.Empty;
			var numColumns = 0;
			string[] listColumnName = null;

			for (var i = 0; i < options.SkipLinesCount; i++)
			{
				allLine = _lineReader.ReadLine(sr);
				if (allLine == null)
					break;

				if (options.HeaderPosition > 0)
				{
					if (i == options.HeaderPosition - 1)
					{
						numColumns = GetNumColumns(allLine, sr, options);
						if (numColumns == 0)
							break;
						listColumnName = new string[numColumns];

						SplitColumns(allLine, sr, listColumnName, options);
					}
					
				}
			}

			// Lines read here before the header are not stored, so skipped lines never become
			// records.
			if (numColumns == 0)
			{
				numColumns = CalculateNumColumns(sr, options);
				listColumnName = CreateColumns(numColumns);
			}

			if (listColumnName != null)
			{
				return listColumnName;
			}

			return new string[0];
		}

		/// <summary>
		/// Returns the column count of one line. An empty line gives 0 for delimiter and
		/// fixed-width splitting, and custom splitting always gives Markers.Length - 1.
		/// </summary>
		private int GetNumColumns(string line, StreamReader sr, TextImportOptions options)
		{
			if (options == null)
				throw new ArgumentNullException("options");

			if (string.IsNullOrEmpty(line))
			{
				if (options.ColumnSplittingType == TextImportColumnSplitting.Delimiter ||
					options.ColumnSplittingType == TextImportColumnSplitting.FixedWidth)
				{
					return 0;
				}
			}

			var numOfColumns = 0;
			switch (options.ColumnSplittingType)
			{
				case TextImportColumnSplitting.FixedWidth:
					int remainder;
					// Rounds up with at least one column. For example, a length of 10 with width 4
					// gives 3, and a length of 8 gives 2.
					numOfColumns = Math.DivRem(line.Length, options.ColumnWidth, out remainder);
					if (numOfColumns == 0 || remainder > 0)
						numOfColumns++;
					break;
				case TextImportColumnSplitting.Delimiter:
					numOfColumns = TestSplitColumns(null, false, line, sr, options.Delimiter, options.QuoteChar,
						options.IsCsvImport());
					break;
				case TextImportColumnSplitting.Custom:
					return options.Markers.Length - 1;
				default:
					throw new ArgumentException("Invalid column splitting type.");
			}
			return numOfColumns;
		}

		private static void ProcessTextColumnsIfNeeded(string[] columns, TextImportOptions options, bool columnNamesRead)
		{
			for (int i = 0; i < columns.Length; i++)
			{
				var str = columns[i];
				if (!string.IsNullOrEmpty(str))
				{
					// Values read as CSV data keep their surrounding spaces, while header names
					// and non-CSV values are trimmed.
					var builder = new StringBuilder(options.IsCsvImport() && !columnNamesRead ? str : str.Trim());
					if (options.QuoteChar != char.MinValue)
					{
						RemoveQuotes(builder, options.QuoteChar);
					}
					columns[i] = builder.ToString();
				}
			}
		}

		private void StoreLineIfNeed(string line, TextImportOptions options, int lineIndex)
		{
			// A null options, as in continuation lines, always stores the line. With
			// ImportEvenLinesOnly, sample lines at odd indexes are not kept, so they are never
			// imported.
			if (options == null || !(options.ImportEvenLinesOnly && (lineIndex % 2 != 0)))
			{
				if (_storedLines == null)
					_storedLines = new List<string>();
				_storedLines.Add(line);
			}
		}

		/// <summary>
		/// Custom splitting samples one line, since its count depends only on Markers. Other modes
		/// take the largest count over up to 50 lines.
		/// </summary>
		private int CalculateNumColumns(StreamReader sr, TextImportOptions options)
		{
			string currentLine = null;
			var columnCount = 0;
			if (options.ColumnSplittingType == TextImportColumnSplitting.Custom)
			{
				currentLine = _lineReader.ReadLine(sr);
				if (currentLine != null)
				{
					StoreLineIfNeed(currentLine, options, 0);
					columnCount = GetNumColumns(currentLine, sr, options);
				}
			}
			else
			{
				for (var i = 0; i < 50; i++)
				{
					currentLine = _lineReader.ReadLine(sr);
					if (currentLine == null)
						break;
					StoreLineIfNeed(currentLine, options, i);
					var newColumnCount = GetNumColumns(currentLine, sr, options);
					if (newColumnCount > columnCount)
						columnCount = newColumnCount;
				}
			}
			return columnCount;
		}

		private static string[] CreateColumns(int numColumns)
		{
			// Returns null for zero columns, and GetColumnNames then answers with an empty array.
			string[] listColumnName = null;
			if (numColumns > 0)
			{
				listColumnName = new string[numColumns];
				for (int i = 0; i < numColumns; i++)
				{
					listColumnName[i] = "column" + (i + 1).ToString(CultureInfo.InvariantCulture);
				}
			}
			return listColumnName;
		}
	}
}
