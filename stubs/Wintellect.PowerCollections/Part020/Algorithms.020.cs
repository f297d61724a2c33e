// Stand-in for Wintellect.PowerCollections (not served): the member of Algorithms that 020's export calls.
using System;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
  public static partial class Algorithms
  {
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
