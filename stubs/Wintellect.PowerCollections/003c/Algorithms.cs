// Stand-in for Wintellect.PowerCollections (not served): Algorithms.Sort as the data editor (003) calls it.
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
  }
}
