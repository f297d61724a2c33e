namespace Devart.SytaTor.Debugger.SqlServer.Debugging
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using Devart;
  using Devart.SytaTor;
  using Devart.SytaTor.Debugger.SqlServer;
  using Wintellect.PowerCollections;

  internal class DebugSpansSearcher
  {
    private IList<DebugSpan> spans;
    private List<DebugSpanInfo> spanInfos;
    private string text;
    private Point origin = Point.Empty;

    #region services

    public string Text
    {
      get { return text; }
      private set { text = value; }
    }

    private void EnsureSpanInfos()
    {
      if (spanInfos == null)
        spanInfos = BuildSpanInfos(Text, spans, origin);
    }

    /// <summary>
    /// Starts at the reported line and walks up or down until the offset lies within a line; X is
    /// the column on that line.
    /// </summary>
    private static Point OffsetToPoint(List<Pair<int, int>> lines, int lineIndex, uint offset)
    {
      Pair<int, int> line = (lineIndex < lines.Count ? lines[lineIndex] : lines[lines.Count - 1]);
      while (offset < line.First && lineIndex < lines.Count)
        line = lines[--lineIndex];
      while (offset > line.First + line.Second && lineIndex >= 0)
        line = lines[++lineIndex];
      return new Point((int)(offset - line.First), lineIndex);
    }


    private static List<DebugSpanInfo> BuildSpanInfos(string text, IList<DebugSpan> spans, Point origin)
    {
      LineReader reader = new LineReader(text);
      List<Pair<int, int>> lines = new List<Pair<int, int>>(1024);
      int lineCount = 0;
      while (reader.ReadLine())
      {
        lines.Add(new Pair<int, int>(reader.LineStart(), reader.LineLength()));
        lineCount++;
      }
      // Adds an entry for the text after the last line read, so positions at the very end still
      // map to a line.
      lines.Add(new Pair<int, int>(reader.LineStart(), reader.LineLength()));
      List<DebugSpanInfo> result = new List<DebugSpanInfo>(spans.Count);
      for (int index = 0; index < spans.Count; index++)
      {
        DebugSpan span = spans[index];
        // Server offsets are byte positions; halving them gives character positions, e.g. byte
        // offset 40 becomes character 20.
        DebugSpan charSpan = new DebugSpan { StartLine = span.StartLine, StartOffset = span.StartOffset / 2, EndOffset = span.EndOffset / 2 };
        int length = text.Length;

        // Spans whose line or offsets fall outside the current text are dropped, so the result can
        // hold fewer entries than spans.
        if (span.StartLine <= lines.Count && charSpan.StartOffset <= length && charSpan.EndOffset <= length)
        {
          int lineIndex = (int)charSpan.StartLine - 1;
          Point start = OffsetToPoint(lines, lineIndex, charSpan.StartOffset);
          Point end = OffsetToPoint(lines, lineIndex, charSpan.EndOffset);
          // The right edge is one past the end column so the last character is covered.
          Rectangle bounds = Rectangle.FromLTRB(start.X, start.Y, end.X + 1, end.Y);
          // Only the first line is shifted horizontally, since the text starts at origin.X there
          // while later lines start at column zero.
          if (bounds.Y == 0)
            bounds.X += origin.X;
          bounds.Y += origin.Y;
          DebugSpanInfo info = new DebugSpanInfo { OriginalSpan = span, Span = charSpan, Bounds = bounds };
          result.Add(info);
        }
      }
      return result;
    }

    /// <summary>
    /// Performs a binary search of the specified list.
    /// </summary>
    /// <typeparam name="TItem">The type of the elements in the list.</typeparam>
    /// <typeparam name="TCriteria">The type of the criteria.</typeparam>
    /// <param name="list">The list to search, which must already 
    /// be sorted.</param>
    /// <param name="criteria">The criteria to search for.</param>
    /// <param name="comparison">A delegate to the comparison method.
    /// This is typically generated via an anonymous method.</param>
    /// <returns>The index of the location in the list where the search
    /// criteria was found. If the search criteria is not found in the
    /// list, then the return value is the bitwise complement of the
    /// most likely index where the item would be located (that is, the
    /// bitwise complement of the index where it would need to be inserted
    /// to maintain the sorted order of the collection).</returns>
    delegate int SearchComparison<TItem, TCriteria>(TItem item, TCriteria criteria);
    private static int BinarySearch<TItem, TCriteria>(IList<TItem> list, TCriteria criteria, SearchComparison<TItem, TCriteria> comparison)
    {
      Guard.ArgumentNotNull(list, "list");
      Guard.ArgumentNotNull(comparison, "comparison");
      int low = 0, high = list.Count, found = -1;
      while (low < high)
      {
        // Finds any matching index, not necessarily the first of several equal items.
        int middle = (low + high) / 2;
        TItem item = list[middle];
        int compared = comparison(item, criteria);
        if (compared < 0)
        {
          low = middle + 1;
        }
        else if (compared > 0)
        {
          high = middle;
        }
        else
        {
          found = middle;
          break;
        }
      }
      if (found >= 0)
        return found;
      return ~low;
    }

    private static int CompareWithSpan(DebugSpanInfo info, DebugSpan span)
    {
      // Unsigned subtraction wraps around, and the cast back to int restores the sign for
      // differences that fit in an int.
      uint difference = info.OriginalSpan.StartOffset - span.StartOffset;
      if (difference == 0)
        difference = info.OriginalSpan.EndOffset - span.EndOffset;
      return (int)difference;
    }

    #endregion

    #region interface

    public DebugSpansSearcher(string text, IList<DebugSpan> spans, Point origin)
    {
      Text = text;
      this.origin = origin;
      this.spans = spans;
    }

    public DebugSpanInfo? GetSpanInfoAt(Point point)
    {
      EnsureSpanInfos();
      int index = BinarySearch(spanInfos, point, delegate(DebugSpanInfo spanInfo, Point pt)
      {
        int compared = PointComparer.CompareRectWithPoint(spanInfo.Bounds, pt);
        // A point exactly at the far corner counts as past this span, so the search moves on to
        // the next one.
        if (compared == 0 && pt == spanInfo.Bounds.Location + spanInfo.Bounds.Size)
          compared = -1;
        return compared;
      });
      DebugSpanInfo? result;
      result = null;
      if (index >= 0)
      {
        result = spanInfos[index];
      }
      else
      {
        // With no exact match, the span that follows the point is returned, or null past the last
        // span.
        index = ~index;
        if (index < spanInfos.Count)
          result = spanInfos[index];
      }
      return result;
    }

    public DebugSpanInfo? FindSpanInfo(DebugSpan span)
    {
      EnsureSpanInfos();
      // Matches on the unconverted byte offsets, so callers pass spans as they came from the
      // server.
      int index = BinarySearch<DebugSpanInfo, DebugSpan>(spanInfos, span, CompareWithSpan);
      DebugSpanInfo? result;
      result = null;
      if (index >= 0)
        result = spanInfos[index];
      return result;
    }

    public Rectangle? GetSpanBounds(DebugSpan span)
    {
      DebugSpanInfo? info = FindSpanInfo(span);
      Rectangle? result;
      result = null;
      if (info != null)
        result = info.Value.Bounds;
      return result;
    }

    #endregion
  }
}
