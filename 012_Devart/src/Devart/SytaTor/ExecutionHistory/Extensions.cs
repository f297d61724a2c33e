using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraGrid.Columns;
using Devart.Shell;

namespace Devart.SytaTor.ExecutionHistory
{
  /// <summary>
  /// Sequence helpers of the history window and its view model.
  /// </summary>
  internal static class LinqExtensions
  {
    /// <summary>Runs the action on each item.</summary>
    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
      foreach (T item in items)
        action(item);
    }

    /// <summary>True for no sequence or one without items.</summary>
    public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
    {
      return items == null || !items.Any();
    }
  }

  internal static class StringExtensions
  {
    /// <summary>
    /// The places of the word in the text, whatever its case, as spans of a text editor (X the character of the line,
    /// Y the line); none for an empty word.
    /// </summary>
    public static IEnumerable<TextSpan> Find(string text, string word)
    {
      if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(word))
        yield break;
      string[] lines = text.Split('\n');
      for (int line = 0; line < lines.Length; line++)
      {
        for (int index = lines[line].IndexOf(word, StringComparison.OrdinalIgnoreCase); index >= 0;
          index = lines[line].IndexOf(word, index + word.Length, StringComparison.OrdinalIgnoreCase))
          yield return new TextSpan(index, line, index + word.Length, line);
      }
    }
  }

  internal static class GridColumnExtensions
  {
    /// <summary>Keeps the column at least as wide as its best width, so that its header is not cut.</summary>
    public static void SetBestMinSize(GridColumn column)
    {
      column.MinWidth = column.View.CalcColumnBestWidth(column);
    }
  }
}
