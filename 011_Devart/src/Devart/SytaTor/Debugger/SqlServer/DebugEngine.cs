using System;
using System.Collections.Generic;
using System.Drawing;
using Devart.Shell.Debugger;
using Devart.SytaTor.Debugger.SqlServer.Debugging;

namespace Devart.SytaTor.Debugger.SqlServer
{
	/// <summary>
	/// A span of the server (byte offsets on a line of the routine's text) with the same span in characters and its
	/// range in the editor (X the column, Y the line; Right and Bottom where it ends).
	/// </summary>
	internal struct DebugSpanInfo
	{
		public DebugSpan OriginalSpan;
		public DebugSpan Span;
		public Rectangle Bounds;
	}

	/// <summary>A statement of a routine: the server's span and its range in the editor.</summary>
	internal struct DebugLocation
	{
		public DebugLocation(DebugSpan span, Rectangle editorRange)
		{
			Span = span;
			EditorRange = editorRange;
		}

		public DebugSpan Span { get; }

		public Rectangle EditorRange { get; }
	}

	/// <summary>
	/// The text of a frame's routine or dynamic SQL with the spans of its statements, searched by span or by an
	/// editor position.
	/// </summary>
	internal class DebugSource
	{
		private readonly DebugSpansSearcher searcher;

		public DebugSource(string text, IList<DebugSpan> spans, Point origin)
		{
			searcher = new DebugSpansSearcher(text, spans ?? new DebugSpan[0], origin);
		}

		public string GetText()
		{
			return searcher.Text;
		}

		public Rectangle? GetRange(DebugSpan span)
		{
			return searcher.GetSpanBounds(span);
		}

		public DebugLocation? FindLocation(DebugSpan span)
		{
			return ToLocation(searcher.FindSpanInfo(span));
		}

		/// <summary>The statement at the position, or the first one after it.</summary>
		public DebugLocation? FindNearestLocation(Point position)
		{
			return ToLocation(searcher.GetSpanInfoAt(position));
		}

		private static DebugLocation? ToLocation(DebugSpanInfo? info)
		{
			if (info == null)
				return null;
			return new DebugLocation(info.Value.OriginalSpan, info.Value.Bounds);
		}
	}

	/// <summary>
	/// A frame of the server's call stack: its batch, worker, nesting level and stack pointer, the frame the shell
	/// shows, and the source of its statements.
	/// </summary>
	internal abstract class CallStackFrame
	{
		private readonly uint bid;
		private readonly uint wid;
		private readonly uint nlvl;
		private readonly ulong esp;
		private FrameInfo frameInfo;
		protected DebugSource source;

		protected CallStackFrame(uint bid, uint wid, uint nlvl, ulong esp)
		{
			this.bid = bid;
			this.wid = wid;
			this.nlvl = nlvl;
			this.esp = esp;
		}

		public uint GetBid() { return bid; }

		public uint GetWid() { return wid; }

		public uint GetNlvl() { return nlvl; }

		public ulong GetEsp() { return esp; }

		public abstract bool IsDynamic();

		public DebugSource GetSource() { return source; }

		public FrameInfo GetFrameInfo() { return frameInfo; }

		public void SetFrameInfo(FrameInfo value) { frameInfo = value; }

		public string GetDescription()
		{
			return string.Format("bid={0}, wid={1}, nlvl={2}, esp={3}, dynamic={4}", bid, wid, nlvl, esp, IsDynamic());
		}
	}

	/// <summary>A frame of a stored routine: its database and object id; its source is read when it is pushed.</summary>
	internal class RoutineCallStackFrame : CallStackFrame
	{
		private readonly uint dbid;
		private readonly string database;
		private readonly uint prid;

		public RoutineCallStackFrame(uint bid, uint wid, uint nlvl, ulong esp, uint dbid, string database, uint prid)
			: base(bid, wid, nlvl, esp)
		{
			this.dbid = dbid;
			this.database = database;
			this.prid = prid;
		}

		public override bool IsDynamic() { return false; }

		public uint GetDbid() { return dbid; }

		public string GetDatabase() { return database; }

		public uint GetPrid() { return prid; }

		public void SetSource(DebugSource value) { source = value; }
	}

	/// <summary>A frame of dynamic SQL (a script's batch), whose source comes with it.</summary>
	internal class DynamicCallStackFrame : CallStackFrame
	{
		public DynamicCallStackFrame(uint bid, uint wid, uint nlvl, ulong esp, DebugSource source)
			: base(bid, wid, nlvl, esp)
		{
			this.source = source;
		}

		public override bool IsDynamic() { return true; }
	}

	/// <summary>Reads a text line by line, giving where each line starts and how long it is (without its line break).</summary>
	internal class LineReader
	{
		private readonly string text;
		private int next;
		private int start;
		private int length;

		public LineReader(string text)
		{
			this.text = text ?? string.Empty;
		}

		/// <summary>
		/// Moves to the next line ended by a line break; false at the last line, which LineStart and LineLength then give.
		/// </summary>
		public bool ReadLine()
		{
			start = next;
			int end = text.IndexOf('\n', next);
			if (end < 0)
			{
				length = text.Length - start;
				next = text.Length;
				return false;
			}
			length = (end > start && text[end - 1] == '\r' ? end - 1 : end) - start;
			next = end + 1;
			return true;
		}

		public int LineStart() { return start; }

		public int LineLength() { return length; }
	}

	/// <summary>Compares a range of text (X the column, Y the line; Right and Bottom where it ends) with a position.</summary>
	internal static class PointComparer
	{
		/// <summary>Negative when the range ends before the position, positive when it starts after it, 0 when it holds it.</summary>
		public static int CompareRectWithPoint(Rectangle range, Point point)
		{
			if (point.Y < range.Y || (point.Y == range.Y && point.X < range.X))
				return 1;
			if (point.Y > range.Bottom || (point.Y == range.Bottom && point.X > range.Right))
				return -1;
			return 0;
		}
	}
}
