// Stand-in for Wintellect.PowerCollections (not served): Set<T>, OrderedSet<T> and the Algorithms
// helper that the shell controls (024) use, written from those callers.
using System;
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
  /// <summary>An unordered set.</summary>
  public class Set<T> : HashSet<T>
  {
    public void AddMany(IEnumerable<T> items)
    {
      foreach (T item in items)
        Add(item);
    }

    public void ForEach(Action<T> action)
    {
      foreach (T item in this)
        action(item);
    }
  }

  /// <summary>A set kept in the order of its comparer.</summary>
  public class OrderedSet<T> : SortedSet<T>
  {
    public OrderedSet(IComparer<T> comparer) : base(comparer)
    {
    }

    public T[] ToArray()
    {
      T[] result = new T[Count];
      CopyTo(result);
      return result;
    }
  }

  public static partial class Algorithms
  {
    /// <summary>The items of an untyped collection as items of type T (each cast on reading).</summary>
    public static IEnumerable<T> TypedAs<T>(System.Collections.IEnumerable untypedCollection)
    {
      foreach (object item in untypedCollection)
        yield return (T)item;
    }

    public static IComparer<T> GetComparerFromComparison<T>(Comparison<T> comparison)
    {
      return Comparer<T>.Create(comparison);
    }

    /// <summary>The first item that meets the predicate; the type's default when none does.</summary>
    public static T FindFirstWhere<T>(IEnumerable<T> collection, Predicate<T> predicate)
    {
      foreach (T item in collection)
        if (predicate(item))
          return item;
      return default(T);
    }
  }
}
