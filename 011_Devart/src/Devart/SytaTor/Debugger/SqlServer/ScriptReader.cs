/*
 * Walks a string one line at a time. Each Next call sets LineBegin and LineEnd to bound the line,
 * with the "\n" and any "\r" before it excluded. Pos becomes the number of characters consumed,
 * line break included. Next returns false on the last line when that line has no trailing newline.
 */
using System;

namespace Devart.SytaTor.Debugger.SqlServer
{
	internal class ScriptReader
	{
		string source;
		int strBegin;
		int lineEnd;
		int lineBegin;
		int pos;

		public ScriptReader(string source)
		{
			this.source = source;
			Reset();
		}

		public int LineEnd
		{
			get { return lineEnd; }
			private set { lineEnd = value; }
		}

		public int LineBegin
		{
			get { return lineBegin; }
			private set { lineBegin = value; }
		}

		public int Pos
		{
			get { return pos; }
			private set { pos = value; }
		}

		public void Reset()
		{
			strBegin = 0;
			Pos = 0;
			LineEnd = 0;
		}

		public bool Next()
		{
			bool endOfSource = false;
			Pos = 0;
			LineBegin = strBegin;

			LineEnd = source.IndexOf('\n', strBegin);
			if (LineEnd < 0)
			{
				Pos = LineEnd = source.Length;
				endOfSource = true;
			}
			else
			{
				Pos = LineEnd + 1;
				if (LineEnd > 0 && source[LineEnd - 1] == '\r')
					LineEnd = LineEnd - 1;
			}
			// Pos is turned into a length consumed from LineBegin. For "ab\r\ncd" the first call
			// gives LineBegin 0, LineEnd 2 and Pos 4, and returns true; the second call gives 4, 6
			// and 2, and returns false.
			Pos = Pos - LineBegin;
			strBegin += Pos;

			return !endOfSource;
		}
	}
}
