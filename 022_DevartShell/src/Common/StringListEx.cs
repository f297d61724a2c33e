/*
 * Holds a text as a list of lines, each stored with its character offset in the whole text, plus a
 * sparse list of the lines whose break differs from the platform default, so text with mixed CRLF
 * and LF breaks is written back with the same breaks. Changes go through FInThreadSafeSetter,
 * which takes the write lock unless this thread already holds it, raises Version, recomputes
 * offsets with UpdateOffsetsAfterChange and then calls an On* hook. Reads go through
 * FInThreadSafeGetter under the read lock. LoadStream parses a reader block by block into lines
 * and break marks, and Text and SaveStream join the lines again with GetLineBreak.
 */
using System.Collections.Generic;

namespace Devart.Shell.Common
{
	using System;
	using System.IO;
	using System.Text;
	using System.Drawing;
	using System.Linq;
	using System.Threading;

	using Devart.Shell.Common.Utils;

	/// <summary>
	/// StringList provides thread safe access to set of non-wordwap-broken lines of the text.
	/// </summary>
	public class StringListEx : IStringListEx, IList<string>, IVersionable, ICloneable
	{
		/// <summary>
		/// DefaultLineBreak is the platform break. LineBreakWinLnx is the other one of "\r\n" and
		/// "\n", used only for lines listed in FLineBreaks.
		/// </summary>
		private static readonly string DefaultLineBreak;
		private static readonly string LineBreakWinLnx;

		static StringListEx()
		{
			DefaultLineBreak = Environment.NewLine == "\r\n" ? "\r\n" : "\n";
			LineBreakWinLnx = Environment.NewLine == "\r\n" ? "\n" : "\r\n";
		}

		/// <summary>
		/// Raised once per setter call. Remove of a found item raises it twice, because its nested
		/// RemoveAt runs a setter of its own.
		/// </summary>
		private int FVersion;
		private int FUpdateCount;

		/// <summary>
		/// Ascending indices of lines that end with LineBreakWinLnx. GetLineBreak uses
		/// BinarySearch, so every edit must keep the order. Null or empty means every line uses the
		/// default break. Clear sets it to null, so writers create it lazily.
		/// </summary>
		private List<int> FLineBreaks = new List<int>();

		private readonly int MaxReadBuffer = 4096;
		/// <summary>
		/// Recursion is allowed so that getters can call other getters, and setters can call
		/// IndexOf, while already holding a lock.
		/// </summary>
		private readonly ReaderWriterLockSlim FlReaderWriter = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

		/// <summary>
		/// Offset is the sum of the lengths and breaks of all earlier lines. Only the break marks
		/// are taken from source here; no lines are added.
		/// </summary>
		private List<LineInfo> FLines = new List<LineInfo>();

		/// <summary>
		/// Inintialize new StringList
		/// </summary>
		public StringListEx()
		{
		}

		/// <summary>
		/// Initialize new StringList by copying from other
		/// </summary>
		/// <param name="source">Other StringList from whos data copy will be made</param>
		public StringListEx(IStringListEx source)
		{
			this.CopyBreaks(source);
		}

		#region Properties

		/// <summary>
		/// Treats StringList as a string and returns TextLength
		/// </summary>
		public int TextLength
		{
			// The end of the last line, so a break after the last line is not counted. Example:
			// "ab" and "cd" with "\r\n" give 2 + 2 + 2 = 6.
			get { return this.GetOffset(this.TextPosEnd); }
		}

		/// <summary>
		/// Treats StringList as a string and returns End position
		/// </summary>
		private Point TextPosEnd
		{
			get
			{
				return this.FInThreadSafeGetter(() =>
				{
					var len = this.Count - 1;
					return len < 0 ? Point.Empty : new Point(this[len].Length, len);
				});
			}
		}

		/// <summary>
		/// Treats StringList as a string
		/// </summary>
		public string Text
		{
			get
			{
				return GetTextFragment(Point.Empty, TextPosEnd);
			}
			set
			{
				// Null leaves zero lines. Any string, even an empty one, is loaded and so leaves
				// at least one line.
				if (value == null)
					Clear();
				else
				{
					using (var str = new StringReader(value))
						this.LoadStream(str);
				}
			}
		}
		#endregion

		#region C:IList<string>, IEnumerable
		public void Clear()
		{
			this.FInThreadSafeSetter(() =>
			{
				FLines.Clear();
				FLines.Capacity = 4;
				if (FLineBreaks != null)
				{
					FLineBreaks.Clear();
					FLineBreaks = null;
				}
				OnClear();
				return true;
			});
		}

		public object Clone()
		{
			return this.FInThreadSafeGetter(() =>
			{
				// Derived types need a public parameterless constructor for this. Lines, offsets
				// and break marks are copied into fresh lists.
				var newStringListEx = (StringListEx)Activator.CreateInstance(GetType());
				newStringListEx.FLines.AddRange(FLines.Select(f => new LineInfo(f.Line, f.Offset)));

				if (this.FLineBreaks != null)
					newStringListEx.FLineBreaks = new List<int>(this.FLineBreaks);

				return newStringListEx;
			});
		}

		public int IndexOf(string item)
		{
			return this.FInThreadSafeGetter(() => this.FLines.FindIndex(f => f.Line == item));
		}

		public void Insert(int index, string item)
		{
			this.FInThreadSafeSetter(() =>
			{
				FLines.Insert(index, new LineInfo(item, 0));
				if (FLineBreaks != null)
					FLineBreaks = FLineBreaks.Select(b => b >= index ? b + 1 : b).ToList();
				this.UpdateOffsetsAfterChange(index);
				OnLineAdd(index);
				return true;
			});
		}

		private void UpdateOffsetsAfterChange(int line)
		{
			if (FLines.Count == 0 || line < 0) return;

			// update offsets
			var ls = this.FLines[Math.Max(0, line - 1)];

			for (var i = line == 0 ? 1 : line; i < FLines.Count; i++)
			{
				FLines[i] = new LineInfo(FLines[i].Line, FLines[i - 1].Offset + FLines[i - 1].Line.Length + this.GetLineBreak(i - 1).Length);
			}
		}

		public void RemoveAt(int index)
		{
			this.FInThreadSafeSetter(() =>
			{
				FLines.RemoveAt(index);
				if (FLineBreaks != null)
					FLineBreaks = FLineBreaks.Where(b => b != index).Select(b => b > index ? b - 1 : b).ToList();
				// The line that becomes the first one starts the text at offset 0; the lines after
				// it are recomputed from there.
				if (index == 0 && FLines.Count > 0)
					FLines[0] = new LineInfo(FLines[0].Line, 0);
				this.UpdateOffsetsAfterChange(Math.Max(0, index - 1));
				OnLineRemove(index);
				return true;
			});
		}

		public string this[int index]
		{
			get
			{
				FlReaderWriter.EnterReadLock();
				try
				{
					return FLines[index].Line;
				}
				finally
				{
					FlReaderWriter.ExitReadLock();
				}
			}
			set
			{
				this.FInThreadSafeSetter(() =>
				{
					// Replacing a line keeps its break mark. Offset 0 is only a placeholder unless
					// index is 0; UpdateOffsetsAfterChange recomputes it.
					FLines[index] = new LineInfo(value, 0);
					this.UpdateOffsetsAfterChange(index);
					OnLineChange(index);
					return true;
				});
			}
		}

		public void Add(string item)
		{
			this.FInThreadSafeSetter(() =>
			{
				FLines.Add(new LineInfo(item, 0));
				this.UpdateOffsetsAfterChange(FLines.Count - 1);
				OnLineAdd(FLines.Count - 1);
				return true;
			});
		}

		public void AddRange(IEnumerable<string> items)
		{
			this.FInThreadSafeSetter(() =>
			{
				foreach (var item in items)
				{
					FLines.Add(new LineInfo(item, 0));
					// Recomputing only the new last line keeps the whole call linear in the number
					// of items.
					this.UpdateOffsetsAfterChange(FLines.Count - 1);
					OnLineAdd(FLines.Count - 1);
				}
				return true;
			});
		}

		public bool Contains(string item)
		{
			return this.FInThreadSafeGetter(() => this.IndexOf(item) >= 0);
		}

		public void CopyTo(string[] array, int arrayIndex)
		{
			throw new NotSupportedException();
		}

		public bool Remove(string item)
		{
			return this.FInThreadSafeSetter(() =>
										{
											// Runs under the write lock, so the nested RemoveAt
											// sees IsWriteLockHeld and does not take the lock
											// again.
											var index = this.IndexOf(item);
											if (index >= 0)
											{
												this.RemoveAt(index);
												return true;
											}
											return false;
										});
		}

		public IEnumerator<string> GetEnumerator()
		{
			return this.FLines.Select(f => f.Line).GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
		#endregion

		#region Locking

		/// <summary>
		/// Begins data reading procedure.
		/// </summary>
		/// <returns>Tocken for automatic unblocking</returns>
		public ReadLockToken ReadLock() => new ReadLockToken(this.FlReaderWriter);

		/// <summary>
		/// Begins data writing procedure.
		/// </summary>
		/// <returns>Tocken for automatic unblocking</returns>
		public WriteLockToken WriteLock() => new WriteLockToken(this.FlReaderWriter);
		#endregion

		/// <summary>
		/// For use while the caller holds a ReadLock or WriteLock token. An index past the end
		/// gives an empty string.
		/// </summary>
		public string GetLineWithNoLock(int index) => index >= FLines.Count ? string.Empty : FLines[index].Line;

		public int GetOffset(Point textPos) => this.FInThreadSafeGetter(() => this.GetOffsetThreadUnsafe(textPos));

		public string GetLineBreak(int line)
		{
			return this.FInThreadSafeGetter(() =>
			{
				if (this.FLineBreaks == null || this.FLineBreaks.Count == 0)
					return DefaultLineBreak;

				// A line uses the alternative break only when its index is found in FLines.
				int index = this.FLineBreaks.BinarySearch(line);
				if (index < 0 || index >= this.FLineBreaks.Count || this.FLineBreaks[index] != line)
					return DefaultLineBreak;

				return LineBreakWinLnx;
			});
		}

		public string GetTextFragment(Point start, Point end)
		{
			return this.FInThreadSafeGetter(() =>
			{
				// An empty or reversed range gives an empty string. An end row past the last line
				// is clamped to the end of the last line.
				if (end.Y < start.Y || (end.Y == start.Y && end.X <= start.X))
					return string.Empty;

				var r = Math.Min(end.Y, this.Count - 1);
				if (end.Y >= this.Count)
					end.X = this[r].Length;

				// Example: lines "abc" and "de" with "\r\n", start (1,0), end (1,1): the capacity
				// is 6 - 1 = 5, and the loop builds "bc" + "\r\n" + "d".
				var sb = new StringBuilder(this.GetOffsetDiff(start, end));
				for (var i = start.Y; i <= r; i++)
				{
					var s = this[i];
					if (i == start.Y || i == r)
					{
						var sub = i == start.Y ? start.X : 0;
						// On the last row the end column is clamped to the line length. When start
						// and end are on the same row, the first column is subtracted once.
						var until = i == r ? Math.Min(end.X, s.Length) - sub : s.Length - sub;
						sb.Append(s.Substring(sub, until));
					}
					else
						sb.Append(s);

					if (i < r)
					{
						sb.Append(this.GetLineBreak(i));
					}
				}
				return sb.ToString();
			});
		}
		#region I: ILoadable & ISavable

		/// <summary>
		/// Loads data from a disk file.
		/// </summary>
		public bool LoadFile(string fileName, Encoding encoding)
		{
			using (var stream = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
				return this.LoadStream(stream, encoding);
		}

		public bool LoadFile(string fileName)
		{
			return this.LoadFile(fileName, FileUtils.GetFileEncoding(fileName));
		}
		/// <summary>
		/// Loads data from a stream.
		/// </summary>
		public bool LoadStream(Stream stream, Encoding encoding)
		{
			using (var reader = new StreamReader(stream, encoding))
				return this.LoadStream(reader);
		}

		public bool LoadStream(Stream stream)
		{
			return LoadStream(stream, Encoding.Default);
		}

		public bool LoadStream(TextReader reader)
		{
			this.FInThreadSafeSetter(() =>
			{
				this.Clear();
				var buffer = new char[this.MaxReadBuffer];
				var builder = new StringBuilder();

				int charsCount;
				var lineStart = 0;
				var skipLinebreak = false;
				var lineBreak = '\0';
				var curPos = 0;
				this.OnAllLinesRemove();

					// A break char only sets skipLinebreak. The line is emitted at the next char,
					// so CRLF can be told apart from a lone CR, even across block edges.
					while ((charsCount = reader.ReadBlock(buffer, 0, buffer.Length)) != 0)
					{
						for (var i = 0; i < charsCount; i++)
						{
							if (skipLinebreak)
							{
								skipLinebreak = false;
								// Takes the chars from lineStart up to the one before the break
								// char at i - 1.
								var line = this.GetLine(buffer, builder, lineStart, i - 2);
								this.FLines.Add(new LineInfo(line, curPos));
								this.OnLineAdd(this.FLines.Count - 1);

								// CRLF counts as one break. continue skips testing this '\n' as a
								// new break. Example: "ab\r\ncd" gives "ab" at offset 0, with
								// curPos moving to 4.
								if (lineBreak == '\r' && buffer[i] == '\n')
								{
									if (LineBreakWinLnx == "\r\n")
										(this.FLineBreaks ?? (this.FLineBreaks = new List<int>())).Add(this.FLines.Count - 1);
									curPos += line.Length + 2;
									lineStart = i + 1;
									lineBreak = '\0';
									continue;
								}
								else
								{
									// A lone '\n' or '\r' is marked when the alternative break is
									// "\n". lineStart = i, and the char at i is then tested as a
									// possible new break.
									if (LineBreakWinLnx == "\n")
										(this.FLineBreaks ?? (this.FLineBreaks = new List<int>())).Add(this.FLines.Count - 1);
									curPos += line.Length + 1;
									lineStart = i;
									lineBreak = '\0';
								}
							}

							if (buffer[i] == '\n' || buffer[i] == '\r')
							{
								skipLinebreak = true;
								lineBreak = buffer[i];
							}
						}

						// Carries the unfinished line into builder, leaving out a pending break
						// char at the end of the block.
						var count = Math.Max(0, charsCount - lineStart - (skipLinebreak ? 1 : 0));
						builder.Append(buffer, lineStart, count);
						lineStart = 0;
					}
					// The text after the last break is always added, even when it is empty, so an
					// empty input gives one empty line.
					this.Add(builder.ToString());

				// The text ended in a one-char break: its line is marked and an empty last line is
				// added, so saving writes that break back.
				if (skipLinebreak)
				{
					if (LineBreakWinLnx == "\n")
						(this.FLineBreaks ?? (this.FLineBreaks = new List<int>())).Add(this.FLines.Count - 1);
					this.Add(string.Empty);
				}
				return true;
			});
			return true;
		}
		/// <summary>
		/// Without carried text it cuts buffer[start..end]. Otherwise it adds buffer[0..end -
		/// start] to the carried part, which works because lineStart is 0 after each block. An end
		/// below start adds nothing.
		/// </summary>
		private string GetLine(char[] buffer, StringBuilder builder, int start, int end)
		{
			if (builder.Length == 0)
			{
				if (end - start < 0)
					return string.Empty;
				return new string(buffer, start, end - start + 1);
			}

			if (end - start >= 0)
				builder.Append(buffer, 0, end - start + 1);
			var result = builder.ToString();
			builder.Clear();
			return result;
		}
		/// <summary>
		/// Saves data to a disk file.
		/// </summary>
		public bool SaveFile(string fileName, Encoding encoding)
		{
			using (var stream = new FileStream(fileName, FileMode.Create))
				return SaveStream(stream, encoding);
		}

		public bool SaveFile(string fileName)
		{
			return this.SaveFile(fileName, Encoding.Default);
		}

		/// <summary>
		/// Saves data to a stream.
		/// </summary>
		public bool SaveStream(Stream stream, Encoding encoding)
		{
			using (var writer = new StreamWriter(stream, encoding))
				return this.SaveStream(writer);
		}

		public bool SaveStream(Stream stream)
		{
			return this.SaveStream(stream, Encoding.Default);
		}

		public bool SaveStream(TextWriter writer)
		{
			// Breaks are written only between lines, so a break at the end comes back from the
			// empty last line that LoadStream added.
			writer.Write(this.Text);
			return true;
		}
		#endregion

		#region: Private

		/// <summary>
		/// Protected implementation to copy linebreak info from other StringList
		/// </summary>
		/// <param name="source">Other StringList</param>
		protected void CopyBreaks(IStringListEx source)
		{
			// Copies the list directly when possible. Otherwise it asks source for each line's
			// break.
			var originalList = source as StringListEx;
			if (originalList != null && originalList.FLineBreaks != null)
			{
				this.FLineBreaks = new List<int>(originalList.FLineBreaks);
				return;
			}

			for (var i = 0; i < source.Count; i++)
			{
				if (source.GetLineBreak(i) == LineBreakWinLnx)
				{
					if (this.FLineBreaks == null)
					{
						this.FLineBreaks = new List<int>();
					}
					this.FLineBreaks.Add(i);
				}
			}
		}

 
		/// <summary>
		/// The column is clamped to the line length. A row past the end gives the end of the text,
		/// and an empty list gives 0. No locking is done here, so the caller must hold a lock.
		/// </summary>
		private int GetOffsetThreadUnsafe(Point textPos)
		{
			if (this.Count == 0)
				return 0;
			if (textPos.Y < this.Count)
				return this.FLines[textPos.Y].Offset + Math.Min(textPos.X, this.FLines[textPos.Y].Line.Length);
			return this.FLines[this.Count - 1].Offset + this.FLines[this.Count - 1].Line.Length;
		}

		/// <summary>
		/// Begins updating procedure. 
		/// </summary>
		public void BeginUpdate()
		{
			// Holds the write lock across many changes on this thread. Each call must be paired
			// with EndUpdate on the same thread.
			this.FlReaderWriter.EnterWriteLock();
			this.FUpdateCount++;
		}

		/// <summary>
		/// Ends updating procedure.
		/// </summary>
		public void EndUpdate()
		{
			this.FUpdateCount--;
			this.FlReaderWriter.ExitWriteLock();
		}
	
		/// <summary>
		/// Returns version of string list
		/// </summary>
		public int Version => FVersion;

		private PResult FInThreadSafeGetter<PResult>(Func<PResult> action)
		{
			this.FlReaderWriter.EnterReadLock();
			try
			{
				return action();
			}
			finally
			{
				this.FlReaderWriter.ExitReadLock();
			}
		}

		/// <summary>
		/// When this thread already holds the write lock (BeginUpdate), the lock is not taken again.
		/// Otherwise this spins with a zero timeout until the write lock is free, so another thread
		/// waits for EndUpdate. Every setter raises Version, even when it ends up changing nothing.
		/// </summary>
		private FResult FInThreadSafeSetter<FResult>(Func<FResult> action)
		{
			var locked = !this.FlReaderWriter.IsWriteLockHeld;

			if (locked)
				while (!this.FlReaderWriter.TryEnterWriteLock(0)) ;

			try
			{
				FVersion++;
				return action();
			}
			finally
			{
				if (locked)
					this.FlReaderWriter.ExitWriteLock();
			}
		}

		/// <summary>
		/// Both offsets are read inside the caller's lock, so they come from the same state.
		/// </summary>
		private int GetOffsetDiff(Point start, Point end) => this.GetOffsetThreadUnsafe(end) - this.GetOffsetThreadUnsafe(start);
		#endregion

		protected virtual void OnClear()
		{
		}

		protected virtual void OnLineChange(int line)
		{
		}

		protected virtual void OnLineAdd(int line)
		{
		}

		protected virtual void OnLineRemove(int line)
		{
		}

		protected virtual void OnAllLinesRemove()
		{
		}
		#region I: IList<string>, IEnumerable


		/// <summary>
		/// Also empty when the only line is empty, as left after loading an empty text.
		/// </summary>
		public bool IsEmpty => this.Count == 0 || (this.Count == 1 && string.IsNullOrEmpty(this[0]));

		public int Count => this.FLines.Count;

		public bool IsReadOnly => false;

		/// <summary>
		/// Offset is the char index where Line starts in the joined text.
		/// </summary>
		private struct LineInfo
		{
			public readonly string Line;
			public readonly int Offset;

			public LineInfo(string line, int offset = 0)
			{
				this.Line = line;
				this.Offset = offset;
			}
		}
		#endregion
	}
}
