// Stand-in for Wintellect.PowerCollections (not served): the members of Algorithms that the data editor (Sort), the data
// export wizard (Convert, EqualCollections) and the schema export (FindFirstIndexWhere) call.
using System;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
  public static partial class Algorithms
  {
    /// <summary>The items of the collection, sorted by the comparison, in a new list.</summary>
    public static T[] Sort<T>(IEnumerable<T> collection, Comparison<T> comparison)
    {
      List<T> list = new List<T>(collection);
      list.Sort(comparison);
      return list.ToArray();
    }

    /// <summary>Each item of the source converted, in order.</summary>
    public static IEnumerable<TDest> Convert<TSource, TDest>(IEnumerable<TSource> source, Converter<TSource, TDest> converter)
    {
      foreach (TSource item in source)
        yield return converter(item);
    }

    /// <summary>The two collections hold equal items in the same order.</summary>
    public static bool EqualCollections<T>(IEnumerable<T> collection1, IEnumerable<T> collection2)
    {
      var comparer = EqualityComparer<T>.Default;
      using (IEnumerator<T> first = collection1.GetEnumerator())
      using (IEnumerator<T> second = collection2.GetEnumerator())
      {
        while (true)
        {
          bool more1 = first.MoveNext(), more2 = second.MoveNext();
          if (more1 != more2)
            return false;
          if (!more1)
            return true;
          if (!comparer.Equals(first.Current, second.Current))
            return false;
        }
      }
    }

    /// <summary>The index of the first item that meets the predicate; -1 when none does.</summary>
    public static int FindFirstIndexWhere<T>(IList<T> list, Predicate<T> predicate)
    {
      for (int i = 0; i < list.Count; i++)
        if (predicate(list[i]))
          return i;
      return -1;
    }
  }
}
