using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Devart.Shell.Common;
using Devart.Shell.Common.FindReplace.Engines;
using Devart.Shell.Common.Text;
using Devart.Shell.Common.Utils;

namespace Devart.Shell
{
  /// <summary>
  /// Step-by-step search of a pattern in a string (a grid cell's text, the hex editor's decoded
  /// text): each GetFirst finds the next match from StartOffset in the search direction and wraps
  /// round once the end is passed (BoundPassed). Matching is FindTextEngine's, so the find
  /// options (case, whole word, regular expressions) apply as in the other searches.
  /// </summary>
  public class FindReplaceUtils
  {
    private readonly IFindReplaceParameters parameters;
    private string text;
    private List<TextFindResult> matches;

    public FindReplaceUtils(IFindReplaceParameters parameters, string text)
    {
      this.parameters = parameters;
      Text = text;
    }

    /// <summary>The text searched in; setting it starts over at offset 0.</summary>
    public string Text
    {
      get { return text; }
      set
      {
        text = value ?? string.Empty;
        matches = null;
        StartOffset = 0;
        BoundPassed = false;
        SearchResult = null;
        SearchMatch = null;
      }
    }

    /// <summary>Offset the next GetFirst searches from.</summary>
    public int StartOffset { get; set; }

    /// <summary>True once a search has wrapped past the end (or the start when searching up).</summary>
    public bool BoundPassed { get; private set; }

    /// <summary>The last match found, or null.</summary>
    public ITextAddress SearchResult { get; private set; }

    /// <summary>The text of the last match found, or null.</summary>
    public MatchText SearchMatch { get; private set; }

    private bool Reverse
    {
      get { return (parameters.Options & FindReplaceOptions.Reverse) != 0; }
    }

    private List<TextFindResult> Matches
    {
      get
      {
        if (matches == null)
          matches = parameters == null || string.IsNullOrEmpty(parameters.Pattern) || text.Length == 0
            ? new List<TextFindResult>()
            : new FindTextEngine(text, parameters).FindAll().ToList();
        return matches;
      }
    }

    /// <summary>Finds the next match from StartOffset; returns its address or null when the text holds none.</summary>
    public ITextAddress GetFirst()
    {
      List<TextFindResult> all = Matches;
      TextFindResult found = Reverse
        ? all.LastOrDefault(m => m.Index < StartOffset)
        : all.FirstOrDefault(m => m.Index >= StartOffset);
      if (found == null && all.Count > 0)
      {
        BoundPassed = true;
        found = Reverse ? all[all.Count - 1] : all[0];
      }
      if (found == null)
      {
        SearchResult = null;
        SearchMatch = null;
        return null;
      }
      StartOffset = Reverse ? found.Index : found.Index + Math.Max(found.Length, 1);
      SearchMatch = new MatchText(text.Substring(found.Index, found.Length));
      SearchResult = new TextAddress(null, new TextSpan(found.Index, 0, found.Index + found.Length, 0), found.Index, found.Index + found.Length);
      return SearchResult;
    }

    /// <summary>Adds a search result for every match in Text.</summary>
    public void GetAllEntries(object target, List<ISearchResult> entries)
    {
      foreach (TextFindResult m in Matches)
        entries.Add(new SearchResult((ISearchable)target, new TextSpan(m.Index, 0, m.Index + m.Length, 0), text));
    }

    /// <summary>Ends a search run: shows how it ended on the status bar and starts the next run afresh.</summary>
    public void ProcessResult(SearchStatus status)
    {
      string message = string.Format(CultureInfo.CurrentCulture, StringsRes.FindStatus, parameters.Pattern);
      if (status == SearchStatus.NotFound)
        message += " " + StringsRes.NotFoundStatus;
      else if (status == SearchStatus.BoundPassed || status == SearchStatus.PassedEnd)
        message += " " + StringsRes.PassedEnd;
      IStatusBarService statusBar = ServiceManager.TryGetService<IStatusBarService>();
      if (statusBar != null)
        statusBar.SetText(message, true);
      BoundPassed = false;
      SearchResult = null;
      SearchMatch = null;
    }

    /// <summary>
    /// Replaces several spans at once, last span first so earlier spans keep their place; the caret
    /// is moved by the replacements made before it on its line.
    /// </summary>
    public static void MultiReplace(Func<Point, Point, string> getText, Action<Point, Point, string> replace, ref Point caret,
      IEnumerable<KeyValuePair<TextSpan, string>> items)
    {
      foreach (KeyValuePair<TextSpan, string> item in items.OrderByDescending(i => i.Key.Top).ThenByDescending(i => i.Key.Left))
      {
        Point start = new Point(item.Key.Left, item.Key.Top);
        Point end = new Point(item.Key.Right, item.Key.Bottom);
        int oldLength = getText(start, end).Length;
        replace(start, end, item.Value);
        if (start.Y == caret.Y && end.Y == caret.Y && end.X <= caret.X)
          caret.X += item.Value.Length - oldLength;
      }
    }

    /// <summary>The text of a match.</summary>
    public sealed class MatchText
    {
      public MatchText(string value) { Value = value; }
      public string Value { get; private set; }
    }
  }

  /// <summary>
  /// Step-by-step search of a byte pattern in binary data for the hex editor, with the same
  /// wrapping as FindReplaceUtils; offsets are byte offsets.
  /// </summary>
  internal class FindTextHexEngine
  {
    private readonly byte[] data;
    private readonly byte[] pattern;
    private readonly bool reverse;
    private List<int> matches;

    public FindTextHexEngine(byte[] data, byte[] pattern, FindReplaceOptions options)
    {
      this.data = data ?? new byte[0];
      this.pattern = pattern ?? new byte[0];
      reverse = (options & FindReplaceOptions.Reverse) != 0;
    }

    public int StartPosition { get; set; }

    public bool BoundPassed { get; private set; }

    public ITextAddress SearchResult { get; private set; }

    private List<int> Matches
    {
      get
      {
        if (matches == null)
        {
          matches = new List<int>();
          if (pattern.Length > 0)
            for (int i = 0; i + pattern.Length <= data.Length; i++)
            {
              int j = 0;
              while (j < pattern.Length && data[i + j] == pattern[j]) j++;
              if (j == pattern.Length) matches.Add(i);
            }
        }
        return matches;
      }
    }

    public ITextAddress GetFirst()
    {
      List<int> all = Matches;
      int found = reverse ? all.LastOrDefault(i => i < StartPosition) : all.FirstOrDefault(i => i >= StartPosition);
      bool hit = reverse ? all.Any(i => i < StartPosition) : all.Any(i => i >= StartPosition);
      if (!hit && all.Count > 0)
      {
        BoundPassed = true;
        found = reverse ? all[all.Count - 1] : all[0];
        hit = true;
      }
      if (!hit)
        return SearchResult = null;
      StartPosition = reverse ? found : found + pattern.Length;
      SearchResult = new TextAddress(null, new TextSpan(found, 0, found + pattern.Length, 0), found, found + pattern.Length);
      return SearchResult;
    }
  }
}
