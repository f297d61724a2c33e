using System;
using System.Collections.Generic;

namespace DataImportWizards
{
  /// <summary>
  /// ForEach over a list, with or without the item's index, and a list that is null or empty (the Google Sheets
  /// reader's rows and headers).
  /// </summary>
  internal static class Enumerables
  {
    public static bool IsNullOrEmpty<T>(this ICollection<T> items)
    {
      return items == null || items.Count == 0;
    }

    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
      foreach (T item in items)
        action(item);
    }

    public static void ForEach<T>(this IEnumerable<T> items, Action<T, int> action)
    {
      int index = 0;
      foreach (T item in items)
        action(item, index++);
    }
  }
}
