using System;

namespace Devart.Shell
{
	/// <summary>
	/// Structure containing information about text location in particular text editor.
	/// </summary>
	public class TextSpan
	{
		/// <summary>
		/// X holds the character index and Y the line, matching how TextChangedEventArgs builds
		/// spans; positions are ordered by line first.
		/// </summary>
		private System.Drawing.Point start;
		private System.Drawing.Point end;

		/// <summary>
		/// Creates an information about text span in a particular text editor.
		/// </summary>
		/// <param name="left">Left coordinate.</param>
		/// <param name="top">Top coordinate.</param>
		/// <param name="right">Right coordinate.</param>
		/// <param name="bottom">Bottom coordinate.</param>
		public TextSpan(int left, int top, int right, int bottom) :
			this(new System.Drawing.Point(left, top), new System.Drawing.Point(right, bottom))
		{
		}

		/// <summary>
		/// Creates an information about text span in a particular text editor.
		/// </summary>
		/// <param name="start">Start position.</param>
		/// <param name="end">End position.</param>
		public TextSpan(System.Drawing.Point start, System.Drawing.Point end)
		{
			this.start = start;
			this.end = end;
		}

		/// <summary>
		/// Creates an empty text span.
		/// </summary>
		public TextSpan()
		{
		}

		/// <summary>
		/// An empty instance of <see cref="TextSpan"/>.
		/// </summary>
		public static TextSpan Empty
		{
			// Each call returns a new instance, so changing the result cannot alter a shared Empty
			// value.
			get { return new TextSpan(System.Drawing.Point.Empty, System.Drawing.Point.Empty); }
		}

		/// <summary>
		/// Gets or sets the bottom coordinate.
		/// </summary>
		public int Bottom
		{
			get { return end.Y; }
			// These setters change single coordinates of a reference type in place; the span is
			// mutable even when used as a dictionary key.
			set { end.Y = value; }
		}

		/// <summary>
		/// Whether the span is empty.
		/// </summary>
		public bool IsEmpty
		{
			// True whenever start equals end, at any position, not only at (0,0).
			get { return start == end; }
		}

		/// <summary>
		/// Gets or sets end position.
		/// </summary>
		public System.Drawing.Point End
		{
			get { return end; }
			set { end = value; }
		}

		/// <summary>
		/// Gets or sets left coordinate.
		/// </summary>
		public int Left
		{
			get { return start.X; }
			set { start.X = value; }
		}

		/// <summary>
		/// Gets or sets right coordinate.
		/// </summary>
		public int Right
		{
			get { return end.X; }
			set { end.X = value; }
		}

		/// <summary>
		/// Gets or sets start position.
		/// </summary>
		public System.Drawing.Point Start
		{
			get { return start; }
			set { start = value; }
		}

		/// <summary>
		/// Gets size.
		/// </summary>
		public System.Drawing.Size Size
		{
			// Width is the column difference even across lines. For example, (5,1)-(2,3) gives
			// width -3 and height 2.
			get { return new System.Drawing.Size(end.X - start.X, end.Y - start.Y); }
		}

		/// <summary>
		/// Gets or sets topo coordinate.
		/// </summary>
		public int Top
		{
			get { return start.Y; }
			set { start.Y = value; }
		}

		/// <summary>
		/// Checkes instances for equality.
		/// </summary>
		/// <param name="obj">Object to compare to.</param>
		/// <returns>True if equals.</returns>
		public override bool Equals(object obj)
		{
			TextSpan span = obj as TextSpan;
			return span != null && start == span.start && end == span.end;
		}

		/// <summary>
		/// Gets hashcode..
		/// </summary>
		/// <returns>Hashcode.</returns>
		public override int GetHashCode()
		{
			// XOR makes a span and its reversed copy hash the same, which stays consistent with
			// Equals because equal spans always give equal hashes.
			return start.GetHashCode() ^ end.GetHashCode();
		}

		///<summary>
		///Locates a specified point relatively to the current <see cref="TextSpan"/> in a particular text editor.
		///</summary>
		///<returns>
		/// *-1* if point is before the span
		/// *0* if point is within the span
		/// *1* if point is after the span
		///</returns>
		///<param name="pt">The <see cref="System.Drawing.Point"/> to test.</param>
		public int GetIntersect(System.Drawing.Point pt)
		{
			// Both bounds are exclusive here: a point on start returns -1 and a point on end
			// returns 1, unlike Contains, which treats its bounds as inside.
			if (Compare(pt, start) <= 0)
			{
				return -1;
			}

			if (Compare(pt, end) >= 0)
			{
				return 1;
			}

			return 0;
		}

		/// <summary>
		/// Checkes whether the span contains the specified point in a particular text editor.
		/// </summary>
		/// <param name="pt">The point to contais.</param>
		/// <returns>Zero if the span contains the point, a negative value if the point is before
		/// the span, a positive value if the point is after the span.</returns>
		public int Contains(System.Drawing.Point pt)
		{
			// The line difference is tried first, and the column is used only when the lines are
			// the same. The result is a signed distance, not just -1, 0 or 1.
			int d = pt.Y - start.Y;
			if (d < 0)
			{
				return d;
			}

			if (d == 0)
			{
				d = pt.X - start.X;
			}

			if (d < 0)
			{
				return d;
			}

			// A point on end counts as inside, so Contains returns 0 for both bounds.
			d = pt.Y - end.Y;
			if (d > 0)
			{
				return d;
			}

			if (d == 0)
			{
				d = pt.X - end.X;
			}

			if (d > 0)
			{
				return d;
			}

			return 0;
		}

		/// <summary>
		/// Creates a new span by increasing the size of the span on the speicified coordinates
		/// in a particular text editor.
		/// </summary>
		/// <param name="dx">X coordinate to increase at.</param>
		/// <param name="dy">Y coordinate to increase at.</param>
		/// <returns>New instance of <see cref="TextSpan"/></returns>
		public TextSpan Increase(int dx, int dy)
		{
			// A zero change returns this same instance, not a copy, so later changes to the result
			// affect the original.
			if ((dx == 0) && (dy == 0))
			{
				return this;
			}

			TextSpan resultSpan = new TextSpan(this.start, this.end);
			// Only the end moves; the start stays fixed.
			resultSpan.end.Offset(dx, dy);
			return resultSpan;
		}

		/// <summary>
		/// Joins the current span with specified.
		/// </summary>
		/// <param name="span">The span to join with.</param>
		/// <returns>New instance of <see cref="TextSpan"/> in a particular text editor.</returns>
		public TextSpan Join(TextSpan span)
		{
			// This takes the earlier of the two starts and the later of the two ends, using
			// line-first order.
			System.Drawing.Point top = (Contains(span.Start) < 0) ? span.Start : this.start;
			System.Drawing.Point bottom = (Contains(span.End) > 0) ? span.End : this.end;
			return new TextSpan(top, bottom);
		}

		/// <summary>
		/// Creates a new instance of <see cref="TextSpan"/> shifted on the specified coordinates.
		/// </summary>
		/// <param name="dx">X coordinate for shifting.</param>
		/// <param name="dy">Y coordinate for shifting.</param>
		/// <returns>A new instance shifted on speicified coordinates.</returns>
		public TextSpan Shift(int dx, int dy)
		{
			TextSpan resultSpan = new TextSpan(this.start, this.end);
			resultSpan.start.Offset(dx, dy);
			resultSpan.end.Offset(dx, dy);
			return resultSpan;
		}

		/// <summary>
		/// Move the span on the specified point in a particular text editor.
		/// </summary>
		/// <param name="pt">The point to move to.</param>
		/// <param name="dx">X offser to move at.</param>
		/// <param name="dy">Y offser to move at.</param>
		/// <returns>A new <see cref="TextSpan"/>.</returns>
		public TextSpan Move(System.Drawing.Point pt, int dx, int dy)
		{
			TextSpan resultSpan = new TextSpan(this.start, this.end);
			// The start shifts in X only when pt sits on the start line at or before Left; the end
			// shifts when pt is on the end line strictly before Right. Y always shifts by dy.
			resultSpan.start.Offset((pt.Y == Top && pt.X <= Left) ? dx : 0, dy);
			resultSpan.end.Offset((pt.Y == Bottom && pt.X < Right) ? dx : 0, dy);
			return resultSpan;
		}

		/// <summary>
		/// Converts the specified TextSpan to System.Drawing.Rectangle
		/// </summary>
		/// <returns>A System.Drawing.Rectangle that represents the converted TextSpan</returns>
		public System.Drawing.Rectangle ToRect()
		{
			// A span reaching past its first line may give a negative width; see Size.
			return new System.Drawing.Rectangle(this.start, this.Size);
		}

		/// <summary>
		/// Determines whether has common nodes with the specified tex span.
		/// </summary>
		/// <param name="span">The tex span to locate in the current span.</param>
		/// <returns>Whether the spans have common nodes.</returns>
		public bool IntersectWith(TextSpan span)
		{
			// Bounds are inclusive here, so spans that only touch at one end count as
			// intersecting.
			return Contains(span.Start) == 0 || Contains(span.End) == 0 ||
				span.Contains(Start) == 0 || span.Contains(End) == 0;
		}

		/// <summary>
		/// Determines whether has common nodes with the specified tex span.
		/// </summary>
		/// <param name="span">The tex span to locate in the current span.</param>
		/// <param name="withBounds">Text spans may have common bounds without any common nodes.</param>
		/// <returns>Whether the spans have common nodes.</returns>
		public bool IntersectWith(TextSpan span, bool withBounds)
		{
			if (!withBounds)
			{
				// With exclusive bounds, spans that only touch do not intersect; the last test
				// makes identical spans count even when they are empty.
				return GetIntersect(span.Start) == 0 || GetIntersect(span.End) == 0 ||
					span.GetIntersect(Start) == 0 || span.GetIntersect(End) == 0 ||
					(Compare(Start, span.Start) == 0 && Compare(End, span.End) == 0);
			}
			else
			{
				return IntersectWith(span);
			}
		}

		/// <summary>
		/// Gets the TextSpan that represents the converted System.Drawing.Rectangle struct.
		/// </summary>
		/// <param name="rc">The System.Drawing.Rectangle that is converted to a TextSpan.</param>
		/// <returns>The TextSpan that results from converting a System.Drawing.Rectangle to a TextSpan struct.</returns>
		public static TextSpan FromRectangle(System.Drawing.Rectangle rc)
		{
			// Right and Bottom of a Rectangle are exclusive edges, so this span ends one past the
			// last column and row.
			return new TextSpan(rc.Left, rc.Top, rc.Right, rc.Bottom);
		}

		private static int Compare(System.Drawing.Point a, System.Drawing.Point b)
		{
			// Lines are compared first, then columns. The int subtraction can overflow for extreme
			// coordinates.
			if (a.Y != b.Y)
				return a.Y - b.Y;

			return a.X - b.X;
		}
	}
}
